/*
 * Groups three UIFont references behind the Singleton<FontManager> base class.
 */
using UnityEngine;

/// <summary>
/// 
/// varous fonts for the scene
/// </summary>
public class FontManager : Singleton<FontManager>
{
    public UIFont FontNormal;
    public UIFont FontRed;
    public UIFont FontGold;
}
