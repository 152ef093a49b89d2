/*
 * Sends game analytics to Firebase Analytics as another backend behind AnalyticsInterface. It uses
 * the same scene-persistent singleton and registration pattern as the Amplitude controller. Init
 * hands two callbacks to FirebaseHelper, which runs the dependency check once per process and then
 * calls OnReadyToUse or OnNotSafeToUse. OnReadyToUse sets the static isActive flag that every log
 * method checks first, so events sent before then are dropped. The exception is LogGDPRAccept,
 * which queues itself on callOnReadyToUse.
 */
using System.Collections.Generic;

using UnityEngine;
using Firebase.Analytics;
using Firebase.InstanceId;
using Firebase;

using System.Threading.Tasks;

using Tools;

namespace Analytics
{
    public class FirebaseAnalyticsController : BasicAnalyticsController
    {
        private static FirebaseAnalyticsController s_Instance;

        public static FirebaseAnalyticsController Instance
        {
            get
            {
                if(s_Instance == null)
                {
                    s_Instance = FindObjectOfType(typeof(FirebaseAnalyticsController)) as FirebaseAnalyticsController;

                    if(s_Instance == null)
                    {
                        GameObject obj = new GameObject(typeof(FirebaseAnalyticsController).Name);
                        DontDestroyOnLoad(obj);
                        s_Instance = obj.AddComponent(typeof(FirebaseAnalyticsController)) as FirebaseAnalyticsController;
                    }

                    else
                    {
                        DontDestroyOnLoad(s_Instance.gameObject);
                    }
                }

                return s_Instance;
            }
        }

        /// <summary>
        /// Static, and nothing here resets it, so it stays true for the rest of the process once
        /// OnReadyToUse has run.
        /// </summary>
        private static bool isActive;

        /// <summary>
        /// Deferred calls that OnReadyToUse runs after isActive is set.
        /// </summary>
        private System.Action callOnReadyToUse;

        /// <summary>
        /// Set by OnNotSafeToUse when the dependency check does not report Firebase as available.
        /// </summary>
        private static bool isBroken;

        private System.Action callOnNotSafeToUse;

        protected override void Awake()
        {
            // Same singleton rule as the Amplitude controller: a later copy destroys itself before
            // base.Awake, so only one Firebase backend is ever registered.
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
            // The helper object is not kept, because FirebaseHelper's static state holds the
            // callbacks until the check finishes. An Init made after the check has finished calls
            // back at once.
            new FirebaseHelper(OnReadyToUse, OnNotSafeToUse);
        }

        void LogcatInstanceID()
        {
            // Fetches the instance ID token asynchronously and prints it only if the task finished
            // without being cancelled or faulting; a failure prints nothing.
            Task<string> task = FirebaseInstanceId.DefaultInstance.GetTokenAsync();

            task.ContinueWith(task2 =>
                {
                    if (!(task2.IsCanceled || task2.IsFaulted) && task2.IsCompleted) 
                    {
                        Debug.Log(string.Format("Firebase Instance ID Token {0}", task2.Result));
                    }
                });
        }

        void OnReadyToUse()
        {
            // Set before the deferred calls run, so LogGDPRAccept takes its logging branch instead
            // of queuing itself again.
            isActive = true;

            if(printDebug)
            {
                Debug.Log("Firebase is ready to use");
            }
            if(callOnReadyToUse != null)
            {
                callOnReadyToUse();
            }

            LogcatInstanceID();
        }

        void OnNotSafeToUse()
        {
            isBroken = true;

            if(callOnNotSafeToUse != null)
            {
                callOnNotSafeToUse();
            }
        }

        public override void LogCustomEvent(string name)
        {
            if(!isActive) return;

            FirebaseAnalytics.LogEvent(name);

            if(printDebug)
            {
                Debug.Log("LogCustomEvent: " + name);
            }
        }

        public override void LogCustomEvent(string name, string param, int value)
        {
            if(!isActive) return;

            FirebaseAnalytics.LogEvent(name, param, value);

            if(printDebug)
            {
                Debug.Log("LogCustomEvent: " + name + " (" + param + "; " + value + ")");
            }
        }

        public override void LogCustomEvent(string name, string param, string value)
        {
            if(!isActive) return;

            FirebaseAnalytics.LogEvent(name, param, value);

            if(printDebug)
            {
                Debug.Log("LogCustomEvent: " + name + " (" + param + "; " + value + ")");
            }
        }

