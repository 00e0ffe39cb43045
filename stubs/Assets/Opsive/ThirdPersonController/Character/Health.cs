// Stand-in for Opsive Third Person Controller's Health, CharacterHealth, Respawner and CharacterRespawner,
// as modified by the game (shield limit, damage sound, SpawnLocal; damage reported to the character's
// ChatEvent and CharacterAI). Health and shield, damage (shield first), heal, death once, respawn.
using UnityEngine;
using UnityEngine.Events;

namespace Opsive.ThirdPersonController
{
    public class Health : MonoBehaviour
    {
        [SerializeField] protected bool m_Invincible;
        [SerializeField] protected float m_MaxHealth = 100;
        [SerializeField] protected float m_MaxShield;
        [SerializeField] protected bool m_DeactivateOnDeath;
        [SerializeField] protected UnityEvent m_DeathEvent = new UnityEvent();

        private float m_CurrentHealth = -1;
        private float m_CurrentShield = -1;
        private bool m_Dead;

        public float MaxHealth { get { return m_MaxHealth; } set { m_MaxHealth = value; } }
        public float MaxShield { get { return m_MaxShield; } set { m_MaxShield = value; } }
        public bool Invincible { get { return m_Invincible; } set { m_Invincible = value; } }
        public float CurrentHealth { get { Init(); return m_CurrentHealth; } }
        public float CurrentShield { get { Init(); return m_CurrentShield; } }

        protected virtual void Awake() { Init(); }

        private void Init()
        {
            if (m_CurrentHealth < 0) { m_CurrentHealth = m_MaxHealth; }
            if (m_CurrentShield < 0) { m_CurrentShield = m_MaxShield; }
        }

        public bool IsAlive() { return CurrentHealth > 0; }

        public void Damage(float amount, Vector3 position, Vector3 force) { Damage(amount, position, force, 0, null, null); }
        public void Damage(float amount, Vector3 position, Vector3 force, GameObject attacker) { Damage(amount, position, force, 0, attacker, null); }
        public void Damage(float amount, Vector3 position, Vector3 force, float radius, GameObject attacker) { Damage(amount, position, force, radius, attacker, null); }

        /// <summary>Takes damage from the shield first, then from health; dies once at zero.</summary>
        public virtual void Damage(float amount, Vector3 position, Vector3 force, float radius, GameObject attacker, GameObject hitGameObject)
        {
            Init();
            if (m_Invincible || m_Dead || amount <= 0) { return; }
            var fromShield = Mathf.Min(amount, m_CurrentShield);
            // The shield taken here never recharges in this stub, unlike the asset's Health, which
            // can regenerate its shield after a wait.
            m_CurrentShield -= fromShield;
            m_CurrentHealth = Mathf.Max(0, m_CurrentHealth - (amount - fromShield));
            EventHandler.ExecuteEvent(gameObject, "OnHealthDamage", amount, position, force, attacker);
            var rigidbody = GetComponent<Rigidbody>();
            if (rigidbody != null && !rigidbody.isKinematic && force.sqrMagnitude > 0) { rigidbody.AddForce(force, ForceMode.Impulse); }
            OnDamaged(amount, attacker);
            if (m_CurrentHealth <= 0) { Die(position, force, attacker); }
        }

        /// <summary>Called after damage was taken (before a death).</summary>
        protected virtual void OnDamaged(float amount, GameObject attacker) { }

        protected virtual void Die(Vector3 position, Vector3 force, GameObject attacker)
        {
            m_Dead = true;
            EventHandler.ExecuteEvent(gameObject, "OnDeath");
            EventHandler.ExecuteEvent(gameObject, "OnDeathDetails", force, position, attacker);
            m_DeathEvent.Invoke();
            if (m_DeactivateOnDeath) { gameObject.SetActive(false); }
        }

        public virtual void Heal(float amount)
        {
            Init();
            m_CurrentHealth = Mathf.Min(m_MaxHealth, m_CurrentHealth + amount);
            if (m_CurrentHealth > 0) { m_Dead = false; }
            EventHandler.ExecuteEvent(gameObject, "OnHealthAmountChange", m_CurrentHealth);
        }

