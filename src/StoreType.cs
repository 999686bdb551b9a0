using UnityEngine;

/// <summary>
/// 商店名称
/// </summary>
public enum StoreType
{
    /// <summary>
    /// 免费钻石
    /// </summary>
    FreeGem,

    /// <summary>
    /// Chest through Unit take 1 to 5 after FreeGem at 0.
    /// </summary>
    Chest,

    Tech,

    FreeTurret,

    Card,

    Unit,
}
