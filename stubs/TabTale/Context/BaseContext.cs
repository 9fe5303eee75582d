// Replacement for the publisher framework's BaseContext (the framework is not available here).
using strange.extensions.context.impl;
using TabTale.Publishing;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// The context the game's context extends. Before the game's own bindings it binds what the
    /// framework hands the game: its models, services and signals, each a single shared instance,
    /// and the commands behind the framework's requests. Keys the game's context binds itself
    /// (StartSignal, OnDestroySignal, ISocialService, IAnalyticsService, IRateUsService,
    /// FirstSceneLoadedSignal, PsdkSessionStartSignal, the splash, more-apps and RV-button signals)
    /// are left to it.
    /// </summary>
    public class BaseContext : MVCSContext
    {
        public BaseContext(MonoBehaviour view)
            : base(view)
        {
            BindModels();
            BindServices();
            BindSignals();
        }

        private void BindModels()
        {
            injectionBinder.Bind<InventoryStateModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<RateUsStateModel>().ToSingleton().CrossContext();

            injectionBinder.Bind<ItemConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<IAPConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<GeneralParameterConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<LeaderboardConfigModel>().ToSingleton().CrossContext();
            injectionBinder.Bind<AchievementsConfigModel>().ToSingleton().CrossContext();
        }

        private void BindServices()
        {
            injectionBinder.Bind<IModalityManager>().To<ModalityManager>().ToSingleton().CrossContext();

            // Views inject the back-button service both by its class and by its interface: one instance.
            BackButtonService backButtonService = new BackButtonService();
            injectionBinder.Bind<BackButtonService>().ToValue(backButtonService).CrossContext();
            injectionBinder.Bind<IBackButtonService>().ToValue(backButtonService).CrossContext();

            injectionBinder.Bind<SoundManager>().ToSingleton().CrossContext();
            injectionBinder.Bind<IAppInfo>().To<AppInfo>().ToSingleton().CrossContext();
            injectionBinder.Bind<NetworkCheck>().ToSingleton().CrossContext();

            injectionBinder.Bind<IBillingService>().To<BillingService>().ToSingleton().CrossContext();
            injectionBinder.Bind<StoreManager>().ToSingleton().CrossContext();
            injectionBinder.Bind<IRewardedAds>().To<RewardedAds>().ToSingleton().CrossContext();
            injectionBinder.Bind<ILocationManager>().To<LocationManager>().ToSingleton().CrossContext();
        }

        private void BindSignals()
        {
            injectionBinder.Bind<IAPPurchaseDoneSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<PurchasesRestoredSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<RequestRestoreSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<RequestRestoreSignal>().To<RestorePurchasesCommand>();

            injectionBinder.Bind<RewardedAdReadySignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<RewardedAdResultSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<RequestRewardedAdsSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<RequestRewardedAdsSignal>().To<ShowRewardedAdCommand>();
            injectionBinder.Bind<LocationClosedSignal>().ToSingleton().CrossContext();

            injectionBinder.Bind<RequestShowLeaderboardSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<RequestShowLeaderboardSignal>().To<ShowLeaderboardCommand>();
            injectionBinder.Bind<RequestShowAchievementsSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<RequestShowAchievementsSignal>().To<ShowAchievementsCommand>();
        }
    }
}
