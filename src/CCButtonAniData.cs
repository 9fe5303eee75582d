/// <summary>
/// Pairs animation data with an item name.
/// </summary>
public class CCButtonAniData
{
    /// <summary>
    /// 动画数据
    /// </summary>
    public CCAnimationData charactor_data;

    public string itemName;
}
