// Stand-in for PaperPlaneTools' Rate Box (RateBox, RateBoxSettings, RateBoxConditions,
// RateBoxTextSettings, RateBoxStatistics): the prompt asking the player to rate the app. Show
// opens it only when its conditions are met: not rated or rejected yet, at least
// MinCustomEventsCount custom events counted, and PostponeCooldownInSeconds passed since the
// player last postponed it (dismissed it); ForceShow opens it regardless. It opens through the
// AlertAdapter; without one there is no device alert here, so nothing opens. The statistics are
// kept for the run.
using System;
using UnityEngine;

namespace PaperPlaneTools
{
	public class RateBoxSettings
	{
		public bool UseIOSReview { get; set; }
	}

	public class RateBoxTextSettings
	{
		public string RejectButtonTitle { get; set; }
	}

	public class RateBoxConditions
	{
		public int PostponeCooldownInSeconds { get; set; }
		public int MinCustomEventsCount { get; set; }
	}

	public class RateBoxStatistics
	{
		public int CustomEventCount { get; set; }
		internal bool DialogIsRated;
		internal bool DialogIsRejected;
		internal DateTime? DialogLastPostponeTime;
	}

	public class RateBox
	{
		static RateBox instance;

		public static RateBox Instance {
			get { return instance ?? (instance = new RateBox()); }
		}

		string rateUrl;
		RateBoxConditions conditions = new RateBoxConditions();
		RateBoxTextSettings textSettings = new RateBoxTextSettings();
		RateBoxSettings settings = new RateBoxSettings();

		public RateBoxStatistics Statistics { get; private set; } = new RateBoxStatistics();
		public IAlertPlatformAdapter AlertAdapter { get; set; }

		public void Init(string rateUrl, RateBoxConditions conditions, RateBoxTextSettings textSettings, RateBoxSettings settings) {
			this.rateUrl = rateUrl;
			this.conditions = conditions;
			this.textSettings = textSettings;
			this.settings = settings;
		}

		public void IncrementCustomCounter(int value) {
			Statistics.CustomEventCount += value;
		}

		public void ClearStatistics() {
			Statistics = new RateBoxStatistics();
		}

		public void Show() {
			if (Statistics.DialogIsRated || Statistics.DialogIsRejected) return;
			if (Statistics.CustomEventCount < conditions.MinCustomEventsCount) return;
			if (Statistics.DialogLastPostponeTime.HasValue
				&& (DateTime.UtcNow - Statistics.DialogLastPostponeTime.Value).TotalSeconds < conditions.PostponeCooldownInSeconds) return;
			ForceShow();
		}

		public void ForceShow() {
			if (AlertAdapter == null) return;
			var statistics = Statistics;
			var alert = new Alert {
				PositiveButton = new Alert.Button(() => {
					statistics.DialogIsRated = true;
					Application.OpenURL(rateUrl);
				}),
				NegativeButton = new Alert.Button(() => {
					statistics.DialogIsRejected = true;
				}),
			};
			AlertAdapter.SetOnDismiss(() => {
				statistics.DialogLastPostponeTime = DateTime.UtcNow;
			});
			AlertAdapter.Show(alert);
		}
	}
}
