/*
 * A scene view that publishes the instance from its latest Awake through the static Instance, so
 * code without injection can fire injected signals. ProcessBarAdd and the two Next-button setters
 * forward their argument to the matching signal. A rewarded-ad readiness signal triggers a refresh
 * dispatch for RV buttons. Its listener is added and removed alongside the base class's listeners.
 */
using TabTale;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using TabTale.Zenmenia;

public class GameSignal : GameView
{
    //全域單例模式存取
    private static GameSignal _this;

    public static GameSignal Instance {
        get { return _this; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Every Awake overwrites the static, so the last instance to wake wins. Instance stays
        // null until some instance has run Awake.
        _this = this;
    }

    protected override void AddListeners()
    {
        base.AddListeners();

        rewardedAdReadySignal.AddListener(RvReadyEvent);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();

        rewardedAdReadySignal.RemoveListener(RvReadyEvent);
    }

    #region Process Bar

    [Inject]
    public ProcessBarAddSignal m_ProcessBarAddSignal {get;set;}

    public void ProcessBarAdd(int star)
    {
        m_ProcessBarAddSignal.Dispatch(star);
    }
    #endregion Process Bar

    #region RV Button
    [Inject]
    public RewardedAdReadySignal rewardedAdReadySignal { get; set; }

    [Inject]
    public UpdateRvButtonSignal refreshRvSignal { get; set; }

    private void RvReadyEvent(bool isReady)
    {
        // The isReady flag is not forwarded, because the refresh signal takes no argument.
        refreshRvSignal.Dispatch();
    }
    #endregion

    #region Next Button
    [Inject]
    public NextButtonEnableSingal m_NextEnableSingal { get; set; }

    public void SetNextButtonEnable(bool enable)
    {
        m_NextEnableSingal.Dispatch(enable);
    }

    [Inject]
    public NextButtonStateSingal m_NextStateSingal { get; set; }

    public void SetNextButtonState(NextButtonState state)
    {
        m_NextStateSingal.Dispatch(state);
    }
    #endregion Next Button
}
