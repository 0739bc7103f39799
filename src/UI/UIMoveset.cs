/*
 * Fills one row of the move list for an attack, showing a localized name and then either a Hold or
 * Tap label or a direction arrow. Charged attacks are checked first, so a charged attack shows
 * Hold even when its trigger has a direction.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using SmartLocalization;

namespace WeldeMex.UI {
public class UIMoveset : MonoBehaviour {
	#region Inspector
	public TextMeshProUGUI moveNameUI;
	public TextMeshProUGUI standardMoveTextUI;
	public TextMeshProUGUI oldschoolMoveTextUI;
	public Image standadMoveArrowUI;
	public Image oldschoolMoveArrowUI;
	public GameObject plusGO;
	#endregion

	#region public API
	/// <summary>
	/// The standard and old-school columns always get identical content here. The plus sign is
	/// shown only together with the arrows.
	/// </summary>
	public void AssignAttack(Attack attack) {
		moveNameUI.text = LanguageManager.Instance.GetTextValue("Attack-" + attack.name);
		if (attack.trigger.charged) {
			string buttonString = LanguageManager.Instance.GetTextValue("Button-Hold");
			standardMoveTextUI.text = buttonString;
			oldschoolMoveTextUI.text = buttonString;
			standadMoveArrowUI.enabled = false;
			oldschoolMoveArrowUI.enabled = false;
			plusGO.SetActive(false);
		}
		else if (attack.trigger.direction == Direction.Still) {
			string buttonString = LanguageManager.Instance.GetTextValue("Button-Tap");
			standardMoveTextUI.text = buttonString;
			oldschoolMoveTextUI.text = buttonString;
			standadMoveArrowUI.enabled = false;
			oldschoolMoveArrowUI.enabled = false;
			plusGO.SetActive(false);
		}
		else {
			standardMoveTextUI.text = string.Empty;
			oldschoolMoveTextUI.text = string.Empty;
			standadMoveArrowUI.enabled = true;
			oldschoolMoveArrowUI.enabled = true;
			// Both arrows are rotated about Z by the angle DirectionUtils gives for the trigger
			// direction, and their text is cleared so only the arrow shows.
			var angle = new Vector3(0f, 0f, DirectionUtils.DirectonToAngle(attack.trigger.direction));
			standadMoveArrowUI.transform.localEulerAngles = angle;
			oldschoolMoveArrowUI.transform.localEulerAngles = angle;
			plusGO.SetActive(true);
		}
	}
	#endregion
}
}
