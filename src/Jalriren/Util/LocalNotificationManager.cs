/*
 * Static calls into Android Java plugins for local notifications. One registers a notification
 * channel with the current activity, and the others schedule, clear or cancel a notification. All
 * of these use id 1, so a new notification takes the place of the last. The stamina reminder uses
 * the player's AP recovery time.
 */
using Jalriren.Core;
using UnityEngine;

namespace Jalriren.Util
{
	public class LocalNotificationManager : MonoBehaviour
	{
		public static void SetChannel()
		{
			AndroidJavaObject plugin = new AndroidJavaObject("com.jalriren.notificationchannel.CreateChannel");

			if (plugin == null)
			{
				Debug.LogError("Plugin is null!!!");
			}
			else
			{
				AndroidJavaClass jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				// The running Unity activity is passed to the plugin along with the channel's name
				// and description.
				AndroidJavaObject jObj = jClass.GetStatic<AndroidJavaObject>("currentActivity");
				plugin.CallStatic("CreateChannel", jObj, "最新情報の通知", "ゴエティアクロスの最新情報をお伝えします");
			}
		}

		public static void SetStaminaNotify()
		{
			var temp = 0;
			if (App.core.playerVO != null)
			{
				temp = App.core.playerVO.GetRecoveryAPSeconds();
			}

			// Stays 0 when there is no player data; a zero wait schedules nothing.
			if (temp != 0)
			{
				SetNotify("APが全回復しました", temp);
			}
		}

		public static void GetiOSRegist()
		{
		}

		public static void SetNotify(string message, int delaySeconds)
		{
			// Local time is used only for the log; the plugin receives the delay in seconds.
			var pushDate = System.DateTime.Now;
			pushDate = pushDate.AddSeconds(delaySeconds);

			Debug.Log(pushDate.ToString() + "にメッセージ" + message + "を通知します");

			AndroidJavaObject plugin = new AndroidJavaObject("com.jalriren.localnotification.localNotification");

			if (plugin == null)
			{
				Debug.LogError("Plugin is null!!!");
			}
			else
			{
				// 引数：IDが設定されている場合は上書き
				plugin.Call("sendNotification", 1, message, delaySeconds);
			}
		}

		/// <summary>通知を消す</summary>
		public static void ClearNotify()
		{
			Debug.Log("Notify Clear");

			AndroidJavaObject plugin = new AndroidJavaObject("com.jalriren.localnotification.localNotification");

			if (plugin == null)
			{
				Debug.LogError("Plugin is null!!!");
			}
			else
			{
				plugin.Call("clearNotification", 1);
			}
		}

		// <summary>通知予約を取り消す</summary>
		public static void CancelNotify()
		{
			Debug.Log("Notify Cancel");

			AndroidJavaObject plugin = new AndroidJavaObject("com.jalriren.localnotification.localNotification");

			if (plugin == null)
			{
				Debug.LogError("Plugin is null!!!");
			}
			else
			{
				plugin.Call("cancelNotification", 1);
			}
		}
	}
}
