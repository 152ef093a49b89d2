/*
 * Sends game analytics to Amplitude as one of the backends that AnalyticsInterface fans calls out
 * to. The component is a singleton that persists across scene loads: an instance already in the
 * scene is used, otherwise one is created on first access to Instance. It registers itself in the
 * shared controller list during Awake. Init reads the API key from SDKKeychain and only then sets
 * the amplitude field. Until that happens every log method returns without sending, except
 * LogGDPRAccept, which subscribes itself to callOnReadyToUse and is replayed once Init succeeds.
 */
using System.Collections.Generic;

using UnityEngine;

using Tools;

namespace Analytics
{
    public class AmplitudeAnalyticsController : BasicAnalyticsController
    {
        private static AmplitudeAnalyticsController s_Instance;

        /// <summary>
        /// Null until Init finds a key; every log method checks it first, so events logged earlier
        /// are dropped.
        /// </summary>
        private Amplitude amplitude;

        /// <summary>
        /// Deferred calls; Init invokes them right after amplitude.init, so each one finds
        /// amplitude already set and actually logs.
        /// </summary>
        private System.Action callOnReadyToUse;

        /// <summary>
        /// Lookup name passed to SDKKeychain.GetKey to fetch this backend's API key.
        /// </summary>
        private readonly string keystore = "amplitude";

        public static AmplitudeAnalyticsController Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    // Prefers an instance already present in the scene; a new GameObject is
                    // created only when none is found.
                    s_Instance = FindObjectOfType(typeof(AmplitudeAnalyticsController)) as AmplitudeAnalyticsController;

                    if (s_Instance == null)
                    {
                        GameObject obj = new GameObject(typeof(AmplitudeAnalyticsController).Name);
                        DontDestroyOnLoad(obj);
                        // AddComponent runs Awake straight away, which also sets s_Instance and
                        // adds the component to the shared controller list.
                        s_Instance = obj.AddComponent(typeof(AmplitudeAnalyticsController)) as AmplitudeAnalyticsController;
                    }

                    else
                    {
                        DontDestroyOnLoad(s_Instance.gameObject);
                    }
                }

