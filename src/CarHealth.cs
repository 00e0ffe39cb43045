/*
 * Extends the controller's Health for vehicles. Hits are dropped while a child IsRendered reports
 * the car as not rendered; otherwise base damage runs, and when DamagedEffectON is set, smoke and
 * fire effects start at health thresholds. On the hit that first brings health to zero, a car with
 * CarAttack is shut down: its vehicle scripts, input, audio and tire effects are disabled, the
 * object from GetAttacker is released or made to flee, the battle count is updated, and the car is
 * deactivated later. Heal undoes the effects; CarManager.CarRepair and CarRepairTrigger call it,
 * and the water triggers call Damage.
 */
using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Integrations.EVP;

public class CarHealth : Opsive.ThirdPersonController.Health
{
    /// <summary>
    /// Gates more than the particles: the zero-health shutdown and the Player retargeting sit
    /// inside the same check, so with this false a destroyed car stays drivable and AI cars are
    /// never retargeted.
    /// </summary>
    public bool DamagedEffectON;
    [SerializeField]
    private ParticleSystem DamagedSmoke;
    [SerializeField]
    private ParticleSystem DamagedFire;
    [SerializeField]
    private ParticleSystem BrokenFire;

    /// <summary>
    /// Cached in Awake and used only at the end of Damage to point the AI car at a Player attacker.
    /// </summary>
    private AgentController m_AgentController;
    /// <summary>
    /// Found among the children once in Awake; when none exists, every hit is applied.
    /// </summary>
    private IsRendered m_IsRender;

    protected override void Awake()
    {
        base.Awake();

        m_AgentController = GetComponent<AgentController>();

        m_IsRender = GetComponentInChildren<IsRendered>();

    }
    public override void Damage(float amount, Vector3 position, Vector3 force, float radius, GameObject attacker, GameObject hitGameObject)
    {
        // An unrendered car ignores the hit entirely, base damage included, so its health is
        // unchanged.
        if (m_IsRender != null && !m_IsRender._isRendered)
        {
            return;
        }

        // Read before the base call so the step from above zero to zero or below can be detected
        // further down.
        float previousHealth = CurrentHealth;
        base.Damage(amount, position, force, radius, attacker, hitGameObject);

        if (DamagedEffectON)
        {
            // The check on isPlaying keeps a running effect from restarting on every hit.
            if (DamagedSmoke != null && !DamagedSmoke.isPlaying)
            {
                if (!DamagedSmoke.gameObject.activeSelf)
                {
                    DamagedSmoke.gameObject.SetActive(true);
                }

                // The object is activated on any hit, but the smoke plays only below a third of
                // max; with MaxHealth 300 it starts once health drops under 100.
                if (CurrentHealth < (MaxHealth / 3.0f))
                {
                    DamagedSmoke.Play();
                }
            }
            if (DamagedFire != null && !DamagedFire.isPlaying)
            {
                if (!DamagedFire.gameObject.activeSelf)
                {
                    DamagedFire.gameObject.SetActive(true);
                }

                // Fire needs health under a tenth of max; with MaxHealth 300 that is under 30, so
                // smoke always starts first.
                if (CurrentHealth < (MaxHealth / 10.0f))
                {
                    DamagedFire.Play();
                }
            }

            // Zero-health handling runs only on the hit that takes health from above zero to zero
            // or below, so the steps after it run once per destruction.
            if (CurrentHealth <= 0 && previousHealth > 0)
            {
                if (BrokenFire != null)
                {
                    BrokenFire.gameObject.SetActive(true);
                    BrokenFire.Play();
                }

                // The shutdown below applies only to cars with CarAttack; a car without it only
                // gets BrokenFire.
                CarAttack carAttack = this.GetComponent<CarAttack>();
                if (carAttack != null)
                {
                    // 車使用不可
                    EVP.VehicleController vehicleController = GetComponent<EVP.VehicleController>();
                    if(vehicleController != null)
                    {
                        vehicleController.enabled = false;
                        vehicleController.BrokenFlag = true;
                    }

                    // If the object from GetAttacker has DriveEdyVehicle, that ability is stopped.
                    // Otherwise, unless it is tagged "Car", it is unparented, gets a chat line
                    // and, if alive, has its animator, collider, physics and controller restored
                    // before it starts running away.
                    DriveEdyVehicle driveEdyVehicle = carAttack.GetAttacker().GetComponent<DriveEdyVehicle>();
                    if (driveEdyVehicle != null)
                    {
                        driveEdyVehicle.StopAbility();
                    }
                    else if (carAttack.GetAttacker().tag != "Car")
                    {
                        carAttack.GetAttacker().transform.SetParent(null);

                        // Computed once from the object's Health; a dead object is only unparented
                        // and sent the chat line.
                        bool isZero = carAttack.GetAttacker().GetComponent<Health>().CurrentHealth <= 0;
                        if (!isZero)
                        {
                            carAttack.GetAttacker().GetComponent<Animator>().enabled = true;
                        }

                        if (!isZero)
                        {
                            carAttack.GetAttacker().GetComponent<Collider>().enabled = true;
                        }

                        if (!isZero)
                        {
                            carAttack.GetAttacker().GetComponent<Rigidbody>().isKinematic = false;
                        }

                        if (!isZero)
                        {
                            carAttack.GetAttacker().GetComponent<RigidbodyCharacterController>().enabled = true;
                        }

                        carAttack.GetAttacker().GetComponent<ChatEvent>().Chat(Localize.Instance.FindChat("Oh!My car was broken!"), 4f);

                        if (!isZero)
                        {
                            carAttack.GetAttacker().GetComponent<CharacterAI>().RunawayStart();
                        }
                    }

                    // 壊れた車が AI 制御の場合、AI 制御状態から外す

                    // 動きを止める
                    AgentController agentController = GetComponent<AgentController>();
                    // AI cars (those with AgentController) stop their driver and police scripts
                    // and are deactivated after 30 s. Other cars are deactivated after 60 s unless
                    // they carry IsMyCar, in which case they stay in the scene.
                    if (agentController != null)
                    {
                        agentController.enabled = false;

                        AICarDriver aiCarDriver = GetComponent<AICarDriver>();
                        if (aiCarDriver != null)
                        {
                            aiCarDriver.enabled = false;
                        }
                        AgentPolice agentPolice = GetComponent<AgentPolice>();
                        if (agentPolice != null)
                        {
                            agentPolice.StopSiren();
                            agentPolice.enabled = false;
                        }

                        Invoke(nameof(HideAIPatoCar), 30f);

                    }
                    else
                    {
                        if(GetComponent<IsMyCar>() == null)
                        {
                            Invoke(nameof(HideCar), 60f);
                        }
                    }

                    Debug.Log(this.name + " BattleCntAdd OnDeath" + gameObject.GetInstanceID());
                    // Thanks to the previousHealth check, this runs once per destruction, not on
                    // later hits to the wreck.
                    SystemManager.Instance.BattleCntAdd(this.gameObject, false);

                    // 動作させていたスクリプトを切る
                    USR_AICar uSR_AICar = GetComponent<USR_AICar>();
                    if (uSR_AICar != null)
                    {
                        uSR_AICar.enabled = false;
                    }
                    carAttack.enabled = false;
                    // A kinematic body freezes the wreck in place so physics no longer moves it.
                    GetComponent<Rigidbody>().isKinematic = true;

                    EVP.VehicleStandardInput vehicleInput = GetComponent<EVP.VehicleStandardInput>();
                    if (vehicleInput != null)
                    {
                        vehicleInput.enabled = false;
                    }
                    EVP.VehicleAudio vehicleAudio = GetComponent<EVP.VehicleAudio>();
                    if (vehicleAudio != null)
                    {
                        vehicleAudio.enabled = false;
                    }
                    EVP.VehicleTireEffects vehicleTireEffects = GetComponent<EVP.VehicleTireEffects>();
                    if (vehicleTireEffects != null)
                    {
                        vehicleTireEffects.enabled = false;
                    }
                }
            
            }

            // Outside the zero-health check, so every rendered hit from a "Player"-tagged
            // attacker, including the destroying hit, makes the AI car target that attacker.
            if (m_AgentController != null && attacker.tag == "Player")
            {
                m_AgentController.target = attacker.transform;
            }
        }
        
    }

