/*
 * Runs Firebase's dependency check once per process and passes its result to every caller, whether
 * the caller asks before, during or after the check. All state is static. The first constructor
 * call creates PendingActions, queues its callbacks and starts RunCheck. Calls made while the
 * check is running queue behind it under PendingActionsLock, and once the result is known the
 * flags answer directly. The continuation sets one of the two flags, runs the queue in order under
 * the lock, then sets it to null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase;

namespace Tools
{
    public class FirebaseHelper
    {
        /// <summary>
        /// Null both before the first request and after the check has drained it; the constructor
        /// tells these two cases apart by checking the result flags first.
        /// </summary>
        static Queue<Action> PendingActions = null;
        static readonly object PendingActionsLock = new object();

        static bool printDebug = false;
        static bool isReadyToUse = false;
        static bool isNotSafeToUse = false;

        public FirebaseHelper(Action OnReadyToUse, Action OnNotSafeToUse)
        {
            // if isReadyToUse then action
            if(isReadyToUse || isNotSafeToUse)
            {
                ExecuteActions(OnReadyToUse, OnNotSafeToUse);
                return;
            }

            // if PendingActions is null then run check and add action
            if(PendingActions == null)
            {
                PendingActions = new Queue<Action>();
                PendingActions.Enqueue(delegate
                    {
                        ExecuteActions(OnReadyToUse, OnNotSafeToUse);
                    });
                RunCheck();
                return;
            }

            // lock PendingActions, add actions and unlock; a queue drained meanwhile means the result
            // is there, so the actions run at once
            else
            {
                lock(PendingActionsLock)
                {
                    if(PendingActions != null)
                    {
                        PendingActions.Enqueue(delegate
                            {
                                ExecuteActions(OnReadyToUse, OnNotSafeToUse);
                            });
                        return;
                    }
                }
                ExecuteActions(OnReadyToUse, OnNotSafeToUse);
            }
        }

        void RunCheck()
        {
            // The continuation runs when the async check completes, not on the caller's stack, so
            // every queued callback runs from there.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => 
                {
                    DependencyStatus status = task.Result;

                    if(status == DependencyStatus.Available)
                    {
                        isReadyToUse = true;
                    }
                    else
                    {
                        if(printDebug)
                        {
                            Debug.Log(String.Format("Firebase is not safe to use here. Could not resolve all Firebase dependencies: {0}", status));
                        }

                        isNotSafeToUse = true;
                    }

                    if(PendingActions != null)
                    {
                        lock(PendingActionsLock)
                        {
                            while(PendingActions.Count > 0)
                            {
                                Action action = PendingActions.Dequeue();
                                action();
                            }

                            PendingActions = null;
                        }
                    }
                });
        }

        void ExecuteActions(Action OnReadyToUse, Action OnNotSafeToUse)
        {
            // A failed check wins over readiness; while neither flag is set, neither callback
            // runs.
            if(isNotSafeToUse)
            {
                if(OnNotSafeToUse != null)
                {
                    OnNotSafeToUse();
                }
            }
            else if(isReadyToUse && OnReadyToUse != null)
            {
                OnReadyToUse();
            }
        }
    }
}
