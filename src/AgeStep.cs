/// <summary>
/// The player's age bracket for the minor-protection limits on play time and payment. The order
/// matters: the code compares the values with &lt; and &gt;=.
/// </summary>
public enum AgeStep
{
    /// <summary>
    /// Under 8.
    /// </summary>
    Less8,

    /// <summary>
    /// 8 to under 16.
    /// </summary>
    Over8Less16,

    /// <summary>
    /// 16 to under 18.
    /// </summary>
    Over16Less18,

    /// <summary>
    /// 18 or over.
    /// </summary>
    Over18,
}
