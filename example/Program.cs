/*
 * Builds and starts the scene named on the command line, then hands each line of standard input to
 * Commands.Run until input ends. Run acts on a named object, a slider, the touches, the touch pad
 * or the microphone, and then runs one engine frame so that Start and Update see the change; show
 * and wait skip that frame. An input error prints a message and the loop goes on.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The start: does the engine's part for one scene. It builds the scene, runs its frames and passes
/// the typed commands on as NGUI and the engine pass a player's input.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// Load is only tried with exactly one argument; an unknown scene name makes it return
		// false and gives exit code 1.
		if (args.Length != 1 || !Scenes.Load(args[0]))
		{
			Console.WriteLine("Usage: dotnet run --project example -- dj|hero|drumkit");
			return 1;
		}
		string line;
		while ((line = Console.ReadLine()) != null)
			Commands.Run(line);
		return 0;
	}
}

public static class Commands
{
	/// <summary>Runs one typed command; each one but show and wait is followed by one frame.</summary>
	public static void Run(string line)
	{
		// Runs of spaces give no empty words, so a blank line does nothing and runs no frame.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		try
		{
			switch (w[0])
			{
				case "click": Target(w[1]).SendMessage("OnClick"); break;
				case "press": Target(w[1]).SendMessage("OnPress", true); break;
				case "release": Target(w[1]).SendMessage("OnPress", false); break;
				case "slider": Slider(w[1]).value = Number(w[2]); break;
				case "touch":
					// For example "touch began 10 20 0 0" parses the phase ignoring case; Frame
					// empties Input.touches at its end, so the touch lasts only the frame run
					// below.
					Input.touches = new[] { new Touch { phase = Enum.Parse<TouchPhase>(w[1], true), position = new Vector2(Number(w[2]), Number(w[3])), deltaPosition = new Vector2(Number(w[4]), Number(w[5])) } };
					break;
				case "drag":
					// Live lists the components of active objects whether enabled or not, so a
					// disabled pad is found, but its OnDrag drops the drag.
					TouchPad pad = EngineHost.Live<TouchPad>().FirstOrDefault() ?? throw new ArgumentException("No touch pad is showing");
					pad.OnDrag(new Vector2(Number(w[1]), Number(w[2])));
					break;
				case "mic": Microphone.Record(Enumerable.Repeat(Number(w[1]), 1024).ToArray()); break;
				// "wait 0.5" runs 30 frames of 1/60 s and skips the extra frame below.
				case "wait": EngineHost.Run(Number(w[1])); return;
				case "show": Show(w.Length > 1 ? Scenes.Find(w[1]) ?? throw new ArgumentException("No object named " + w[1]) : null); return;
				default: throw new ArgumentException("Unknown command " + w[0] + "; try click, press, release, slider, touch, drag, mic, wait or show");
			}
			EngineHost.Frame();
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
		{
			// A missing word surfaces as IndexOutOfRangeException from w[n] and is reported as too
			// few values; other exception types are not caught here.
			Console.WriteLine("Error: " + (e is IndexOutOfRangeException ? "too few values in: " + line : e.Message));
		}
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static GameObject Target(string name)
	{
		GameObject g = Scenes.Find(name) ?? throw new ArgumentException("No object named " + name);
		return g.activeInHierarchy ? g : throw new ArgumentException(name + " is hidden");
	}

	static UISlider Slider(string name)
	{
		return Target(name).GetComponent<UISlider>() ?? throw new ArgumentException(name + " is no slider");
	}

	static void Show(GameObject g)
	{
		if (g == null)
		{
			foreach (GameObject root in EngineHost.Roots)
				Tree(root.transform, "");
			return;
		}
		foreach (Component c in g.GetComponents<Component>())
		{
			Console.WriteLine(c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
			// Walks from the component's own type up to, not including, MonoBehaviour, Behaviour
			// or Component, printing each level's public fields and non-indexed properties once.
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (MemberInfo m in t.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (m is FieldInfo || m is PropertyInfo p && p.GetIndexParameters().Length == 0)
						Console.WriteLine("  " + m.Name + " = " + Value(c, m));
		}
	}

	static void Tree(Transform t, string indent)
	{
		Console.WriteLine(indent + t.gameObject.name + (t.gameObject.activeSelf ? "" : " (off)"));
		for (int i = 0; i < t.childCount; i++)
			Tree(t.GetChild(i), indent + "  ");
	}

	static string Value(Component c, MemberInfo m)
	{
		try
		{
			// A getter that throws prints ? instead of ending the listing.
			return Format(m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c));
		}
		catch (TargetInvocationException)
		{
			return "?";
		}
	}

	static string Format(object value)
	{
		switch (value)
		{
			case null: return "null";
			case string s: return "\"" + s + "\"";
			// The bool conversion is false for destroyed objects, so they print as null.
			case UnityEngine.Object o: return o ? o.name : "null";
			case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
			case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
			default: return value.ToString();
		}
	}
}
