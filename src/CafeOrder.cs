/*
 * Opens the shop choice canvas with this object's item list, unless a child EatTrigger's collider
 * is enabled, then records ShopCharacter on SystemManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class CafeOrder : MonoBehaviour
{
    public GameObject ShopCharacter; //OneJobシステム用データ

    public List<ItemSub> itemsub = new List<ItemSub> ();
    public void OrderStart()
    {
        // An enabled collider on a child EatTrigger blocks a new order; with no EatTrigger found,
        // the order goes ahead.
        var charaEatTrigger = this.GetComponentInChildren<EatTrigger>();
        if (charaEatTrigger != null && charaEatTrigger.GetComponent<Collider>().enabled)
        {
            return;
        }
        this.ShoppingCanvasShow();
        SystemManager.Instance.m_ShopCharacter = this.ShopCharacter; //OneJobシステム用データ
    }

    public void ShoppingCanvasShow()
    {
        ShoppingSentakuManager.Instance.UpdateSentakusiCanvas(itemsub);
    }

}
