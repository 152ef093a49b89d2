using UnityEngine;
using Advertisement;
using UnityEngine.Events;

public class AdsData : MonoBehaviour
{
    /// <summary>
    /// Assigned in the first AdsData's Awake; CheckInstance finds it through FindObjectOfType when
    /// it is read before that.
    /// </summary>
    public static AdsData instance;

    // Параметры показа реклам
    [Header("Параметры интервальной рекламы")]
    [SerializeField] private float intervalAdsDelay = 120f; // Интервал между показами в секундах. 0 для отключения груп-рекламы

    private void Awake()
    {
        // A second AdsData removes only this component, keeping its GameObject, so the first
        // instance stays the one used.
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
    
    public static float IntervalAdsDelay
    {
        get
        {
            CheckInstance();
            return instance.intervalAdsDelay;
        }
        set
        {
            // Negative intervals are clamped to 0, which disables interval ads.
            if(value < 0)
            {
                value = 0;
                Debug.LogWarning("Отрицательный интервал!", instance);
            }
            CheckInstance();
            instance.intervalAdsDelay = value;
            // The new value is pushed to IntervalAdsController so its timer is recomputed from the
            // last ad time.
            IntervalAdsController.SetIntervalDelay(value);
        }
    }
    
    static void CheckInstance()
    {
        if (instance == null)
            instance = FindObjectOfType<AdsData>();
    }
}
