using Jalriren.VO;

namespace Scenes.Shared.UnitList
{
    /// <summary>
    /// Kinds of party selection that PartyEditScreen.Initialize takes as its kind.
    /// </summary>
    public class SupportBattleEditScreen
    {
        public static class KIND
        {
            // Choosing the battle party (and its supporters) for a story quest: the main party.
            public const int PARTY_SELECTION = (int)PartyVO.KINDS.MAIN;
        }
    }
}
