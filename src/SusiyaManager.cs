/*
 * Opens and closes the shop by enabling its door trigger and swapping the closed plate; Start
 * closes it. OpenShop also shows IppeiObj and, until the Sushiya_Eat mission is cleared, an event
 * notice with the hours on a second line.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SusiyaManager : MonoBehaviour
{
    public static SusiyaManager Instance;

    [SerializeField]
    GameObject IppeiObj;

    [SerializeField]
    Collider DoorTrigger;

    public bool Open;

    [SerializeField] GameObject ClosedPlate;

    void Awake()
    {
        Instance = this;
    }

	private void Start()
	{
		CloseShop();
	}

	public void OpenShop() {
        DoorTrigger.enabled = true;
        IppeiObj.SetActive(true);
        Open = true;
        ClosedPlate.SetActive(false);

        if (!TrophyManager.Instance.MissionCheck(Trophy.ID.Sushiya_Eat)) {
            SystemManager.Instance.ShowEventNotice(
                Localize.Instance.FindEvent("寿司屋開店！") + "\n9:00-21:00");
        }
    }

    public void CloseShop() {
        // Closing leaves IppeiObj as it is.
        DoorTrigger.enabled = false;
        Open = false;

        ClosedPlate.SetActive(true);

    }
}
