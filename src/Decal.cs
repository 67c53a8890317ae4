/*
 * Serializable decal entry: a texture set into a material's _Decal slot, an icon for a
 * SpriteRenderer, and a price.
 */
using UnityEngine;

[System.Serializable]
public class Decal {
	public Texture DecalTexture;
	public Sprite DecalIcon;
	public int Price;

	public void ApplyDecal(Material material)
	{
		material.SetTexture("_Decal", DecalTexture);
	}

	public void ChangeIcon(SpriteRenderer sprite)
	{
		sprite.sprite = DecalIcon;
	}
}
