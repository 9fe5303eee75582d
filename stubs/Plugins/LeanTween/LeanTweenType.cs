// Stand-in for LeanTween's LeanTweenType (the easing curves the game uses).
public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
    easeInSine,
    easeOutSine,
    easeInOutSine,
    easeInBack,
    easeOutBack,
    easeOutElastic
}
