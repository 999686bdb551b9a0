/// <summary>The small walking enemy, "soldier" in the EnemyManager.</summary>
public class SoldierBuilder : EnemyBuilder
{
    public override string Name => "Enemies/Soldier";

    protected override float Size => 0.8f;
}
