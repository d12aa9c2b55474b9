/// <summary>
/// The names of the layers by number: names[i] is layer i, with an empty name for a number no
/// layer uses, so Array.IndexOf(names, name) gives a layer's number.
/// </summary>
public class LayerName
{
	public static readonly string[] names = {
		"Default",
		"TransparentFX",
		"Ignore Raycast",
		"",
		"Water",
		"UI"
	};
}
