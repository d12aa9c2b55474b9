namespace Jalriren.Core
{
    /// <summary>
    /// The age group the player chose before paying; -1 until one is chosen.
    /// </summary>
    public class AgeVerification : SavableSingleton<AgeVerification>
    {
        public int ageType = -1;
    }
}
