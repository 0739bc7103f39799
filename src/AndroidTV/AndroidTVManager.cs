/*
 * Keeps game audio muted while AirConsole is present until its ready event, mutes it again when
 * its game ends, and hides a panel once ready. On start, on every scene load and on each
 * AirConsole resize, CheckResizeMode shrinks camera viewports by the webview height and may also
 * scale canvas reference heights to match. The test fields replace both the resize mode and the
 * height, so layouts can be checked without AirConsole.
 */
using NDream.AirConsole;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AndroidTV
{
	public class AndroidTVManager : MonoBehaviour
	{
		private static AndroidTVManager _instance;

		public float textResizeHeight = 50;

		public bool testPerformance;
		public bool useTestResizeMode;
		public AndroidUIResizeMode testResizeMode;

		public GameObject hidePanelGO;

		/// <summary>
		/// Looked up with FindObjectOfType on first use and cached; it searches again only while
		/// the cached value is null.
		/// </summary>
		public static AndroidTVManager I
		{
			get
			{
				if(_instance == null)
					_instance = FindObjectOfType<AndroidTVManager>();

				return _instance;
			}
		}

		void Start()
		{
			if (AirConsole.instance)
			{
				Mute(true);
				AirConsole.instance.onReady += OnReady;
				AirConsole.instance.onGameEnd += OnGameEnd;
				AirConsole.instance.onResize += CheckResizeMode;
			}

			SceneManager.sceneLoaded += OnSceneLoaded;

			CheckResizeMode();
		}

		void OnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
		{
			CheckResizeMode();
		}

		void CheckResizeMode()
		{
			// Without AirConsole nothing is resized, unless the test mode says so.
			AndroidUIResizeMode mode = AirConsole.instance ? AirConsole.instance.androidUIResizeMode : AndroidUIResizeMode.NoChange;
			if(useTestResizeMode)
				mode = testResizeMode;

			float height = AirConsole.instance ? AirConsole.instance.webViewHeight : 0;
			if(useTestResizeMode)
				height = textResizeHeight;

			Camera[] cameras = FindObjectsOfType<Camera>();

			// Rects start at the bottom-left, so keeping y at 0 and cutting the height removes a
			// strip of webview height from the top of each camera except the one named
			// "FPSCamera".
			if(mode == AndroidUIResizeMode.ResizeCamera || mode == AndroidUIResizeMode.ResizeCameraAndReferenceResolution)
			{
				foreach(Camera cam in cameras)
				{
					if(cam.name == "FPSCamera")
						continue;

					cam.pixelRect = new Rect(0, 0, Screen.width, Screen.height - height);
				}
					
			}

			if(mode == AndroidUIResizeMode.ResizeCameraAndReferenceResolution)
			{
				int referenceHeight = 1080; 

				UnityEngine.UI.CanvasScaler[] canvasScalers = FindObjectsOfType<UnityEngine.UI.CanvasScaler>();
				for(int i =0; i < canvasScalers.Length;i++)
				{
					// referenceHeight is an int but height is a float, so the division is in
					// floats. With height 270 the result is 1080 / 810 * 1080 = 1440, which makes
					// the UI render smaller in the remaining area. The x value is kept.
					canvasScalers[i].referenceResolution = new Vector2(canvasScalers[i].referenceResolution.x, referenceHeight / (referenceHeight - height) * referenceHeight);
				}
			}
				


		}

		void OnReady(string code)
		{
			Debug.Log("AndroidTV Manager: OnReady");
			
			Mute(false);

			hidePanelGO.SetActive(false);
		}

		void OnGameEnd()
		{
			Debug.Log("AndroidTV Manager: OnGameEnd");

			Mute(true);
		}

		void Mute(bool choice)
		{
			WeldeMex.GameController.I.MusicManager.SetTemporarlyMuted(choice);
			WeldeMex.GameController.I.SFXManager.SetTemporarlyMuted(choice);
		}
	}
}
