// Stand-in for the native utilities plug-in (Utilities): links, rating, sharing and session log, recorded.
using UnityEngine;

public class Utilities
{
	public static void OpenURL(string url) { Application.OpenURL(url); }
	public static void GotoRating() { Host.Record("Utilities: GotoRating"); }
	public static void Share(string text) { Host.Record("Utilities: Share " + text); }
	public static void ShowMoreApps() { Host.Record("Utilities: ShowMoreApps"); }
	public static void EnablePlusOneButton(bool enable, int left, int top, int right, int bottom) { Host.Record("Utilities: EnablePlusOneButton " + enable); }
	public static void StartSessionLog() { Host.Record("Utilities: StartSessionLog"); }
}
