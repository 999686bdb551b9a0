/*
 * Three store item kinds, Gem, Unit and TechFragment, valued zero to two.
 */
using UnityEngine;

public enum StoreItemType
{
   Gem,
   Unit,
   TechFragment,
}
