/*
 * Wraps Firebase Remote Config in one persisting component. Init passes a helper two callbacks:
 * the ready callback marks the component active, and the failure callback sets a static broken
 * flag. InitConfig stores defaults and either starts a fetch now or defers it to those callbacks.
 * Fetch waits on the Firebase task, optionally activates the fetched values and raises OnFetched.
 * The typed getters read live values once active, else the stored defaults, else a zero value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.RemoteConfig;
using UnityEngine;

namespace Tools
{
    public class FirebaseRemoteConfig : BasicSdkController
    {
        private static FirebaseRemoteConfig s_Instance;

        public static FirebaseRemoteConfig Instance
        {
            get
            {
                if (s_Instance == null)
                {
                   // Reuses a component already in the scene and pins it across loads; otherwise
                   // it creates a GameObject named after the type and adds one.
                   s_Instance  = (FirebaseRemoteConfig) FindObjectOfType(typeof(FirebaseRemoteConfig));
                   if (s_Instance  == null)
                   {
                     GameObject container = new GameObject(typeof(FirebaseRemoteConfig).Name);
                     DontDestroyOnLoad(container);
                     s_Instance  = container.AddComponent(typeof(FirebaseRemoteConfig)) as FirebaseRemoteConfig;
                   }
                   else
                   {
                     DontDestroyOnLoad(s_Instance.gameObject);
                   }
                }
                
                return s_Instance;
            }
        }

        private Action callOnReadyToUse;

        protected override void Awake()
        {
            
             // Keeps only the first instance; a later copy destroys itself and returns before
             // base.Awake, so the base setup runs just for the kept instance.
             if (s_Instance == null)
               {
                   s_Instance = this;
                   DontDestroyOnLoad(transform.gameObject);
               }
               else 
               {
                   if (this != s_Instance)
                   {
                      Destroy(gameObject);
                      return;
                   }
               }
               
               base.Awake();
        }

        /// <summary>
        /// Static and never cleared here, so once failure is reported, later InitConfig calls on an
        /// inactive component raise OnFetched straight away.
        /// </summary>
        private static bool isBroken;
        public Dictionary<string, object> defaultConfig { get; private set; }

        private Action callOnNotSafeToUse;

        public static Action OnFetched;

        public override void Init()
        {
            new FirebaseHelper(OnReadyToUse, OnNotSafeToUse);
        }

        private void OnReadyToUse()
        {
            isActive = true;
            if (printDebug)
                Debug.Log("Firebase is ready to use");

            callOnReadyToUse?.Invoke();
        }

        private void OnNotSafeToUse()
        {
            isBroken = true;
            callOnNotSafeToUse?.Invoke();
        }

        /// <summary>
        /// Persisted in PlayerPrefs so the flag outlives the session: it is 0 before the first
        /// completed fetch and 1 after it.
        /// </summary>
        private static bool isFetchedOnce
        {
            get => PlayerPrefs.GetInt("REMOTECONFIG_FETCHED", 0) == 1;
            set
            {
                PlayerPrefs.SetInt("REMOTECONFIG_FETCHED", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Before Firebase is ready, setup is queued on the ready callback, and each call adds
        /// another handler. On failure, reported before or after this call, OnFetched is still
        /// raised, so listeners waiting on it are released.
        /// </summary>
        public void InitConfig(Dictionary<string, object> defaults, bool activateAfterFetch = true)
        {
            defaultConfig = defaults;
            if (isActive)
            {
                InitInternal(defaults, activateAfterFetch);
            }
            else if (isBroken)
            {
                OnFetched?.Invoke();
            }
            else
            {
                // Handlers are attached to Instance, so the queued work lands on the kept
                // singleton even if this method was reached on another object.
                Instance.callOnReadyToUse += () => { InitInternal(defaults, activateAfterFetch); };
                Instance.callOnNotSafeToUse += delegate
                {
                    OnFetched?.Invoke();
                };
            }
        }

        private void InitInternal(Dictionary<string, object> defaults, bool activateAfterFetch)
        {
            Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);
            Instance.StartCoroutine(Instance.Fetch(activateAfterFetch));
        }

        public void ActivateFetched()
        {
            if (isActive)
            {
                Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
                if (printDebug)
                    Debug.Log("RemoteConfig is activate fetched");
            }
        }

        private IEnumerator Fetch(bool activateAfterFetch)
        {
            if (printDebug)
                Debug.Log("RemoteConfig is fetching");

            var cacheValidityTime = Firebase.RemoteConfig.FirebaseRemoteConfig.DefaultCacheExpiration;

            // On the first fetch on this device the cache age is zero, which forces fresh values;
            // later fetches accept cached data up to the default expiration.
            if (!isFetchedOnce)
            {
                cacheValidityTime = TimeSpan.Zero;
            }

            var asyncTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(cacheValidityTime);


            while (!asyncTask.IsCompleted)
            {
                yield return null;
            }

            // Set once the task completes, so the next launch uses the default cache age.
            isFetchedOnce = true;

            if (activateAfterFetch)
            {
                ActivateFetched();
            }

            OnFetched?.Invoke();

            if (printDebug)
                Debug.Log("RemoteConfig is fetched");
        }

        public string GetString(string key)
        {
            // Once the component is active, Firebase's value wins; before that the stored default
            // is used, else an empty string.
            if (isActive)
                return Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key, null).StringValue;


            if (defaultConfig != null && defaultConfig.ContainsKey(key))
                return (string)defaultConfig[key];

            return string.Empty;
        }

        public int GetInt(string key)
        {
            // The long from Firebase is narrowed to int, so only values within int range come back
            // unchanged.
            if (isActive)
                return (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key, null).LongValue;


            // Unboxing needs the default stored as a boxed int exactly; a long such as 5L would
            // throw InvalidCastException.
            if (defaultConfig != null && defaultConfig.ContainsKey(key))
                return (int) defaultConfig[key];

            return 0;
        }

        public float GetFloat(string key)
        {
            if (isActive)
                return (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key, null).DoubleValue;

            // The same unboxing rule applies: a default written as 0.5 is a double and fails this
            // cast, while 0.5f works.
            if (defaultConfig != null && defaultConfig.ContainsKey(key))
                return (float) defaultConfig[key];

            return 0;
        }

        public bool GetBool(string key)
        {
            if (isActive)
                return Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key, null).BooleanValue;


            if (defaultConfig != null && defaultConfig.ContainsKey(key))
                return (bool) defaultConfig[key];

            return false;
        }
    }
}
