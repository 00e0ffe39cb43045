// Stand-in for Opsive Third Person Controller's inventory, as modified by the game: ItemType (+Primary),
// Item, Weapon, MeleeWeapon (the kick among its uses), ShootableWeapon, Inventory counting items by
// ItemType, ItemPickup, ItemHandler (the player's Fire button), InventoryHandler.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class ItemType : ScriptableObject
    {
        private static readonly List<ItemType> s_All = new List<ItemType>();

        [SerializeField] protected int m_ID = -1;

        public int ID { get { if (m_ID < 0) { m_ID = 1000 + s_All.IndexOf(this); } return m_ID; } }

        public ItemType() { s_All.Add(this); }

        public static ItemType Find(int id) { return s_All.Find(t => t != null && t.ID == id); }
    }

    public class PrimaryItemType : ItemType { }

    public class Item : MonoBehaviour
    {
        [SerializeField] protected ItemType m_ItemType;
        [SerializeField] protected string m_ItemName;

        public ItemType ItemType { get { return m_ItemType; } set { m_ItemType = value; } }
        public string ItemName { get { return string.IsNullOrEmpty(m_ItemName) ? name : m_ItemName; } }
        /// <summary>The hand the item is held in: its parent.</summary>
        public Transform HandTransform { get { return transform.parent; } }
    }

    public class Weapon : Item
    {
        [SerializeField] protected float m_DamageAmount = 10;

        public virtual bool TryUse() { return gameObject.activeInHierarchy; }
        public virtual void TryStopUse() { }

        /// <summary>The character holding the weapon.</summary>
        protected Inventory User { get { return GetComponentInParent<Inventory>(); } }
    }

    /// <summary>
    /// A use plays the use state on the user's upper layer for the attack time and hurts the nearest
    /// Health within reach in front of the user. A use whose state carries KickAttackStartEnd is a
    /// kick: it marks the user kicking, and the foot's KickAttackHitCollider hurts.
    /// </summary>
    public class MeleeWeapon : Weapon
    {
        [SerializeField] protected float m_AttackDistance = 1.5f;
        [SerializeField] protected float m_AttackTime = 0.5f;
        [SerializeField] protected string m_UseState = "Attack";

        public override bool TryUse()
        {
            var user = User;
            if (!base.TryUse() || user == null || IsInvoking("UseComplete")) { return false; }
            Invoke("UseComplete", m_AttackTime);
            var animator = user.GetComponent<Animator>();
            if (animator != null)
            {
                animator.CrossFade(m_UseState, 0.1f, 1);
                foreach (var behaviour in animator.GetBehaviours(Animator.StringToHash(animator.GetLayerName(1) + "." + m_UseState), 1))
                {
                    if (behaviour is KickAttackStartEnd) { user.GetComponent<CharacterStatus>().isKickAttack = true; return true; }
                }
            }
            Health target = null;
            foreach (var collider in Physics.OverlapSphere(user.transform.position, m_AttackDistance, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
            {
                var health = collider.GetComponentInParent<Health>();
                var offset = health == null ? Vector3.zero : health.transform.position - user.transform.position;
                if (health == null || health.gameObject == user.gameObject || Vector3.Dot(offset, user.transform.forward) <= 0) { continue; }
                if (target == null || offset.sqrMagnitude < (target.transform.position - user.transform.position).sqrMagnitude) { target = health; }
            }
            if (target != null) { target.Damage(m_DamageAmount, target.transform.position, Vector3.zero, 0, user.gameObject, target.gameObject); }
            return true;
        }

        /// <summary>The attack is over: the upper layer goes back to the abilities' states.</summary>
        private void UseComplete()
        {
            var monitor = User == null ? null : User.GetComponent<AnimatorMonitor>();
            if (monitor != null) { monitor.DetermineStates(); }
        }
    }

    /// <summary>
    /// A shot uses up one of the item's ammunition in the user's Inventory (loaded first) and hurts the
    /// first collider along the user's aim (from the weapon along the user's forward) when that has a Health.
    /// </summary>
    public class ShootableWeapon : Weapon
    {
        [SerializeField] protected float m_Range = 100;

        public override bool TryUse()
        {
            var user = User;
            if (!base.TryUse() || user == null || user.GetItemCount(ItemType, true) + user.GetItemCount(ItemType) <= 0) { return false; }
            user.UseItem(ItemType, 1);
            foreach (var hit in Physics.RaycastAll(transform.position, user.transform.forward, m_Range, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
            {
                if (hit.collider.transform.IsChildOf(user.transform)) { continue; }
                var health = hit.collider.GetComponentInParent<Health>();
                if (health != null) { health.Damage(m_DamageAmount, hit.point, Vector3.zero, 0, user.gameObject, hit.collider.gameObject); }
                break;
            }
            return true;
        }
    }

    public class Inventory : MonoBehaviour
    {
        private readonly Dictionary<ItemType, int> m_Loaded = new Dictionary<ItemType, int>();
        private readonly Dictionary<ItemType, int> m_Unloaded = new Dictionary<ItemType, int>();
        private Item m_CurrentPrimaryItem;

        public Item SharedProperty_CurrentPrimaryItem { get { return m_CurrentPrimaryItem; } }

        private Item[] Items { get { return GetComponentsInChildren<Item>(true); } }

        public Item GetItem(ItemType itemType)
        {
            return Array.Find(Items, i => i.ItemType == itemType);
        }

        /// <summary>Adds amount of the item type with that ID (loaded), and equips a primary item if asked.</summary>
        public void PickupItem(int itemTypeID, float amount, bool equip, bool immediateActivation)
        {
            var itemType = ItemType.Find(itemTypeID);
            if (itemType == null)
            {
                var item = Array.Find(Items, i => i.ItemType != null && i.ItemType.ID == itemTypeID);
                itemType = item != null ? item.ItemType : null;
            }
            if (itemType == null) { return; }
            m_Loaded[itemType] = GetItemCount(itemType, true) + (int)amount;
            EventHandler.ExecuteEvent(gameObject, "OnInventoryPickupItem", itemType, amount);
            if (equip && itemType is PrimaryItemType primary && m_CurrentPrimaryItem == null) { EquipItem(primary); }
        }

        public int GetItemCount(ItemType itemType, bool loadedCount = false)
        {
            if (itemType == null) { return 0; }
            var counts = loadedCount ? m_Loaded : m_Unloaded;
            return counts.TryGetValue(itemType, out var count) ? count : 0;
        }

        public void SetItemCount(ItemType itemType, int loadedCount, int unloadedCount)
        {
            if (itemType == null) { return; }
            m_Loaded[itemType] = loadedCount;
            m_Unloaded[itemType] = unloadedCount;
        }

        /// <summary>Uses up amount of the item type, loaded first.</summary>
        public void UseItem(ItemType itemType, int amount)
        {
            var loaded = GetItemCount(itemType, true);
            var fromLoaded = Math.Min(loaded, amount);
            m_Loaded[itemType] = loaded - fromLoaded;
            m_Unloaded[itemType] = Math.Max(0, GetItemCount(itemType) - (amount - fromLoaded));
        }

        /// <summary>The primary item types the character holds some of.</summary>
        public void GetAvailableItems(ref List<ItemType> itemTypes)
        {
            itemTypes.Clear();
            foreach (var itemType in m_Loaded.Keys)
            {
                if (itemType is PrimaryItemType && GetItemCount(itemType, true) + GetItemCount(itemType) > 0) { itemTypes.Add(itemType); }
            }
        }

        public Item GetCurrentItem(Type itemType)
        {
            if (m_CurrentPrimaryItem != null && itemType.IsInstanceOfType(m_CurrentPrimaryItem.ItemType)) { return m_CurrentPrimaryItem; }
            return null;
        }

        public void EquipItem(PrimaryItemType itemType)
        {
            var item = GetItem(itemType);
            if (item == null || item == m_CurrentPrimaryItem) { return; }
            UnequipCurrentItem();
            m_CurrentPrimaryItem = item;
            item.gameObject.SetActive(true);
            EventHandler.ExecuteEvent<Item>(gameObject, "OnInventoryPrimaryItemChange", item);
        }

        public void UnequipCurrentItem()
        {
            if (m_CurrentPrimaryItem == null) { return; }
            m_CurrentPrimaryItem.gameObject.SetActive(false);
            m_CurrentPrimaryItem = null;
            EventHandler.ExecuteEvent<Item>(gameObject, "OnInventoryPrimaryItemChange", null);
        }

        /// <summary>Equips the next (or previous) available primary item.</summary>
        public void SwitchItem(bool next)
        {
            var available = new List<ItemType>();
            GetAvailableItems(ref available);
            if (available.Count == 0) { return; }
            var index = m_CurrentPrimaryItem == null ? -1 : available.IndexOf(m_CurrentPrimaryItem.ItemType);
            index = (index + (next ? 1 : available.Count - 1)) % available.Count;
            EquipItem(available[index] as PrimaryItemType);
        }
    }

    [Serializable]
    public class ItemAmount
    {
        public ItemType ItemType;
        public int Amount = 1;
    }

    /// <summary>A pickup: a character with an Inventory that enters its trigger takes the items.</summary>
    public class ItemPickup : MonoBehaviour
    {
        [SerializeField] protected List<ItemAmount> m_ItemList = new List<ItemAmount>();

        public List<ItemAmount> ItemList { get { return m_ItemList; } }

        public void SetAmount(int amount)
        {
            foreach (var item in m_ItemList) { item.Amount = amount; }
        }

        private void OnTriggerEnter(Collider other)
        {
            var inventory = other.GetComponentInParent<Inventory>();
            if (inventory == null) { return; }
            foreach (var item in m_ItemList)
            {
                if (item.ItemType != null) { inventory.PickupItem(item.ItemType.ID, item.Amount, true, false); }
            }
            gameObject.SetActive(false);
        }
    }

    public class ItemHandler : MonoBehaviour
    {
        [SerializeField] protected string m_UseInputName = "Fire";

        /// <summary>The player's use button uses the current primary item.</summary>
        private void Update()
        {
            var input = GetComponent<Input.PlayerInput>();
            if (input != null && input.enabled && input.GetButtonDown(m_UseInputName)) { TryUseItem(typeof(PrimaryItemType)); }
        }

        /// <summary>Uses the current item of that kind; true when it was used.</summary>
        public bool TryUseItem(Type itemType)
        {
            var inventory = GetComponent<Inventory>();
            var weapon = inventory == null ? null : inventory.GetCurrentItem(itemType) as Weapon;
            return weapon != null && weapon.TryUse();
        }
    }

    /// <summary>Takes the player's inventory input (plain: nothing to switch here).</summary>
    public class InventoryHandler : MonoBehaviour { }
}
