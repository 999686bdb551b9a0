using UnityEngine;

/// <summary>
/// STAGE is 0 and so is the default mode of an unset field.
/// </summary>
public enum GameMode
{
    /// <summary>
    /// 小关卡模式
    /// </summary>
    STAGE,

    /// <summary>
    /// 世界竞技模式
    /// </summary>
    PVE,
}
