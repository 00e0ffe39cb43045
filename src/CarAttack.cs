/*
 * Turns vehicle collisions into damage and reactions. OnCollisionEnter filters hits by the
 * friendly-fire setting, visibility, the ON flag and m_AttackLayer, and knocks riders off segways.
 * At most every 0.5 s it plays an impact sound, makes the driver say a line when another car is
 * hit, and schedules a passenger line one second later. It then drops slow or idle hits before
 * passing the first contact to the inherited Collide, with m_Originator as the attacker.
 * SetAttacker, AttackSwitch and ChatOFF let other code change the driver, the attack state and the
 * chat targets.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using System.Collections.Generic;
using UnityEngine;

public class CarAttack : DestructableS
{
    [SerializeField] [Tooltip("The layers that the melee attack can hit")] protected LayerMask m_AttackLayer;

    /// <summary>
    /// When true, hits count even when the car is off-screen, and the speed and throttle checks are
    /// skipped.
    /// </summary>
    [SerializeField] private bool AlwaysON = false;

    [SerializeField] [Tooltip("Should the projectile be destroy when it collides with another object?")] protected bool m_DestroyOnCollision = false;

    [SerializeField] protected AudioClip m_DefaultImpactSound = null;
    public string ImpactSoundName;

    // Internal variables.
    private float m_LastAttackTime;

    private Vector3 m_LocalPosition;
    /// <summary>
    /// Attacker passed to Collide and the source of the driver ChatEvent; Start falls back to this
    /// object when it is unset.
    /// </summary>
    [SerializeField] private GameObject m_Originator;
    private EVP.VehicleController m_VehicleController;
    private AICarDriver m_AICarDriver;
    private RideableObject m_RidableObject;
    private RigidbodyCharacterController m_RigidbodyCC;
    private Rigidbody m_Rigidbody;
    private Collider[] m_Colliders = null;

    [SerializeField] private bool ON = true;

    /// <summary>
    /// Holds the Time.time of the last impact sound in seconds, not a frame count.
    /// </summary>
    private float FrameCnt;

    private ChatEvent m_ChatEvent;
    public ChatEvent Passenger_ChatEvent;
    /// <summary>
    /// The passenger's ChatOffsetY, saved before PassengerChat moves the bubble and restored by
    /// ChatOFF.
    /// </summary>
    private float PassengerChatOffsetYBU;

    private HashSet<Health> m_HitList = new HashSet<Health>();

    private IsRendered m_IsRender;

    [HideInInspector] public bool isPlayer;

    private bool isAIPatocar = false;

    /// <summary>
    /// Driver sex, read lazily from CharacterStatus on the first chat; -1 means not yet read, and
    /// ChatOFF resets it.
    /// </summary>
    private int Sex = -1;

    private void Start()
    {
        m_VehicleController = GetComponent<EVP.VehicleController>();

        m_Rigidbody = GetComponent<Rigidbody>();

        if (m_Originator == null)
        {
            m_Originator = gameObject;
        }

        m_Colliders = GetComponents<Collider>();

        m_RidableObject = GetComponent<RideableObject>();
        if (m_RidableObject != null)
        {
            // The character controller is fetched only for rideable objects, which matches the
            // later check that reads Moving only when m_RidableObject exists.
            m_RigidbodyCC = GetComponent<RigidbodyCharacterController>();
        }

        m_IsRender = GetComponentInChildren<IsRendered>();
        if (m_IsRender == null) { GetComponent<IsRendered>(); }

        // Objects whose name contains Car(AI) use the patrol-car chat lines.
        if (gameObject.name.IndexOf("Car(AI)") >= 0) { this.isAIPatocar = true; }
    }

    /// <summary>
    /// m_on gates damage, while col_on enables or disables every collider on this object, so a car
    /// can keep colliding without dealing damage. Before Start, m_Colliders is still null and only
    /// ON changes.
    /// </summary>
    public void AttackSwitch(bool m_on, bool col_on)
    {
        this.ON = m_on;

        if (m_Colliders != null)
        {
            for (int i = 0; i < m_Colliders.GetLength(0); i++)
            {
                m_Colliders[i].enabled = col_on;
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // With friendly fire off, hits on objects tagged Character 1 are ignored outright, before
        // any sound or chat.
        if (!SaveGameManager.Instance.FriendlyFire && collision.gameObject.CompareTag("Character 1")) { return; }
        // Unless AlwaysON is set, a car that is not currently rendered does nothing on impact.
        if (!AlwaysON && !m_IsRender._isRendered) { return; }

        if (this.enabled && this.ON && Utility.InLayerMask(collision.gameObject.layer, m_AttackLayer.value))
        {
            Debug.Log("CarAttack " + name + " col" + collision.collider.tag);
            // A rider on an enabled segway is knocked off: the ability stops, the ragdoll runs for
            // 5 s, and an upward impulse of 10 is added.
            if (collision.gameObject.CompareTag("Segway"))
            {
                SegwayController segway = collision.gameObject.GetComponent<SegwayController>();
                if (segway.enabled && segway.RidingCharacter != null)
                {
                    var chara = segway.RidingCharacter;
                    chara.GetComponent<SegwayRide>().StopAbility();
                    chara.GetComponent<RagdollGenerater>().RagdollON(5f);
                    chara.GetComponent<Rigidbody>().AddForce(new Vector3(0, 10, 0), ForceMode.Impulse);
                }
            }

            AudioClip sound = m_DefaultImpactSound;

            // Sound, driver chat and the passenger line share one 0.5 s throttle: a hit 0.3 s
            // after the last does none of them but can still deal damage. With no impact clip
            // assigned, none of them run.
            if (sound != null && Time.time - FrameCnt > 0.5f)
            {
                FrameCnt = Time.time;
                AudioSource.PlayClipAtPoint(sound, collision.gameObject.transform.position, SingletonMonoBehaviour<SoundManager>.Instance.volume.se);
                if (m_Originator != null)
                {
                    // Driver chat happens only when the collider hit is tagged Car.
                    if (collision.collider.CompareTag("Car"))
                    {
                        if (m_ChatEvent == null)
                        {
                            m_ChatEvent = m_Originator.GetComponent<ChatEvent>();
                        }
                        if (m_ChatEvent != null)
                        {
                            if (this.Sex == -1)
                            {
                                this.Sex = m_ChatEvent.GetComponent<CharacterStatus>().Sex;
                            }
                            // Patrol cars use police warnings. Otherwise insults play when the
                            // CarInsult setting is on or the driver is not the player, and
                            // apologies play for the player with insults off.
                            if (this.isAIPatocar)
                            {
                                int rnd = UnityEngine.Random.Range(0, 3);
                                if (rnd == 0) { m_ChatEvent.Chat(Localize.Instance.FindDamage("車を止めろ！ひくぞ！"), 8, 3.0f); }
                                if (rnd == 1) { m_ChatEvent.Chat(Localize.Instance.FindDamage("あきらめろ！はねるぞ！"), 8, 3.0f); }
                                if (rnd == 2) { m_ChatEvent.Chat(Localize.Instance.FindDamage("交通ルールを守りましょう！"), 8, 3.0f); }
                            }
                            else if (SaveGameManager.Instance.CarInsult || !this.isPlayer)
                            {
                                int rnd = UnityEngine.Random.Range(0, 8);
                                if (rnd == 0) { m_ChatEvent.Chat(Localize.Instance.FindChat("何やってんだテメー！"), 8, 3.0f); }
                                if (rnd == 1) { m_ChatEvent.Chat(Localize.Instance.FindChat("どこに目つけてんだー！"), 8, 3.0f); }
                                if (rnd == 2) { m_ChatEvent.Chat(Localize.Instance.FindChat("ふざけんじゃねーぞ！"), 8, 3.0f); }
                                if (rnd == 3) { m_ChatEvent.Chat(Localize.Instance.FindChat("ジャマだ！どけ！"), 8, 3.0f); }
                                if (rnd == 4) { m_ChatEvent.Chat(Localize.Instance.FindChat("オラオラァーッ！"), 8, 3.0f); }
                                if (rnd == 5) { m_ChatEvent.Chat(Localize.Instance.FindChat("前見て走れコノヤロー！"), 8, 3.0f); }
                                if (rnd == 6) { m_ChatEvent.Chat(Localize.Instance.FindChat("チッ！"), 8, 3.0f); }
                                if (rnd == 7) { m_ChatEvent.Chat(Localize.Instance.FindChat("しばくぞゴルァ！"), 8, 3.0f); }
                                if (rnd == 8)
                                {
                                    if (Sex == 0) { m_ChatEvent.Chat(Localize.Instance.FindDamage("俺を誰だと思ってるんだ！？"), 8, 3.0f); }
                                    if (Sex == 1) { m_ChatEvent.Chat(Localize.Instance.FindDamage("私を誰だと思ってるんだ！？"), 8, 3.0f); }
                                }
                                if (rnd == 9) { m_ChatEvent.Chat(Localize.Instance.FindDamage("誰に向かって言ってんだ？"), 8, 3.0f); }
                            }
                            else
                            {
                                int rnd = UnityEngine.Random.Range(0, 9);
                                if (rnd == 0) { m_ChatEvent.Chat(Localize.Instance.FindDamage("おっと、ごめんね。"), 8, 3.0f); }
                                if (rnd == 1) { m_ChatEvent.Chat(Localize.Instance.FindDamage("ごめん、わざとじゃないんだ。"), 8, 3.0f); }
                                if (rnd == 2) { m_ChatEvent.Chat(Localize.Instance.FindDamage("あはは、ぶつけちゃった。"), 8, 3.0f); }
                                if (rnd == 3) { m_ChatEvent.Chat(Localize.Instance.FindDamage("あーあ、ぶつけちゃったねえ！"), 8, 3.0f); }
                                if (rnd == 4) { m_ChatEvent.Chat(Localize.Instance.FindDamage("ごめん、気にしないで！"), 8, 3.0f); }
                                if (rnd == 5) { m_ChatEvent.Chat(Localize.Instance.FindDamage("ごめん、忘れて！"), 8, 3.0f); }
                                if (rnd == 6) { m_ChatEvent.Chat(Localize.Instance.FindDamage("平気平気、でしょ！？"), 8, 3.0f); }
                                if (rnd == 7) { m_ChatEvent.Chat(Localize.Instance.FindDamage("あはは、ごめんね。"), 8, 3.0f); }
                                if (rnd == 8) { m_ChatEvent.Chat(Localize.Instance.FindDamage("ただのかすり傷だよ。"), 8, 3.0f); }
                            }
                        }
                    }
                    // Scheduled after every throttled impact that has an originator, not only
                    // after car hits.
                    Invoke("PassengerChat", 1.0f);
                }
            }

            // Damage is the squared relative speed: 2 m/s gives 4 and passes the threshold of 3,
            // while 1.5 m/s gives 2.25 and is dropped.
            m_DamageAmount = collision.relativeVelocity.sqrMagnitude;
            if (!this.AlwaysON) {
                // Besides slow hits, a kinematic car, a car with throttle within ±0.1, or a
                // rideable that is not moving deals no damage.
                if (m_DamageAmount < 3 ||
                    (m_VehicleController != null && (m_Rigidbody.isKinematic || (m_VehicleController.throttleInput <= 0.1f && m_VehicleController.throttleInput >= -0.1f))) ||
                    (m_AICarDriver != null && m_AICarDriver.GetCurrentSpeed() < 10) ||
                    (m_RidableObject != null && !m_RigidbodyCC.Moving)) { return; }
            }

            // Only the first contact point and its normal are used.
            Collide(m_Originator, collision.transform, collision.contacts[0].point, collision.contacts[0].normal, m_DestroyOnCollision);
        }
    }

    private void PassengerChat()
    {
        if (Passenger_ChatEvent != null)
        {
            // The original offset is saved only when the bubble isn't already at -0.5, so repeated
            // calls keep the first saved value.
            if (Passenger_ChatEvent.ChatOffsetY != -0.5f)
            {
                PassengerChatOffsetYBU = Passenger_ChatEvent.ChatOffsetY;
                Passenger_ChatEvent.ChatOffsetY = -0.5f;
            }
            int rnd = UnityEngine.Random.Range(0, 5);
            if (rnd == 0) { Passenger_ChatEvent.Chat(Localize.Instance.FindDamage("ちゃんと運転して！"), 8, 2.0f); }
            if (rnd == 1) { Passenger_ChatEvent.Chat(Localize.Instance.FindDamage("ちょっと、何してんの！？"), 8, 2.0f); }
            if (rnd == 2) { Passenger_ChatEvent.Chat(Localize.Instance.FindDamage("ぎゃっ！停めて―！！"), 8, 2.0f); }
            if (rnd == 3) { Passenger_ChatEvent.Chat(Localize.Instance.FindDamage("何てことすんの！？"), 8, 2.0f); }
            if (rnd == 4) { Passenger_ChatEvent.Chat(Localize.Instance.FindDamage("ヒィー！！"), 8, 3.0f); }
            if (rnd == 5) { Passenger_ChatEvent.Chat(Localize.Instance.FindDamage("ぐひっ！殺す気！？"), 8, 2.0f); }
        }
    }

    /// <summary>
    /// Also refreshes the cached driver ChatEvent; passing null clears the attacker but leaves the
    /// cached ChatEvent as it was.
    /// </summary>
    public void SetAttacker(GameObject gobj)
    {
        m_Originator = gobj;
        if (gobj != null)
        {
            m_ChatEvent = m_Originator.GetComponent<ChatEvent>();
        }
    }
    public GameObject GetAttacker()
    {
        return m_Originator;
    }
    /// <summary>
    /// Restores the passenger's chat offset and drops both chat targets and the cached sex, so the
    /// next impact rereads them from m_Originator.
    /// </summary>
    public void ChatOFF()
    {
        if (Passenger_ChatEvent != null)
        {
            Passenger_ChatEvent.ChatOffsetY = PassengerChatOffsetYBU;
            Passenger_ChatEvent = null;
        }
        m_ChatEvent = null;
        this.Sex = -1;
    }
}
