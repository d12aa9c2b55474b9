namespace Jalriren.Core
{
    /// <summary>
    /// The code of the character last chosen to stand on the home screen.
    /// </summary>
    public class HomeNpc : SavableSingleton<HomeNpc>
    {
        public string npc_code;
    }
}
