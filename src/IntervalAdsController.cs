/*
 * Shows an interstitial each time intervalDelay seconds of unscaled time pass. On awake the delay
 * comes from the key "interval_ads_delay", and SetIntervalDelay can replace it later.
 * nextIntervalAdTime holds the schedule and is kept in statics. When no ad is ready, the next try
 * moves onFailedToShowDelay seconds ahead. While focus is lost, checks stop, and on return both
 * timers shift by the time spent away. A delay of 0 disables the component, which stops its
 * Update.
 */
using UnityEngine;
using Advertisement;

public class IntervalAdsController : AbstractSingletone<IntervalAdsController>
{
    protected static bool printDebug = false;

    static float lastAdTime = 0f; // Последнее время показа рекламы
    static float intervalDelay = 120f;  // Интервал между показами не актиров. рекламы
    static float lastInFocusTime = 0;
    static bool isOutOfFocus = false;
    static float onFailedToShowDelay = 15f; // Отодвинем показ интерстициала на следующие X секунд, если реклама не готова
    static float nextIntervalAdTime = 0f;

    protected override void OnInstanceAwake()
    {
        base.OnInstanceAwake();

        lastAdTime = Time.realtimeSinceStartup;

        int delayValue = 0;

        Tools.SDKKeychain.Parse();
        // If the key is missing or not an integer, delayValue stays 0, and SetIntervalDelay then
        // turns interval ads off.
        int.TryParse(Tools.SDKKeychain.GetKey("interval_ads_delay"), out delayValue);

        IntervalAdsController.SetIntervalDelay(delayValue);
    }

    public static void SetIntervalDelay(float value)
    {
        if (value <= 0)
        {
            value = 0;
        }
        else if (onFailedToShowDelay > value)
        {
            // The retry delay is lowered to fit the interval: an interval of 10 turns the retry of
            // 15 into 10. It is never raised again.
            onFailedToShowDelay = value;
        }
        // Requires the instance to exist. Disabling the component stops Update and with it the
        // interval checks.
        s_Instance.enabled = value > 0;
        intervalDelay = value;
        // Counted from the last logged ad, so the time already elapsed is kept: an ad at 100 with
        // a new delay of 60 gives a next show at 160.
        nextIntervalAdTime = IntervalAdsController.lastAdTime + intervalDelay;
    }

    void Update()
    {
        CheckIntervalAd();
    }

    void CheckIntervalAd()
    {
        if (isOutOfFocus)
            return;

        if (intervalDelay > 0 && Time.unscaledTime >= nextIntervalAdTime)
        {
            if (printDebug)
                Debug.Log("Показ рекламы по интервалу " + intervalDelay + " секунд");
            // The next time is set before showing; a not-ready ad moves it to the retry delay.
            nextIntervalAdTime = Time.unscaledTime + intervalDelay;
            Show(true);
        }
    }

    /// <summary>
    /// With logAdTime false, the ad is shown without touching any timer, and nothing happens when
    /// no ad is ready.
    /// </summary>
    public void Show(bool logAdTime = true)
    {
        if (AdsInterface.Interstitial.IsReady)
        {
            if (logAdTime)
            {
                IntervalAdsController.lastAdTime = Time.unscaledTime; // Логгируем время
                if (printDebug)
                    Debug.Log("Этот показ учтен в таймере последней рекламы.");
            }

            AdsInterface.Interstitial.Show();
        }
        else if (logAdTime) // Даже если рекламы нет - логгируем время, чтобы не спамить в отсутствии рекламы
        {
            if (printDebug) Debug.Log("Интервальная реклама не готова. Следующий показ через " + onFailedToShowDelay + " сек.");
            // Set into the future so the failed attempt counts as if an ad had been shown at the
            // retry moment.
            IntervalAdsController.lastAdTime = Time.unscaledTime + onFailedToShowDelay;
            nextIntervalAdTime = Time.unscaledTime + onFailedToShowDelay;
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus) // Запоминаем последнее время отсутствия в фокусе
        {
            lastInFocusTime = Time.realtimeSinceStartup;
            isOutOfFocus = true;
            if (printDebug) Debug.Log("Фокус потерян.");
        }
        else // Отодвигаем время показа рекламы на время нахождения вне фокуса
        {
            // Focus lost at 50 and regained at 80 gives 30, which is added to both timers, so the
            // time spent away does not count toward the interval.
            float timeFromFocusOut = Time.realtimeSinceStartup - lastInFocusTime;
            lastInFocusTime = Time.realtimeSinceStartup;

            if(lastAdTime > 0)
                lastAdTime += timeFromFocusOut;
            nextIntervalAdTime += timeFromFocusOut;

            isOutOfFocus = false;
            if (printDebug) Debug.Log("Фокус восстановлен, таймеры скорректированы. Таймер отодвинут на " + timeFromFocusOut + "c.");
        }
    }

    private void OnEnable()
    {
        if (s_Instance == this)
        {
            // If the component is enabled while the delay is 0, it is disabled again right away.
            s_Instance.enabled = intervalDelay > 0;
        }
    }
}
