/*
 * Sets up a navigating, damageable game entity: Awake caches its sibling components, turns the
 * NavMeshAgent off, records the starting health as the maximum, saves the body's original tint and
 * registers the entity with EntityManager under its type. Start then adds a health bar, if a
 * prefab is set. Each frame, Update ticks the applied buffs. Damage lowers health, refreshes the
 * bar, spawns a hit effect and tints the body red for 0.2 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(NavMeshController))]
[RequireComponent(typeof(HitEffect))]
[RequireComponent(typeof(AnimationController))]
public class Entity : MonoBehaviour {
    public AnimationController animController;
    public EntityType type;

    private HitEffect hitEffect;

    [HideInInspector]
    public Hunger hungerSystem;
    public LocationStatus locationStatus;

    public Gear_Weapon handItem;

    //Healthbar
    [HideInInspector]
    public GUI_Healthbar_Entity healthBar;

    public GUI_Healthbar_Entity healthBarPrefab;
    public int health = 100;
    public int maxHealth;

    public NavMeshController navMeshController;

    private Color prevColor;

    // Buffs
    private List<Buff> buffs = new List<Buff>();

    protected virtual void Awake() {
        navMeshController = GetComponent<NavMeshController>();
        GetComponent<UnityEngine.NavMeshAgent>().enabled = false;
        hitEffect = GetComponent<HitEffect>();
        animController = GetComponent<AnimationController>();
        hungerSystem = GetComponent<Hunger>();
        name = transform.name;

        // The inspector value of health becomes the cap, so a starting health of 100 gives a
        // maxHealth of 100.
        maxHealth = health;
        SkinnedMeshRenderer smr = GetComponentInChildren<SkinnedMeshRenderer>();
        // The original tint is kept so TMPResetColor can restore it after the red damage flash.
        if (smr) { prevColor = smr.material.GetColor("_Colormultiply"); }

        EntityManager.instance.AddEntity(type, this);
    }

    protected virtual void Start() {
        if (healthBarPrefab != null) {
            healthBar = HealthbarManager.instance.AddHealthBar(this, healthBarPrefab);
        }
    }

    protected virtual void Update() {
        // Updates buffs
        for (int i = 0; i < buffs.Count; i++) {
            buffs[i].Update();

            // Removes the buff from the list once done
            if (buffs[i].IsComplete()) {
                buffs.RemoveAt(i);
                i--;
            }
        }
    }

    public virtual void Damage(int dmg, bool showDamageEffect = true) {
        // Health is not clamped here and can go below zero. IsDead treats any value of 0 or less
        // as dead, and UpdateHealth clamps it.
        health -= dmg;
        UpdateHealthBar();
        if (showDamageEffect) {
            ShowDamageEffect();
        }

        SkinnedMeshRenderer smr = GetComponentInChildren<SkinnedMeshRenderer>();
        if(smr) {
            smr.material.SetColor("_Colormultiply", Color.red);
            // Each hit schedules its own colour reset 0.2 seconds later.
            Invoke("TMPResetColor", 0.2f);
        }

        // On death, the pending reset is cancelled and the original colour is restored at once.
        if (IsDead()) {
            CancelInvoke("TMPResetColor");
            TMPResetColor();
        }
    }

    public void ApplyBuff(Buff buff) {
        buff.Initialize(this);
        buffs.Add(buff);
    }

    private void TMPResetColor() {
        SkinnedMeshRenderer smr = GetComponentInChildren<SkinnedMeshRenderer>();
        if (smr) { smr.material.SetColor("_Colormultiply", prevColor); }
    }

    public virtual void AttackTarget(Entity target) {
        // A null target is ignored. handItem supplies the damage amount.
        if (target == null) { return; }
        
        target.Damage(handItem.damage);
    }

    public virtual void SwitchToKnockBack(Vector3 direction, float distance) {
    }

    public void AttackEffect() {
    }

    private void ShowDamageEffect() {
        if (hitEffect != null) { hitEffect.SpawnEffect(transform); }
    }

    public virtual bool IsDead() {
        return health <= 0;
    }

    private void UpdateHealthBar() {
        if (healthBar != null) {
            healthBar.SetHealth(health, maxHealth);
        }
    }

    public void UpdateHealth() {
        // Clamps health into the range 0 to maxHealth: with a max of 100, 120 becomes 100 and -5
        // becomes 0.
        if (health > maxHealth) {
            health = maxHealth;
        }

        if(health < 0) {
            health = 0;
        }

        UpdateHealthBar();
    }

    public void SetSpeed(float speed) {
        navMeshController.SetSpeed(speed);
    }

    public float GetSpeed() {
        return navMeshController.GetSpeed();
    }
}