        public void SetCurrentHealth(float value)
        {
            Init();
            m_CurrentHealth = Mathf.Clamp(value, 0, m_MaxHealth);
            if (m_CurrentHealth > 0) { m_Dead = false; }
            else if (!m_Dead) { Die(transform.position, Vector3.zero, null); }
        }

        /// <summary>Dies at once, whatever the health and shield.</summary>
        public void InstantDeath()
        {
            Init();
            if (m_Dead) { return; }
            m_CurrentHealth = m_CurrentShield = 0;
            Die(transform.position, Vector3.zero, null);
        }

        public void SetShieldAmount(float value) { Init(); m_CurrentShield = Mathf.Max(0, value); }

        /// <summary>Back to full health and shield (used by the respawners).</summary>
        public virtual void ResetHealth()
        {
            m_Dead = false;
            m_CurrentHealth = m_MaxHealth;
            m_CurrentShield = m_MaxShield;
        }
    }

    public class CharacterHealth : Health
    {
        [SerializeField] protected AudioClip[] m_DamageSound;

        public AudioClip[] GetDamageSound() { return m_DamageSound; }
        public void SetDamageSound(AudioClip[] sound) { m_DamageSound = sound; }
        public void SetMaxShield(float value) { MaxShield = value; }

        /// <summary>Plays one of the damage sounds at the character.</summary>
        public void SoundPlay()
        {
            if (m_DamageSound == null || m_DamageSound.Length == 0) { return; }
            var clip = m_DamageSound[Random.Range(0, m_DamageSound.Length)];
            if (clip != null) { AudioSource.PlayClipAtPoint(clip, transform.position); }
        }

        protected override void OnDamaged(float amount, GameObject attacker)
        {
            SoundPlay();
            var chat = GetComponent<ChatEvent>();
            if (chat != null && CurrentHealth > 0) { chat.OnDamage(attacker, amount); }
        }

        protected override void Die(Vector3 position, Vector3 force, GameObject attacker)
        {
            base.Die(position, force, attacker);
            var chat = GetComponent<ChatEvent>();
            if (chat != null) { chat.OnDie(attacker); }
        }

        /// <summary>The character's AI hears about every hit, the fatal one included.</summary>
        public override void Damage(float amount, Vector3 position, Vector3 force, float radius, GameObject attacker, GameObject hitGameObject)
        {
            var wasAlive = CurrentHealth > 0;
            base.Damage(amount, position, force, radius, attacker, hitGameObject);
            var ai = GetComponent<CharacterAI>();
            if (wasAlive && ai != null && ai.enabled) { ai.OnDamage(attacker); }
        }
    }

    /// <summary>Puts an object back where it started and activates it.</summary>
    public class Respawner : MonoBehaviour
    {
        [SerializeField] protected bool m_ScheduleRespawnOnDeath;
        [SerializeField] protected float m_RespawnDelay = 3;

        private Vector3 m_StartPosition;
        private Quaternion m_StartRotation;
        private bool m_StartSet;

        protected virtual void Awake()
        {
            m_StartPosition = transform.position;
            m_StartRotation = transform.rotation;
            m_StartSet = true;
        }

        protected virtual void OnEnable() { EventHandler.RegisterEvent(gameObject, "OnDeath", OnDeath); }
        protected virtual void OnDisable() { EventHandler.UnregisterEvent(gameObject, "OnDeath", OnDeath); }

        private void OnDeath()
        {
            if (m_ScheduleRespawnOnDeath) { Scheduler.Schedule(m_RespawnDelay, Spawn); }
        }

        public void Spawn() { SpawnLocal(m_StartSet ? m_StartPosition : transform.position, m_StartSet ? m_StartRotation : transform.rotation); }
        public void SpawnStartPosition() { Spawn(); }

        public virtual void SpawnLocal(Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
            if (!gameObject.activeSelf) { gameObject.SetActive(true); }
            var health = GetComponent<Health>();
            if (health != null) { health.ResetHealth(); }
            EventHandler.ExecuteEvent(gameObject, "OnRespawn");
        }
    }

    public class CharacterRespawner : Respawner
    {
        public override void SpawnLocal(Vector3 position, Quaternion rotation)
        {
            var controller = GetComponent<RigidbodyCharacterController>();
            if (controller != null) { controller.StopMovement(); }
            base.SpawnLocal(position, rotation);
        }
    }
}
