/*
 * Forwards each controller's interstitial and rewarded-video events to the static actions of the
 * nested Interstitial and RewardedVideo classes. It also routes their IsReady checks and Show
 * calls to the controllers. Init wires and starts the controllers, and IsInited and OnInit report
 * that it has run.
 */
using System.Collections.Generic;

namespace Advertisement
{
    /// <summary>
    /// Fans ad calls out to every ads controller that has run Awake, and raises the controllers'
    /// ad events as its own.
    /// </summary>
    public static class AdsInterface
    {
        public static System.Action OnInit;

        public static bool IsInited { get; private set; }

        /// <summary>
        /// Fetched from BasicAdsController on every access rather than cached here.
        /// </summary>
        private static List<BasicAdsController> PresentedControllers { get { return BasicAdsController.PresentedControllers; } }

        /// <summary>
        /// Must run after the controllers have woken, as AnalyticsInterface.Init does.
        /// </summary>
        public static void Init()
        {
            // The events of each controller in the list are wired before that controller's own
            // Init.
            for (int i = 0; i < PresentedControllers.Count; i++)
            {
                BasicAdsController controller = PresentedControllers[i];
                // Each lambda reads the nested class's action only when the event fires, so
                // handlers attached to Interstitial or RewardedVideo after Init still receive it;
                // ?. skips the call when none is attached.
                controller.OnInterstitialImpression += () => Interstitial.OnImpression?.Invoke();
                controller.OnInterstitialFinished += () => Interstitial.OnFinished?.Invoke();
                controller.OnRewardedVideoImpression += () => RewardedVideo.OnImpression?.Invoke();
                controller.OnRewardedVideoSuccess += () => RewardedVideo.OnSuccess?.Invoke();
                controller.OnRewardedVideoClosed += () => RewardedVideo.OnClosed?.Invoke();
                controller.Init();
            }

            // Set after the loop has finished; with an empty list it is still set and OnInit still
            // raised.
            IsInited = true;
            OnInit?.Invoke();
        }

        public static class Interstitial
        {
            public static System.Action OnImpression;
            public static System.Action OnFinished;

            /// <summary>
            /// True when at least one controller reports a ready interstitial; false for an empty
            /// list.
            /// </summary>
            public static bool IsReady { get { return PresentedControllers.Exists(c => c.IsInterstitialReady()); } }

            public static void Show()
            {
                // Find gives the first ready controller in list order, so of two ready controllers
                // the earlier one shows; with none ready it gives null and nothing is shown.
                BasicAdsController controller = PresentedControllers.Find(c => c.IsInterstitialReady());
                if (controller != null)
                    controller.ShowInterstitial();
            }
        }

        public static class RewardedVideo
        {
            public static System.Action OnImpression;
            public static System.Action OnSuccess;
            public static System.Action OnClosed;

            public static bool IsReady { get { return PresentedControllers.Exists(c => c.IsRewardedVideoReady()); } }

            public static void Show()
            {
                // Same first-ready choice as Interstitial.Show, using the rewarded-video check.
                BasicAdsController controller = PresentedControllers.Find(c => c.IsRewardedVideoReady());
                if (controller != null)
                    controller.ShowRewardedVideo();
            }
        }
    }
}
