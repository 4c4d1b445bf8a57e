// Plain stand-ins for outside services this host does not have: the leaderboard and check-in
// service (HeyzapLib) and the Android expansion-file downloader (GooglePlayDownloader,
// DownloadObbExample). Each prints what it would send or do.
using System;
using UnityEngine;

public static class HeyzapLib
{
	public static void load(bool debugMode) { Console.WriteLine("Leaderboards: load (debug " + debugMode + ")"); }
	public static void checkin(string message) { Console.WriteLine("Leaderboards: check-in \"" + message + "\""); }
	public static void submitScore(string score, string displayScore, string leaderboardId)
	{
		Console.WriteLine("Leaderboards: submit " + score + " (\"" + displayScore + "\") to " + leaderboardId);
	}
	public static void showLeaderboards() { Console.WriteLine("Leaderboards: show"); }
}

public static class GooglePlayDownloader
{
	/// <summary>This host is not Android.</summary>
	public static bool RunningOnAndroid() { return false; }
	public static string GetExpansionFilePath() { Console.WriteLine("Expansion files: no expansion path on this host"); return null; }
	public static string GetMainOBBPath(string expansionFilePath) { Console.WriteLine("Expansion files: no main file in " + expansionFilePath); return null; }
}

public class DownloadObbExample : MonoBehaviour
{
	public void DownloadObb() { Console.WriteLine("Expansion files: would download the main expansion file"); }
	public void LoadAssets() { Console.WriteLine("Expansion files: would load assets from the expansion file"); }
}
