/*
 * Holds the gender, portrait sprite, material and mesh for one settler variant.
 */
using UnityEngine;

public class SettlerTemplate : MonoBehaviour
{
    public Gender gender;
    public Sprite portraitIcon;
    public Material material;
    public Mesh mesh;
}
