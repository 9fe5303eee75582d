/*
 * Builds the game's StrangeIoC bindings as soon as the context is constructed. StartStrange
 * registers lifecycle signals, services, state models, shared data, custom classes and scene
 * signals in that order. Most types are bound ToSingleton, so every injection site gets the same
 * signal object, and a dispatch from one view reaches listeners in another. Bindings marked
 * CrossContext are also visible to other contexts that share the cross-context binder. Signals
 * bound through commandBinder also run their command on each dispatch.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using TabTale.Zenmenia;
using TabTale.Analytics;

namespace TabTale
{
    public class GameContext : BaseContext
    {
        public GameContext(MonoBehaviour view)
            : base(view)
        {
            // This runs after the base constructor, so every binding below exists once
            // construction finishes.
            StartStrange();
        }

        public void StartStrange()
        {
            BindLifecycle();
            BindServices();
            BindStateModels();
            BindCustomDatas();
            BindCustomClass();
            BindSceneSignal();
        }

        private void BindLifecycle()
        {
            injectionBinder.Bind<StartSignal>().ToSingleton();
            injectionBinder.Bind<OnDestroySignal>().ToSingleton();
        }

        private void BindStateModels()
        {
            //遊戲紀錄資料
            injectionBinder.Bind<GameRecordStateModel>().ToSingleton();
            //金幣
            injectionBinder.Bind<GameGoldModel>().ToSingleton();
        }

        private void BindCustomDatas()
        {
            // GameData is not built by the container. The existing static instance is bound
            // ToValue, so GameData.Instance must already exist when this context is constructed.
            GameData tempGameData = GameData.Instance;
            injectionBinder.Bind<GameData>().ToValue(tempGameData);
            injectionBinder.Bind<GameLoadLevelFinishedSignal>().ToSingleton();
            injectionBinder.Bind<ShowOrHideMoreAppsSignal>().ToSingleton();
            injectionBinder.Bind<SceneStatusChangedSingal>().ToSingleton();
            injectionBinder.Bind<GameKeepTransitionSignal>().ToSingleton();
        }

        private void BindServices()
        {
            // ReBind replaces any binding that already exists for the interface, while Bind on the
            // next lines adds a new one.
            injectionBinder.ReBind<ISocialService>().To<SocialService>().ToSingleton().CrossContext();
            injectionBinder.ReBind<IAnalyticsService>().To<AnalyticsService>().ToSingleton().CrossContext();
            injectionBinder.Bind<IRateUsService>().To<RateUsService>().ToSingleton().CrossContext();
            injectionBinder.ReBind<FirstSceneLoadedSignal>().ToSingleton().CrossContext();
            // A dispatch runs FirstSceneLoadedCommand and then GameSessionStartCommand. Once
            // removes this command binding after its first use, so later dispatches of
            // FirstSceneLoadedSignal run neither command.
            commandBinder.Bind<FirstSceneLoadedSignal>().To<FirstSceneLoadedCommand>().To<GameSessionStartCommand>().Once();
            injectionBinder.ReBind<PsdkSessionStartSignal>().ToSingleton().CrossContext();
            // This binding has no Once, so GameSessionStartCommand runs again on every
            // PsdkSessionStartSignal dispatch.
            commandBinder.Bind<PsdkSessionStartSignal>().To<GameSessionStartCommand>();
        }

        private void BindCustomClass()
        {
            // These three bindings have no ToSingleton, so by Strange's default each injection
            // receives its own new instance.
            injectionBinder.Bind<CocoAssetData>().CrossContext ();
            injectionBinder.Bind<CocoUICategoryData>().CrossContext();
            injectionBinder.Bind<CocoMakeupPaintKit>().CrossContext();

            injectionBinder.Bind<ShowOrHideToolTipSignal>().ToSingleton();
            // GameSignal dispatches this UpdateRvButtonSignal whenever rewarded-ad readiness
            // changes. As a singleton it reaches every RV button listener.
            injectionBinder.Bind<UpdateRvButtonSignal>().ToSingleton();

            // The gesture and touch signals are cross-context singletons, so one input dispatch
            // reaches listeners in every context that shares the binder.
            injectionBinder.Bind<TapGestureSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<DragGestureSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<PinchGestureSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SwipeGestureSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<TwoFingerDragGestureSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<EnableFingerGestureSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<DownEventSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<UpEventSignal>().ToSingleton().CrossContext();

            injectionBinder.Bind<ShowUISplashScreenSignal>().ToSingleton();
            injectionBinder.Bind<HideUISplashScreenSignal>().ToSingleton();

            injectionBinder.Bind<GameShowRateUsSignal>().ToSingleton();
            // Dispatching this signal runs GameShowRateUsCommand. GameCloseRateUsSignal below has
            // no command and only notifies its listeners.
            commandBinder.Bind<GameShowRateUsSignal>().To<GameShowRateUsCommand>();
            injectionBinder.Bind<GameCloseRateUsSignal>().ToSingleton();

            injectionBinder.Bind<GameUITouchDownAnimationSignal>().ToSingleton();
            // Touch down and touch up each run their own animation command on every dispatch.
            commandBinder.Bind<GameUITouchDownAnimationSignal>().To<GameUITouchDownAnimationCommand>();
            injectionBinder.Bind<GameUITouchUpAnimationSignal>().ToSingleton();
            commandBinder.Bind<GameUITouchUpAnimationSignal>().To<GameUITouchUpAnimationCommand>();

            //Makeup
            injectionBinder.Bind<MakeupData>().ToSingleton().CrossContext();
            // The makeup data and signals are CrossContext, unlike the HairSalon signals below,
            // which stay local to this context.
            injectionBinder.Bind<MakeupCategoryChangeSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<MakeupCategoryItemChangeSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<MakeupPaintSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<MakeupPaintEndSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<MakeupClearSignal>().ToSingleton().CrossContext();

            //HairSalon
            injectionBinder.Bind<HairSalonSwitchAnimationSignal>().ToSingleton();
            injectionBinder.Bind<HairSalonShowPaoSignal>().ToSingleton();
            injectionBinder.Bind<HairSalonStepFinish>().ToSingleton();
            injectionBinder.Bind<HairSalonToNextStepSignal>().ToSingleton();
            injectionBinder.Bind<HairSalonClearWaterSignal>().ToSingleton();
            injectionBinder.Bind<HairSalonToggleChangeSignal>().ToSingleton();
            injectionBinder.Bind<HairSalonPlayCompletePSSignal>().ToSingleton();
            injectionBinder.Bind<HairSalonDyeAnimationSignal>().ToSingleton();
            injectionBinder.Bind<HairSalonDyeWaterClearSignal>().ToSingleton();
            injectionBinder.Bind<HairSalonBacteriaCombResetSignal>().ToSingleton();
            injectionBinder.Bind<HairSalonPutdownHairSignal>().ToSingleton();

            //Store
            injectionBinder.Bind<GoldBuySignal>().ToSingleton();
            injectionBinder.Bind<GoldBugUpdataPrice>().ToSingleton();

            //FaceMorph
            injectionBinder.Bind<FaceMorphNameSignal>().ToSingleton();

            //Party
            injectionBinder.Bind<PartyStepControlSignal>().ToSingleton();
        }

        private void BindSceneSignal()
        {
            //Process Bar
            injectionBinder.Bind<ProcessBarAddSignal>().ToSingleton();
            injectionBinder.Bind<ProcessBarFinishedSignal>().ToSingleton();

            // Prompt Bubble
            injectionBinder.Bind<ShowPromptBubbleSignal>().ToSingleton();

            //SaveProcess
            injectionBinder.Bind<SceneProcessSaveSignal>().ToSingleton();

            //SaveImage
            injectionBinder.Bind<SaveImageSignal>().ToSingleton();
            // Each dispatch runs SaveImageCommand, which receives the signal's string and bool
            // callback.
            commandBinder.Bind<SaveImageSignal>().To<SaveImageCommand> ();

            //CCPopup
            injectionBinder.Bind<CCPopupViewCloseSignal>().ToSingleton();
            injectionBinder.Bind<OnPopupClosedSingnal>().ToSingleton();

            injectionBinder.Bind<DressColorInitSignal>().ToSingleton();
            injectionBinder.Bind<DressColorBarShowSignal>().ToSingleton();
            injectionBinder.Bind<DressSceneChangeDress>().ToSingleton();
            injectionBinder.Bind<DressSceneCategoryBtnClick>().ToSingleton();
            injectionBinder.Bind<ProducteItemClickSingle>().ToSingleton();
            injectionBinder.Bind<StoreUpdatePriceSignal>().ToSingleton();
            injectionBinder.Bind<StoreUpdateStateSignal>().ToSingleton();

            injectionBinder.Bind<CSCoverShowSingal>().ToSingleton();
            injectionBinder.Bind<CSStartSelectedSingal>().ToSingleton();
            injectionBinder.Bind<CSRestartSingal>().ToSingleton();

            //Next Button
            injectionBinder.Bind<NextButtonEnableSingal>().ToSingleton();
            injectionBinder.Bind<NextButtonStateSingal>().ToSingleton();
            injectionBinder.Bind<SceneStepSingal>().ToSingleton();

            //Spa
            injectionBinder.Bind<SpaCategorySignal>().ToSingleton();
            injectionBinder.Bind<SpaNextSignal>().ToSingleton();

            //CommonName
            injectionBinder.Bind<GameCommonNameButtonSignal>().ToSingleton();
            injectionBinder.Bind<HandleCommonNameButtonSignal>().ToSingleton();

            //Party
            injectionBinder.Bind<PartyVoteAddSignal>().ToSingleton();
            injectionBinder.Bind<PartyVoteReduceSignal>().ToSingleton();
            injectionBinder.Bind<RankLevelChangedSingal>().ToSingleton();
        }
    }
}
