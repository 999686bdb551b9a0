/// <summary>
/// The status visual a turret puts on an enemy it hits (sustained damage or slow-down) and the
/// death effect it triggers. A value with no prefab in BulletPool shows nothing.
/// </summary>
public enum BulletBuffType
{
    /// <summary>
    /// No status visual and the normal death animation. None is 0, the default of an unset field.
    /// </summary>
    None,

    /// <summary>
    /// Burning, for sustained fire damage.
    /// </summary>
    Burn,

    /// <summary>
    /// Poison gas, for sustained poison damage.
    /// </summary>
    Poison,

    /// <summary>
    /// Slowed or frozen.
    /// </summary>
    Slow,
}
