/*
 * Gives game code one static entry point for analytics. Each method forwards the same call, with
 * the same arguments, to every controller in BasicAnalyticsController's shared list, in
 * registration order. Controllers join that list in their own Awake, so only those already awake
 * when a call is made receive it. Init has to be called after they register for their SDKs to
 * start. Whether a call is sent, dropped or deferred is decided by each controller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    public static class AnalyticsInterface
    {
        private static bool printDebug = true;

        /// <summary>
        /// Returns the base class's static list itself rather than a copy, so controllers
        /// registered later are reached by later calls.
        /// </summary>
        private static List<BasicAnalyticsController> PresentedControllers { get { return BasicAnalyticsController.PresentedControllers; } }

        public static void Init()
        {
            // Each controller's Init starts its own SDK; calling it again calls every registered
            // Init again.
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].Init();
            }
        }

        /// <summary>
        /// With an empty list, this and every other forwarding method does nothing.
        /// </summary>
        public static void LogCustomEvent(string name)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogCustomEvent(name);
            }
        }

        public static void LogCustomEvent(string name, string param, int value)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogCustomEvent(name, param, value);
            }
        }

        public static void LogCustomEvent(string name, string param, string value)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogCustomEvent(name, param, value);
            }
        }

        public static void LogCustomEvent(string name, string param, float value)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogCustomEvent(name, param, value);
            }
        }

        /// <summary>
        /// The same dictionary object is handed to each controller in turn.
        /// </summary>
        public static void LogCustomEvent(string name, Dictionary<string, object> dict)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogCustomEvent(name, dict);
            }
        }

        public static void LogLevelStart(int number)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogLevelStart(number);
            }
        }

        public static void LogLevelComplete(int number)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogLevelComplete(number);
            }
        }

        public static void LogLevelFailed(int number, int attempt)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogLevelFailed(number, attempt);
            }
        }

        /// <summary>
        /// The default step of 0 is passed through unchanged, and the shown backends then log
        /// tutorialComplete with no step value.
        /// </summary>
        public static void LogTutorialComplete(int step = 0)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogTutorialComplete(step);
            }
        }

        public static void LogPlayerDies(int number, int attempt)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogPlayerDies(number, attempt);
            }
        }

        public static void LogEquip(string name)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogEquip(name);
            }
        }

        public static void LogErrorShown(string message)
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogErrorShown(message);
            }
        }

        public static void LogUserLogin()
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogUserLogin();
            }
        }

        public static void LogUserLogout()
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogUserLogout();
            }
        }

        /// <summary>
        /// Controllers that are not ready yet may defer this call instead of dropping it; the shown
        /// ones replay it once their SDK becomes ready.
        /// </summary>
        public static void LogGDPRAccept()
        {
            for(int i = 0; i < PresentedControllers.Count; i++)
            {
                PresentedControllers[i].LogGDPRAccept();
            }
        }
    }
}
