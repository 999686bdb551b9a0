/// <summary>The frost on a slowed enemy, and the shatter when it dies slowed.</summary>
public class SlowEffectBuilder : TurretEffectBuilder
{
    public override string Name => "Effect/Slow";
}
