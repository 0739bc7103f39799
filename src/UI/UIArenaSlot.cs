/*
 * Labels an arena list entry with the arena's path, hands the arena to the sibling UIChooseArena
 * so a click selects it, and turns the label red when the arena is locked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
public class UIArenaSlot : MonoBehaviour {
    public Text textUI;

    public void SetData (ArenaConfig config) {
        name = "Arena_" + config.ArenaPath;
        textUI.text = config.ArenaPath;
        GetComponent<UIChooseArena>().arenaData = config;

        // availability
        var unlocked = GameController.I.UnlockData.IsArenaUnlocked(config);
        if (!unlocked) {
            textUI.color = Color.red;
        }
    }
}
}
