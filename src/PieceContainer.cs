/*
 * Holds a scenery Piece, an events Piece and an in-use flag, which Unity can serialize inline.
 */
using UnityEngine;
using System;

[Serializable]
public class PieceContainer
{
	[SerializeField]  
	public Piece Scenery;
	[SerializeField]  
	public Piece Events;  

	public bool IsInUse;
}
