// Stand-in for the UniClipboard plugin (the device clipboard): keeps the text last set.
public static class UniClipboard
{
	static string text = "";

	public static void SetText(string value) {
		text = value;
	}
}
