/// <summary>
/// 工具类物品的类型
/// </summary>
public enum ToolItemType
{
    /// <summary>
    /// Builder is 0 and Location 1.
    /// </summary>
    Builder,
    Location,
}
