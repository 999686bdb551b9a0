public enum  PlayerTimeState
{
   /// <summary>
   /// Normal is 0; the other two keep "outside the allowed hours" apart from "daily time used up".
   /// </summary>
   [Sirenix.OdinInspector.LabelText("正常")]
    /// <summary>
    /// 正常
    /// </summary>
    Normal,


    [Sirenix.OdinInspector.LabelText("不在游戏时间区间")]
    /// <summary>
    /// 不在游戏时间区间
    /// </summary>
    NotTimeInterval,

   [Sirenix.OdinInspector.LabelText("今日游戏时长用完")]
    /// <summary>
    /// 今日游戏时长用完
    /// </summary>
    NotEnoughTime,
}
