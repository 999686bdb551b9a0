/// <summary>A homing biochemical bomb.</summary>
public class BiochemicalBombBulletBuilder : BulletBuilder<BiochemicalBomb>
{
    protected override float Speed => 10f;
}
