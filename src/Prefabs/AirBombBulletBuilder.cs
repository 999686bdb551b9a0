/// <summary>A homing air bomb.</summary>
public class AirBombBulletBuilder : BulletBuilder<AirBomb>
{
    protected override float Speed => 12f;
}
