/*
 * Walks a settler to a loadout building and, on arrival, hands control to the loadout screen. The
 * GUI panels swap, the game state switches to Loadout, the camera pose is saved and the settler is
 * placed at the loadout point. The building's busy flag lets only one settler in at a time, and
 * Exit reverses the entry only if it happened.
 */
using UnityEngine;

public class State_Settler_Loadout : State<Settler>
{
    private LoadoutBuilding loadout;
    private bool insideLoadout;

    public void Initialize(Settler settler, LoadoutBuilding loadout)
    {
        this.loadout = loadout;
        insideLoadout = false;
        // 0.5f is the arrival radius around the interaction collider.
        settler.navMeshController.SetDestination(loadout.interactionCollider, 0.5f, true);

    }

    public override EntityState Update(Settler settler)
    {
        if (loadout == null)
        {
            return EntityState.Idle;
        }

        if (settler.navMeshController.ReachedDestination())
        {
            if (loadout.busy)
            {
                return EntityState.Idle;
            }
           
            GUIManager.instance.HideRightDisplay();
            GUIManager.instance.HideLeftDisplay();
            GUIManager.instance.gearSelection.EnterLoadout(settler);
            GUIManager.instance.panelManager.SwitchPanel(PanelType.Loadout);
            GameManager.SetGameState(GameState.Loadout, true);

            loadout.busy = true;
            insideLoadout = true;
            // The camera pose at entry is kept on the building, not in this state.
            loadout.cameraEntryPosition = Camera.main.transform.position;
            loadout.cameraEntryRotation = Camera.main.transform.rotation;
            settler.navMeshController.StopAgent();
            settler.animController.SetAnimation(SettlerAnimationStates.Idle);
            settler.transform.position = loadout.loadoutPoint.position;
            settler.transform.rotation = loadout.loadoutPoint.rotation;

        }

        return EntityState.None;
    }

    public override void Exit(Settler settler)
    {
        if (settler != null)
        {
            if (loadout != null)
            {
                // The GUI, busy flag and position are only undone if the settler actually entered;
                // a settler turned away or still walking is left where it is.
                if (insideLoadout)
                {
                    GUIManager.instance.ShowLeftDisplay();
                    GUIManager.instance.ShowRightDisplay();

                    loadout.busy = false;

                    settler.transform.position = loadout.exitPoint.position;
                    settler.transform.rotation = loadout.exitPoint.rotation;
                }

                // Cleared so a later Update without Initialize returns Idle at once.
                loadout = null;

            }
        }
    }
}
