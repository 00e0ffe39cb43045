/*
 * Gives the touching player an item on entering this trigger. Money is credited, a bag is attached
 * to the right shoulder, and anything else is added to the character's item list and charged for
 * if it has a value and is not a pickup. Afterwards Got is set and the object is deactivated,
 * except for a bag, which only loses its sphere collider.
 */
using Opsive.ThirdPersonController;
using Photon.Pun;
using UnityEngine;

public class ItemGetTrigger : MonoBehaviour
{
	public int amount;
	public ItemSub.Type type = ItemSub.Type.None;
	public bool TagPlayer= true;
	public bool TagCharacter1= false;
	public bool TagEnemy= false;
	public bool ON = true;
	public bool Got;
	public bool Pickup;
	void OnTriggerEnter(Collider col)
	{
		// Trigger colliders are ignored, and so is anything not tagged Player when TagPlayer is
		// set.
		if (col.isTrigger || !enabled || TagPlayer && !col.CompareTag("Player")) {
			return;
		}
		//OnLine
		if (col.GetComponent<PhotonView> () && DestroyManager.Instance.isOnLine && !col.GetComponent<PhotonView> ().IsMine) {
			return;
		}
		bool kaban = false;
			if (type == ItemSub.Type.Money) {
			SystemManager.Instance.MoneyAddPay (amount, true, col.gameObject);
		} else {
			if (type == ItemSub.Type.Kaban) {
				// A bag is refused while the shoulder slot is filled; the object then stays in
				// place and active.
				if (col.GetComponent<CharacterStatus> ().EquipSubItemShoulderR != DeskObjManager.Type.None) {
					return;
				}
				ItemSub ItemSubBuf = GetComponent<ItemSub> ();
				CharacterStatus charaStatus = col.gameObject.GetComponent<CharacterStatus> ();
				Transform KabanParent = charaStatus.GetComponent<RagdollGenerater> ().ShoulderR_T;
				// The bag's own physics are removed before DeskObjManager takes it, and its name
				// picks the boy or girl variant.
				if (gameObject.GetComponent<Rigidbody> () != null) {
					Destroy (gameObject.GetComponent<BoxCollider> ());
					Destroy (gameObject.GetComponent<Rigidbody> ());
				}
				if (name.IndexOf ("Blue") >= 0) {
					DeskObjManager.Instance.GetObj (KabanParent, DeskObjManager.Type.KabanBoy,true, col.gameObject.GetComponent<CharacterStatus> ().Sex, gameObject);
					col.GetComponent<CharacterStatus> ().EquipSubItemShoulderR = DeskObjManager.Type.KabanBoy;
				}
				if (name.IndexOf ("Pink") >= 0) {
					DeskObjManager.Instance.GetObj (KabanParent, DeskObjManager.Type.KabanGirl, true, col.gameObject.GetComponent<CharacterStatus> ().Sex, gameObject);
					col.GetComponent<CharacterStatus> ().EquipSubItemShoulderR = DeskObjManager.Type.KabanGirl;
				}
				SystemManager.Instance.CF2_ButtonPut.SetActive(true);
				kaban = true;
			} else {
				ItemSub ItemSubBuf = GetComponent<ItemSub> ();
				CharacterStatus charaStatus = col.gameObject.GetComponent<CharacterStatus> ();
				charaStatus.items.Add (ItemSubBuf);
				// The value is charged as a negative amount; free pickups instead play a sound and
				// show a localized message.
				if (ItemSubBuf.value > 0 && !Pickup) {
					SystemManager.Instance.MoneyAddPay (-ItemSubBuf.value, true, col.gameObject);
				}else{
					SingletonMonoBehaviour<SoundManager> .Instance.PlaySe("itemg_pop1");
					SystemManager.Instance.MessageAdd (SingletonMonoBehaviour<Localize>.Instance.FindKey("IGot1") + SingletonMonoBehaviour<Localize>.Instance.FindKey(GetComponent<ItemSub> ().Name) + SingletonMonoBehaviour<Localize>.Instance.FindKey("IGot2"));
				}
			}
		}
		Got = true;
		if (!kaban) {
			gameObject.SetActive (false);
		} else {
			GetComponent<SphereCollider>().enabled = false;
		}
	}
}
