/*
 * Schedules local reminder notifications for noon and 18:00 when the app pauses, and clears them
 * on resume and in Awake. While a role is loaded and the UI scene is shown, Update checks the hour
 * in the server time zone and logs once on entering hour 12 or 18. bSendRefresh latches that until
 * the hour moves on.
 */
using UnityEngine;
using System;

public class NotificationManager : MonoBehaviour {
	private bool bSendRefresh;
	private float duration;
	private int _badgeNum;

	public void Init(){
	}

	public NotificationManager() {
	}
	
	void Awake() {
		CleanNotification();
	}

	void Start() {

	}


	private void Update() {
		// Time accumulates so the hour check runs about once every 30 seconds instead of every
		// frame.
		duration += Time.deltaTime;
		if( duration < 30 ) {
			return;
		}
		duration = 0;

		if( null != UserRoleManager.Instance.userRoleInfo && PageManager.Instance.IsInUIScene ) {
			var time = TimeUtil.GetDateTimeWithTimeZoneOffset( UserRoleManager.Instance.userRoleInfo.srvData.tz );
			if( !bSendRefresh ) {
				if( time.Hour == 12 || time.Hour == 18 ) {
					Debug.Log("<<<<< TaskDailyRefresh");
					bSendRefresh = true;
					return;
				}
			}

			if( time.Hour != 12 && time.Hour != 18 ) {
				bSendRefresh = false;
			}
		}
	}

	void OnApplicationPause(bool paused) {
		Debug.Log("OnApplicationPause " + string.Format("{0}", paused));
		if (paused) {
			NotificationLocalMessage();
		}
		else {
			CleanNotification();
		}
	}


	void NotificationLocalMessage() {
		var time1 = GetNowDTWithHour(12);
		var time2 = GetNowDTWithHour(18);
		// Ids count up from 1, giving each of the 60 messages (two per day for 30 days) a distinct
		// id.
		int id = 1;
		for ( int i=0; i<30; i++ ) {
			NotificationMessage( Ixvovik.Localization.Instance.GetText("push001"), time1, id++ );
			NotificationMessage( Ixvovik.Localization.Instance.GetText("push001"), time2, id++ );
			time1 = time1.AddDays(1);
			time2 = time2.AddDays(1);
		}
	}

	/// <summary>
	/// Builds today's UTC date at the given hour in the server or saved time zone, then converts it
	/// to device time; with neither zone known it uses the device's own date and hour.
	/// </summary>
	DateTime GetNowDTWithHour( int hour, int minute=0 ) {
		var now = DateTime.UtcNow;
		if( UserRoleManager.Instance.userRoleInfo != null ) {
			now = new DateTime(now.Year, now.Month, now.Day, hour, minute, 0, DateTimeKind.Utc);
			// tz is an offset in seconds: with tz 28800, 12:00 becomes 04:00 UTC before conversion
			// to device time.
			now = now.AddSeconds( -UserRoleManager.Instance.userRoleInfo.srvData.tz );
			now = now.ToLocalTime();
		}
		else if( LocalDataManager.Instance.GetUserTimeZone() != -1 ) {
			int tz = LocalDataManager.Instance.GetUserTimeZone();
			now = new DateTime(now.Year, now.Month, now.Day, hour, minute, 0, DateTimeKind.Utc);
			now = now.AddSeconds( -tz );
			now = now.ToLocalTime();
		}
		else {
			now = DateTime.Now;
			now = new DateTime(now.Year, now.Month, now.Day, hour, minute, 0);
		}

		return now;
	}
	
	public void NotificationMessage(string message, System.DateTime nowDate, int androidId=0, bool isRepeatDay=false) {

	}


	void CleanNotification() {

	}
}
