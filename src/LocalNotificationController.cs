using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Tools;

/// <summary>
/// Forwards the plugin's static notification events to the public callbacks and wraps scheduling
/// and cancelling. Every public method is a no-op until Init has run.
/// </summary>
public class LocalNotificationController : BasicSdkController
{
	#region Callback
	public Action<string> OnFinishRegisterForRemoteNotification;
	public Action<JSONObject> OnLaunchWithLocalNotification;
	public Action<JSONObject> OnLaunchWithRemoteNotification;
	public Action<JSONObject> OnReceiveLocalNotification;
	public Action<JSONObject> OnReceiveRemoteNotification;
	#endregion 

	#region Fields

	private NotificationType m_notificationType = NotificationType.Alert;
	private ArrayList m_scheduledNotificationIDList = new ArrayList();

	#endregion
	#region Methods

	/// <summary>
	/// Asks for alert permission only, since m_notificationType is Alert, and then subscribes to
	/// the plugin's events.
	/// </summary>
	public override void Init()
	{
		RegisterNotificationTypes(m_notificationType);
		
		// Register for remote notification event
		NotificationService.DidFinishRegisterForRemoteNotificationEvent += DidFinishRegisterForRemoteNotificationEvent;

		// Register for notification received events
		NotificationService.DidLaunchWithLocalNotificationEvent += DidLaunchWithLocalNotificationEvent;
		NotificationService.DidLaunchWithRemoteNotificationEvent += DidLaunchWithRemoteNotificationEvent;
		NotificationService.DidReceiveLocalNotificationEvent += DidReceiveLocalNotificationEvent;
		NotificationService.DidReceiveRemoteNotificationEvent += DidReceiveRemoteNotificationEvent;

		// Set last. Until this point every public method returns early, and
		// ScheduleLocalNotification returns string.Empty.
		isActive = true;
	}

	/// <summary>
	/// The plugin events are static and would keep this destroyed component reachable, so its
	/// handlers must be removed here.
	/// </summary>
	private void OnDestroy()
	{
		// Unregister for remote notification event
		NotificationService.DidFinishRegisterForRemoteNotificationEvent -= DidFinishRegisterForRemoteNotificationEvent;
		
		// Unregister for notification received events
		NotificationService.DidLaunchWithLocalNotificationEvent -= DidLaunchWithLocalNotificationEvent;
		NotificationService.DidLaunchWithRemoteNotificationEvent -= DidLaunchWithRemoteNotificationEvent;
		NotificationService.DidReceiveLocalNotificationEvent -= DidReceiveLocalNotificationEvent;
		NotificationService.DidReceiveRemoteNotificationEvent -= DidReceiveRemoteNotificationEvent;
	}

	/// <summary>
	/// Create local notification object for schedule
	/// </summary>
	/// <param name="_title">Title</param>
	/// <param name="_message">Message</param>
	/// <param name="_data">Data</param>
	/// <param name="_fireAfterSec">Show after sec</param>
	/// <param name="_repeatInterval">Repeat interval</param>
	private CrossPlatformNotification CreateNotification(string _title, string _message, Dictionary<string, string> _data, long _fireAfterSec, eNotificationRepeatInterval _repeatInterval)
	{
		// create user info dictionary
		IDictionary userInfoRef = null;
		// UserInfo stays null when no data is passed.
		if (_data != null)
		{
			userInfoRef = _data;
		}

		// create iOS specific properties
		CrossPlatformNotification.iOSSpecificProperties iosProperties = new CrossPlatformNotification.iOSSpecificProperties();
		iosProperties.HasAction = true;
		// The same title is used as the iOS alert action and the Android content title.
		iosProperties.AlertAction = _title;
		
		// create Android specific properties
		CrossPlatformNotification.AndroidSpecificProperties androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
		androidProperties.ContentTitle = _title;
		
		// create notification
		CrossPlatformNotification newNotification = new CrossPlatformNotification();
		newNotification.AlertBody		= _message;
		// Local clock time. For example, a showAfter of 3600 at 20:00 fires at 21:00, and with DAY
		// repeat it fires at 21:00 every day after.
		newNotification.FireDate		= DateTime.Now.AddSeconds(_fireAfterSec);
		newNotification.RepeatInterval	= _repeatInterval;
		newNotification.UserInfo		= userInfoRef;
		newNotification.iOSProperties = iosProperties;
		newNotification.AndroidProperties = androidProperties;
		
		return newNotification;
	}

	/// <summary>
	/// Registers for notification types. Permission alert message is shown if required.
	/// </summary>
	/// <param name="_notificationTypes">Notification types.</param>
	private void RegisterNotificationTypes(NotificationType _notificationTypes)
	{
		// Registering for the application notification types. This method needs to be called at start for iOS devices.
		NPBinding.NotificationService.RegisterNotificationTypes(_notificationTypes);
	}

	/// <summary>
	/// Gets the types of the enabled notification.
	/// </summary>
	/// <returns>The enabled notification types.</returns>
	private NotificationType EnabledNotificationTypes()
	{
		// Application is still registered for notification service using RegisterNotificationType method.
		return NPBinding.NotificationService.EnabledNotificationTypes();
	}

