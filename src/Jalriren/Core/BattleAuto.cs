namespace Jalriren.Core
{
    /// <summary>
    /// The saved choice of whether battles start with the units acting on their own.
    /// </summary>
    public class BattleAuto : SavableSingleton<BattleAuto>
    {
        public bool is_auto;
    }
}
