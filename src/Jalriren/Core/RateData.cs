/*
 * Saved flag that allows the review prompt to appear; it is cleared once the player reviews or
 * declines.
 */
namespace Jalriren.Core {
    public class RateData : SavableSingleton<RateData> {
        public bool viewRateWindow = true;
    }
}
