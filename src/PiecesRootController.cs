using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List of pieces (lane types) that make up a theme level
/// </summary>
public class PiecesRootController : MonoBehaviour
{ 
    public List<Piece> Pieces = new List<Piece>();
}