        public override void LogCustomEvent(string name, string param, float value)
        {
            if(!isActive) return;

            // The float is widened to double, so Firebase records it as a floating-point
            // parameter.
            FirebaseAnalytics.LogEvent(name, param, (double)value);

            if(printDebug)
            {
                Debug.Log("LogCustomEvent: " + name + " (" + param + "; " + value + ")");
            }
        }

        public override void LogCustomEvent(string name, Dictionary<string, object> dict)
        {
            if(!isActive) return;

            // Every value is converted with ToString, so numbers reach Firebase as text: an entry
            // score mapped to 12 becomes a string parameter score with the text 12.
            Parameter[] array = new Parameter[dict.Count];
            int i = 0;
            foreach(KeyValuePair<string, object> entry in dict)
            {
                array[i] = new Parameter(entry.Key, entry.Value.ToString());
                i++;
            }

            FirebaseAnalytics.LogEvent(name, array);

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

        public override void LogLevelStart(int number)
        {
            if(!isActive) return;

            FirebaseAnalytics.LogEvent("levelStart", FirebaseAnalytics.ParameterLevel, number);

            if(printDebug)
            {
                Debug.Log("LogLevelStart: " + number);
            }
        }

        public override void LogLevelComplete(int number)
        {
            if(!isActive) return;

            FirebaseAnalytics.LogEvent("levelComplete", FirebaseAnalytics.ParameterLevel, number);

            if(printDebug)
            {
                Debug.Log("LogLevelComplete: " + number);
            }
        }

        public override void LogLevelFailed(int number, int attempt)
        {
            if(!isActive) return;

            // Both ints are cast to long so that Parameter builds integer parameters.
            Parameter[] parameters = {
                new Parameter(FirebaseAnalytics.ParameterLevel, (long)number),
                new Parameter("attempts_count", (long)attempt)
            };

            FirebaseAnalytics.LogEvent("levelFailed", parameters);

            if(printDebug)
            {
                Debug.Log("LogLevelFailed: " + number + ", attempt " + attempt);
            }
        }

        public override void LogTutorialComplete(int step = 0)
        {
            if(!isActive) return;

            // A step of zero or less logs the event without a step parameter, the same as the
            // Amplitude controller does.
            if(step > 0)
            {
                FirebaseAnalytics.LogEvent("tutorialComplete", "step", step);
            }
            else
            {
                FirebaseAnalytics.LogEvent("tutorialComplete");
            }

            if(printDebug)
            {
                Debug.Log("LogTutorialComplete: " + step);
            }
        }

        public override void LogPlayerDies(int number, int attempt)
        {
            if(!isActive) return;

            Parameter[] parameters = {
                new Parameter(FirebaseAnalytics.ParameterLevel, (long)number),
                new Parameter("attempts_count", (long)attempt)
            };

            FirebaseAnalytics.LogEvent("playerDies", parameters);

            if(printDebug)
            {
                Debug.Log("LogPlayerDies: " + number + ", attempt " + attempt);
            }
        }

        public override void LogEquip(string name)
        {
            if(!isActive) return;

            FirebaseAnalytics.LogEvent("Equip", "name", name);

            if(printDebug)
            {
                Debug.Log("LogEquip: " + name);
            }
        }

        public override void LogErrorShown(string message)
        {
            if(!isActive) return;

            // The message is sent under Firebase's ParameterValue key, while the Amplitude
            // controller uses the key message.
            FirebaseAnalytics.LogEvent("errorShown", FirebaseAnalytics.ParameterValue, message);

            if(printDebug)
            {
                Debug.Log("LogErrorShown: " + message);
            }
        }

        public override void LogUserLogin()
        {
            if(!isActive) return;

            FirebaseAnalytics.LogEvent("userLogin");

            if(printDebug)
            {
                Debug.Log("LogUserLogin");
            }
        }

        public override void LogUserLogout()
        {
            if(!isActive) return;

            FirebaseAnalytics.LogEvent("userLogout");

            if(printDebug)
            {
                Debug.Log("LogUserLogout");
            }
        }

        public override void LogGDPRAccept()
        {
            // Until OnReadyToUse runs, this call subscribes itself to callOnReadyToUse. Each early
            // call adds one subscription, and all of them replay once Firebase is ready.
            // OnNotSafeToUse never invokes them, so if the check fails they do not run.
            if(!isActive)
            {
                callOnReadyToUse += LogGDPRAccept;
                return;
            }
            FirebaseAnalytics.LogEvent("GDPRAccept");

            if(printDebug)
            {
                Debug.Log("LogGDPRAccept");
            }
        }
    }
}
