/*
 * Drives a settler unit through a finite-state machine. Awake builds one object per behaviour and
 * enters the state chosen in the inspector. Each Update lets the current state return the next
 * EntityState, then refreshes health, the carry bar and the jungle fog around the settler. Outside
 * callers request behaviours through the SwitchToX methods, which ask CanSwitchTo, call
 * SwitchState and only then hand the state its targets, so the old state's Exit runs before the
 * new one is initialized. Damage, hunger and every frame route through HealthCheck, which drops
 * the settler into Incapacitated at zero health; GetHealed and GetRevived bring it back to Idle.
 */
using System.Collections.Generic;
using UnityEngine;
using VolumetricFogAndMist;

public class Settler : Entity
{
    public delegate void AttackAlert();
    /// <summary>
    /// Invoked after this settler takes damage through Damage or attacks through AttackTarget; it
    /// is null while nothing has subscribed, which both call sites check before invoking.
    /// </summary>
    public AttackAlert attackAlerts;
    /// <summary>
    /// Read only by CanSwitchTo, where it decides whether Dead and Incapacitated requests get
    /// through ahead of the moving-elevator and Heal checks.
    /// </summary>
    bool isWounded = false;
    [HideInInspector]
    public Storage storage;
    [HideInInspector]
    public SelectionCircle highlight;

    public float gatherTickRate = 0.5f;

    public float healTimer = 0;
    public int healHealth;

    public int reviveHealth;
    public float reviveTime;
    public float bleedOutTimer;

    public float buildSpeed = 1f;

    public TextMesh controlGroupNumber;

    public GUI_SkillTreeCollection skillTreeCollection;

    [HideInInspector]
    public Gear_Item bodyItem;
    [HideInInspector]
    public Gear gear;

    public ParticleSystem woodChopParticles;
    public ParticleSystem stoneChopParticles;

    public float standardMovementSpeed = 3.5f;
    public float penaltyMovementSpeed = 2f;

    public bool isInMovingElevator = false;
    [HideInInspector]
    public int elevatorSlotIndex = 0;

    [HideInInspector]
    public SettlerAudioContainer audioContainer;

    /// <summary>
    /// Set in the inspector as the state entered in Awake, then kept equal to the last value passed
    /// to SwitchState, even when that value has no matching case.
    /// </summary>
    public EntityState currentStateName;
    /// <summary>
    /// The state object whose Update runs each frame; it stays null until SwitchState matches a
    /// case, and Update stops before the state machine while it is null.
    /// </summary>
    State<Settler> state_current;

    public State_Travel<Settler> state_travel;
    public State_Entity_Ability<Settler> state_ability;

    public State_Settler_Gather state_gather;
    public State_Settler_Collect state_collect;
    public State_Settler_Deposit state_deposit;
    public State_Settler_Idle state_idle;
    public State_Settler_Combat state_combat;
    public State_Settler_Construct state_construct;
    public State_Settler_Elevator state_elevator;
    public State_Settler_Revive state_revive;
    public State_Settler_Heal state_heal;
    public State_Settler_Refine state_refine;
    public State_Settler_Trap state_trap;
    public State_Settler_Tower state_tower;
    public State_Settler_Loadout state_loadout;
    public State_Entity_Knockback<Settler> state_knockback;
    public State_Settler_Dead state_dead;
    public State_Settler_Incapacitated state_incapacitated;

    VolumetricFog fogOfWar;
    /// <summary>
    /// Static, so it is shared by every settler: the tutorial revive notice goes out once, on the
    /// first revive of any settler, until RESETGAME clears it.
    /// </summary>
    static bool revivedEventSent = false;
    /// <summary>
    /// When set, the next GetHealed or GetRevived clears it and adds an extra 1000 health on top of
    /// the heal amount, so the bonus applies once.
    /// </summary>
    [HideInInspector]
	public bool murdered;

    [Header("Fog Of War agent properties")]
    public float forOfWarViewRadius = 20;
    /// <summary>
    /// Alpha written into the fog within forOfWarViewRadius of the settler on each frame it is in
    /// the jungle; the default of 0 clears that area.
    /// </summary>
    public float fogOfWarNewAlpha = 0.0f;

