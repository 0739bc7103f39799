/*
 * Clicking the attached button makes this arena the match arena and shows it in the first
 * UIArenaInfo found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
public class UIChooseArena : MonoBehaviour {

    public ArenaConfig arenaData;

    private void Awake() {
        var button = GetComponent<Button>();
        button.onClick.AddListener(OnTrigger);
    }

    public void OnTrigger() {
        GameController.I.MatchConfig.arenaConfig = arenaData;
        FindObjectOfType<UIArenaInfo>().SetConfig(arenaData);
    }
}
}
