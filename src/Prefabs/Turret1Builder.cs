/// <summary>The Common turret of Type_1: a Gatling gun that hits on every shot.</summary>
public class Turret1Builder : TurretBuilder
{
    public override string Name => "Turrets/Type_1_Common";

    protected override BulletType Bullet => BulletType.Gatling;

    protected override bool ContinuousAttack => true;
}
