// Runs the game through the console host's scenes, as a player would, and reads what it shows.
using System;
using System.IO;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test instance boots a fresh host on its own temporary preferences file; parallel runs are
/// disabled because Console output and the static flags are shared.
/// </summary>
public abstract class HostTest : IDisposable
{
	protected readonly string prefs = Path.GetTempFileName();
	readonly StringWriter output = new StringWriter();

	protected HostTest()
	{
		// Tests change these static stubs, so each one starts from no-ads-off and unpaid.
		Chartboost.noAds = false;
		UnityPurchasing.paid = false;
		// Redirecting Console makes Output collect everything the game logs during the test.
		Console.SetOut(output);
		Host.Boot(prefs);
	}

	public void Dispose()
	{
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		File.Delete(prefs);
	}

	protected string Output => output.ToString();
	protected static string Scene => Engine.scene;

	protected static void Run(params string[] commands)
	{
		foreach (var command in commands) {
			Host.Command(command);
		}
	}

	/// <summary>
	/// Obj returns null when no live object has the name; Shown relies on this, while Get and Text
	/// would throw.
	/// </summary>
	protected static GameObject Obj(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
	protected static T Get<T>(string name) where T : Component => Obj(name).GetComponent<T>();
	protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
	protected static string Text(string name) => Get<Text>(name).text;
	protected static bool Shown(string name) => Obj(name) != null;

	protected static bool Until(Func<bool> done, float seconds)
	{
		// Each frame counts as 0.02 seconds, so for example 8 seconds allows at most 400 frames.
		for (int i = 0; i < seconds / 0.02f && !done(); i++) {
			Host.Frame();
		}
		return done();
	}

	protected static void ToMenu() => Assert.True(Until(() => Scene == "MainMenu", 8));

	protected static void ToGarage()
	{
		ToMenu();
		// Play opens level select, and BackModes there leads to the Garage.
		Run("tap Play", "tap BackModes");
	}

	/// <summary>Opens Loading from the main menu with the preferences as they stand, and waits for Game.</summary>
	protected static void ToGame()
	{
		ToMenu();
		Engine.LoadScene("Loading");
		Assert.True(Until(() => Scene == "Game", 4));
	}

	protected static GameObject Player => GameObject.FindGameObjectWithTag("Player");
}
