/*
 * Keeps exactly five PanelConnection entries, typed by their index from 0 to 4, and tracks one of
 * them as the current panel. SwitchPanel turns off the panel's listed conflicts before showing it,
 * hides popupsParent while Loadout is current, and treats INVALID as closing every panel. Start
 * briefly activates every panel and then disables them all 0.05 seconds later through
 * DisablePanels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PanelConnection
{
    public PanelType type;
    public GameObject panel;
    /// <summary>
    /// Objects switched off before this panel is shown. DisableConflicting does not check entries
    /// for null, so every entry must be set.
    /// </summary>
    public GameObject[] conflictingPanels;

    public void Activate()
    {
        panel.SetActive(true);
    }
    public void DeActivate()
    {
        // Unity's bool test skips a missing or destroyed panel, so DisablePanels still works on
        // the empty entries that Awake adds.
        if (panel)
        {
            panel.SetActive(false);
        }
    }
    public void DisableConflicting()
    {
        for (int i = 0; i < conflictingPanels.Length; i++)
        {
            conflictingPanels[i].SetActive(false);
        }
    }
}

public class PanelManager : MonoBehaviour {
    public GameObject popupsParent;

    public List<PanelConnection> panelList = new List<PanelConnection>();
    public PanelConnection currentPanel;
    CameraSwitch cameraSwitch;
    
	void Awake () {
        cameraSwitch = FindObjectOfType<CameraSwitch>();
        // Runs before the list is padded, so only the entries set in the inspector are deactivated
        // here.
        DisablePanels();
        // Pads or trims the list to five and types each entry by its index, so entry 2 gets
        // (PanelType)2. SwitchPanel looks panels up by type, so this depends on list order.
        while (panelList.Count < 5)
        {
            panelList.Add(new PanelConnection());
        }
        while (panelList.Count > 5) 
        {
            panelList.Remove(panelList.Last());
        }

        for (int i = 0; i < 5; i++)
        {
            panelList[i].type = (PanelType)i;
        }
    }
    private void Start()
    {
        foreach (var connection in panelList)
        {
            // Skips null panels, because Awake may have added empty connections.
            if(connection != null && connection.panel != null)
            {
                connection.panel.gameObject.SetActive(true);
            }
        }
        // Wait for load
        this.Invoke("DisablePanels", 0.05f);
    }

    /// <summary>
    /// Repeats the sizing from Awake in the editor so the inspector always shows five typed
    /// entries.
    /// </summary>
    private void OnValidate()
    {
        while (panelList.Count < 5)
        {
            panelList.Add(new PanelConnection());
        }
        while (panelList.Count > 5)
        {
            panelList.Remove(panelList.Last());
        }

        for (int i = 0; i < 5; i++)
        {
            panelList[i].type = (PanelType)i;
        }
    }

    /// <summary>
    /// Callback function from goehere hits 'Begin' button for a more controlled user experience.
    /// </summary>
    public void SwitchToConstructionPanel()
    {
        // Only toggles while the camera reports ON_ISLAND. If no CameraSwitch was found, the check
        // is skipped.
        if (cameraSwitch != null && cameraSwitch.locationStatus != LocationStatus.ON_ISLAND)
        {
            return;
        }

        // Works as a toggle: it opens Construction when nothing is open and otherwise closes
        // whatever panel is current.
        if (GetCurrentType() == PanelType.INVALID)
        {
            SwitchPanel(PanelType.Construction);
        }
        else
        {
            SwitchPanel(PanelType.INVALID);
        }
    }

    public void SwitchPanel(PanelType newPanelType)
    {
        // If the is INVALID. Close all panels and ignore the rest of SwitchPanels
        if(newPanelType == PanelType.INVALID)
        {
            DisablePanels();
            // Closing everything also brings back popups that Loadout hid.
            popupsParent.SetActive(true);
            return;
        }

        // If the panel is already active. Ignore the call to Switch Panels.
        if(currentPanel != null && currentPanel.panel != null && currentPanel.type == newPanelType)
        {
            return;
        }

        // If the new panel is loadout, hide the popups
        if (newPanelType == PanelType.Loadout)
        {
            popupsParent.SetActive(false);
        }
        else if (GetCurrentType() == PanelType.Loadout)
        {
            // Popups come back only when switching away from Loadout to another panel or to
            // INVALID.
            popupsParent.SetActive(true);
        }
        
        // Actually look through the list of active panels and decide which one should be the one active
        for (int i = 0; i < panelList.Count; i++)
        {
            if(newPanelType == panelList[i].type)
            {
                var panel = panelList[i];
                // The previous current panel stays active unless it is listed in this panel's
                // conflictingPanels.
                panel.DisableConflicting();
                panel.Activate();
                currentPanel = panel;
                break;
            }
        }
    }

    public void DisablePanels()
    {
        currentPanel = null;
        foreach (var panel in panelList)
        {
            panel.DeActivate();
        }
    }

    public PanelType GetCurrentType()
    {
        // A current connection whose panel is null counts as INVALID, which matches the checks in
        // SwitchPanel.
        if(currentPanel == null || currentPanel.panel == null)
        {
            return PanelType.INVALID;
        }

        return currentPanel.type;
    }
}
