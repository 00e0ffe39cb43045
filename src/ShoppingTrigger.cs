/*
 * Marks a shop area. When a local player's solid collider enters, the Buy button is shown and this
 * trigger is registered in SystemManager; leaving hides the button and clears the registration.
 * ShoppingCanvasShow passes this trigger's items to the shop panel.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;


[DisallowMultipleComponent]
public class ShoppingTrigger : MonoBehaviour
{
    public List<ItemSub> itemsub = new List<ItemSub>();
    public GameObject ShopCharacter;
    void Awake()
    {
        // If this object has a ChatEvent, it speaks as the shopkeeper itself, replacing any
        // assigned ShopCharacter.
        if (this.gameObject.GetComponent<ChatEvent>() != null)
        {
            ShopCharacter = this.gameObject;
        }
    }
    void OnTriggerEnter(Collider col)
    {
        if (!col.isTrigger)
            if (col.CompareTag("Player"))
                 {
                    // When online, another client's player (one whose PhotonView is not mine) is
                    // ignored; a player without a PhotonView always counts.
                    if (col.GetComponent<PhotonView>() && DestroyManager.Instance.isOnLine && !col.GetComponent<PhotonView>().IsMine) return;
                    SystemManager.Instance.CF2_ChangeButtonVisible_Buy(true);
                    SystemManager.Instance.m_ShoppingTrigger = this;
                }
    }
    void OnTriggerExit(Collider col)
    {
        if (!col.isTrigger)
            if (col.CompareTag("Player"))
            {
                if (col.GetComponent<PhotonView>() && DestroyManager.Instance.isOnLine && !col.GetComponent<PhotonView>().IsMine) return;
                SystemManager.Instance.CF2_ChangeButtonVisible_Buy(false);
                SystemManager.Instance.m_ShoppingTrigger = null;
            }
    }

    /// <summary>
    /// Sets the time scale to 0, which pauses scaled time while the menu is open, before filling
    /// and opening the panel.
    /// </summary>
    public void ShoppingCanvasShow()
    { Time.timeScale = 0.0f;
        SystemManager.Instance.SetDragThreshold_ScrollView();
        ShoppingSentakuManager.Instance.UpdateSentakusiCanvas(itemsub);
    }
}
