/// <summary>The big walking enemy, "tank" in the EnemyManager (also the boss).</summary>
public class TankBuilder : EnemyBuilder
{
    public override string Name => "Enemies/Tank";

    protected override float Size => 1.4f;
}
