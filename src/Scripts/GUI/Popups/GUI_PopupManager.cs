/*
 * Keeps a fixed pool of character popups and binds settlers to them. Start binds each active
 * Settler found in the scene to the first free popup in list order. SelectSettlers hides all bound
 * popups, then shows the ones whose settler is in the selection.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUI_PopupManager : MonoBehaviour
{
    /// <summary>
    /// The pool size caps how many settlers get a popup; AddSettler skips any extra settlers.
    /// </summary>
    public List<GUI_CharacterPopup> popups = new List<GUI_CharacterPopup>();
    // Use this for initialization
    void Start()
    {
        Settler[] settlers = FindObjectsOfType<Settler>();
        foreach(Settler settler in settlers)
        {
            AddSettler(settler);
        }
    }

    public void AddSettler(Settler settler)
    {
        GUI_CharacterPopup emptyPopup = FindEmptyPopup();
        if (emptyPopup == null)
        {
            return;
        }
        emptyPopup.AttachSettler(settler);
    }

    public void SelectSettlers(List<Settler> selectedSettlers)
    {
        foreach(GUI_CharacterPopup popup in popups)
        {
            if (popup.HasSettlerAttached())
            {
                // Hide leaves popups that are peeking because of hover or damage alerts.
                popup.Hide();
            }
        }

        // A null or empty selection leaves every popup hidden.
        if (selectedSettlers != null && selectedSettlers.Count > 0)
        {
            foreach (Settler settler in selectedSettlers)
            {
                foreach (GUI_CharacterPopup popup in popups)
                {
                    if (popup.HasSettlerAttached())
                    {
                        if (settler == popup.GetSettler())
                        {
                            popup.Show();
                        }
                    }
                }
            }
        }
    }

    GUI_CharacterPopup FindEmptyPopup()
    {
        foreach(GUI_CharacterPopup popup in popups)
        {
            if (!popup.HasSettlerAttached())
            {
                return popup;
            }
        }

        return null;
    }
}
