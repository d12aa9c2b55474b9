/*
 * Sets up and drives the RateBox review prompt. Initialize passes the store URL, a postpone
 * cooldown and a minimum of 5 custom events; the cooldown is 300 seconds in development builds and
 * 93600 seconds (26 hours) otherwise. TryShowRateBox does nothing once the saved prompt flag is
 * cleared. Otherwise it installs a new ReviewAlertDialog as the alert adapter and asks the library
 * to show the box, using ForceShow when force is set. The manager instance is found under the App
 * object on first access and cached.
 */
using UnityEngine;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Util;
using PaperPlaneTools;

namespace Scenes.Shared
{
    public class RateBoxManager : MonoBehaviour
    {
        private const int MIN_CUSTOM_EVENT_COUNT = 5;
        private const int COOL_DOWN_SECONDS_FOR_DEV = 300;
        private const int COOL_DOWN_SECONDS_FOR_PRODUCTION = 93600;

        static RateBoxManager _instance = null;
        public static RateBoxManager Instance {
            get {
                if (_instance == null) {
                    _instance = Jalriren.Core.App.Instance.FindDeep("RateBoxManager").GetComponent<RateBoxManager>();
                }
                return _instance;
            }
        }

        [SerializeField]
        GameObject _reviewAlertDialogPrefab;

        string rateUrl { get { return "https://play.google.com/store/apps/details?id=com.jalriren.goetiax"; } }

        public void Initialize()
        {
            // iOS native review is enabled in the library settings.
            var settings = new RateBoxSettings { UseIOSReview = true };
            var translations = new RateBoxTextSettings() { RejectButtonTitle = string.Empty };
            var conditions = new RateBoxConditions
            {
                PostponeCooldownInSeconds = !App.Instance.IsDevelopmentBuild ? COOL_DOWN_SECONDS_FOR_PRODUCTION : COOL_DOWN_SECONDS_FOR_DEV,
                MinCustomEventsCount = MIN_CUSTOM_EVENT_COUNT
            };
            RateBox.Instance.Init(rateUrl, conditions, translations, settings);
        }

        public void TryShowRateBox(bool force = false)
        {
            if (!RateData.Instance.viewRateWindow) {
                return;
            }
            Debug.Log("RateBox: CustomEventCount = " + RateBox.Instance.Statistics.CustomEventCount);
            // A new dialog is created for every attempt and becomes the adapter that the library
            // calls to show and dismiss the prompt.
            RateBox.Instance.AlertAdapter = Instantiate(_reviewAlertDialogPrefab).GetComponent<ReviewAlertDialog>();
            if (force)
            {
                RateBox.Instance.ForceShow();
            }
            else
            {
                RateBox.Instance.Show();
            }
        }

        public void IncrementCustomCounter(int value = 1)
        {
            RateBox.Instance.IncrementCustomCounter(value);
        }

        public void ResetCustomCounter()
        {
            // Sets the count straight to zero; ReviewAlertDialog calls this on dismissal so that
            // counting starts over.
            RateBox.Instance.Statistics.CustomEventCount = 0;
        }

        public void ClearStatistics()
        {
            RateBox.Instance.ClearStatistics();
        }
    }
}