                return s_Instance;
            }
        }

        protected override void Awake()
        {
            // The first instance to wake becomes the singleton. Any later copy destroys its own
            // GameObject and returns before base.Awake, so it never enters the controller list and
            // events are not sent twice.
            if(s_Instance == null)
            {
                s_Instance = this;
                DontDestroyOnLoad(transform.gameObject);
            }
            else if(this != s_Instance)
            {
                Destroy(gameObject);
                return;
            }

            base.Awake();
        }

        public override void Init()
        {
            // A missing or empty key leaves amplitude null. Every log call then stays a no-op, and
            // any deferred GDPR call stays pending.
            string key = Tools.SDKKeychain.GetKey(keystore);

            if(!string.IsNullOrEmpty(key))
            {
                amplitude = Amplitude.Instance;
                amplitude.logging = true;
                amplitude.trackSessionEvents(true);
                amplitude.init(key);

                // Runs only after init, so deferred calls such as LogGDPRAccept see a non-null
                // amplitude and take their logging branch.
                if(callOnReadyToUse != null)
                {
                    callOnReadyToUse();
                }

                if(printDebug)
                {
                    Debug.Log("Amplitude is ready to use");
                }
            }
            else
            {
                if(printDebug)
                {
                    Debug.Log("Amplitude key is NULL or empty");
                }
            }
        }

        public override void LogCustomEvent(string name)
        {
            if(amplitude == null) return;

            amplitude.logEvent(name);

            if(printDebug)
            {
                Debug.Log("LogCustomEvent: " + name);
            }
        }

        public override void LogCustomEvent(string name, Dictionary<string, object> dict)
        {
            if(amplitude == null) return;

            amplitude.logEvent(name, dict);

            if(printDebug)
            {
                string debug = "LogCustomEvent: " + name + ", dict: ";
                foreach(KeyValuePair<string, object> entry in dict)
                {
                    debug += (entry.Key + "=" + entry.Value + "; ");
                }
                Debug.Log(debug);
            }
        }

        /// <summary>
        /// Shared by the three typed public overloads. It wraps the single parameter in a one-entry
        /// dictionary, so all three send the same shape: the event name plus one property.
        /// </summary>
        private void LogCustomEvent(string name, string param, object value)
        {
            if(amplitude == null) return;

            Dictionary<string, object> dict = new Dictionary<string, object>(1);
            dict.Add(param, value);

            amplitude.logEvent(name, dict);

            if(printDebug)
            {
                Debug.Log("LogCustomEvent: " + name + " (" + param + "; " + value + ")");
            }
        }

        public override void LogCustomEvent(string name, string param, float value)
        {
            // The cast to object is what binds this call to the private overload. Without it, the
            // call would resolve back to this float overload and recurse.
            LogCustomEvent(name, param, (object)value);
        }

        public override void LogCustomEvent(string name, string param, string value)
        {
            LogCustomEvent(name, param, (object)value);
        }

        public override void LogCustomEvent(string name, string param, int value)
        {
            LogCustomEvent(name, param, (object)value);
        }

        public override void LogLevelStart(int number)
        {
            if(amplitude == null) return;

            // The level number goes under the key level, the same key that LogLevelComplete,
            // LogLevelFailed and LogPlayerDies use.
            Dictionary<string, object> dict = new Dictionary<string, object>(1);
            dict.Add("level", number);

            amplitude.logEvent("levelStart", dict);

            if(printDebug)
            {
                Debug.Log("LogLevelStart: " + number);
            }
        }

        public override void LogLevelComplete(int number)
        {
            if(amplitude == null) return;

            Dictionary<string, object> dict = new Dictionary<string, object>(1);
            dict.Add("level", number);

            amplitude.logEvent("levelComplete", dict);

            if(printDebug)
            {
                Debug.Log("LogLevelComplete: " + number);
            }
        }

        public override void LogLevelFailed(int number, int attempt)
        {
            if(amplitude == null) return;

            Dictionary<string, object> dict = new Dictionary<string, object>(2);
            dict.Add("level", number);
            dict.Add("attempts_count", attempt);

            amplitude.logEvent("levelFailed", dict);

            if(printDebug)
            {
                Debug.Log("LogLevelFailed: " + number + ", attempt " + attempt);
            }
        }

        /// <summary>
        /// A step of zero or less, including the default, logs the event with no properties. A step
        /// of 3 sends tutorialComplete with step=3.
        /// </summary>
        public override void LogTutorialComplete(int step = 0)
        {
            if(amplitude == null) return;

            if(step > 0)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>(1);
                dict.Add("step", step);

                amplitude.logEvent("tutorialComplete", dict);
            }
            else
            {
                amplitude.logEvent("tutorialComplete");
            }

            if(printDebug)
            {
                Debug.Log("LogTutorialComplete: " + step);
            }
        }

        public override void LogPlayerDies(int number, int attempt)
        {
            if(amplitude == null) return;

            Dictionary<string, object> dict = new Dictionary<string, object>(2);
            dict.Add("level", number);
            dict.Add("attempts_count", attempt);

            amplitude.logEvent("playerDies", dict);

            if(printDebug)
            {
                Debug.Log("LogPlayerDies: " + number + ", attempt " + attempt);
            }
        }

        public override void LogEquip(string name)
        {
            if(amplitude == null) return;

            Dictionary<string, object> dict = new Dictionary<string, object>(2);
            dict.Add("name", name);

            amplitude.logEvent("Equip", dict);

            if(printDebug)
            {
                Debug.Log("LogEquip: " + name);
            }
        }

        public override void LogErrorShown(string message)
        {
            if(amplitude == null) return;

            Dictionary<string, object> dict = new Dictionary<string, object>(1);
            dict.Add("message", message);

            amplitude.logEvent("errorShown", dict);

            if(printDebug)
            {
                Debug.Log("LogErrorShown: " + message);
            }
        }

        public override void LogUserLogin()
        {
            if(amplitude == null) return;

            amplitude.logEvent("userLogin");

            if(printDebug)
            {
                Debug.Log("LogUserLogin");
            }
        }

        public override void LogUserLogout()
        {
            if(amplitude == null) return;

            amplitude.logEvent("userLogout");

            if(printDebug)
            {
                Debug.Log("LogUserLogout");
            }
        }

        public override void LogGDPRAccept()
        {
            // Before Init has set amplitude, this method subscribes itself to callOnReadyToUse and
            // returns, and Init invokes it later. Each early call adds one more subscription, so
            // two calls made before Init log two events.
            if(amplitude == null)
            {
                callOnReadyToUse += LogGDPRAccept;
                return;
            }
            amplitude.logEvent("GDPRAccept");

            if(printDebug)
            {
                Debug.Log("LogGDPRAccept");
            }
        }
    }
}
