/*
 * One chat message with its sender and a "yyyy/MM/dd HH:mm" timestamp string. It also provides
 * display helpers for relative time and a shortened preview.
 */
using System;
using UnityEngine;
using LitJson;
using Jalriren.Core;

namespace Jalriren.VO
{
	public class ConversationVO
	{
		public PlayerVOBase playerVOBase;
		public int id;				// 取得用
		public string content;		// 会話内容
		public bool is_stamp;		// スタンプ用
		public string time;

		public const int MAX_TEXT_LENGTH = 26;

		/// <summary>
		/// Messages a day or more old show the number of whole days ago. Newer ones show the text
		/// after the last space, which is the HH:mm part. A null time shows nothing.
		/// </summary>
		public string display_time {
			get {
				if (time == null)
					return string.Empty;

				TimeSpan ts = App.Now - parsed_time;
				if (ts.Days > 0)
					return ts.Days.ToString() + "日前";
                else
                {
                    string[] s = time.Split(' ');
                    return s[s.Length - 1];
                }
            }
        }

		public DateTime parsed_time {
			get {
				// 会話している時は日時を含めないので、nullの場合は今にしてしまう
				if (time == null)
					return App.Now;

				// Throws FormatException when time does not match this exact pattern.
				return DateTime.ParseExact (time, "yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		public string last_message {
			get {
				// Stamps get a fixed label before content is read.
				if (is_stamp) return "スタンプを送信";

				string message = content;

				// 指定文字列を超えていた時は、サマリーだけ返してしまおう
				if (message.Length > MAX_TEXT_LENGTH) {
					// Keeps MAX_TEXT_LENGTH - 1 characters and adds the ellipsis. For example, a
					// 30-character message becomes its first 25 characters followed by "･･･".
					message = message.Substring(0, MAX_TEXT_LENGTH - 1);
					message += "･･･";
				}

				return message;
			}
		}
	}
}
