/*
 * An empty Odin global config asset kept under Tower Defense/Data, with no fields.
 */
using Sirenix.OdinInspector;
using Sirenix.Utilities;

[GlobalConfig("Tower Defense/Data", UseAsset = true)]
public class TurretConfigAssistant : GlobalConfig<TurretConfigAssistant>
{
}
