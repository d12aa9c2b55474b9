/// <summary>
/// The names of the jingle clips, which the sound test lists. The client plays no jingle by a
/// name of its own (its login jingles are sound effects of SEName), so none are listed.
/// </summary>
public class JingleName
{
	public static readonly string[] names = new string[] { };
}
