/*
 * Keeps a name tag and a colored marker floating at offsetFromBody world units from a player's
 * fighter. Initialise caches the rect transform, main camera and the scaler of the object named
 * "Game_Canvas_Overlay", and SetPlayer binds the fighter. Both must run before Update, which
 * projects that point to the screen each frame and converts it into canvas units measured from the
 * screen center. RefreshColors rereads the name and color when they change.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace WeldeMex
{
    public class UIActorHead : MonoBehaviour
    {
        public Vector2 offsetFromBody = new Vector2(0, 1);
        public Image image;
        public TextMeshProUGUI playerNameUI;

        ActorMover actor;
        PlayerNumber plNumber;

        RectTransform rectTr;

        Camera gameCamera;
        CanvasScaler scaler;

        public void Initialise()
        {
            rectTr = GetComponent<RectTransform>();
            gameCamera = Camera.main;
            // GameObject.Find returns null when no active object has this name, and GetComponent
            // on that null then throws.
            scaler = GameObject.Find("Game_Canvas_Overlay").GetComponent<CanvasScaler>();
        }

        public void SetPlayer(PlayerNumber plNumber)
        {
            this.plNumber = plNumber;
            actor = MonoSingleton<MatchController>.I.actorsController.GetActorOfPlayer(plNumber);

            // A player without a fighter gets no head tag, so Update never runs against a null
            // actor.
            if (!actor)
            {
                gameObject.SetActive(false);
                return;
            }

            RefreshColors();
        }

        public void RefreshColors()
        {
            playerNameUI.text = MonoSingleton<GameController>.I.PlayersManager.GetColoredPlayerNameString(plNumber);

            image.color = MonoSingleton<GameController>.I.PlayersManager.GetIdentificationColor(actor);
        }

        void Update()
        {
            float uiWidth = Screen.width;
            float uiHeight = Screen.height;

            Vector2 screenCenter = new Vector2(uiWidth, uiHeight) / 2;

            Vector2 predictedPositionOnScreen = gameCamera.WorldToScreenPoint(actor.transform.position + (Vector3)offsetFromBody);

            // For example, a point projected at (1200, 700) on a 1920x1080 screen becomes (240,
            // 160) from the center, and with canvas scale 0.5 becomes (480, 320). Unlike the
            // cursor, nothing is clamped, so the tag can leave the screen.
            predictedPositionOnScreen.x -= screenCenter.x;
            predictedPositionOnScreen.y -= screenCenter.y;
            predictedPositionOnScreen.x /= scaler.transform.localScale.x;
            predictedPositionOnScreen.y /= scaler.transform.localScale.y;

            rectTr.anchoredPosition = predictedPositionOnScreen;
        }
    }
}
