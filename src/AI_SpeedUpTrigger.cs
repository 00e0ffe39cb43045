using UnityEngine;

public class AI_SpeedUpTrigger : MonoBehaviour
{
    [SerializeField]
    private float speed = 1;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Character 1")
        {
            // Reads CharacterAI from this trigger's own object, not from the entering collider.
            CharacterAI characterAi = GetComponent<CharacterAI>();
            if (characterAi != null)
            {
                characterAi.SetSpeed(speed);
            }
        }
    }
}
