/// <summary>The Common turret of Type_3: throws stones that slow.</summary>
public class Turret3Builder : TurretBuilder
{
    public override string Name => "Turrets/Type_3_Common";

    protected override BulletType Bullet => BulletType.Stone;

    protected override BulletBuffType Buff => BulletBuffType.Slow;
}
