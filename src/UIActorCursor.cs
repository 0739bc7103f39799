/*
 * Keeps an edge-of-screen marker, tinted in a player's identification color, pointing at that
 * player's fighter while the fighter is alive but off screen. Initialise caches the rect
 * transform, main camera and canvas scaler, and SetPlayer finds the fighter. Both must run before
 * Update, which reprojects the fighter every frame and clamps the marker inside the screen border.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex
{
	public class UIActorCursor : MonoBehaviour
	{
		public int distanceFromScreenBorders = 20;

		public Image image;

		ActorMover actor;
		PlayerNumber player;

		RectTransform rectTr;
		Camera uiCamera;
		CanvasScaler scaler;

		public void SetPlayer(PlayerNumber playerNumber)
		{
			player = playerNumber;

			actor = MonoSingleton<MatchController>.I.actorsController.GetActorOfPlayer(player);

			// With no fighter for this player the cursor is deactivated, so Update never runs
			// against a null actor.
			if (!actor)
			{
				gameObject.SetActive(false);
				return;
			}

			RefreshColor();
		}

		public void RefreshColor()
		{
			Color actorColor = MonoSingleton<GameController>.I.PlayersManager.GetIdentificationColor(actor);
			image.color = actorColor;
		}

		public void Initialise()
		{
			rectTr = GetComponent<RectTransform>();
			uiCamera = Camera.main;
			scaler = FindObjectOfType<CanvasScaler>();
		}
        void Update()
        {
            float uiWidth = Screen.width;
            float uiHeight = Screen.height;
            Vector2 screenCenter = new Vector2(uiWidth, uiHeight) / 2;

            Vector3 actorPositionOnScreen = uiCamera.WorldToScreenPoint(actor.transform.position);

            // This test uses the raw projected position, before clamping; the image shows only
            // when this is true and the fighter is alive.
            bool actorIsOutOfScreen = actorPositionOnScreen.x < 0 || actorPositionOnScreen.x > uiWidth || actorPositionOnScreen.y < 0 || actorPositionOnScreen.y > uiHeight;
            bool actorIsAlive = actor.Life.IsAlive;

            // Moves the origin to the screen center so the clamp can be symmetric. For example, on
            // a 1920-pixel-wide screen with scale 1 and a border of 20, x is held within -940 to
            // 940.
            actorPositionOnScreen.x -= screenCenter.x;
            actorPositionOnScreen.y -= screenCenter.y;
            float offsetX = distanceFromScreenBorders * scaler.transform.localScale.x;
            float offsetY = distanceFromScreenBorders * scaler.transform.localScale.y;
            actorPositionOnScreen.x = Mathf.Clamp(actorPositionOnScreen.x, -screenCenter.x + offsetX, screenCenter.x - offsetX);
            actorPositionOnScreen.y = Mathf.Clamp(actorPositionOnScreen.y, -screenCenter.y + offsetY, screenCenter.y - offsetY);
            // Dividing by the canvas scale turns screen pixels into canvas units. With scale 0.5,
            // a pixel offset of 940 becomes 1880.
            actorPositionOnScreen.x /= scaler.transform.localScale.x;
            actorPositionOnScreen.y /= scaler.transform.localScale.y;

            image.enabled = actorIsOutOfScreen && actorIsAlive;
            rectTr.anchoredPosition = actorPositionOnScreen;
        }
    }
}