    //車削除
    public void HideCar()
    {
        // Reached through Invoke from Damage 60 s after destruction; deactivating the object also
        // stops its scripts.
        gameObject.SetActive(false);
    }
    public void HideAIPatoCar()
    {
        // Reached through Invoke from Damage 30 s after an AI car is destroyed.
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Effects stop only once health rises back above the thresholds that started them, while
    /// BrokenFire stops on any heal. BrokenFlag is cleared and tire effects are re-enabled whether
    /// or not DamagedEffectON is set.
    /// </summary>
    public override void Heal(float amount)
    {
        base.Heal(amount);

        if (DamagedEffectON)
        {
            // 回復したときにエフェクトを止めさせるため
            if (DamagedSmoke != null && DamagedSmoke.isPlaying && CurrentHealth > MaxHealth / 3.0f)
            {
                DamagedSmoke.Stop();
            }
            if (DamagedFire != null && DamagedFire.isPlaying && CurrentHealth > MaxHealth / 10.0f)
            {
                DamagedFire.Stop();
            }
            if (BrokenFire != null && BrokenFire.isPlaying)
            {
                BrokenFire.Stop();
            }
        }

        EVP.VehicleController vehicleController = GetComponent<EVP.VehicleController>();
        if (vehicleController != null)
        {
            vehicleController.BrokenFlag = false;
        }
        EVP.VehicleAudio vehicleAudio = GetComponent<EVP.VehicleAudio>();
        // Audio returns only if the vehicle controller is already enabled. CarManager.CarRepair
        // calls Heal before it re-enables the controller, so after a destruction audio stays off
        // through that repair.
        if (vehicleAudio != null && vehicleController.enabled)
        {
            vehicleAudio.enabled = true;
        }
        EVP.VehicleTireEffects vehicleTireEffects = GetComponent<EVP.VehicleTireEffects>();
        if (vehicleTireEffects != null)
        {
            vehicleTireEffects.enabled = true;
        }
    }
}
