/// <summary>The Common turret of Type_3: throws stones.</summary>
public class Turret3Builder : TurretBuilder
{
    public override string Name => "Turrets/Type_3_Common";

    protected override BulletType Bullet => BulletType.Stone;
}
