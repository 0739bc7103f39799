/*
 * Builds the pause screen's move list once, on Awake. It adds one UIMoveset row per attack of the
 * configured actor, puts rows with in-air triggers under the aerial group and all others under the
 * ground group, and then hides the template row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using SmartLocalization;

namespace WeldeMex.UI {
public class UIPauseInstructionsArea : MonoBehaviour {
    #region Inspector
    public UIMoveset movesetUIPrefab;

    public ActorConfig actorConfig;

    public RectTransform groundMovesGroup;
    public RectTransform aerialMovesGroup;
    #endregion

    #region private variables
    private List<UIMoveset> movesetUIs = new List<UIMoveset>();
    #endregion

    #region Mono
    public void Awake () {
        foreach(Attack attack in actorConfig.availableAttacks) {
            if (attack == null) {
                continue; // unlikely but happen
            }
            var uiMoveset = movesetUIPrefab.DuplicateInstance();
            uiMoveset.AssignAttack(attack);
            uiMoveset.transform.SetParent(attack.trigger.inAir ? aerialMovesGroup : groundMovesGroup);
            movesetUIs.Add(uiMoveset);
        }
        movesetUIPrefab.gameObject.SetActive(false);
    }
    #endregion
}
}
