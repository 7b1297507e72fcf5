/*
 * Holds the settler behind a map-interface entry. Whenever a non-null settler is assigned, its
 * name is shown in the text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_SettlerInterfaceConnection : MonoBehaviour
{
    public Image portrait;
    public Text text;
    [HideInInspector]
    public Settler Settler
    {
        get { return settler; }
        set {
            settler = value;

            if(settler != null)
            {
                text.text = settler.name;
            }
            
        }
    }

    Settler settler;
}
