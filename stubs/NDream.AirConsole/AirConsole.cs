// Stand-in for the AirConsole plugin's screen-side component (the platform and its server cannot
// be had here): phones are simulated by the host through the Simulate* calls, and every message
// the game sends to a phone is serialised with Newtonsoft and handed out through MessageSent.
// Device 0 is the screen, phones are 1 and up. Premium is a paid service: nobody is premium unless
// a test's own SetPremium call makes a connected device so.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace NDream.AirConsole
{
	public enum AndroidUIResizeMode
	{
		NoChange,
		ResizeCamera,
		ResizeCameraAndReferenceResolution
	}

	public class AirConsole : MonoBehaviour
	{
		public static AirConsole instance;

		/// <summary>(device, json) of every Message the game sends.</summary>
		public static event Action<int, string> MessageSent;

		public AndroidUIResizeMode androidUIResizeMode;
		/// <summary>Height in pixels the platform's web view takes on screen.</summary>
		public int webViewHeight;

		public event Action<string> onReady;
		public event Action<int> onConnect;
		public event Action<int> onDisconnect;
		public event Action<int, JToken> onMessage;
		public event Action<int> onPremium;
		public event Action<bool> onAdComplete;
		public event Action onGameEnd;
		public event Action onResize;

		// connected phones in connection order
		readonly List<int> controllers = new List<int>();
		readonly List<int> activePlayers = new List<int>();
		readonly List<int> premium = new List<int>();
		readonly Dictionary<int, string> nicknames = new Dictionary<int, string>();
		bool adPending;

		void Awake()
		{
			if (instance == null)
				instance = this;
		}

		/// <summary>No ad is shown; the ad counts as done, not shown, on the next frame.</summary>
		void Update()
		{
			if (adPending)
			{
				adPending = false;
				onAdComplete?.Invoke(false);
			}
		}

		#region Game side
		public void Message(int device, object data)
		{
			MessageSent?.Invoke(device, JsonConvert.SerializeObject(data));
		}

		/// <summary>Numbers the connected phones 0..n-1 in connection order, the first max of them
		/// (all of them when max is negative).</summary>
		public void SetActivePlayers(int max)
		{
			activePlayers.Clear();
			for (int i = 0; i < controllers.Count && (max < 0 || i < max); i++)
				activePlayers.Add(controllers[i]);
		}

		/// <summary>Player number given by the last SetActivePlayers, -1 when not active.</summary>
		public int ConvertDeviceIdToPlayerNumber(int device)
		{
			return activePlayers.IndexOf(device);
		}

		public List<int> GetControllerDeviceIds()
		{
			return new List<int>(controllers);
		}

		/// <summary>Last nickname the device connected with; null for a device never seen.</summary>
		public string GetNickname(int device)
		{
			string name;
			return nicknames.TryGetValue(device, out name) ? name : null;
		}

		/// <summary>Connected devices that are premium.</summary>
		public List<int> GetPremiumDeviceIds()
		{
			return premium.FindAll(controllers.Contains);
		}

		public void ShowAd()
		{
			adPending = true;
		}
		#endregion

		#region Host side
		public void SimulateReady()
		{
			onReady?.Invoke("0");
		}

		/// <summary>A phone joins (a device already connected is left as it is).</summary>
		public void SimulateConnect(int device, string nickname)
		{
			if (controllers.Contains(device))
				return;
			nicknames[device] = nickname;
			controllers.Add(device);
			onConnect?.Invoke(device);
		}

		/// <summary>A connected phone leaves; it keeps its player number until SetActivePlayers.</summary>
		public void SimulateDisconnect(int device)
		{
			if (controllers.Remove(device))
				onDisconnect?.Invoke(device);
		}

		public void SimulateMessage(int device, string json)
		{
			onMessage?.Invoke(device, JToken.Parse(json));
		}

		/// <summary>For tests only: makes a connected device premium and raises onPremium.</summary>
		public void SetPremium(int device)
		{
			if (!controllers.Contains(device) || premium.Contains(device))
				return;
			premium.Add(device);
			onPremium?.Invoke(device);
		}

		public void SimulateGameEnd()
		{
			onGameEnd?.Invoke();
		}

		public void SimulateResize()
		{
			onResize?.Invoke();
		}
		#endregion
	}
}
