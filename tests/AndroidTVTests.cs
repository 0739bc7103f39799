// The Android TV screen: the hide panel and the mutes until AirConsole is ready and after the game
// ends, and the resize modes that give the platform's web view its strip of the screen.
using System.IO;
using AndroidTV;
using Host;
using NDream.AirConsole;
using UnityEngine;
using UnityEngine.UI;
using WeldeMex;
using Xunit;

namespace Tests
{
	public class AndroidTVTests
	{
		static bool MusicOn => GameController.I.MusicManager.GetComponent<AudioSource>().enabled;

		/// <summary>Whether a game sound starts now (the sound mutes are checked as a clip starts).</summary>
		static bool SoundOn()
		{
			var source = new GameObject("Probe").AddComponent<AudioSource>();
			source.clip = AudioClip.Create("probe", 44100, 1, 44100, false);
			GameController.I.SFXManager.PlaySFX(source);
			return source.isPlaying;
		}

		/// <summary>Protocol lines, a frame after each, without Play (whose boot makes AirConsole ready).</summary>
		static string Do(params string[] lines)
		{
			var output = new StringWriter();
			foreach (string line in lines)
			{
				GameHost.Execute(line, output);
				Engine.Frame();
			}
			return output.ToString();
		}

		[Fact]
		public void HidePanelAndMutesLastUntilReadyAndMutesComeBackOnGameEnd()
		{
			GameHost.Boot("MenuScene", ready: false);
			string waiting = Do("wait 5", "screen");
			Assert.Contains("UI-Connecting", waiting);
			Assert.Contains("Eight friends", waiting);   // the logo waits for the panel
			Assert.False(MusicOn);
			Assert.False(SoundOn());

			AirConsole.instance.SimulateReady();
			string ready = Do("wait 2", "screen");
			Assert.DoesNotContain("UI-Connecting", ready);
			Assert.Contains("Eight friends", ready);     // then its own delay
			Assert.True(MusicOn);
			Assert.True(SoundOn());
			Assert.Contains("Warming up the arena", Do("wait 1.5", "screen"));

			AirConsole.instance.SimulateGameEnd();
			Assert.False(MusicOn);
			Assert.False(SoundOn());
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void ResizeModesShortenCamerasButFPSCameraAndScaleReferenceHeight()
		{
			var play = new Play();
			AirConsole air = AirConsole.instance;
			air.androidUIResizeMode = AndroidUIResizeMode.ResizeCameraAndReferenceResolution;
			air.webViewHeight = 50;
			play.ToMatch(2);
			// the arena scene's overlay is scaled as the scene loads, with no resize from AirConsole
			CanvasScaler overlay = GameObject.Find("Game_Canvas_Overlay").GetComponent<CanvasScaler>();
			Assert.Equal(1920, overlay.referenceResolution.x);
			Assert.Equal(1080f / 1030 * 1080, overlay.referenceResolution.y, 2);

			// and so is the match camera, which the arena scene holds
			Camera game = Object.FindObjectOfType<CameraController>().GetComponent<Camera>();
			Assert.Equal(1030, game.pixelRect.height, 2);
			Camera fps = new GameObject("FPSCamera").AddComponent<Camera>();
			air.androidUIResizeMode = AndroidUIResizeMode.NoChange;
			air.webViewHeight = 100;
			air.SimulateResize();
			Assert.Equal(1030, game.pixelRect.height, 2);

			air.androidUIResizeMode = AndroidUIResizeMode.ResizeCamera;
			air.SimulateResize();
			Assert.Equal(1920, game.pixelRect.width, 2);
			Assert.Equal(980, game.pixelRect.height, 2);
			Assert.Equal(0, game.pixelRect.y);
			Assert.Equal(1080, fps.pixelRect.height, 2);
			Assert.Equal(1080f / 1030 * 1080, overlay.referenceResolution.y, 2);

			// the manager's test mode and height stand in for AirConsole's
			AndroidTVManager tv = AndroidTVManager.I;
			tv.useTestResizeMode = true;
			tv.testResizeMode = AndroidUIResizeMode.ResizeCameraAndReferenceResolution;
			tv.textResizeHeight = 180;
			air.androidUIResizeMode = AndroidUIResizeMode.NoChange;
			air.SimulateResize();
			Assert.Equal(900, game.pixelRect.height, 2);
			Assert.Equal(1296, overlay.referenceResolution.y, 2);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
