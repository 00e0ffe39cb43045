/*
 * Passes its serialized number to SuiroManager whenever any collider enters, with no tag check.
 */
using UnityEngine;

public class SuiroTukaTrigger : MonoBehaviour
{
    [SerializeField] int num;

    void OnTriggerEnter(Collider other){
        SuiroManager.Instance.SuiroEnter(num);
    }
}
