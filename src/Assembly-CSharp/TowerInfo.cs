/*
 * Serializable tower stats: damage per hit, attack range and attack speed.
 */
using UnityEngine;

[System.Serializable]
public struct TowerInfo
{
    public int damage;
    public float range;
    public float attackSpeed;
}