	/// <summary>
	/// Registers for remote notifications.
	/// </summary>
	public void RegisterForRemoteNotifications()
	{
		if (!isActive) return;
		//----------------------------------------------
		// STEP 1:
		// Registering for remote notification service.
		
		NPBinding.NotificationService.RegisterForRemoteNotifications();
	}

	/// <summary>
	/// Unregisters for remote notifications.
	/// </summary>
	public void UnregisterForRemoteNotifications()
	{
		if (!isActive) return;
		//------------------------------------------------
		// STEP 1:
		// Unregistering for remote notification service.
		
		NPBinding.NotificationService.UnregisterForRemoteNotifications();
	}

	/// <summary>
	/// Returns the plugin's ID for the notification. Keep it to pass to CancelLocalNotification
	/// later.
	/// </summary>
	public string ScheduleLocalNotification(string title, string message, Dictionary<string, string> data, long showAfter, bool daily = false)
	{

		if (!isActive) return string.Empty;
		//----------------------------------------------
		// STEP 2:
		// Scheduling local notification.

		// schedule local notification
		var _notification = CreateNotification(title, message, data, showAfter, daily ? eNotificationRepeatInterval.DAY : eNotificationRepeatInterval.NONE);
		return ScheduleLocalNotificationInternal(_notification);
	}

	private string ScheduleLocalNotificationInternal(CrossPlatformNotification _notification)
	{
		return NPBinding.NotificationService.ScheduleLocalNotification(_notification);
	}

	/// <summary>
	/// Cancels the scheduled local notification
	/// </summary>
	/// <param name="_notificationID">Notification identifier.</param>
	public void CancelLocalNotification(string _notificationID)
	{
		if (!isActive) return;
		//----------------------------------------------
		// STEP 3: Canceling scheduled local notification.

		NPBinding.NotificationService.CancelLocalNotification(_notificationID);
	}

	/// <summary>
	/// Cancels all scheduled local notification.
	/// </summary>
	public void CancelAllLocalNotifications()
	{
		if (!isActive) return;
		//----------------------------------------------
		// STEP 4: Canceling all the scheduled local notification.

		NPBinding.NotificationService.CancelAllLocalNotification();
	}

	public void ClearNotifications()
	{
		if (!isActive) return;
		NPBinding.NotificationService.ClearNotifications();
	}

	#endregion



	#region Event Methods

	/// <summary>
	/// The payload is only built when someone subscribes. All four handlers send {"message":
	/// AlertBody, "data": UserInfo}.
	/// </summary>
	private void DidLaunchWithLocalNotificationEvent(CrossPlatformNotification _notification)
	{
		if (OnLaunchWithLocalNotification != null)
		{
			JSONObject pushData = new JSONObject();
			pushData.AddField("message", _notification.AlertBody);
			// The as-cast yields null whenever UserInfo is not a Dictionary<string, string>.
			pushData.AddField("data", new JSONObject(_notification.UserInfo as Dictionary<string, string>));
			OnLaunchWithLocalNotification.Invoke(pushData);
		}
	}

	private void DidLaunchWithRemoteNotificationEvent(CrossPlatformNotification _notification)
	{
		if (OnLaunchWithRemoteNotification != null)
		{
			JSONObject pushData = new JSONObject();
			pushData.AddField("message", _notification.AlertBody);
			pushData.AddField("data", new JSONObject(_notification.UserInfo as Dictionary<string, string>));
			OnLaunchWithRemoteNotification.Invoke(pushData);
		}
	}

	private void DidReceiveLocalNotificationEvent(CrossPlatformNotification _notification)
	{
		if (OnReceiveLocalNotification != null)
		{
			JSONObject pushData = new JSONObject();
			pushData.AddField("message", _notification.AlertBody);
			pushData.AddField("data", new JSONObject(_notification.UserInfo as Dictionary<string, string>));
			OnReceiveLocalNotification.Invoke(pushData);
		}
	}

	private void DidReceiveRemoteNotificationEvent(CrossPlatformNotification _notification)
	{
		if (OnReceiveRemoteNotification != null)
		{
			JSONObject pushData = new JSONObject();
			pushData.AddField("message", _notification.AlertBody);
			pushData.AddField("data", new JSONObject(_notification.UserInfo as Dictionary<string, string>));
			OnReceiveRemoteNotification.Invoke(pushData);
		}
	}

	private void DidFinishRegisterForRemoteNotificationEvent(string _deviceToken, string _error)
	{
		if (OnFinishRegisterForRemoteNotification != null)
		{
			// Subscribers get one string: the error text when one was reported, otherwise the
			// device token. Nothing marks which of the two it is.
			if (!String.IsNullOrEmpty(_error))
			{
				OnFinishRegisterForRemoteNotification.Invoke(_error);
			}
			else
			{
				OnFinishRegisterForRemoteNotification.Invoke(_deviceToken);
			}
		}
	}

	#endregion
}
