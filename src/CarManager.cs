/*
 * A scene singleton that resets vehicles. Patrol cars get their driver handed back and are
 * repaired one per frame in a coroutine, "my" cars are repaired at once, and mob cars have nothing
 * to reset. CarRepair is the shared path: it repairs EVP damage, moves the car to a fixed spawn
 * pose picked by substring match on its name, heals it to max through CarHealth.Heal, zeroes its
 * motion, and re-enables its controller and CarAttack. Awake sets Instance and records the police
 * spotlight's local pose, so callers need Awake to have run first.
 */
using System.Collections;
using UnityEngine;
using Opsive.ThirdPersonController.Integrations.EVP;

// パトロール警察車のリセット
// マイカーのリセット
public class CarManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if there are several instances, the one that woke last is used.
    /// </summary>
    public static CarManager Instance;

    [SerializeField]
    private GameObject[] PatrolCars; //パトカー

    /// <summary>
    /// Parallel to PatrolCars: Driver[i] is handed back to PatrolCars[i], so this array needs at
    /// least as many entries.
    /// </summary>
    [SerializeField]
    private GameObject[] Driver;//ドライバー
    private Vector3[] DriverPos;//ドライバーの位置

    [SerializeField]
    private GameObject[] MyCars;

    [SerializeField]
    private GameObject[] MobCars;

    [SerializeField]
    public GameObject SpotLight; //警察スポットライトのオブジェクト
    public Vector3 SpotLightPos;//警察スポットライトの位置
    public Quaternion SpotLightRotate; //警察スポットライトの回転

    private void Awake()
    {
        Instance = this;
        // Saves the local pose so it can be read from outside; SpotLight must be assigned in the
        // inspector or Awake fails here.
        SpotLightPos = SpotLight.transform.localPosition;
        SpotLightRotate = SpotLight.transform.localRotation;
    }

    //全てリセット
    public void ResetAll()
    {
        ResetPatrolCars();
        ResetMyCars();
        ResetMobCars();
    }

    // IDボーナス(8エリア目)配置されているミニバンだけを非表示、表示に設定するためのメソッド
    public void VisibleMinibanObj(bool bl)
    {
        // Index 2 is the minivan slot for this method and DestroyMinibanObj; once that slot is
        // nulled, the reset coroutine skips it.
        PatrolCars[2].SetActive(bl);
    }

    // IDボーナス(18エリア)移行後非表示のミニバンを物理的に削除するメソッド
    public void DestroyMinibanObj(bool bl)
    {
        Destroy(PatrolCars[2]);
        PatrolCars[2] = null;
    }

    //パトロールカーズ
    public void ResetPatrolCars()
    {
        StartCoroutine(ResetPatrolCarsStart());
    }

    private IEnumerator ResetPatrolCarsStart()
    {
        // Cars whose CarAttack has no attacker set are skipped. Each car that is reset costs one
        // frame because of the yield, so resetting three cars finishes over three frames.
        for (int i = 0; i < PatrolCars.GetLength(0); i++)
        {
            if (PatrolCars[i] != null)
            {
                CarAttack CarScript = PatrolCars[i].GetComponent<CarAttack>();
                if (CarScript.GetAttacker() == null)
                {
                    continue;
                }

                CarScript.SetAttacker(Driver[i]);//ドライバー復活
                CarRepair(PatrolCars[i]);       //車修理

                yield return null;

            }
        }
    }

    //自分の車
    public void ResetMyCars()
    {
        // Unlike the patrol reset, this runs synchronously and repairs every car in the same
        // frame.
        for (int i = 0; i < MyCars.GetLength(0); i++)
        {
            CarRepair(MyCars[i]);
        }
    }

    public void ResetMyCars(int num)
    {
        // num indexes MyCars directly, with no range check.
        CarRepair(MyCars[num]);
    }

    //モブカー
    public void ResetMobCars()
    {

    }

    //車修理
    public void CarRepair(GameObject CarObj)
    {
        if (CarObj.GetComponent<EVP.VehicleDamage>() != null)
        {
            CarObj.GetComponent<EVP.VehicleDamage>().Repair();
        }

        // IndexOf matching also accepts clone suffixes. If a name matches several patterns, the
        // last matching pose wins; a name that matches none keeps its current position.
        if (CarObj.name.IndexOf("CompactCar (White") >= 0)
        {
            CarObj.transform.SetPositionAndRotation(new Vector3(30.35f, 0.100f, -80.390f), Quaternion.identity);
        }
        if (CarObj.name.IndexOf("Car_SportsCar1") >= 0)
        {
            CarObj.transform.SetPositionAndRotation(new Vector3(43.39f, 0.14f, -67.59f), Quaternion.Euler(0, 90, 0));
        }
        if (CarObj.name.IndexOf("SedanCar1") >= 0)
        {
            CarObj.transform.SetPositionAndRotation(new Vector3(288.2f,-0.015f, 4.3f), Quaternion.Euler(0, -90, 0));
        }
        if (CarObj.name.IndexOf("KeitoraCar1") >= 0)
        {
            CarObj.transform.SetPositionAndRotation(new Vector3(242.13f, 0f, 339.68f), Quaternion.Euler(0, -180, 0));
        }
        if (CarObj.name.IndexOf("MiniBanCar1") >= 0)
        {
            CarObj.transform.SetPositionAndRotation(new Vector3(315.61f, -0.015f, 339.85f), Quaternion.Euler(0, -92.7f, 0));
        }
        if (CarObj.name.IndexOf("KyukyuSyaNew1") >= 0)
        {
            CarObj.transform.SetPositionAndRotation(new Vector3(198.5f, 0.31f, -180.46f), Quaternion.Euler(0, 90, 0));
        }
        if (CarObj.name.IndexOf("PatoCar(Compact)1") >= 0)
        {
            CarObj.transform.SetPositionAndRotation(new Vector3(236.65f, -0.015f, -229.42f), Quaternion.Euler(0, -180, 0));
        }
        if (CarObj.name.IndexOf("CompactCar (Blue)") >= 0)
        {
            // Uses the same position as the PatoCar entry above but faces -90 instead of -180.
            CarObj.transform.SetPositionAndRotation(new Vector3(236.65f, -0.015f, -229.42f), Quaternion.Euler(0, -90, 0));
        }
        if (CarObj.name.IndexOf("SedanCar (2)") >= 0)
        {
            CarObj.transform.SetPositionAndRotation(new Vector3(110.41f, -0.015f, 23.94f), Quaternion.Euler(0, -90, 0));
        }
        if (CarObj.name.IndexOf("SedanCar (yakuza)") >= 0)
        {
            CarObj.transform.SetPositionAndRotation(new Vector3(-33.32f, -0.015f, 119.66f), Quaternion.Euler(0, -180, 0));
        }


        ///     車の耐久度を回復     ////
        CarHealth carHealth = CarObj.GetComponent<CarHealth>();
        if (carHealth != null)
        {
            // Heals before the controller is enabled below, which decides whether Heal turns audio
            // back on.
            carHealth.Heal(carHealth.MaxHealth);
        }

        ///     車の速度リセット    ////
        Rigidbody rigidbody = CarObj.GetComponent<Rigidbody>();
        // Clears leftover motion so the car does not keep sliding or spinning after the teleport.
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.ResetInertiaTensor();

        // 車の状態を動作可能に再設定する
        EVP.VehicleController controller = CarObj.GetComponent<EVP.VehicleController>();
        if (controller != null)
        {
            controller.enabled = true;
        }

        CarAttack carAttack = CarObj.GetComponent<CarAttack>();
        if (carAttack != null)
        {
            carAttack.enabled = true;
        }

        // 車が降車により無効る処理
        DriveEdyVehicle driveEdyVehicle = SystemManager.Instance.m_Character.GetComponent<DriveEdyVehicle>();
        // Runs for every repaired car: if the player's DriveEdyVehicle ability is active, its
        // collider is switched off and the fog is removed.
        if(driveEdyVehicle.IsActive)
        {
            driveEdyVehicle.ColliderOFF();

            // 霧演出削除
            SystemManager.Instance.FogOFF();
        }

    }
}
