using UnityEngine;


[System.Serializable]
public class LayerRange
{
    public float From;
    public float To;

	public ParallaxLayer LayerType;
	
	//
	// How fast does the layer scroll left
	//
	public float CountrysideParallaxSpeed;		// (World Units/Sec)
	public float ForestParallaxSpeed;			// parallax speed
	public float CavesParallaxedSpeed;			// parallax speed

	//
	// Store the minimum distance before we recycle the chunk
	//
	public float CountrysideDistanceToNextPieceMin;
	public float ForestDistanceToNextPieceMin;
	public float CavesDistanceToNextPieceMin;

	
	//
	// Store the maximum distance before we recycle the chunk
	//
	public float CountrysideDistanceToNextPieceMax = 50.0f;
	public float ForestDistanceToNextPieceMax = 50.0f;
	public float CavesDistanceToNextPieceMax = 50.0f;
}
