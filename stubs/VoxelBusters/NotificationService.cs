// Stand-in for the native notifications plugin (VoxelBusters.NativePlugins): local notifications kept and delivered while the game runs; no push service.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    /// <summary>
    /// Imitates the notifications plugin's service. A service object is made lazily and schedules
    /// local notifications under increasing numeric ids. On each frame it delivers those whose fire
    /// date has passed through the static receive event and moves daily ones on by a day. Remote
    /// registration only reports an error.
    /// </summary>
    [Flags]
    public enum NotificationType { None = 0, Badge = 1, Sound = 2, Alert = 4 }

    public enum eNotificationRepeatInterval { NONE, DAY }

    public class CrossPlatformNotification
    {
        public class iOSSpecificProperties
        {
            public bool HasAction { get; set; }
            public string AlertAction { get; set; }
        }

        public class AndroidSpecificProperties
        {
            public string ContentTitle { get; set; }
        }

        public string AlertBody { get; set; }
        public DateTime FireDate { get; set; }
        public eNotificationRepeatInterval RepeatInterval { get; set; }
        public IDictionary UserInfo { get; set; }
        public iOSSpecificProperties iOSProperties { get; set; }
        public AndroidSpecificProperties AndroidProperties { get; set; }
    }

    public static class NPBinding
    {
        static NotificationService service;

        /// <summary>The plugin's service object, made on first use and kept across scenes.</summary>
        public static NotificationService NotificationService
        {
            get
            {
                if (service == null)
                {
                    var go = new GameObject("NPBinding");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    service = go.AddComponent<NotificationService>();
                }
                return service;
            }
        }
    }

    public class NotificationService : MonoBehaviour
    {
        public static event Action<string, string> DidFinishRegisterForRemoteNotificationEvent;
        public static event Action<CrossPlatformNotification> DidLaunchWithLocalNotificationEvent;
        public static event Action<CrossPlatformNotification> DidLaunchWithRemoteNotificationEvent;
        public static event Action<CrossPlatformNotification> DidReceiveLocalNotificationEvent;
        public static event Action<CrossPlatformNotification> DidReceiveRemoteNotificationEvent;

        static int lastId;
        readonly Dictionary<string, CrossPlatformNotification> scheduled = new Dictionary<string, CrossPlatformNotification>();
        NotificationType enabledTypes;

        public void RegisterNotificationTypes(NotificationType types) => enabledTypes = types;
        public NotificationType EnabledNotificationTypes() => enabledTypes;

        /// <summary>No push service exists here, so registering answers with an error.</summary>
        public void RegisterForRemoteNotifications() =>
            DidFinishRegisterForRemoteNotificationEvent?.Invoke(null, "Remote notifications are not available: there is no push service.");

        public void UnregisterForRemoteNotifications() { }

        public string ScheduleLocalNotification(CrossPlatformNotification notification)
        {
            string id = (++lastId).ToString();
            scheduled[id] = notification;
            return id;
        }

        public void CancelLocalNotification(string id) => scheduled.Remove(id);
        public void CancelAllLocalNotification() => scheduled.Clear();
        public void ClearNotifications() { }

        /// <summary>Delivers each notification whose fire date has passed; a daily one moves on a day.</summary>
        void Update()
        {
            foreach (var pair in scheduled.Where(p => p.Value.FireDate <= DateTime.Now).ToList())
            {
                var n = pair.Value;
                if (n.RepeatInterval == eNotificationRepeatInterval.DAY)
                    n.FireDate = n.FireDate.AddDays(1);
                else
                    scheduled.Remove(pair.Key);
                DidReceiveLocalNotificationEvent?.Invoke(n);
            }
        }
    }
}
