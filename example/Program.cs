/*
 * Runs the game from typed commands, one per line on standard input. Main starts the config
 * server, points Player's host map and data paths at local places, loads scene 0 and prints the
 * first screen. Execute sends each command to Click, Tap, Swipe or a Player call, and those
 * handlers advance Player a few frames after acting. PrintScreen then walks the active hierarchy
 * and writes its panels, texts, images and any new log lines. Hierarchy is the shared view of the
 * scene: it finds the targets for click and swipe and gives the order of the printout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host: plays the Unity player's part. It starts the config server stand-in, builds the scenes,
/// runs the frames and reads typed commands from standard input, printing the screen after each:
///   wait SECONDS | click Component.Method [ARG] | tap [X Y] | swipe left|right | key NAME | show | quit
/// </summary>
public static class Program
{
	/// <summary>
	/// Index into Player.Log of the first entry PrintScreen has not written yet. It persists
	/// between calls, so each screen shows only the log lines added since the one before.
	/// </summary>
	static int s_LogPrinted;

	public static int Main(string[] args)
	{
		// An unset or non-numeric STUB_SERVER_PORT falls back to 8765, so "9000" gives 9000 and
		// "abc" gives 8765.
		int port = int.TryParse(Environment.GetEnvironmentVariable("STUB_SERVER_PORT"), out int p) ? p : 8765;
		// The value Start returns replaces the requested port, and the host map entries below are
		// built from that returned value.
		port = StubServer.ConfigServer.Start(port);
		Player.TrustedCertificates.Add(StubServer.ConfigServer.CertificateHash);
		// The two host map entries send requests for the config host and for the numeric address
		// to the local server. This happens only while UNITY_WWW_HOSTS is unset or empty; when it
		// is set, HostMap is left untouched here.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_WWW_HOSTS")))
		{
			Player.HostMap["config.example"] = "127.0.0.1:" + port;
			Player.HostMap["203.0.113.15"] = "127.0.0.1:" + port;
		}
		Player.PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.GetFullPath(Path.Combine("data", "persistent"));
		Player.DataPath = Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.GetFullPath(Path.Combine("data", "app"));

		Scenes.RegisterAll();
		Player.LoadScene(0);
		for (int i = 0; i < 3; i++) Player.Step();
		PrintScreen();

		string line;
		// The loop ends at end of input, when a frame sets Player.QuitRequested, or when Execute
		// returns false for quit. In that last case no screen is printed after the command.
		while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			// With redirected input each command is echoed before its output, so a transcript
			// shows which command produced each screen.
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			if (!Execute(line)) break;
			PrintScreen();
		}
		StubServer.ConfigServer.Stop();
		return 0;
	}

	/// <summary>Runs one command; false for quit.</summary>
	static bool Execute(string line)
	{
		// The line splits into at most two pieces, so everything after the first word, spaces
		// included, reaches the handler as one string. parts[0] always exists because Main drops
		// empty lines.
		string[] parts = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string command = parts[0].ToLowerInvariant();
		string rest = parts.Length > 1 ? parts[1].Trim() : "";
		switch (command)
		{
			case "wait":
				// Seconds are parsed with the invariant culture, so "wait 0.5" runs half a second
				// on any locale, while "0,5" is rejected and only prints the hint.
				if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Player.Run(seconds);
				else Say("wait needs a number of seconds");
				return true;
			case "click":
				Click(rest);
				return true;
			case "tap":
				Tap(rest);
				return true;
			case "swipe":
				Swipe(rest);
				return true;
			case "key":
				// Key names match ignoring case, so "key escape" gives KeyCode.Escape. A numeric
				// string also parses, because Enum.TryParse accepts numbers. Two frames follow the
				// press.
				if (Enum.TryParse(rest, true, out KeyCode key))
				{
					Player.KeyPress(key);
					Player.Step();
					Player.Step();
				}
				else Say("unknown key " + rest);
				return true;
			case "show":
				return true;
			case "quit":
				// One frame runs after Application.Quit. Returning false then ends Main's loop
				// without printing another screen.
				Application.Quit();
				Player.Step();
				return false;
			default:
				Say("unknown command " + command + " (wait, click, tap, swipe, key, show, quit)");
				return true;
		}
	}

	static void Say(string message) => Console.WriteLine("host: " + message);

	// ---- click ----

	static void Click(string rest)
	{
		// Only the first gap splits, so ARG may contain spaces. The last dot separates type from
		// method: UnityEngine.UI.Button.Select gives type UnityEngine.UI.Button and method Select.
		string[] parts = rest.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
		int dot = parts.Length > 0 ? parts[0].LastIndexOf('.') : -1;
		// dot is -1 when there is no dot and 0 when the text starts with one; either way there is
		// no type name.
		if (dot <= 0)
		{
			Say("click needs Component.Method [ARG]");
			return;
		}
		string typeName = parts[0].Substring(0, dot);
		string methodName = parts[0].Substring(dot + 1);
		string arg = parts.Length > 1 ? parts[1].Trim() : null;

		Component target = null;
		// Every active component is compared by short or full type name, and a later match
		// overwrites an earlier one. With several active instances, the last in hierarchy order is
		// the target.
		foreach (GameObject go in Hierarchy(false))
			foreach (Component c in go.GetComponents<Component>())
				if (c.GetType().Name == typeName || c.GetType().FullName == typeName) target = c;
		if (target == null)
		{
			Say("no active " + typeName);
			return;
		}

		// The public method of that name taking no argument (or an optional one), or one argument that ARG reads as.
		MethodInfo method = null;
		object[] values = null;
		// Methods are tried in the order reflection lists them, and the first that fits wins. A
		// zero-argument overload whose ARG names no object is passed over, so a one-parameter
		// overload can still take that ARG.
		foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
		{
			if (m.Name != methodName) continue;
			ParameterInfo[] ps = m.GetParameters();
			if (arg == null && ps.Length == 0) { method = m; values = null; break; }
			// No parameter to take ARG: it names the object whose component is clicked (one of several level buttons).
			if (arg != null && ps.Length == 0 && TryParseArg(arg, target.GetType(), out object named)) { target = (Component)named; method = m; values = null; break; }
			if (arg == null && ps.Length == 1 && ps[0].IsOptional) { method = m; values = new[] { ps[0].DefaultValue }; break; }
			if (arg != null && ps.Length == 1 && TryParseArg(arg, ps[0].ParameterType, out object value)) { method = m; values = new[] { value }; break; }
		}
		if (method == null)
		{
			Say(typeName + " has no public method " + methodName + (arg == null ? "()" : " taking '" + arg + "'"));
			return;
		}
		// An exception thrown inside the called method arrives wrapped in
		// TargetInvocationException and is passed to Debug.LogException instead of ending the
		// host. One frame runs either way.
		try { method.Invoke(target, values); }
		catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e); }
		Player.Step();
	}

	/// <summary>
	/// Conversion goes by exact parameter type. A type not handled here, or text that fails to
	/// parse, yields false so Click moves on to the next overload; "1.5" fits a float parameter but
	/// not an int.
	/// </summary>
	static bool TryParseArg(string text, Type type, out object value)
	{
		value = null;
		CultureInfo inv = CultureInfo.InvariantCulture;
		if (type == typeof(string)) { value = text; return true; }
		if (type == typeof(int) && int.TryParse(text, NumberStyles.Integer, inv, out int i)) { value = i; return true; }
		if (type == typeof(float) && float.TryParse(text, NumberStyles.Float, inv, out float f)) { value = f; return true; }
		if (type == typeof(bool) && bool.TryParse(text, out bool b)) { value = b; return true; }
		if (type.IsEnum)
		{
			if (!Enum.TryParse(type, text, true, out object e)) return false;
			value = e;
			return true;
		}
		// Names must match exactly. An object of that name without the wanted component is skipped
		// and the search goes on, so a later same-named object that has the component is returned.
		if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
		{
			foreach (GameObject go in Hierarchy(true))
			{
				if (go.name != text) continue;
				if (type == typeof(GameObject)) { value = go; return true; }
				Component c = go.GetComponent(type);
				if (c != null) { value = c; return true; }
			}
		}
		return false;
	}

	// ---- touches ----

	static void Tap(string rest)
	{
		// Unless exactly two numbers are given, the tap lands at the screen centre, (540, 960) on
		// a 1080 by 1920 screen; one or three tokens fall back to the centre silently.
		Vector2 pos = new Vector2(Screen.width / 2f, Screen.height / 2f);
		string[] xy = rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (xy.Length == 2)
		{
			if (!float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) ||
				!float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
			{
				Say("tap takes X Y in screen pixels");
				return;
			}
			pos = new Vector2(x, y);
		}
		Player.Tap(pos);
		Player.Step();
		Player.Step();
	}

	static void Swipe(string rest)
	{
		// Both points lie at half the screen height, at 20% and 80% of its width: on a screen 1080
		// pixels wide, x is 216 and 864. A swipe left drags from the right point to the left one.
		float y = Screen.height / 2f;
		Vector2 left = new Vector2(Screen.width * 0.2f, y), right = new Vector2(Screen.width * 0.8f, y);
		string dir = rest.ToLowerInvariant();
		if (dir != "left" && dir != "right")
		{
			Say("swipe left or swipe right");
			return;
		}
		List<GameObject> targets = new List<GameObject>();
		// Targets are the active objects carrying any drag handler. A handler that is a Behaviour
		// counts only while enabled; other components always count. The break adds each object
		// once.
		foreach (GameObject go in Hierarchy(false))
		{
			foreach (Component c in go.GetComponents<Component>())
			{
				bool handles = c is IBeginDragHandler || c is IDragHandler || c is IEndDragHandler;
				if (handles && (!(c is Behaviour b) || b.enabled)) { targets.Add(go); break; }
			}
		}
		if (dir == "left") Player.Drag(right, left, targets.ToArray());
		else Player.Drag(left, right, targets.ToArray());
		// Eight frames run after the drag is handed to Player.
		for (int i = 0; i < 8; i++) Player.Step();
	}

	// ---- the screen ----

	/// <summary>The live objects in hierarchy order (roots in creation order, then depth first); only active ones unless asked.</summary>
	static IEnumerable<GameObject> Hierarchy(bool includeInactive)
	{
		List<GameObject> result = new List<GameObject>();
		// The walk reads a copy of Player.Objects and builds the whole list before returning, so
		// callers may change the scene while they go through the result.
		foreach (GameObject go in new List<GameObject>(Player.Objects))
			if (go.transform.parent == null) Collect(go, includeInactive, result);
		return result;
	}

	static void Collect(GameObject go, bool includeInactive, List<GameObject> result)
	{
		// An inactive object cuts off its whole subtree, since activeInHierarchy is false for all
		// of its descendants too.
		if (!includeInactive && !go.activeInHierarchy) return;
		result.Add(go);
		for (int i = 0; i < go.transform.childCount; i++)
			Collect(go.transform.GetChild(i).gameObject, includeInactive, result);
	}

	/// <summary>
	/// Joins the names from the root down, for example Canvas/GUI Layer/Main Menu Panel.
	/// </summary>
	static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

	/// <summary>
	/// Drops carriage returns and writes each line feed as a backslash and n, so a two-line text
	/// stays on one output line.
	/// </summary>
	static string OneLine(string s) => s.Replace("\r", "").Replace("\n", "\\n");

	static void PrintScreen()
	{
		Console.WriteLine("== scene " + Player.CurrentScene + " " + Player.CurrentSceneName + " ==");
		List<GameObject> active = new List<GameObject>(Hierarchy(false));
		foreach (GameObject go in active)
			foreach (MenuPanel panel in go.GetComponents<MenuPanel>())
				Console.WriteLine("panel: " + go.name + " (" + panel.GetType().Name + ")");
		// Panels, then texts, then images are listed, each in hierarchy order. Disabled Text
		// components are skipped, and an image prints only when it has a sprite.
		foreach (GameObject go in active)
			foreach (Text text in go.GetComponents<Text>())
				if (text.enabled) Console.WriteLine("text: " + PathOf(go.transform) + " = " + OneLine(text.text));
		foreach (GameObject go in active)
			foreach (Image image in go.GetComponents<Image>())
				if (image.sprite != null) Console.WriteLine("image: " + PathOf(go.transform) + " = " + image.sprite.name);
		// New log lines; a run of one repeated line is printed once with its count.
		List<string> log = Player.Log;
		// If the log is now shorter than what was already printed, printing restarts from its
		// first entry.
		if (s_LogPrinted > log.Count) s_LogPrinted = 0;
		while (s_LogPrinted < log.Count)
		{
			string entry = log[s_LogPrinted];
			// Counts the run of identical entries from here, so [a, a, b] prints "log: a (x2)"
			// then "log: b". Runs never join across screens: an a arriving later prints again.
			int repeats = 1;
			while (s_LogPrinted + repeats < log.Count && log[s_LogPrinted + repeats] == entry) repeats++;
			s_LogPrinted += repeats;
			Console.WriteLine("log: " + OneLine(entry) + (repeats > 1 ? " (x" + repeats + ")" : ""));
		}
		// The flush makes each screen appear before the next command is read.
		Console.Out.Flush();
	}
}
