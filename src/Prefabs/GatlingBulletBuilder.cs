/// <summary>The Gatling's fire: it follows its turret's target; the damage comes with each shot.</summary>
public class GatlingBulletBuilder : BulletBuilder<Gatling>
{
    protected override float Speed => 0f;
}
