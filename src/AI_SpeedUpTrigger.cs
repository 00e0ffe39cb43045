/*
 * Sets a CharacterAI's speed to the configured value when a collider tagged "Character 1" enters
 * this trigger.
 */
using UnityEngine;

public class AI_SpeedUpTrigger : MonoBehaviour
{
    [SerializeField]
    private float speed = 1;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Character 1")
        {
            // Reads CharacterAI from the entering collider's object.
            CharacterAI characterAi = other.GetComponent<CharacterAI>();
            // Tagged objects lacking CharacterAI are ignored.
            if (characterAi != null)
            {
                characterAi.SetSpeed(speed);
            }
        }
    }
}
