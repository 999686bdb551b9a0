/// <summary>The gas cloud on a poisoned enemy, and the burst when it dies poisoned.</summary>
public class PoisonEffectBuilder : TurretEffectBuilder
{
    public override string Name => "Effect/Poison";
}
