/*
 * Counts a settler's hunger down from 100. Each TickHunger call subtracts one, or deals one hunger
 * damage once the level is at or below zero. It also sets the penalty speed whenever the level is
 * under 40 and the standard speed otherwise.
 */
using UnityEngine;

public class Hunger : MonoBehaviour {
    private Settler settler;

    public int hungerLevel = 100;
    public float tickRate = 10f;
    private float timer = 0f;

    private GUI_Healthbar_Settler healthbar;

    // Use this for initialization
    void Awake() {
        settler = GetComponent<Settler>();
    }
    
    void Start() {
        healthbar = GetComponent<Settler>().healthBar as GUI_Healthbar_Settler;

        timer = 0;
    }
	
	void Update() {
    }

    public int GetHunger() {
        // DrawHunger can push hungerLevel below zero, and such values are reported as 0; for
        // example, -5 gives 0.
        return hungerLevel > 0 ? hungerLevel : 0;
    }

    public void DrawHunger(int value) {
        hungerLevel -= value;
    }

    public void ResetHunger() {
        hungerLevel = 100;
    }

    public void TickHunger() {
        if(hungerLevel > 0) {
            hungerLevel--;
        }
        else {
            settler.HungerDamage(1);
        }

        if(hungerLevel < 40) {
            settler.SetSpeed(settler.penaltyMovementSpeed);
        }
        else {
            settler.SetSpeed(settler.standardMovementSpeed);
        }
    }
}
