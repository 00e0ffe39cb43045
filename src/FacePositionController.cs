/*
 * Sets up a networked face object. In Awake it names itself from the owner's nickname, its SexType
 * and the manager's player index. It then finds the hair object that follows the same naming
 * scheme, parents it under itself and calls HairPosSet on it. Start then applies the stored local
 * transform. Both steps run only when the PhotonView has an owner and DestroyManager reports
 * online; otherwise Awake only clears the name label.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class FacePositionController : MonoBehaviourPunCallbacks, IPunObservable
{
	public enum SexType
	{
		boy,
		girl
	}

	public Vector3 facePosition;

	public Quaternion faceRotation;

	public Vector3 faceScale;

	public int CharaNum = 1;

	public SexType m_Type;

	public Text playerName;

	private GameObject hairExitObj;

	private GameObject hairYesObj;

	private void Awake()
	{
		InitFace();
	}

	public void InitFace()
	{
		if (base.photonView.Owner != null && DestroyManager.Instance.isOnLine)
		{
			// CharaNum takes the enum ordinal (boy gives 0, girl gives 1), replacing its default
			// of 1.
			CharaNum = (int)m_Type;
			if ((bool)playerName)
			{
				playerName.text = base.photonView.Owner.NickName;
			}
			// A first instantiation argument of "No" selects the "_face_No_" naming. Example:
			// owner "P1", girl, index 2 gives "P1_girl_face_No_2".
			if (base.photonView.InstantiationData != null && base.photonView.InstantiationData[0].ToString() == "No")
			{
				base.name = $"{base.GetComponent<PhotonView>().Owner.NickName}_{m_Type}_face_No_{DestroyManager.Instance.PlayerIndex}";
				hairYesObj = GameObject.Find($"{base.photonView.Owner.NickName}_{m_Type}_hair_{DestroyManager.Instance.PlayerIndex}");
				// Falls back to the "_hair_No_" name when no plain hair object exists.
				if (hairYesObj == null)
				{
					hairYesObj = GameObject.Find($"{base.photonView.Owner.NickName}_{m_Type}_hair_No_{DestroyManager.Instance.PlayerIndex}");
				}
				else
				{
					// When a plain hair object exists, the matching "_hair_No_" object is
					// deactivated so only one hair remains visible.
					GameObject gameObject = GameObject.Find($"{base.photonView.Owner.NickName}_{m_Type}_hair_No_{DestroyManager.Instance.PlayerIndex}");
					if (gameObject != null)
					{
						gameObject.SetActive(value: false);
					}
				}
				hairYesObj.transform.SetParent(base.transform);
				hairYesObj.GetComponent<HairPositionController>().HairPosSet();
			}
			else
			{
				base.name = $"{base.GetComponent<PhotonView>().Owner.NickName}_{m_Type}_face_{DestroyManager.Instance.PlayerIndex}";
				hairExitObj = GameObject.Find($"{base.photonView.Owner.NickName}_{m_Type}_hair_{DestroyManager.Instance.PlayerIndex}");
				if (hairExitObj == null)
				{
					hairExitObj = GameObject.Find($"{base.photonView.Owner.NickName}_{m_Type}_hair_No_{DestroyManager.Instance.PlayerIndex}");
				}
				hairExitObj.transform.SetParent(base.transform);
				hairExitObj.GetComponent<HairPositionController>().HairPosSet();
			}
			return;
		}
		if ((bool)playerName)
		{
			playerName.text = "";
		}
	}

	private void Start()
	{
		InitPos();
	}

	public void InitPos()
	{
		if (base.photonView.Owner != null && DestroyManager.Instance.isOnLine)
		{
			// The values are applied as local values, so they are relative to whatever parent this
			// face has.
			base.transform.localPosition = facePosition;
			base.transform.localRotation = faceRotation;
			base.transform.localScale = faceScale;
		}
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}
}
