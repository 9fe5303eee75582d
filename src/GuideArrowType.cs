/// <summary>
/// Direction of the guide circle's arrow tip (CCGuideCircle.SetTipPosition).
/// </summary>
public enum GuideArrowType
{
    Up = 0
}
