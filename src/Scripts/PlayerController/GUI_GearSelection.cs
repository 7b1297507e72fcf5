/*
 * Drives the loadout panel where the player previews a settler's hand and body gear. EnterLoadout
 * must run first: it stores the settler, seeds the cycle indices from the current gear and
 * remembers that gear. The cycle methods, also bound to G and B, step through GearType values and
 * equip the next fitting item even when it is locked, showing a lock overlay. ExitLoadout closes
 * the panel and swaps any still-locked gear back to what was worn on entry. Pointer handlers fill
 * the info texts for the hovered slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_GearSelection : MonoBehaviour {

	public Image handLocked;
	public Image bodyLocked;

	public Button handEquipmentButton;
	public Button bodyEquipmentButton;

	public Image bodyEquipmentImage;
	public Image handEquipmentImage;

	public Text itemName;
	public Text itemType;
	public Text itemSpecial;
	public Text itemDescription;

	private int handIndex;
	private int bodyIndex;

	private Settler settler;

	private Gear_Weapon weaponAtEntrance;
	private Gear_Item itemAtEntrance;

	void Update() {
		if (Input.GetKeyDown(KeyCode.G)) {
			CycleHandEquipment();
		}

		if (Input.GetKeyDown(KeyCode.B)) {
			CycleBodyEquipment();
		}
	}

	public void Refresh() {
		if (settler == null || bodyEquipmentImage == null || handEquipmentImage == null) {
			return;
		}

		handEquipmentImage.sprite = settler.handItem.icon;
		bodyEquipmentImage.sprite = settler.bodyItem.icon;

		settler.animController.SetAnimation(SettlerAnimationStates.Attack_Meele);
		settler.animController.SetAnimation(SettlerAnimationStates.Idle);
	}

	public void CycleHandEquipment() {

		if (settler == null) {
			return;
		}

		// Caps the search at 1000 steps, so a settler with no weapon for any GearType cannot keep
		// the loop running.
		int safety = 0;

		Gear_Weapon item = null;
		while (item == null) {
			safety += 1;

			if (safety > 1000) {
				return;
			}

			// Indices run from 0 to 10 through WrapIndex: stepping from 10 gives 11, which wraps
			// to 0.
			handIndex += 1;
			WrapIndex(ref handIndex);

			GearType gearType = (GearType)handIndex;
			// The as cast makes non-weapon items null, so the hand slot skips them.
			Gear_Weapon gearToEquip = settler.gear.GetItemFromType(gearType) as Gear_Weapon;

			if (gearToEquip != null) {
				item = gearToEquip;
			}
		}

		if (item.unlocked) {
			handLocked.gameObject.SetActive(false);
		}
		else {
			handLocked.gameObject.SetActive(true);
		}

		settler.gear.EquipHandItem(item.type);
		Refresh();
	}

	public void CycleBodyEquipment() {

		if (settler == null) {
			return;
		}

		int safety = 0;
		Gear_Item item = null;
		// The body slot takes any non-null item that is not a Gear_Weapon.
		while (item == null || item is Gear_Weapon) {
			safety += 1;

			if (safety > 1000) {
				return;
			}

			bodyIndex += 1;
			WrapIndex(ref bodyIndex);

			GearType gearType = (GearType)bodyIndex;
			Gear_Item gearToEquip = settler.gear.GetItemFromType(gearType);

			if (gearToEquip != null) {
				item = gearToEquip;
			}
		}

		if (item.unlocked) {
			bodyLocked.gameObject.SetActive(false);
		}
		else {
			bodyLocked.gameObject.SetActive(true);
		}

		settler.gear.EquipBodyItem(item.type);
		Refresh();
	}

	public void ExitLoadout() {
		GUIManager.instance.panelManager.SwitchPanel(PanelType.INVALID);

		// Locked gear can only be worn while previewing; on exit it is replaced by what was
		// equipped when EnterLoadout ran.
		if (settler.handItem.unlocked == false) {
			settler.gear.EquipHandItem(weaponAtEntrance.type);
		}

		if (settler.bodyItem.unlocked == false) {
			settler.gear.EquipBodyItem(itemAtEntrance.type);
		}
		
		settler.SwitchToIdle();
	}

	public void EnterLoadout(Settler settler) {
		this.settler = settler;

		handIndex = (int)settler.handItem.type;
		bodyIndex = (int)settler.bodyItem.type;
		handLocked.gameObject.SetActive(!settler.handItem.unlocked);
		bodyLocked.gameObject.SetActive(!settler.bodyItem.unlocked);

		Refresh();

		// Stored after Refresh, these are the fallbacks ExitLoadout uses.
		weaponAtEntrance = settler.handItem;
		itemAtEntrance = settler.bodyItem;
	}

	public void PointerEnterHandItem() {
		UpdateLoadoutInfo(settler.handItem);
	}

	public void PointerEnterBodyItem() {
		UpdateLoadoutInfo(settler.bodyItem);
	}

	public void PointerExitHandBodyItem() {
		UpdateLoadoutInfo(null);
	}

	private void UpdateLoadoutInfo(Gear_Item item) {
		if (item == null) {
			itemName.gameObject.SetActive(false);
			itemType.transform.parent.gameObject.SetActive(false);
			itemSpecial.transform.parent.gameObject.SetActive(false);
			itemDescription.gameObject.SetActive(false);
		}
		else {
			// Locked items show only their name and a fixed crafting hint; the type and special
			// texts are hidden through their parent objects.
			if (item.unlocked == false) {
				itemName.gameObject.SetActive(true);
				itemDescription.gameObject.SetActive(true);

				itemType.transform.parent.gameObject.SetActive(false);
				itemSpecial.transform.parent.gameObject.SetActive(false);

				itemName.text = item.displayName;
				itemDescription.text = "-Locked-\nThis item can be crafted inside the blacksmith";
			}
			else {
				itemName.gameObject.SetActive(true);
				itemType.transform.parent.gameObject.SetActive(true);
				itemSpecial.transform.parent.gameObject.SetActive(true);
				itemDescription.gameObject.SetActive(true);

				itemName.text = item.displayName;
				itemType.text = item.typeText;
				itemSpecial.text = item.specialText;
				itemDescription.text = item.descriptionText;
			}
		}
	}

	private void WrapIndex(ref int index) {

		// Keeps the index between 0 and 10 inclusive: below 0 becomes 10, and above 10 becomes 0.
		int indexLimit = 10;

		if (index < 0) {
			index = indexLimit;
		}
		else if (index > indexLimit) {
			index = 0;
		}
	}
}
