/// <summary>A stone that jumps onto its target in half a second.</summary>
public class StoneBulletBuilder : BulletBuilder<Stone>
{
    protected override float Speed => 2f;
}
