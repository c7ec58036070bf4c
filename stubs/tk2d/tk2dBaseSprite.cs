// Stand-in for 2D Toolkit's tk2dBaseSprite (2D sprite plugin stand-in; not the real plugin).
using UnityEngine;

/// A sprite out of a sprite collection: holds which sprite, its colour and scale. Nothing is drawn.
public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = Color.white;

	/// The sprite's own scale (apart from the transform's).
	public Vector3 scale = Vector3.one;

	/// Size of the sprite's art in world units at scale 1. There is no art here: a unit square
	/// unless the host building the scene gives the size.
	public Vector2 size = Vector2.one;

	public MeshCollider meshCollider;
	public Vector3[] meshColliderPositions = new Vector3[0];

	/// Shows the sprite of that name from the collection.
	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		Collection = newCollection;
		spriteId = newCollection.GetSpriteIdByName(spriteName);
	}

	/// Width at the sprite's scale; negative when the sprite is flipped (negative scale.x).
	public float GetWidth()
	{
		return size.x * scale.x;
	}

	public float GetHeight()
	{
		return size.y * scale.y;
	}

	public float GetWidthRegardlessOfSign()
	{
		return Mathf.Abs(GetWidth());
	}

	/// Rebuilds the mesh collider from meshColliderPositions. There are no meshes here: the
	/// positions stay as they are and the collider keeps its settings.
	public void CreateCollider()
	{
	}
}
