/// <summary>The flames on a burning enemy, and the burst when it dies burning.</summary>
public class BurnEffectBuilder : TurretEffectBuilder
{
    public override string Name => "Effect/Burn";
}
