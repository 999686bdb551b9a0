/// <summary>The Common turret of Type_4: fires homing air bombs.</summary>
public class Turret4Builder : TurretBuilder
{
    public override string Name => "Turrets/Type_4_Common";

    protected override BulletType Bullet => BulletType.AirBomb;
}
