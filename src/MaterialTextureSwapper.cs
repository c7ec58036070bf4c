/*
 * Prepares materials for low-end play. SetHalfRes puts half-resolution textures on the listed
 * materials, then gives character materials the Specular shader and all others Mobile/Diffuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialTextureSwapper : MonoBehaviour
{
	[System.Serializable]
	public class HaflResMaterial
	{
		public string      	Name;
		public Material		MainMaterial;
		public Texture2D    HalfResTexture;
	
		public void SwapTexture() 
		{
			// Entries with a missing material or texture are skipped, and a texture already in
			// place is not set again, so repeated calls change nothing.
			if(MainMaterial != null && HalfResTexture != null && MainMaterial.mainTexture != HalfResTexture)
			{
				MainMaterial.mainTexture = HalfResTexture;
			}
		}
	}
	
	public List<HaflResMaterial> Materials = new List<HaflResMaterial>();
	public List<Material> CharacterMaterials = new List<Material>();
	public List<Material> OtherMaterials = new List<Material>();

	Shader mLowEndShader;
	Shader mLowEndCharacterShader;
	public void SetHalfRes ()
	{
		for (int i = 0; i < Materials.Count; ++i) 
		{
			if (Materials[i] != null)
			{
				Materials[i].SwapTexture();
			}
		}
		mLowEndCharacterShader = Shader.Find("Specular");
		mLowEndShader = Shader.Find("Mobile/Diffuse");
		for(int i = 0; i < CharacterMaterials.Count; ++i)
		{
			CharacterMaterials[i].shader = mLowEndCharacterShader;
		}
		for(int i = 0; i < OtherMaterials.Count; ++i)
		{
			OtherMaterials[i].shader = mLowEndShader;
		}
	}
}