    /// <summary>
    /// Clears the shared revive-notice flag and the murdered flag and resets the deposit state, so
    /// a new game does not inherit them.
    /// </summary>
    public void RESETGAME()
    {
        revivedEventSent = false;
        Debug.Log("RESETGAME");
        murdered = false;
        this.state_deposit.RESETGAME();
    }

    protected override void Awake()
    {
        base.Awake();
        // Storage, selection circle, gear and skill tree are looked up on this GameObject, while
        // the audio container may sit on a child.
        storage = GetComponent<Storage>();
        highlight = GetComponent<SelectionCircle>();
        gear = GetComponent<Gear>();

        skillTreeCollection = GetComponent<GUI_SkillTreeCollection>();

        audioContainer = GetComponentInChildren<SettlerAudioContainer>();

        // The fog component is found once through the GameObject named Camera_Jungle;
        // FogOfWarClearing reuses this reference every frame.
        fogOfWar = GameObject.Find("Camera_Jungle").GetComponent<VolumetricFog>();

        // Every state object is created before the first SwitchState, because SwitchState and the
        // SwitchToX methods dereference these fields.
        state_travel = new State_Travel<Settler>();
        state_gather = new State_Settler_Gather();
        state_collect = new State_Settler_Collect();
        state_deposit = new State_Settler_Deposit();
        state_idle = new State_Settler_Idle();
        state_combat = new State_Settler_Combat();
        state_construct = new State_Settler_Construct();
        state_elevator = new State_Settler_Elevator();
        state_refine = new State_Settler_Refine();
        state_tower = new State_Settler_Tower();
        state_trap = new State_Settler_Trap();
        state_dead = new State_Settler_Dead();
        state_incapacitated = new State_Settler_Incapacitated();
        state_revive = new State_Settler_Revive();
        state_heal = new State_Settler_Heal();
        state_loadout = new State_Settler_Loadout();
        state_ability = new State_Entity_Ability<Settler>();
        state_knockback = new State_Entity_Knockback<Settler>();

        // Enters the inspector-chosen state; a value of None leaves state_current null, so Update
        // skips the machine until a later switch.
        SwitchState(currentStateName);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        // IsDead is overridden below to return false, so this guard never stops a settler's
        // update; a downed settler is handled by the Incapacitated state instead.
        if (IsDead()) { return; }
        base.Update();
        if (state_current == null) { return; }

        // The current state returns the state to move to, and SwitchState swaps the objects;
        // states other than Idle, Dead and Incapacitated are not initialized on this path.
        EntityState newState = state_current.Update(this);
        SwitchState(newState);
        // Health, carry bar and fog are refreshed after the transition, so a drop to zero health
        // this frame moves the settler to Incapacitated within the same Update.
        HealthUpdate();
        CarryCapacityBarUpdate();
        FogOfWarClearing();
    }

    private void FogOfWarClearing()
    {
        if (this.locationStatus == LocationStatus.IN_JUNGLE)
        {
            fogOfWar.SetFogOfWarAlpha(this.gameObject.transform.position, forOfWarViewRadius, fogOfWarNewAlpha);
        }
    }

    /// <summary>
    /// Maps an enum value to its state object, calls Exit on the outgoing one and makes the new one
    /// current. Only Idle, Dead and Incapacitated are initialized here; every other state relies on
    /// its SwitchToX caller to call Initialize afterwards. Switching to the state that is already
    /// current still calls its Exit before it is reused.
    /// </summary>
    void SwitchState(EntityState newStateName)
    {
        // None counts as no change: neither the current object nor currentStateName is touched.
        if (newStateName == EntityState.None) { return; }

        State<Settler> newState = null;

        switch (newStateName)
        {
            case EntityState.Idle:
                state_idle.Initialize(this);
                newState = state_idle;
                break;
            case EntityState.Collect:
                newState = state_collect;
                break;
            case EntityState.Gather:
                newState = state_gather;
                break;
            case EntityState.Deposit:
                newState = state_deposit;
                break;
            case EntityState.Travel:
                newState = state_travel;
                break;
            case EntityState.Combat:
                newState = state_combat;
                break;
            case EntityState.Construct:
                newState = state_construct;
                break;
            case EntityState.Elevator:
                newState = state_elevator;
                break;
            case EntityState.Dead:
                state_dead.Initialize(this);
                newState = state_dead;
                break;
            case EntityState.Incapacitated:
                state_incapacitated.Initialize(this);
                newState = state_incapacitated;
                // Entering Incapacitated also starts the game manager's lose-condition check as a
                // coroutine running on this settler.
                StartCoroutine(GameManager.CheckLoseCondition_Corutine());
                break;
            case EntityState.Heal:
                newState = state_heal;
                break;
            case EntityState.Revive:
                newState = state_revive;
                break;
            case EntityState.Refine:
                newState = state_refine;
                break;
            case EntityState.Trap:
                newState = state_trap;
                break;
            case EntityState.Tower:
                newState = state_tower;
                break;
            case EntityState.Loadout:
                newState = state_loadout;
                break;
            case EntityState.Ability:
                newState = state_ability;
                break;
            case EntityState.Knockback:
                newState = state_knockback;
                break;
        }

        // The name is recorded even if no case matched; in that case the previous state object
        // stays current and is not exited.
        currentStateName = newStateName;

        if (newState != null)
        {
            if (state_current != null)
                state_current.Exit(this);

            state_current = newState;
        }
    }

