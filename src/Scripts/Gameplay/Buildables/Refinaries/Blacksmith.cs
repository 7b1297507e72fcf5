/*
 * A refinery whose Enter and Exit also show and hide its popup. Refining always reports success
 * without using storage, and Awake starts with the effects hidden.
 */
using UnityEngine;

public class Blacksmith : Refinary
{
    public BuildingPopup popup;

    protected override void Awake()
    {
        activeEffects.gameObject.SetActive(false);
    }


    public override void Enter()
    {
        base.Enter();

        popup.ShowPopup();
    }

    public override void Exit()
    {
        base.Exit();
        popup.HidePopup();
    }


    public override bool CanRefine()
    {
        return true;
    }

    public override bool Refine()
    {
        return true;
    }
}
