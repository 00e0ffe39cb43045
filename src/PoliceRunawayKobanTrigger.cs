/*
 * Reports a fleeing character that enters this trigger to the police, but only if the one it flees
 * from is tagged Player. The PoliceDie countdown is refilled, nearby officers are sent, and
 * reinforcements spawn only if no officer is near.
 */
using UnityEngine;

public class PoliceRunawayKobanTrigger : MonoBehaviour {
    float cnttime = 0;

    void OnTriggerEnter (Collider other) {
        if (other.isTrigger || other.tag != "Character 1") {
            return;
        }

        CharacterAI cAI = other.GetComponent <CharacterAI>();
        Debug.Log ("Police Koban Trigger " + other.name + " cAI.isMoveMode=" + (cAI != null ? cAI.isMoveMode.ToString () : "null") + " Time.time" + Time.time);
        // Entries within 3 seconds of the last report are ignored. cnttime starts at 0, so the
        // first report needs Time.time above 3.
        if (Time.time - cnttime > 3f && cAI != null && cAI.isMoveMode == CharacterAI.MoveMode.Runaway) {
            GameObject attacker = cAI.GetAttacker();
            if (attacker != null && attacker.tag == "Player") {
                PoliceManager.Instance.ResetPoliceMaxCnt();
                if (PoliceManager.Instance.KeikanChase (true, attacker)) {
                    SystemManager.Instance.MessageAdd (Localize.Instance.FindKey ("警察に通報された！注意！"));
                } else {
                    PoliceManager.Instance.PoliceDie (cAI.GetAttacker ());
                }
                cnttime = Time.time;
            }
        }
    }
}
