/*
 * Splits enemies into Ground and Flight, valued zero and one.
 */
using UnityEngine;

public enum EnemyType
{
    Ground,
    Flight,
}