    public void SwitchToIdle()
    {
        SwitchState(EntityState.Idle);
    }
    /// <summary>
    /// Every SwitchToX follows the same order: CanSwitchTo gates the request, SwitchState exits the
    /// old state, then the new state receives its targets. A refused request is dropped silently
    /// and leaves the settler unchanged.
    /// </summary>
    public void SwitchToTravel(Vector3 destination, bool attackTravel = false)
    {
        if (CanSwitchTo(EntityState.Travel))
        {
            SwitchState(EntityState.Travel);
            state_travel.Initialize(this, destination, attackTravel);
        }
    }
    public void SwitchToGather(Resource resource)
    {
        if (CanSwitchTo(EntityState.Gather))
        {
            SwitchState(EntityState.Gather);
            state_gather.Initialize(this, resource);
        }
    }
    public void SwitchToCollect(Storage collectableStorage)
    {
        if (CanSwitchTo(EntityState.Collect))
        {
            SwitchState(EntityState.Collect);
            state_collect.Initialize(this, collectableStorage);
        }
    }
    public void SwitchToDeposit(Storage baseStorage)
    {
        if (CanSwitchTo(EntityState.Deposit))
        {
            SwitchState(EntityState.Deposit);
            state_deposit.Initialize(this, baseStorage);
        }
    }
    public void SwitchToCombat(Entity target)
    {
        if (CanSwitchTo(EntityState.Combat))
        {
            SwitchState(EntityState.Combat);
            state_combat.Initialize(this, target);
        }
    }
    public void SwitchToConstruction(Building constructionSite, Storage baseStorage)
    {
        if (CanSwitchTo(EntityState.Construct))
        {
            SwitchState(EntityState.Construct);
            state_construct.Initialize(this,constructionSite,baseStorage);
        }
    }
    public void SwitchToElevator(Elevator elevator)
    {
        if (CanSwitchTo(EntityState.Elevator))
        {
            SwitchState(EntityState.Elevator);
            state_elevator.Initialize(this, elevator);
        }
    }
    public void SwitchToRevive(Settler incapacitatedSettler)
    {
        if (CanSwitchTo(EntityState.Revive))
        {
            SwitchState(EntityState.Revive);
            state_revive.Initialize(this, incapacitatedSettler);
        }
    }

    public void SwitchToHeal(Settler damagedSettler)
    {
        if (CanSwitchTo(EntityState.Heal))
        {
            SwitchState(EntityState.Heal);
            state_heal.Initialize(this, damagedSettler);
        }
    }

    public void SwitchToRefine(Refinary refinary)
    {
        // Refining also requires the refinery to report something to refine and not be busy; the
        // refinery is dereferenced, so it must not be null.
        if (CanSwitchTo(EntityState.Refine) && refinary.CanRefine() && !refinary.Busy)
        {
            SwitchState(EntityState.Refine);
            state_refine.Initialize(this,refinary);
        }
    }

    public void SwitchToTowerState(Tower tower)
    {
        if (CanSwitchTo(EntityState.Tower))
        {
            SwitchState(EntityState.Tower); 
            state_tower.Initialize(this, tower);

        }
    }

