/// <summary>
/// 参数为点击对象按钮
/// </summary>
public class GoldBugUpdataPrice : strange.extensions.signal.impl.Signal<ButtonStateControl>
{
    /// <summary>
    /// Adds nothing beyond the base Signal; each Dispatch passes one ButtonStateControl to the
    /// listeners.
    /// </summary>
    public GoldBugUpdataPrice() : base()
    {
    }
}
