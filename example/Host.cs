// The console host, the start: it does the engine's part, runs the game in frames of 0.02 s and reads typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Seconds per frame, the same 0.02 s that Engine.Frame adds at a timeScale of 1; Wait divides
	/// by it, so "wait 1" runs 50 frames.
	/// </summary>
	const float FrameLength = 0.02f;
	/// <summary>
	/// Distance between the two fingers of the simulated pinch; Boot sets it to 200 and pinch never
	/// lets it fall below 1.
	/// </summary>
	static float spread;

	public static void Main(string[] args)
	{
		Boot(args.Length > 0 ? args[0] : "PlayerPrefs.txt");
		string line;
		// Runs until the input ends or Application.Quit sets Engine.quit; the preferences are
		// written only after that.
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			Command(line);
		}
		PlayerPrefs.Save();
	}

	/// <summary>Reads the preferences file, registers the scenes and prefabs, and loads Init.</summary>
	public static void Boot(string prefsFile)
	{
		// Reset comes first because it clears the scene and asset registrations that Build then
		// fills, and LoadScene looks "Init" up among them.
		Engine.Reset();
		PlayerPrefs.Load(prefsFile);
		spread = 200;
		Engine.Build(Scenes.Register);
		Engine.LoadScene("Init");
	}

	public static void Frame()
	{
		Engine.Frame();
		// Keys and touches last for one frame, so the next frame sees none unless a command sets
		// them again; acceleration is not cleared.
		Input.keyDown = KeyCode.None;
		Input.touches = new Touch[0];
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / FrameLength) && !Engine.quit; i++) {
			Frame();
		}
	}

	static T Find<T>(string name) where T : Behaviour
	{
		// The lambda c => c keeps only components that exist, so objects of that name without a T
		// are skipped; Live lists parents before children, so the first such object in that order
		// wins.
		var found = Engine.Live().Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c);
		if (!found) {
			Console.WriteLine("no " + name + " here");
		}
		return found;
	}

	static float Number(string[] words, int index) => float.Parse(words[index], CultureInfo.InvariantCulture);

	static Touch Moved(float x, float dx, float dy) => new Touch { position = new Vector2(x, 0), deltaPosition = new Vector2(dx, dy), phase = TouchPhase.Moved };

	public static void Command(string line)
	{
		// Text after # is ignored and runs of spaces collapse, so a blank or comment-only line has
		// no first word and does nothing.
		var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (words.FirstOrDefault()) {
				case null:
					return;
				case "tap":
					var button = Find<Button>(words[1]);
					if (button && button.interactable) {
						button.onClick.Invoke();
					}
					break;
				case "press":
					Find<EventTrigger>(words[1])?.pointerDown.Invoke();
					break;
				case "release":
					Find<EventTrigger>(words[1])?.pointerUp.Invoke();
					break;
				case "toggle":
					var toggle = Find<Toggle>(words[1]);
					if (toggle) {
						toggle.isOn = !toggle.isOn;
					}
					break;
				case "key":
					Input.keyDown = Enum.Parse<KeyCode>(words[1]);
					break;
				case "drag":
					Input.touches = new[] { Moved(0, Number(words, 1), Number(words, 2)) };
					break;
				case "pinch":
					float d = Number(words, 1);
					// With spread 200, "pinch 20" gives 220, puts the fingers at -110 and 110 and
					// moves each 10 outward; a negative value moves them inward.
					spread = Math.Max(1, spread + d);
					Input.touches = new[] { Moved(-spread / 2, -d / 2, 0), Moved(spread / 2, d / 2, 0) };
					break;
				case "tilt":
					// The tilt stays in effect until the next tilt and runs no frame; wait and
					// show also return before the closing frame.
					Input.acceleration = new Vector3(Number(words, 1), 0, 0);
					return;
				case "wait":
					Wait(Number(words, 1));
					return;
				case "show":
					Show();
					return;
				case "where":
					foreach (var g in Engine.Live().Where(g => g.name.StartsWith(words[1]))) {
						Console.WriteLine(g.name + " " + g.transform.position);
					}
					return;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					return;
			}
		} catch (Exception e) when (!(e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)) {
			Debug.LogError(e);
		} catch (Exception) {
			Console.WriteLine("usage: " + line.Trim());
			return;
		}
		Frame();
	}

	static void Show()
	{
		Console.WriteLine("scene " + Engine.scene);
		foreach (var g in Engine.Live()) {
			foreach (var c in g.components) {
				switch (c) {
					case Text t when t.enabled:
						Console.WriteLine("  text " + g.name + ": " + t.text);
						break;
					case Button b:
						Console.WriteLine("  button " + g.name + (b.interactable ? "" : " (not interactable)"));
						break;
					case Toggle t:
						Console.WriteLine("  toggle " + g.name + ": " + (t.isOn ? "on" : "off"));
						break;
					case Image i when i.enabled:
						float scale = g.transform.localScale.x;
						Console.WriteLine("  image " + g.name + (scale != 1 ? " " + scale.ToString("0.00", CultureInfo.InvariantCulture) : ""));
						break;
					case EventTrigger _:
						Console.WriteLine("  pedal " + g.name);
						break;
				}
			}
		}
	}
}
