/// <summary>
/// 塔的品质
/// </summary>
public enum TurretRarity
{
    /// <summary>
    /// None = -1 leaves Common at 0, the default rarity.
    /// </summary>
    None = -1,

    Common,

    Rare,

    Epic,
    
    Legendary,
}
