/// <summary>
/// The projectile of a turret, one value per BulletBase subclass; it picks the bullet prefab and
/// hit effect in BulletPool. Values take 0, 1, 2... in declaration order, so new values go at the
/// end.
/// </summary>
public enum BulletType
{
    AirBomb,
    BiochemicalBomb,
    FireFlame,
    Fireworks,
    GasBomb,
    Gatling,
    IceFlame,

    /// <summary>
    /// The Laser bullet.
    /// </summary>
    Lase,

    Lightning,
    NarcoticBomb,
    NuclearBomb,
    Playback,
    StinkBomb,
    Stone,
    TimeLaser,
    WaterGun,
}
