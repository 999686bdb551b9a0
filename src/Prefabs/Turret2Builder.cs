/// <summary>The Common turret of Type_2: fires homing biochemical bombs that poison.</summary>
public class Turret2Builder : TurretBuilder
{
    public override string Name => "Turrets/Type_2_Common";

    protected override BulletType Bullet => BulletType.BiochemicalBomb;

    protected override BulletBuffType Buff => BulletBuffType.Poison;
}
