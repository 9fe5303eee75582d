/// <summary>
/// 参数为点击对象按钮
/// </summary>
public class GoldBuySignal : strange.extensions.signal.impl.Signal<ButtonStateControl>
{
    /// <summary>
    /// Adds nothing beyond the base Signal, so listeners get one ButtonStateControl per Dispatch.
    /// </summary>
    public GoldBuySignal() : base()
    {
    }
}
