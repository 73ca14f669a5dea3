using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It loads the scene, runs frames and turns typed commands into the
/// button calls, touches and gyroscope readings the engine would deliver, printing the screen after each.
/// </summary>
public static class Program {

	public const float FrameTime = 1 / 30f;

	public static void Main() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scene.Load();
		Engine.Frame(FrameTime);
		Show();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			try {
				Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			} catch (Exception e) {
				Console.WriteLine("failed: " + (e.InnerException ?? e).Message);
			}
			Show();
		}
	}

	static void Run(string[] words) {
		string command = words.Length > 0 ? words[0] : "";
		if (command == "wait" && words.Length == 2) {
			Wait(float.Parse(words[1]));
		} else if (command == "call" && words.Length >= 3) {
			if (!Call(words[1], words[2], words.Length > 3 ? words[3] : null)) Console.WriteLine("nothing to call: " + string.Join(" ", words.Skip(1)));
			Engine.Frame(FrameTime);
		} else if (command == "touch" && words.Length == 5) {
			float[] n = words.Skip(1).Select(float.Parse).ToArray();
			Touch(n[0], n[1], n[2], n[3]);
		} else if (command == "gyro" && words.Length == 4) {
			Input.gyro.attitude = Quaternion.Euler(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
		} else {
			Console.WriteLine("unknown command; use: wait SECONDS | call TYPE METHOD [NUMBER] | touch X Y DX DY | gyro X Y Z");
		}
	}

	/// <summary>Frames of FrameTime for that many seconds.</summary>
	public static void Wait(float seconds) {
		for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Engine.Frame(FrameTime);
	}

	/// <summary>One frame with a finger at (x, y) that moved by (dx, dy) in deltaTime.</summary>
	public static void Touch(float x, float y, float dx, float dy, float deltaTime = FrameTime) {
		Input.touches = new[] { new Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), deltaTime = deltaTime, phase = TouchPhase.Moved } };
		Engine.Frame(FrameTime);
		Input.touches = new Touch[0];
	}

	public static string[] ActivePanels() {
		MenuHandler menu = MenuHandler.instance;
		GameObject[] panels = { menu.StarterPanel, menu.InGameGUI, menu.ScoreGui, menu.EndGui, menu.GameDescriptionPanel };
		return panels.Where(p => p.activeSelf).Select(p => p.name).ToArray();
	}

	/// <summary>What a button's onClick does: the public method on the first live active component of the type,
	/// or a static one on the type itself.</summary>
	static bool Call(string typeName, string methodName, string number) {
		Type type = typeof(GameController).Assembly.GetType(typeName);
		MethodInfo method = type?.GetMethod(methodName);
		if (method == null) return false;
		object target = method.IsStatic ? null : GameObject.FindObjectOfType(type);
		if (target == null && !method.IsStatic) return false;
		object[] args = method.GetParameters().Select((p, i) => i == 0 && number != null ? Convert.ChangeType(float.Parse(number), p.ParameterType) : p.DefaultValue).ToArray();
		method.Invoke(target, args);
		return true;
	}

	static void Show() {
		MenuHandler menu = MenuHandler.instance;
		GameController game = GameController.instance;
		Console.WriteLine("  panels: " + string.Join(" ", ActivePanels()));
		Console.WriteLine("  score: " + game.ScoreTx.text + (menu.ScoreGui.activeSelf ? " | result: " + menu.ScorePtsTx.text + " " + menu.ScoreDescriptionTx.text : ""));
		Console.WriteLine($"  health: {game.getNemereHealth()} bar: {Scene.healthBar.sizeDelta.x:F0}x{Scene.healthBar.sizeDelta.y:F0} speed: {AIEntityObject.speed:F1}");
		Transform camera = Camera.main.transform;
		Console.WriteLine($"  camera: {camera.position} angles {camera.eulerAngles} nemere: {game.AIDestObj.transform.position}");
		var clones = Engine.objects.Where(go => go.name.EndsWith("(Clone)")).GroupBy(go => go.name).Select(g => g.Key + " x" + g.Count());
		Console.WriteLine("  objects: " + string.Join(", ", clones));
	}
}
