/*
 * Sets the contract that every analytics backend implements and keeps the static registry that
 * AnalyticsInterface reads. Each subclass instance appends itself to the registry in Awake. The
 * abstract methods fall into init, generic custom events, game progress, economy and feature
 * events.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    public abstract class BasicAnalyticsController : MonoBehaviour
    {
        /// <summary>
        /// Static and shared by all subclasses; it defaults to false.
        /// </summary>
        protected static bool printDebug;

        /// <summary>
        /// One list for all subclasses; nothing here removes entries from it.
        /// </summary>
        protected static List<BasicAnalyticsController> presentedControllers = new List<BasicAnalyticsController>();

        public static List<BasicAnalyticsController> PresentedControllers
        {
            get 
            {
                return presentedControllers;
            }
        }

        /// <summary>
        /// A subclass that overrides Awake must call base.Awake, or AnalyticsInterface will never
        /// reach it.
        /// </summary>
        protected virtual void Awake()
        {
            presentedControllers.Add(this);
        }

        // init

        public abstract void Init();

        // default

        public abstract void LogCustomEvent(string name);

        public abstract void LogCustomEvent(string name, string param, int value);

        public abstract void LogCustomEvent(string name, string param, string value);

        public abstract void LogCustomEvent(string name, string param, float value);

        public abstract void LogCustomEvent(string name, Dictionary<string, object>dict);

        // game

        public abstract void LogLevelStart(int number);

        public abstract void LogLevelComplete(int number);

        public abstract void LogLevelFailed(int number, int attempt);

        /// <summary>
        /// The implementations shown treat a step of zero or less as having no step.
        /// </summary>
        public abstract void LogTutorialComplete(int step = 0);

        public abstract void LogPlayerDies(int number, int attempt);

        // economic

        public abstract void LogEquip(string name);

        // features

        public abstract void LogErrorShown(string message);

        public abstract void LogUserLogin();

        public abstract void LogUserLogout();

        public abstract void LogGDPRAccept();
    }
}
