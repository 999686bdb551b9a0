/*
 * None is -1, so default(HeroType) is Type_1 at zero.
 */
using Sirenix.OdinInspector;
using UnityEngine;


public enum HeroType
{
    None = -1,

    Type_1,

    Type_2,

    Type_3,

    Type_4,
}
