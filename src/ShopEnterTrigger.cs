/*
 * Enter is a public flag that goes true when a collider tagged Player enters the trigger and false
 * when one leaves.
 */
using UnityEngine;

public class ShopEnterTrigger : MonoBehaviour
{

    public bool Enter;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerEnter(Collider col)
    {
        // Any Player-tagged collider counts, trigger or not, so each such collider's enter or exit
        // flips the flag.
        if (col.tag == "Player")
        {
            Enter = true;
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            Enter = false;
        }
    }
}
