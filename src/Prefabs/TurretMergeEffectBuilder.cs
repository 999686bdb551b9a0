/// <summary>Played on a plate when two turrets merge there.</summary>
public class TurretMergeEffectBuilder : TurretEffectBuilder
{
    public override string Name => "Effect/TurretMerge";
}