    public void SwitchToLoadout(LoadoutBuilding loadout)
    {
        if(CanSwitchTo(EntityState.Loadout))
        {
            SwitchState(EntityState.Loadout);
            state_loadout.Initialize(this,loadout);
        }
    }

    public void SwitchToAbility(Gear_Item item)
    {
        if (CanSwitchTo(EntityState.Ability))
        {
            SwitchState(EntityState.Ability);
            state_ability.Initialize(this, item);
        }
    }
    public void SwitchToSetTrap(Trap trap)
    {
        if (CanSwitchTo(EntityState.Trap))
        {
            SwitchState(EntityState.Trap);
            state_trap.Initialize(this, trap);
        }
    }

    public override void SwitchToKnockBack(Vector3 direction, float distance)
    {
        if (CanSwitchTo(EntityState.Knockback))
        {
            SwitchState(EntityState.Knockback);
            state_knockback.Initialize(this, direction, distance);
        }
    }

    /// <summary>
    /// Checks run in order and the first match wins. At zero health everything is refused, so the
    /// Incapacitated return is reached only with positive health; HealthCheck therefore enters
    /// Incapacitated through SwitchState directly. Dead and Incapacitated are decided before the
    /// moving-elevator check, which blocks all remaining requests. Heal needs a Medpack as body
    /// item, and Elevator is refused while already in Elevator. Example: health 40, moving
    /// elevator, Travel requested returns false.
    /// </summary>
    bool CanSwitchTo(EntityState newState)
    {
        if (health <= 0) { return false; }
        if (newState == EntityState.Dead && currentStateName == EntityState.Incapacitated && !isWounded) { return true; }
        if(newState == EntityState.Incapacitated && health > 0 && isWounded) { return true; }
        if (isInMovingElevator) { return false; }
        if(newState == EntityState.Heal){ if (bodyItem != null && bodyItem.type == GearType.Medpack) { return true; } else { return false; } }
        if (newState == currentStateName && newState == EntityState.Elevator) { return false; }
        else { return true; }
    }

    /// <summary>
    /// Abilities may start only from these eight states; Elevator, Tower, Trap, Refine, Heal,
    /// Loadout, Incapacitated, Dead, Knockback, Ability and any other value return false.
    /// </summary>
    public bool CanUseAbility()
    {
        switch (currentStateName)
        {
            case EntityState.Idle:
            case EntityState.Travel:
            case EntityState.Combat:
            case EntityState.Collect:
            case EntityState.Gather:
            case EntityState.Deposit:
            case EntityState.Construct:
            case EntityState.Revive:
                return true;
            default:
                return false;
        }
    }

    public void AttackEntity()
    {
        state_combat.AttackEntity(this);
    }

    /// <summary>
    /// Routes one call to whichever of Gather, Construct or Refine is current; in any other state
    /// it does nothing.
    /// </summary>
    public void GatherResource()
    {
        if (currentStateName == EntityState.Gather)
            state_gather.GatherResource(this);
        else if (currentStateName == EntityState.Construct)
            state_construct.AnimationConstruct();
        else if (currentStateName == EntityState.Refine)
            state_refine.PlayHitSound();
    }

    public void UseAbility()
    {
        state_ability.UseAbility();
    }

    /// <summary>
    /// Adds healAmount to current health. The return to Idle happens only when the settler is
    /// Incapacitated and getRevived is true, so a plain heal of a downed settler raises health
    /// without standing it up.
    /// </summary>
    public void GetHealed(int healAmount,bool getRevived)
    {
        
        this.health += healAmount;
        UpdateHealth();
        if (murdered)
        {
            murdered = false;
            this.health += 1000;
            UpdateHealth();
        }
        if (currentStateName == EntityState.Incapacitated && getRevived)
        {
            SwitchState(EntityState.Idle);

            // TUTORIAL EVENT
            // when a settler gets revived we check if it the very first time this has happened
            // when the very first settler has been revived we send a notice to tutorial manager so we can
            // show a specific dialog
            if (!revivedEventSent)
            {
                revivedEventSent = true;
                FindObjectOfType<TutorialManager>().ReviveCompleteEvent();
            }
        }
    }

