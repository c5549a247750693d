// Stand-in for the Etcetera plugin's EtceteraAndroid: the web view is a device service, so the URL
// it would show is logged.
using Stubs;

public static class EtceteraAndroid
{
	public static void showWebView(string url) { Host.Print("EtceteraAndroid: web view " + url); }
}
