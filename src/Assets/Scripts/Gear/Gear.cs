/*
 * Manages a settler's hand and body gear. Awake collects every Gear_Item among the children, and
 * Start equips the starting items. Equipping looks the item up by type, unequips the Settler's
 * current item, equips the new one and shows its model, hiding every other model in the same
 * group. Swing trails and a briefly visible musket shot line are switched on and off here as well.
 * Start relies on Awake having already filled settler and allItems.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Gear : MonoBehaviour {
    private Settler settler;

    public GearType startingHandItem;
    public GearType startingBodyItem;

    /// <summary>
    /// Filled once in Awake. GetItemFromType returns the first match, so if two children share a
    /// type, only the first in hierarchy order is ever used.
    /// </summary>
    private List<Gear_Item> allItems = new List<Gear_Item>();

    public LineRenderer musketLineRenderer;

    public GameObject medpackModel, backpackModel;
    public GameObject macheteModel, musketModel, axeModel, pickaxeModel, workHammerModel, hammerModel, mortarModel;
    public List<GameObject> armorPartModels = new List<GameObject>();

    private GameObject macheteTrail, hammerTrail;

    private void Awake() {
        settler = GetComponent<Settler>();

        allItems = GetComponentsInChildren<Gear_Item>().ToList();

        // Only the machete and hammer models have trail objects, each taken from a TrailRenderer
        // child.
        if (macheteModel != null) { macheteTrail = macheteModel.GetComponentInChildren<TrailRenderer>().gameObject; }
        if (hammerModel != null) { hammerTrail = hammerModel.GetComponentInChildren<TrailRenderer>().gameObject; }
    }

    void Start() {
        EquipHandItem(startingHandItem);
        EquipBodyItem(startingBodyItem);

        // This runs after the equip calls because it reads settler.handItem.swooshEffect.
        SetMacheteTrailActive(false);
    }

    public void EquipHandItem(GearType type) {
        // The as-cast gives null when the matching item is not a Gear_Weapon. That case returns
        // with nothing changed, the same as a type that matches no item.
        Gear_Weapon newItem = GetItemFromType(type) as Gear_Weapon;
        if (newItem == null) { return; }

        // The current item gets UnEquip before the field is overwritten, and the settler is passed
        // to both UnEquip and Equip.
        if (settler.handItem) { settler.handItem.UnEquip(settler); }

        settler.handItem = newItem;
        settler.handItem.Equip(settler);

        ShowGearItem(settler.handItem.type);

        // The animation controller is told the new weapon type so the settler's animations match
        // the held item.
        settler.animController.SetSettlerWeapon(settler.handItem.type);
    }

    public void EquipBodyItem(GearType type) {
        Gear_Item newItem = GetItemFromType(type);
        if (newItem == null) { return; }

        if (settler.bodyItem) { settler.bodyItem.UnEquip(settler); }

        settler.bodyItem = newItem;
        settler.bodyItem.Equip(settler);

        ShowGearItem(settler.bodyItem.type);
    }

    public void ShowGearItem(GearType type) {
        // Every hand type first hides all hand models, and every body type first hides all body
        // models, so at most one of each group shows. A type with no case leaves every model as it
        // is.
        switch (type) {
            case GearType.Machete:
                DisableHandEquipment();
                macheteModel.SetActive(true);
                break;
            case GearType.Musket:
                DisableHandEquipment();
                musketModel.SetActive(true);
                break;
            case GearType.Axe:
                DisableHandEquipment();
                axeModel.SetActive(true);
                break;
            case GearType.PickAxe:
                DisableHandEquipment();
                pickaxeModel.SetActive(true);
                break;
            case GearType.Hammer:
                DisableHandEquipment();
                hammerModel.SetActive(true);
                break;
            case GearType.Mortar:
                DisableHandEquipment();
                mortarModel.SetActive(true);
                break;
            case GearType.WorkHammer:
                DisableHandEquipment();
                workHammerModel.SetActive(true);
                break;
            case GearType.Armor:
                DisableBodyEquipment();
                foreach(var part in armorPartModels) {
                    part.SetActive(true);
                }
                break;
            case GearType.Medpack:
                DisableBodyEquipment();
                medpackModel.SetActive(true);
                break;
            case GearType.Backpack:
                DisableBodyEquipment();
                backpackModel.SetActive(true);
                break;
        }
    }

    public Gear_Item GetItemFromType(GearType type) {
        foreach(Gear_Item item in allItems) {
            if(item.type == type) {
                return item;
            }
        }

        return null;
    }

    public void SetMacheteTrailActive(bool state) {
        // Both trails depend on the current hand item's swooshEffect flag, not on which model is
        // shown.
        if (macheteTrail != null && settler.handItem.swooshEffect) { macheteTrail.SetActive(state); }
        if (hammerTrail != null && settler.handItem.swooshEffect) { hammerTrail.SetActive(state); }
    }

    public void SetMusketLine(Vector3 endPos) {
        musketLineRenderer.gameObject.SetActive(true);
        // The start point is read from the renderer's own transform each time, so the line begins
        // where that transform is at the moment of the shot.
        musketLineRenderer.SetPosition(0, musketLineRenderer.transform.position);
        musketLineRenderer.SetPosition(1, endPos);
        // Invoke calls ResetLineRenderer by name one second later, which hides the line again.
        Invoke("ResetLineRenderer", 1.0f);
    }

    void ResetLineRenderer() {
        musketLineRenderer.gameObject.SetActive(false);
    }

    void DisableBodyEquipment() {
        medpackModel.SetActive(false);
        backpackModel.SetActive(false);

        foreach (GameObject part in armorPartModels) {
            part.SetActive(false);
        }
    }

    void DisableHandEquipment() {
        macheteModel.SetActive(false);
        musketModel.SetActive(false);
        axeModel.SetActive(false);
        pickaxeModel.SetActive(false);
        workHammerModel.SetActive(false);
        hammerModel.SetActive(false);
        mortarModel.SetActive(false);
    }
}
