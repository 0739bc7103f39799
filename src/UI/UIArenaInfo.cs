/*
 * Shows one arena's details: its name, image, a lock overlay, and one power orb entry for each
 * power type the arena can spawn. SetConfig stores the arena, rebuilds the orb entries from
 * scratch, refreshes the lock overlay and sets the image. UpdateLockedState reads the arena stored
 * by the last SetConfig call. AnimateChangeArena replays a change clip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace WeldeMex.UI {
public class UIArenaInfo : MonoBehaviour {
    #region Inspector
    public Image lockedUI;
    public TextMeshProUGUI arenaNameUI;
    public UIPowerOrb uiOrbPrefab;
    public Image arenaImage;
    private Animation anim;
    public AnimationClip onChangeAnimation;
    #endregion

    #region private variables
    private ArenaConfig aCfg;
    private List<UIPowerOrb> currentOrbUIs = new List<UIPowerOrb>();
    #endregion

    #region public API
    public void SetConfig(ArenaConfig aCfg) {
        this.aCfg = aCfg;
        // Earlier orb entries are destroyed first, so calling SetConfig again replaces the list
        // rather than adding to it.
        foreach (UIPowerOrb powerUI in currentOrbUIs) {
            Destroy(powerUI.gameObject);
        }
        currentOrbUIs.Clear();

        arenaNameUI.text = aCfg.prettyName;
        foreach (PowerTypeSpawnConfig ptsCfg in aCfg.availablePowerTypes) {
            var powerUI = uiOrbPrefab.DuplicateInstance();
            powerUI.SetConfig(GameController.I.UnlockData.GetOrbData(ptsCfg.powerType));
            powerUI.gameObject.SetActive(true);
            currentOrbUIs.Add(powerUI);
        }
        // The orb prefab is a scene object used as a template; hiding it after cloning leaves only
        // the clones visible.
        uiOrbPrefab.gameObject.SetActive(false);
        UpdateLockedState();

        arenaImage.sprite = aCfg.Image;
    }
    #endregion


    public void UpdateLockedState() {
        lockedUI.gameObject.SetActive(!GameController.I.UnlockData.IsArenaUnlocked(aCfg));
    }

    public void AnimateChangeArena(){
        // The Animation component is looked up and the clip registered as "change" only on the
        // first call; Stop before Play makes a repeat call restart the clip.
        if(anim == null){
          anim = GetComponent<Animation>();
          anim.AddClip(onChangeAnimation,"change");
        }
        anim.Stop();
        anim.Play("change");
    }
}
}
