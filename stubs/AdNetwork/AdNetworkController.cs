// Stand-in for the ad network's SDK behind BasicAdsController: no ads are fetched; a shown ad is a log line and its events.
using System.Collections;
using Advertisement;
using UnityEngine;

namespace AdNetwork
{
    public class AdNetworkController : BasicAdsController
    {
        /// <summary>How long a shown ad stays on screen, in unscaled seconds.</summary>
        public float adSeconds = 2;

        private bool inited;
        private bool bannerShown;

        public override void Init()
        {
            inited = true;
        }

        public override bool IsInterstitialReady() => inited;
        public override bool IsRewardedVideoReady() => inited;
        public override bool IsBannerReady() => inited;

        public override void ShowInterstitial()
        {
            Debug.Log("Ad: interstitial");
            OnInterstitialImpression?.Invoke();
            StartCoroutine(AfterAd(() => OnInterstitialFinished?.Invoke()));
        }

        public override void ShowRewardedVideo()
        {
            Debug.Log("Ad: rewarded video");
            OnRewardedVideoImpression?.Invoke();
            StartCoroutine(AfterAd(() =>
            {
                OnRewardedVideoSuccess?.Invoke();
                OnRewardedVideoClosed?.Invoke();
            }));
        }

        public override void ShowBanner()
        {
            if (bannerShown)
                return;
            bannerShown = true;
            Debug.Log("Ad: banner shown");
            OnBannerShow?.Invoke();
        }

        public override void HideBanner()
        {
            if (!bannerShown)
                return;
            bannerShown = false;
            Debug.Log("Ad: banner hidden");
            OnBannerHide?.Invoke();
        }

        private IEnumerator AfterAd(System.Action end)
        {
            float endTime = Time.unscaledTime + adSeconds;
            while (Time.unscaledTime < endTime)
                yield return null;
            end();
        }
    }
}
