/// <summary>The Common turret of Type_4: fires homing air bombs that set on fire.</summary>
public class Turret4Builder : TurretBuilder
{
    public override string Name => "Turrets/Type_4_Common";

    protected override BulletType Bullet => BulletType.AirBomb;

    protected override BulletBuffType Buff => BulletBuffType.Burn;
}
