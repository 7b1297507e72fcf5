// Blank placeholder art for the host's scenes (what Unity's asset files would hold): textures, sprites, clips, materials, meshes.
using UnityEngine;

static class Art
{
	public static Texture2D Texture() { return new Texture2D(4, 4); }
	public static Sprite Sprite() { return UnityEngine.Sprite.Create(Texture(), new Rect(0, 0, 4, 4), Vector2.zero); }
	public static AudioClip Clip(string name) { return new AudioClip { name = name, length = 1f }; }
	public static Material Material() { return new Material(); }
	public static Mesh Mesh() { return new Mesh(); }
}
