/*
 * Shows the trigger and name of each attack started by one ActorAttackHandler for one second, then
 * clears the text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace WeldeMex
{
    public class AttackDebuggerUI : MonoBehaviour
    {
        ActorAttackHandler attackHandler;


        public Text uiText;

        void Start()
        {
            // Only the first handler found at Start is followed; if there is none, nothing is
            // subscribed and the text stays empty.
            attackHandler = FindObjectsOfType<ActorAttackHandler>().FirstOrDefault();
            if (attackHandler != null)
            {
                attackHandler.onAttackStart += HandleAttack;
            }

            uiText.text = string.Empty;
        }

        void HandleAttack(Attack attack)
        {
            uiText.text = string.Empty;
            // Stopping the previous display first keeps its one-second timer from blanking the
            // newer attack's text early.
            StopAllCoroutines();
            StartCoroutine(ShowAttackCO(attack));
        }

        IEnumerator ShowAttackCO(Attack attack)
        {
            uiText.text = attack.trigger + " : " + attack.name;

            yield return new WaitForSeconds(1.0f);

            uiText.text = string.Empty;
        }
    }
}
