/*
 * Defines the base that every ad backend extends. Each instance adds itself to a static list in
 * Awake, so other code can reach every backend through PresentedControllers. Each subclass
 * supplies its own init, readiness checks and show calls for interstitials, rewarded videos and
 * banners. The public Action fields are hooks a subclass can invoke when ad events happen. The
 * shared IsTablet helper decides tablet or phone from the physical screen diagonal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Advertisement
{
    public abstract class BasicAdsController : MonoBehaviour
    {
        /// <summary>
        /// Static, so one flag is shared by every subclass; it stays false unless a subclass sets
        /// it.
        /// </summary>
        protected static bool printDebug;

        /// <summary>
        /// Static, so a single list holds controllers of every subclass; entries are added in Awake
        /// and nothing here removes them.
        /// </summary>
        protected static List<BasicAdsController> presentedControllers = new List<BasicAdsController>();

        public System.Action OnInterstitialImpression;
        public System.Action OnInterstitialFinished;
        public System.Action OnRewardedVideoImpression;
        public System.Action OnRewardedVideoSuccess;
        public System.Action OnRewardedVideoClosed;

        public System.Action OnBannerShow;
        public System.Action OnBannerHide;

        public static List<BasicAdsController> PresentedControllers
        {
            get 
            {
                return presentedControllers;
            }
        }

        protected virtual void Awake()
        {
            presentedControllers.Add(this);
        }

        /// <summary>
        /// Treats a diagonal of 7 inches or more as a tablet. A 1600x2560 screen at 320 dpi
        /// measures 5 by 8 inches, a 9.4-inch diagonal, so it counts; 1080x1920 at 420 dpi gives
        /// 5.2 and does not.
        /// </summary>
        protected static bool IsTablet()
        {
            float screenSize = GetPhysicalDisplaySize();

            if(screenSize >= 7f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the per-axis dpi from Android's DisplayMetrics through JNI, divides the pixel
        /// sizes by it to get inches, and returns the diagonal rounded to one decimal place.
        /// </summary>
        private static float GetPhysicalDisplaySize()
        {
            var x = 0f;
            var y = 0f;
            try
            {
                var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var displayClass = jc.GetStatic<AndroidJavaObject>("currentActivity");
         
                var metrics = new AndroidJavaObject("android.util.DisplayMetrics");
                displayClass.Call<AndroidJavaObject>("getWindowManager")
                    .Call<AndroidJavaObject>("getDefaultDisplay")
                    .Call("getMetrics", metrics);
         
                x = Screen.width / metrics.Get<float>("xdpi");
                y = Screen.height / metrics.Get<float>("ydpi");
            }
            catch
            {
                // If any of the Java calls throws, Unity's single Screen.dpi is used for both axes
                // instead.
                x = Screen.width / Screen.dpi;
                y = Screen.height / Screen.dpi;
            }
         
            return (float) System.Math.Round(System.Math.Sqrt((x * x) + (y * y)), 1);
        }

        public abstract void Init();

        public abstract bool IsInterstitialReady();
        public abstract void ShowInterstitial();

        public abstract bool IsRewardedVideoReady();
        public abstract void ShowRewardedVideo();

        public abstract bool IsBannerReady();
        public abstract void ShowBanner();
        public abstract void HideBanner();
    }
}
