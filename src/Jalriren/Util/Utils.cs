/*
 * Static helpers used across the game: zero padding and number formatting, weighted random picks
 * and shuffling, delayed calls built on GameTimer or UniRx, Japanese time and countdown strings
 * measured against App.Now, colour unpacking, Unix time, copying fields by reflection, and mapping
 * between world, screen and UI rectangle coordinates. Most methods stand alone; the millisecond
 * formatter builds on ConvertSecToTimeString, and PeriodButtonDisable builds on DelayCall.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;
using System.Linq;
using System.Reflection;
using UniRx;
using Jalriren.Core;
using Jalriren.LocalDebug;
using Debug = UnityEngine.Debug;


namespace Jalriren.Util
{
    public static class Utils
    {
        static Jalriren.LocalDebug.Logger logger;
        public enum LogLevel
        {
            INFO,
            WARN,
            ERROR
        }

        // 引数のnumberを size に指定した桁数になるように 0埋めします
        // Without a size it pads to four digits, the width of the character codes in face paths.
        public static string ZeroPadding(this int number, uint size = 4)
        {
            // Formats as plain decimal digits, then pads on the left, so 7 with the default size
            // becomes "0007", while 12345 stays "12345" because longer values are never cut.
            var str = number.ToString("D");
            return ZeroPadding(str,size);
        }
        /// <summary>
        /// Prepends one "0" at a time until the length reaches size; a string that is already long
        /// enough comes back unchanged.
        /// </summary>
        public static string ZeroPadding(string str, uint size){
            while (str.Length < size){
                str = "0" + str;
            }
            return str;
        }

        /// <summary>
        /// Takes the larger and smaller argument first, so their order does not matter; for (3, 1),
        /// Random.value * 3 is floored to 0, 1 or 2 and shifted by 1 to give 1, 2 or 3.
        /// </summary>
        public static int RandomInt(int nInt1, int nInt2)
        {
            var nMax = nInt1 <= nInt2 ? nInt2 : nInt1;
            var nMin = nInt1 >= nInt2 ? nInt2 : nInt1;

            // `UnityEngine.Random.Range`は`min`以上`max`未満になるので、使わずに実装する
            int nRandom = (int)(System.Math.Floor(UnityEngine.Random.value * (nMax - nMin + 1)) + nMin);
            return nRandom;
        }

        /// <summary>
        /// Weighted pick: r is drawn in [0, total), and each weight is subtracted in turn until r
        /// goes negative. With {"1":3, "2":1}, r = 2 stops at key 1 and r = 3 stops at key 2. Keys
        /// must parse as integers, and an empty dictionary returns -1.
        /// </summary>
        public static int RandomPick(Dictionary<string, int> dict) {
            var total = dict.Values.Sum();

            var r = UnityEngine.Random.Range(0, total);

            foreach(var pair in dict) {
                r -= pair.Value;
                if (r < 0) return int.Parse(pair.Key);
            }

            return -1;
        }

        /// <summary>
        /// Lazy Fisher–Yates shuffle over a copy made when enumeration starts. At step i, a random
        /// element from the part not yet yielded is returned, and its slot is refilled with
        /// buffer[i], so a full pass yields each element once.
        /// </summary>
        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source) {
            List<T> buffer = source.ToList();
            for (int i = 0; i < buffer.Count; i++) {
                int j = UnityEngine.Random.Range(i, buffer.Count);
                yield return buffer[j];
                buffer[j] = buffer[i];
            }
        }

        /// <summary>
        /// Starts the timer at once; the callback runs a single time unless the timer is cancelled
        /// or fired first.
        /// </summary>
        public static GameTimer OneShotTimer(float seconds, Action callback) {
            return new GameTimer(seconds, callback, false);
        }

        public static GameTimer PeriodicTimer(float seconds, Action callback) {
            return new GameTimer(seconds, callback, true);
        }

        /// <summary>
        /// Compares squared distance with the squared radius, so no square root is needed; the test
        /// is strict, so a point exactly on the edge counts as outside.
        /// </summary>
        public static bool CircleIn(Vector2 circleCenterPos, float circleR, Vector2 targetPos)
        {
            float a = (circleCenterPos.x - targetPos.x) * (circleCenterPos.x - targetPos.x);
            float b = (circleCenterPos.y - targetPos.y) * (circleCenterPos.y - targetPos.y);
            return (a + b < (circleR) * (circleR));
        }



        /// <summary>
        /// Scaled game time since startup, in whole milliseconds; it does not advance while
        /// Time.timeScale is 0.
        /// </summary>
        public static int GetTimer()
        {
            return (int)(Time.time * 1000);
        }

        /// <summary>
        /// WARN and ERROR entries are written with the tag "Warning" or "Error" before the message.
        /// </summary>
        public static void Log(object msg, LogLevel level = LogLevel.INFO)
        {
            switch (level)
            {
                case LogLevel.INFO:
                    Debug.unityLogger.Log(msg);
                    break;
                case LogLevel.WARN:
                    Debug.unityLogger.LogWarning("Warning", msg);
                    break;
                case LogLevel.ERROR:
                    Debug.unityLogger.LogWarning("Error", msg);
                    break;
            }
        }

        public static void LogWarning(object msg)
        {
            Log(msg, LogLevel.WARN);
        }

        public static void LogError(object msg)
        {
            Log(msg, LogLevel.ERROR);
        }




        /// <summary>
        /// For each name, dest needs a public instance field of that name. The value is read from
        /// src's public field of that name or, when there is none, from its public property, so the
        /// two types only need matching member names.
        /// </summary>
        public static void CopyField(System.Object dest, System.Object src, IEnumerable<string> attrs)
        {
            var destType = dest.GetType();
            var srcType = src.GetType();

            foreach (string attr in attrs)
            {
                var fieldDest = destType.GetField(attr, BindingFlags.Public | BindingFlags.Instance);
                var fieldSrc = srcType.GetField(attr, BindingFlags.Public | BindingFlags.Instance);
                var property = srcType.GetProperty(attr, BindingFlags.Public | BindingFlags.Instance);
                if(fieldSrc != null) { 
                    fieldDest.SetValue(dest, fieldSrc.GetValue(src));
                }
                else {
                    fieldDest.SetValue(dest, property.GetValue(src,null));
                }
            }
        }

        // 1000で一区切りにします。
        public static string ConvertIntegerToCommaString(this int number)
        {
            // Uses the current culture's group separator, so 1234567 gives "1,234,567" where that
            // separator is a comma.
            return number.ToString("#,0");
        }

        // labelの文字数から縦書きのstringを作ります。
        public static string ConvertVerticalText(string label)
        {
            // Puts each character on its own line with no trailing newline and turns the
            // long-vowel mark, the hyphen and both underscores into "|", so "ab-" becomes
            // "a\nb\n|" and an empty label stays empty.
            var varticalLabel = string.Empty;

            var currentCharNum = 1;
            label.ForEach(a =>
            {
                var text = a.ToString();
                if(text == "ー" || text == "-" || text == "_" || text == "＿")
                {
                    text = "|";
                }

                if(currentCharNum != label.Length)
                {
                    varticalLabel += text + "\n";
                }
                else
                {
                    varticalLabel += text;
                }

                currentCharNum += 1;
            });

            return varticalLabel;
        }

        // sec を 時間:分:秒 でフォーマットする
        public static string ConvertSecToTimeString(float sec,bool hour_min = true, bool is_abbreviation = true){
            string dispStr = string.Empty;
            int hour =0;
            int min =0;
            string hourStr = string.Empty;
            string minStr = string.Empty;
            // Hours and minutes are used when hour_min is set or the time is an hour or more;
            // otherwise minutes and seconds. 3725 seconds gives "01:02", and 125 seconds with
            // hour_min false gives "02:05". Fractions of a second are truncated.
            if(sec >= 3600f || hour_min){
                hour = (int)sec / 60 / 60;
                min = ((int)sec - hour * 60 * 60) / 60;
                hourStr = "時間";
                minStr = "分";
            }else{
                hour = (int)sec / 60;
                min = (int)sec - hour * 60;
                hourStr = "分";
                minStr = "秒";
            }
            var h = hour.ToString("D2");
            var s = min.ToString("D2");
            if(is_abbreviation){
                dispStr = h + ":" + s;
            }else{
                dispStr = h + hourStr + s + minStr;
            }

            return dispStr;
        }

        /// <summary>
        /// 時間を秒に変換. 少数第３位まで
        /// </summary>
        /// <returns>The string to time string with few sec.</returns>
        /// <param name="miliSec">Mili sec.</param>
        public static string ConvertMiliSecToTimeStringWithFewSec(int miliSec){
            // 125042 ms splits into 125 s and 42 ms and gives "02:05.042"; from 3600 s upward the
            // seconds formatter switches to hours and minutes, so 3723500 gives "01:02.500".
            var sec = miliSec / 1000;
            var miliRest = miliSec % 1000;
            //少数第３位
            var miliRestStr =  string.Format("{0, 3:D3}" ,miliRest);
          
            return ConvertSecToTimeString(sec, false) + "." + miliRestStr;
        }
   
        // 色をFFFFFFFFの形式から色にするメソッド
        public static Color ConvertHexToColor(uint color32){
            // Reads the value as RRGGBBAA: shifting left drops the higher bytes and shifting right
            // by 24 keeps one, so 0xFF000080 gives 255, 0, 0, 128, each divided by 255.
            uint color32_R32 = (uint) color32 >> 24;
            uint color32_G32 = (uint) (color32 << 8) >> 24;
            uint color32_B32 = (uint)(color32 << 16) >> 24;
            uint color32_A32 = (uint)(color32 << 24) >> 24;

            Color color = new Color((float)color32_R32 / 255.0f
                , (float)color32_G32 / 255.0f
                , (float)color32_B32 / 255.0f
                , (float)color32_A32 / 255.0f);
            return color;
        }
    
        static readonly DateTime UNIX_EPOCH = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    
        

        // 過去の日時を X日前 X時間前に変理する
        public static string DiffPastTime(string a_pastTime){
            // Expects "Y/M/D h:m" split by one space; extra time fields such as seconds are
            // ignored, too few parts throw on indexing, and non-numeric parts throw from
            // int.Parse.
            var split = a_pastTime.Split(' ');
            var ymd = split[0].Split('/');
            var ymdIntArr = ymd.Select(int.Parse).ToArray();
            var hms = split[1].Split(':');
            var hmsIntArr = hms.Select(int.Parse).ToArray();

            var pastTime = new System.DateTime(ymdIntArr[0], ymdIntArr[1],ymdIntArr[2],hmsIntArr[0],hmsIntArr[1],0);

            // Whole days win over hours, so 1 day 5 hours reads 1日前; anything under an hour,
            // including a time in the future, gives the last string.
            var diffTimeSpan = Jalriren.Core.App.Now.Subtract(pastTime);

            if (diffTimeSpan.Days > 0)
            {
                return diffTimeSpan.Days + "日前";
            }
            else if (diffTimeSpan.Hours > 0)
            {
                return diffTimeSpan.Hours + "時間前";
            }
            return "1時間以内";
        }

        // 未来の日時を あと何日,何時間の形式に変換する
        public static string DiffFutureTime(string a_futureTime)
        {
          
            if(string.IsNullOrEmpty(a_futureTime)){
                return string.Empty;
            }
            var split = a_futureTime.Split(' ');
            var ymd = split[0].Split('/');
            var ymdIntArr = ymd.Select(int.Parse).ToArray();
            var hms = split[1].Split(':');
            var hmsIntArr = hms.Select(int.Parse).ToArray();

            var pastTime = new System.DateTime(ymdIntArr[0], ymdIntArr[1],ymdIntArr[2],hmsIntArr[0],hmsIntArr[1],0);

			// Measured from App.Now to the target: days hide hours, hours also show minutes (2 h
			// 30 min reads あと2時間30分), and less than a minute or a time already past returns an
			// empty string.
			var diffTimeSpan = pastTime.Subtract(Jalriren.Core.App.Now);
         
			if (diffTimeSpan.Days > 0)
			{
				return "あと"+diffTimeSpan.Days + "日";
			}
			else if (diffTimeSpan.Hours > 0)
			{
				return "あと" + diffTimeSpan.Hours + "時間" + diffTimeSpan.Minutes + "分";
			}else if(diffTimeSpan.Minutes > 0){
                return "あと"+ diffTimeSpan.Minutes + "分";
            }
			return string.Empty;
            
        } 

        /// <summary>
        /// source引数をnでRoundToIntした値の倍数に丸めたint値を返す
        /// (例)
        /// RoundToMultiNumber(4.5f , 2) = 4
        /// RoundToMultiNumber(3.5f , 2) = 4
        /// RoundToMultiNumber(4.5f , 3) = 6
        /// </summary>
        /// <returns>The to multi number.</returns>
        /// <param name="source">Source.</param>
        /// <param name="n">N.</param>
        public static int RoundToMultiNumber(this float source , int n){
            // Mathf.RoundToInt sends exact halves to the even integer, so 5f with n = 2 gives 2.5,
            // which rounds to 2, and returns 4.
            return Mathf.RoundToInt(source / n) * n; 
        }

		/// <summary>
		/// deltaTimeをintのタイムに変換
		/// </summary>
		/// <returns>The delte time to unix time.</returns>
		/// <param name="dateTime">Date time.</param>
        public static long ConvertDeltaTimeToUnixTime(System.DateTime dateTime)
		{
            // ToUniversalTime treats Local and Unspecified values as local time; the cast drops
            // the fraction, leaving whole seconds.
            TimeSpan timeSpan = dateTime.ToUniversalTime() - UNIX_EPOCH;
            return (long)timeSpan.TotalSeconds;
		}
        
        // VOのunitTimeに使用する
        public static double UnixTime () {
            TimeSpan timeSpan = DateTime.UtcNow - UNIX_EPOCH;
            return timeSpan.TotalSeconds;
        }

        // 残り〇日 or 〇時間という表記を実装
        public static string GetRemainingText(System.DateTime targetDateTime){
            // Each unit gets one added before flooring: 30 hours gives floor(1.25 + 1), so あと2日;
            // 5.5 hours gives あと6時間; 30 minutes gives あと31分; exactly 24 hours gives あと2日.
            var diffTimeSpan = targetDateTime - App.Now;
            var totalHours = (float)diffTimeSpan.TotalHours;
            if(totalHours >= 24.0f){
                return "あと" + Mathf.FloorToInt((totalHours/24.0f + 1)) + "日";
            }else if(diffTimeSpan.TotalHours < 1d){
                return "あと" + Mathf.FloorToInt((float)diffTimeSpan.TotalMinutes + 1) + "分";
            }else{
                return "あと" + Mathf.FloorToInt(totalHours + 1) + "時間";
            }
        }

        //調整時間を入れるとコールバックを回す
        public static System.IDisposable DelayCall(float sec , System.Action callback , bool ignoreTimeScale = false){
            // With ignoreTimeScale, the delay counts real time on the main thread. Disposing the
            // returned handle before the delay ends stops the callback.
            var scheduler = ignoreTimeScale ? UniRx.Scheduler.MainThreadIgnoreTimeScale : UniRx.Scheduler.DefaultSchedulers.TimeBasedOperations;
            return UniRx.Observable.Return(UniRx.Unit.Default).Delay(System.TimeSpan.FromSeconds(sec), scheduler)
                            .Subscribe(_ => {
                                callback();
                            });
        }       

        public static System.IDisposable DelayFrameCall(int frame , System.Action callback)
        {
            // Counts Update frames; disposing the handle first cancels the call.
            return UniRx.Observable.Return(UniRx.Unit.Default).DelayFrame(frame, UniRx.FrameCountType.Update)
                            .Subscribe(_ =>
            {
                callback();
            });
        }


        public static System.IDisposable NextFrameCall(System.Action callback){
            return UniRx.Observable.NextFrame(UniRx.FrameCountType.Update)
                .Subscribe(_ =>
            {
                callback();
            });
        }
        
        // period: 指定した期間, ボタンを無効にする
        public static System.IDisposable PeriodButtonDisable( float sec , Button button ){
            // Disables the button at once and enables it again after sec of real time; disposing
            // the handle early leaves the button disabled.
            button.interactable = false;
            return Utils.DelayCall(sec, () =>{
                button.interactable = true;
            }, true);
        }

		/// <summary>
        /// カメラ座標をvisibleBoundsのRectTransformにマッピングする
		/// </summary>
		/// <returns>RectTransformのローカル座標</returns>
		/// <param name="worldCamera">World座標を見ているカメラ</param>
		/// <param name="worldPos">World座標</param>
        public static Vector2 WorldToRectanglePos(Camera worldCamera, Vector3 worldPos, Camera uiCamera, RectTransform parent) {

            //カメラ座標からスクリーン座標に変換
            Vector2 positionOnScreen = RectTransformUtility.WorldToScreenPoint(worldCamera, worldPos);

			//UI内の座標に変換
			Vector2 vec = Vector3.zero;
			// Maps the screen point from worldCamera into parent's local space through uiCamera,
			// so the world and the UI can use different cameras.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, positionOnScreen , uiCamera, out vec);

            return vec;
        }

        /// <summary>
        /// Same mapping as the second step of WorldToRectanglePos, for a point that is already in
        /// screen coordinates.
        /// </summary>
        public static Vector2 ScreenToRectanglePos(Vector2 screenPos, Camera uiCamera , RectTransform parent ){
             //UI内の座標に変換
            Vector2 vec = Vector3.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPos , uiCamera, out vec);
            return vec;
        }
    }
}
