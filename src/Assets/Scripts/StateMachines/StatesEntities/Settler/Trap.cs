/*
 * Damages the first enemy that enters the trigger once, then stays spent until SetTrap re-arms it;
 * colliders without an Enemy leave it set.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    public int damage = 50;
    private bool isSet = true;

    public bool GetSetTrap()
    {
        return isSet;
    }

    public void SetTrap()
    {
        isSet = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isSet)
        {
            return;
        }

        Enemy enemy = other.GetComponent<Enemy>();
        if (enemy == null)
        {
            return;
        }

        isSet = false;
        enemy.Damage(damage);
    }
}
