namespace Jalriren.Core
{
    /// <summary>
    /// The saved battle speed choice, and the time scales of a stopped, a normal and a doubled
    /// battle.
    /// </summary>
    public class BattleSpeed : SavableSingleton<BattleSpeed>
    {
        public const float stop = 0f;
        public const float normal = 1f;
        public const float speedx2 = 2f;

        public bool is_speedx2;

        /// <summary>
        /// The time scale of the saved choice.
        /// </summary>
        public float scale
        {
            get { return is_speedx2 ? speedx2 : normal; }
        }
    }
}
