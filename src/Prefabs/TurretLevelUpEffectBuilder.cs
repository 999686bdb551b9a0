/// <summary>Played on a plate when its turret is raised to the builder's level.</summary>
public class TurretLevelUpEffectBuilder : TurretEffectBuilder
{
    public override string Name => "Effect/TurretLevelUp";
}
