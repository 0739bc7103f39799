/*
 * Shows one selectable character and tracks which players are hovering over it and which one
 * player has confirmed it. While the character is not confirmed, a coroutine cycles the highlight
 * through the hovering players' colours every half second. Confirming fixes the highlight to one
 * player's colour and plays a confirm animation. Any change to hovering or confirmation stops
 * every coroutine first, so only one colour cycle runs at a time. PlaceCursor re-parents a
 * player's cursor under this slot.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex.UI {
    public class UICharacterSelectionSlot : MonoBehaviour {
        public TextMeshProUGUI textUI;
        public UIColored selectionPotential;
        public UIColored selectionDefined;
        CharacterConfig cCfg;
        public CharacterConfig CharacterConfig { get { return cCfg; } }
        public Image charPortraitImage;
        public UIColoredCustomMaterial charColoredUI;
        public Image lockedUI;
        public System.Action<PlayerNumber, UICharacterSelectionSlot> onAssigned;

        Animation anim;
        public AnimationClip onConfirmAnimation;

        /// <summary>
        /// The portrait comes from the character's material, so the sprite is cleared. Both
        /// selection rings start hidden.
        /// </summary>
        public void SetCharacter(CharacterConfig cCfg) {
            name = "Slot_" + cCfg.codeName;
            this.cCfg = cCfg;
            textUI.text = cCfg.characterName;

            selectionPotential.gameObject.SetActive(false);
            selectionDefined.gameObject.SetActive(false);

            charPortraitImage.sprite = null;
            charPortraitImage.material = cCfg.PortraitMaterial;

            UpdatedLockedState();
        }

        /// <summary>
        /// Shows the lock overlay when UnlockData reports the character as locked.
        /// </summary>
        public void UpdatedLockedState() {
            lockedUI.gameObject.SetActive(!MonoSingleton<GameController>.I.UnlockData.IsCharacterUnlocked(cCfg));
        }

        /// <summary>
        /// Returns the slot to an empty, unconfirmed, grey state. Stopping coroutines ends any
        /// colour cycle still running.
        /// </summary>
        public void ResetState() {
            occupyingPlayers.Clear();
            isConfirmed = false;
            StopAllCoroutines();
            selectionPotential.gameObject.SetActive(false);
            selectionDefined.gameObject.SetActive(false);
            charColoredUI.SetColor(Color.gray);
            UpdatedLockedState();
        }

        /// <summary>
        /// Players in the order they arrived. CycleColorsCO indexes into this list, so the order
        /// decides the display order.
        /// </summary>
        List<PlayerNumber> occupyingPlayers = new List<PlayerNumber>();
        public IEnumerable<PlayerNumber> OccupyingPlayers {
            get {
                foreach (var plNumber in occupyingPlayers) {
                    yield return plNumber;
                }
            }
        }
        bool isConfirmed;
        PlayerNumber confirmedPlayer;

        public RectTransform cursorPivotTr;


        /// <summary>
        /// A player already present is ignored, so onAssigned fires once per arrival. The cycle
        /// restarts so it picks up the new player, unless a confirmed colour is holding the
        /// highlight.
        /// </summary>
        public void AssignPlayer(PlayerNumber plNumber) {
            if (occupyingPlayers.Contains(plNumber)) { return; }

            occupyingPlayers.Add(plNumber);

            StopAllCoroutines();
            if (!isConfirmed) {
                StartCoroutine(CycleColorsCO());
            }

            onAssigned.Trigger(plNumber, this);
        }

        /// <summary>
        /// If the leaving player had confirmed this character, the confirmation is released before
        /// the cycle restarts over the players who remain.
        /// </summary>
        public void RemovePlayer(PlayerNumber plNumber) {
            if (!occupyingPlayers.Contains(plNumber)) { return; }

            occupyingPlayers.Remove(plNumber);

            if (isConfirmed && confirmedPlayer == plNumber) {
                UnconfirmPlayer(plNumber);
            }

            StopAllCoroutines();
            if (!isConfirmed) {
                StartCoroutine(CycleColorsCO());
            }
        }

        /// <summary>
        /// The first confirmation wins: while one is held, every other attempt returns false and
        /// nothing changes. The method does not check that the player is hovering over the slot.
        /// Both rings and the character tint take the player's colour.
        /// </summary>
        public bool TryConfirmPlayer(PlayerNumber plNumber) {
            if (isConfirmed) { return false; }

            isConfirmed = true;
            confirmedPlayer = plNumber;

            StopAllCoroutines();

            Color idColor = MonoSingleton<GameController>.I.PlayersManager.GetIdentificationColor(plNumber);

            selectionPotential.gameObject.SetActive(true);
            selectionPotential.SetColor(idColor);

            selectionDefined.gameObject.SetActive(true);
            selectionDefined.SetColor(idColor);

            charColoredUI.SetColor(idColor);

            AnimateConfirmCharacter();

            return true;

        }

        /// <summary>
        /// Only the player holding the confirmation can release it. The potential ring stays on and
        /// goes back to cycling colours.
        /// </summary>
        public void UnconfirmPlayer(PlayerNumber plNumber) {
            if (!isConfirmed) { return; }
            if (confirmedPlayer != plNumber) { return; }
            isConfirmed = false;

            StopAllCoroutines();

            selectionDefined.gameObject.SetActive(false);

            StopAllCoroutines();
            StartCoroutine(CycleColorsCO());
        }

        /// <summary>
        /// Disabling and re-enabling the pivot's HorizontalLayoutGroup makes it lay out its
        /// children again with the new cursor in place.
        /// </summary>
        public void PlaceCursor(UICharacterSelectionPlayerCursor cursor) {
            cursor.transform.SetParent(cursorPivotTr);
            cursor.transform.localScale = Vector3.one;
            (cursor.transform.parent.GetComponent<HorizontalLayoutGroup>()).enabled = false;
            (cursor.transform.parent.GetComponent<HorizontalLayoutGroup>()).enabled = true;
        }

        /// <summary>
        /// The index advances before it is read, and it wraps whenever it reaches the count. With
        /// two players the first colour shown is index 1, then 0, then 1. With one player it stays
        /// at 0. The count is checked on every pass, so a removal while the loop waits cannot push
        /// the index out of range. An empty list hides the ring and greys the character.
        /// </summary>
        IEnumerator CycleColorsCO() {
            int currentShowingPlayerIndex = 0;
            while (true) {
                currentShowingPlayerIndex++;
                if (currentShowingPlayerIndex >= occupyingPlayers.Count) { currentShowingPlayerIndex = 0; }

                if (occupyingPlayers.Count == 0) {
                    selectionPotential.gameObject.SetActive(false);
                    selectionPotential.SetColor(Color.white);
                    charColoredUI.SetColor(Color.gray);
                } else {
                    selectionPotential.gameObject.SetActive(true);

                    var plNumber = occupyingPlayers[currentShowingPlayerIndex];
                    Color idColor = MonoSingleton<GameController>.I.PlayersManager.GetIdentificationColor(plNumber);
                    selectionPotential.SetColor(idColor);
                    charColoredUI.SetColor(idColor);
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Gets the Animation component and registers the clip under "confirm" the first time only.
        /// Stop then Play restarts the clip from its beginning on each confirmation.
        /// </summary>
        public void AnimateConfirmCharacter() {
            if (anim == null) {
                anim = GetComponent<Animation>();
                anim.AddClip(onConfirmAnimation, "confirm");
            }
            anim.Stop();
            anim.Play("confirm");
        }
    }
}
