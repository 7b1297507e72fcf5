/*
 * The base for equippable gear, providing an ability that is aimed and then put on cooldown.
 * TargetAbility checks readiness and enters targeting, which shows a ground-following preview and
 * interaction ring. For Settlers it also switches the game to TargetingAbillity. In Update, a
 * left-click release outside the UI hands the ability to the settler, while Escape or right-click
 * cancels. UseAbility starts the cooldown that Update counts down before ResetAbility re-enables
 * the ability. Equip must be called first, since targeting input is ignored while equipedEntity is
 * null.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gear_Item : MonoBehaviour
{
	[Header("Loadout description")]
	public bool unlocked = true;
	public Sprite icon;
	public Sprite abilityIconHover;
	public Sprite abilityIconDisabled;
	public Sprite abilityIcon;
	[TextArea(0, 10)]
	public string UIButtonToolTip;
	[HideInInspector]
	public SpriteState spriteState;
	public string displayName;
	[TextArea(0, 10)]
	public string typeText;
	[TextArea(0, 10)]
	public string specialText;
	[TextArea(0, 10)]
	public string descriptionText;
	
	[HideInInspector]
	public GearType type;
	public GameObject effectPrefab;
	public GameObject interactionObject;
	[Header("Ability info")]
	public bool visualizeAbility;
	public AbilitiesAnimationStates abilityAnimation;
	public float interactionRadius = 5;
	[Tooltip("In seconds")]
	public float abilityCooldown;
	[HideInInspector]
	public bool abilityCompleted;
	protected GameObject effectObject;
	protected Entity equipedEntity;
	/// <summary>
	/// This field is static, so one "EffectParent" object holds the preview effects of every
	/// Gear_Item instance. It is created by whichever item wakes first.
	/// </summary>
	private static GameObject effectParent;
	private Gear_Item itemAbility;
	/// <summary>
	/// The scale is captured once in Awake, so StartTargeting can rescale from the original size
	/// each time instead of compounding.
	/// </summary>
	private Vector3 interactionOriginalScale;
	[HideInInspector]
	public bool canUseAbility;
	[HideInInspector]
	public float cooldownTimer;
	private bool targeting;

	protected virtual void Awake()
	{
		spriteState = new SpriteState();
		spriteState.disabledSprite = abilityIconDisabled;
		spriteState.highlightedSprite = abilityIconHover;
		spriteState.pressedSprite = abilityIconDisabled;
		abilityCompleted = false;

		// Only the first item to wake creates the shared parent. Later items reuse it.
		if(effectParent == null)
		{
			effectParent = new GameObject("EffectParent");
		}

		if(effectPrefab != null)
		{
			// The preview is created hidden and only shown by StartTargeting.
			effectObject = Instantiate(effectPrefab, transform.position, effectPrefab.transform.rotation) as GameObject;
			effectObject.transform.SetParent(effectParent.transform);
			effectObject.SetActive(false);
		}
		if(interactionObject != null)
		{
			interactionOriginalScale = interactionObject.transform.localScale;
			interactionObject.SetActive(false);
		}

		canUseAbility = true;
	}

	protected virtual void Update()
	{
		// Example: with an abilityCooldown of 3, UseAbility sets the timer to 3. Each frame
		// subtracts deltaTime, and once the timer reaches 0 or below the ability is ready again
		// and the timer is reloaded to 3.
		if(!canUseAbility)
		{
			cooldownTimer -= Time.deltaTime;
			if(cooldownTimer <= 0)
			{
				ResetAbility();
				cooldownTimer = abilityCooldown;
			}
		}

		if(!targeting)
		{
			return;
		}

		if(equipedEntity == null) 
		{
			return;
		}

		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(1))
		{
			// Exiting is delayed slightly rather than done immediately, while the ring is hidden
			// at once.
			Invoke("ExitAbilityState", 0.01f);
			if(interactionObject != null) interactionObject.SetActive(false);
			return;
		}

		if(GameManager.GetGameState() == GameState.TargetingAbillity)
		{
			UpdateEffect();

			// Commits only on button release away from UI, then always leaves targeting, whether
			// or not a settler took the ability.
			if(!GameManager.MouseOverUI && Input.GetMouseButtonUp(0))
			{
				if(equipedEntity is Enemy)
				{
				}
				else
				{
					Settler settler = (Settler)equipedEntity;
					if(settler != null)
					{
						settler.SwitchToAbility(itemAbility);
						StaticAudioPlayer.PlayAbilityClickSound();
					}
				}
				AbortTargeting();
			}
		}
	}

	protected virtual void UpdateEffect()
	{
		if(targeting && effectObject != null)
		{
			RaycastHit hit;
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// The ray is limited to 100 units and the ground layer mask. If nothing is hit, the
			// preview stays where it was.
			if (Physics.Raycast(ray, out hit, 100,SelectionController.Mask_ground))
			{
				effectObject.transform.position = hit.point + Vector3.up * 0.25f;	
			}
		}
	}

	protected void OnDrawGizmos()
	{
		if(visualizeAbility)
		{
			VisualizeEffect();
		}
	}

	protected virtual void VisualizeEffect()
	{
	}

	public void TargetAbility(Gear_Item itemToUseAbilityOn)
	{
		// Guards run in order: another targeting already active, then the settler's own check,
		// then this item's cooldown. Any failure leaves state untouched.
		if(GameManager.GetGameState() == GameState.TargetingAbillity)
		{
			return;
		}

		if(equipedEntity is Settler) 
		{
			Settler settler = equipedEntity as Settler;
			if(!settler.CanUseAbility())
			{
				return;
			}
		}

		if(!canUseAbility)
		{
			return;
		}

		abilityCompleted = false;
		itemAbility = itemToUseAbilityOn;
		StartTargeting();
	}

	/// <summary>
	/// Derived classes calling this start the cooldown that Update counts down.
	/// </summary>
	public virtual void UseAbility()
	{
		canUseAbility = false;
		cooldownTimer = abilityCooldown;
		if(effectObject != null) effectObject.SetActive(false);
	}

	public virtual void Equip(Entity entity)
	{
		equipedEntity = entity;
	}

	public virtual void UnEquip(Entity entity)
	{
		equipedEntity = null;
	}

	public Vector3 GetAbilityPosition()
	{
		// Needs an effectPrefab, since effectObject is only created when one is assigned.
		return effectObject.transform.position;
	}

	public bool AbilityIsReady()
	{
		return canUseAbility;
	}

	public void ExitAbilityState()
	{
		if(effectObject != null) effectObject.SetActive(false);

		if(GameManager.GetGameState() == GameState.TargetingAbillity)
		{
			AbortTargeting();
		}
	}

	private void StartTargeting()
	{
		targeting = true;
		if(equipedEntity is Settler)
		{
			// Only Settlers change the global game state. Enemy wielders target without affecting
			// it.
			GameManager.SetGameState(GameState.TargetingAbillity);
		}
		if(effectObject != null) effectObject.SetActive(true);

		if(interactionObject != null)
		{
			// Example: an original scale of (1,1,1) with interactionRadius 5 gives a ring scaled
			// to (5,5,5).
			interactionObject.transform.localScale = interactionOriginalScale * interactionRadius;
			interactionObject.SetActive(true);
		}
	}

	private void AbortTargeting()
	{
		targeting = false;
		if(equipedEntity is Settler)
		{
			// Restores the Default game state for Settlers so other input handling resumes.
			GameManager.SetGameState(GameState.Default, true);
		}

		if(interactionObject != null) interactionObject.SetActive(false);
	}

	private void ResetAbility()
	{
		canUseAbility = true;
		abilityCompleted = false;
	}
}
