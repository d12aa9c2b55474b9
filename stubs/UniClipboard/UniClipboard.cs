// Stand-in for the UniClipboard plugin (the device clipboard): keeps the text last set, which
// GetText gives back.
public static class UniClipboard
{
	static string text = "";

	public static void SetText(string value) {
		text = value;
	}

	public static string GetText() {
		return text;
	}
}
