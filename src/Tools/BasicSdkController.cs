/*
 * Base for SDK wrapper components. Each instance joins a static list in Awake, each subclass
 * supplies Init, and only a subclass can set isActive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tools
{
    public abstract class BasicSdkController : MonoBehaviour
    {
        public bool isActive
        {
            get;
            protected set;
        }

        protected static bool printDebug = false;

        protected static List<BasicSdkController> presentedControllers = new List<BasicSdkController>();

        public static List<BasicSdkController> PresentedControllers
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

        public abstract void Init();
    }
}
