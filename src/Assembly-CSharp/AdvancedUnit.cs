using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public enum AdvancedSpecialization
{
    None,
    TopRow, //special attack that does stuff
    BottomRow //perk that affects effeciency 
    //such as killtime
}
