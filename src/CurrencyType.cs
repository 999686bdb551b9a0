/*
 * Three currency codes, with implicit values 0 to 2 in declaration order.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public enum CurrencyType
{
    CO,
    GE,
    RM,
}
