/*
 * None is zero and the default; NetworkError is the only failure listed.
 */
using UnityEngine;

public enum ErrorType
{
    None,
    NetworkError
}
