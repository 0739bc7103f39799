// The host's side of the engine: Boot starts the game as pressing play in Unity does (a fresh
// engine and fresh game statics, the project's scenes and assets, the first scene loaded, the
// phone platform ready unless a test raises that itself), and Execute carries out one line of the
// host's protocol.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using NDream.AirConsole;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WeldeMex;

namespace Host
{
	public static class GameHost
	{
		static TextWriter output = Console.Out;
		static List<(FieldInfo field, object value)> statics;

		public static void Boot(string scene = "MenuScene", bool ready = true)
		{
			Engine.Reset();
			ResetGameStatics();
			output = Console.Out;
			AirConsole.MessageSent -= Print;
			AirConsole.MessageSent += Print;
			LayerMask.SetLayerName(8, "Platform");
			Data.Register();
			Scenes.Register();
			SceneManager.LoadScene(scene);
			Engine.Frame();
			if (ready && AirConsole.instance) AirConsole.instance.SimulateReady();
		}

		/// <summary>One protocol line: connect DEVICE NICKNAME, disconnect DEVICE, send DEVICE JSON,
		/// key KEYCODE down|up, click NAME, wait SECONDS, screen. Messages the game sends to phones
		/// meanwhile go to output as "-> DEVICE JSON". An exception in game code is logged and the
		/// game goes on, as in Unity.</summary>
		public static void Execute(string line, TextWriter output)
		{
			GameHost.output = output;
			System.Action action;
			try
			{
				action = Parse(line.Trim());
			}
			catch (Exception)
			{
				output.WriteLine("bad line: " + line);
				return;
			}
			try
			{
				action();
			}
			catch (Exception e)
			{
				Engine.Exceptions.Add(e);
				Debug.LogException(e);
			}
		}

		static System.Action Parse(string line)
		{
			string[] words = line.Split(' ', 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			string[] args = rest.Split(' ', 2);
			switch (words[0])
			{
				case "connect":
				{
					int device = int.Parse(args[0]);
					string nickname = args.Length > 1 ? args[1] : "";
					return () => AirConsole.instance.SimulateConnect(device, nickname);
				}
				case "disconnect":
				{
					int device = int.Parse(rest);
					return () => AirConsole.instance.SimulateDisconnect(device);
				}
				case "send":
				{
					int device = int.Parse(args[0]);
					string json = JToken.Parse(args[1]).ToString(Newtonsoft.Json.Formatting.None);
					return () => AirConsole.instance.SimulateMessage(device, json);
				}
				case "key":
				{
					KeyCode key = Enum.Parse<KeyCode>(args[0]);
					bool down = args[1] == "down" || (args[1] == "up" ? false : throw new FormatException());
					return () => Input.SetKey(key, down);
				}
				case "click":
					return () => Click(rest);
				case "wait":
				{
					float seconds = float.Parse(rest, CultureInfo.InvariantCulture);
					return () => Engine.Run(seconds);
				}
				case "screen":
					return PrintScreen;
			}
			throw new FormatException();
		}

		static void Print(int device, string json)
		{
			output.WriteLine("-> " + device + " " + json);
		}

		/// <summary>A mouse click on the named active object: presses its Button or flips its Toggle.</summary>
		static void Click(string name)
		{
			GameObject go = GameObject.Find(name);
			Button button = go != null ? go.GetComponent<Button>() : null;
			Toggle toggle = go != null ? go.GetComponent<Toggle>() : null;
			if (button != null && button.isActiveAndEnabled) button.onClick.Invoke();
			else if (toggle != null && toggle.isActiveAndEnabled) toggle.isOn = !toggle.isOn;
			else output.WriteLine("nothing to click: " + name);
		}

		/// <summary>What the TV shows, as text: every enabled UI text of the active objects, in
		/// hierarchy order, one a line ("object: text").</summary>
		static void PrintScreen()
		{
			output.WriteLine("screen:");
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.parent == null) PrintTexts(t);
		}

		static void PrintTexts(Transform t)
		{
			foreach (Component c in t.GetComponents<Component>())
			{
				string text = c is Text ui && ui.enabled ? ui.text : c is TextMeshProUGUI tmp && tmp.enabled ? tmp.text : null;
				if (!string.IsNullOrEmpty(text)) output.WriteLine("  " + t.name + ": " + text.Replace("\n", " / "));
			}
			foreach (Transform child in t)
				if (child.gameObject.activeSelf) PrintTexts(child);
		}

		/// <summary>Unity starts each play with the game's static fields at their initial values
		/// (the scripts are reloaded); here they are put back to the values they had on the first
		/// boot, right after their initialisers ran.</summary>
		static void ResetGameStatics()
		{
			if (statics != null)
			{
				foreach (var (field, value) in statics) field.SetValue(null, value);
				return;
			}
			statics = new List<(FieldInfo, object)>();
			Assembly game = typeof(GameController).Assembly;
			var types = new HashSet<Type>();
			foreach (Type type in game.GetTypes())
				for (Type t = type; t != null && t.Assembly == game; t = t.BaseType)
					if (!t.ContainsGenericParameters) types.Add(t);
			foreach (Type type in types)
			{
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsLiteral && !field.IsInitOnly) statics.Add((field, field.GetValue(null)));
			}
		}
	}
}