    /// <summary>
    /// Unlike GetHealed, this sets health to exactly healAmount whatever it was and switches to
    /// Idle from any state without asking CanSwitchTo. Outside the murdered branch, the health bar
    /// is refreshed by the next Update's HealthUpdate.
    /// </summary>
    public void GetRevived(int healAmount)
    {
        this.health = 0;
        this.health += healAmount;
        SwitchState(EntityState.Idle);
        if (murdered)
        {
            murdered = false;
            this.health += 1000;
            UpdateHealth();
        }

        // TUTORIAL EVENT
        // when a settler gets revived we check if it the very first time this has happened
        // when the very first settler has been revived we send a notice to tutorial manager so we can
        // show a specific dialog
        if (!revivedEventSent)
        {
            revivedEventSent = true;
            FindObjectOfType<TutorialManager>().ReviveCompleteEvent();
        }

    }

    /// <summary>
    /// Body armor scales damage by one minus its reduction and floors the result: 25 damage with
    /// 0.3 reduction gives 17.5, floored to 17. The reduced value goes to the base class, then
    /// HealthCheck may incapacitate the settler and attack listeners are notified.
    /// </summary>
    public override void Damage(int dmg, bool showDamageEffect)
    {
        if(bodyItem != null)
        {
            if(bodyItem.type == GearType.Armor)
            {
                Gear_Armor armor = bodyItem as Gear_Armor;
                float newDmg = (float)dmg * (1 - armor.damageReduction);
                dmg = Mathf.FloorToInt(newDmg);
            }
        }

        base.Damage(dmg, showDamageEffect);
        HealthCheck();
        if (attackAlerts != null) { attackAlerts(); }
    }

    public override void AttackTarget(Entity target)
    {
        if (target == null) { return; }
        handItem.Attack(this, target);

        if (attackAlerts != null) { attackAlerts(); }
    }

    /// <summary>
    /// Hunger damage skips armor, the damage effect and the attack alert, but still runs
    /// HealthCheck.
    /// </summary>
    public void HungerDamage(int dmg)
    {
        base.Damage(dmg, false);
        HealthCheck();
    }

    /// <summary>
    /// Excluding the Incapacitated state keeps the scream and revive icon from repeating every
    /// frame, since Update calls this through HealthUpdate. The switch bypasses CanSwitchTo, which
    /// would refuse it at zero health.
    /// </summary>
    public void HealthCheck()
    {
        if (health <= 0 && currentStateName != EntityState.Incapacitated)
        {
            SwitchState(EntityState.Incapacitated);
            // play scream
            var source = audioContainer.GetAudioSource(SettlerSounds.DEATHSCREAM);
            AudioManager.PlayAudioSource(source, 1f, 1f);
            // show reviveIcon
            if (healthBar != null)
                ((GUI_Healthbar_Settler)healthBar).reviveImage.gameObject.SetActive(true);
        }   
    }

    /// <summary>
    /// True at any health below maxHealth, including zero or below.
    /// </summary>
    public bool IsDamaged()
    {
        return health < maxHealth;
    }

    void HealthUpdate()
    {
        HealthCheck();
        UpdateHealth();
    }

    /// <summary>
    /// Runs every frame and pushes the storage capacity and current carried weight into the bar; it
    /// assumes healthBar is a GUI_Healthbar_Settler.
    /// </summary>
    void CarryCapacityBarUpdate()
    {
        GUI_Healthbar_Settler healthbar = ((GUI_Healthbar_Settler)healthBar);
        healthbar.capacityBar.SetMaxCapacity(storage.maxCapacity);
        healthbar.capacityBar.SetValue(storage.GetTotalWeight());
    }

    List<Abillity> abillities = new List<Abillity>();
    public void AddAbillity(Abillity abillity)
    {
        abillities.Add(abillity);
    }

    public override bool IsDead()
    {
        return false;
    }

    public bool IsIncapacitated()
    {
        return currentStateName == EntityState.Incapacitated;
    }

    /// <summary>
    /// True only while in the Tower state and the tower state reports the settler inside; being in
    /// the Tower state alone is not enough.
    /// </summary>
    public bool IsInTower()
    {
        if (currentStateName == EntityState.Tower)
            return state_tower.insideTower;
        else
            return false;
    }
}
