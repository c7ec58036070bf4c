/*
 * Holds the level pieces for each theme and picks the Halloween or plain set once in Awake. After
 * that, callers get pieces by filtering the active lists by floor, or by transition theme. The
 * variant lists are read only in Awake, which nulls them afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pieces that make up levels for each theme
/// </summary>
public class PieceController : Singleton<PieceController>
{
    /// <summary>
    /// These are the lists the lookup methods read. Awake overwrites each one with a variant list
    /// below, so whatever the editor put in them is replaced.
    /// </summary>
    public List<PieceMetadata> TheCavePieces = new List<PieceMetadata>();
    public List<PieceMetadata> TheCountrysidePieces = new List<PieceMetadata>();
    public List<PieceMetadata> TheForestPieces = new List<PieceMetadata>();
    public List<PieceMetadata> TheTransitionsPieces = new List<PieceMetadata>();

    public List<PieceMetadata> TheCavePieces_NoTheme = new List<PieceMetadata>();
    public List<PieceMetadata> TheCountrysidePieces_NoTheme = new List<PieceMetadata>();
    public List<PieceMetadata> TheForestPieces_NoTheme = new List<PieceMetadata>();
    public List<PieceMetadata> TheTransitionsPieces_NoTheme = new List<PieceMetadata>();

    public List<PieceMetadata> TheCavePieces_Halloween = new List<PieceMetadata>();
    public List<PieceMetadata> TheCountrysidePieces_Halloween = new List<PieceMetadata>();
    public List<PieceMetadata> TheForestPieces_Halloween = new List<PieceMetadata>();
    public List<PieceMetadata> TheTransitionsPieces_Halloween = new List<PieceMetadata>();

    public override void Awake()
    {
        base.Awake();

        // Only Halloween switches countryside, forest and transitions to the holiday sets; any
        // other holiday theme gets the plain sets.
        if (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween)
        {
            TheCountrysidePieces = TheCountrysidePieces_Halloween;
            TheForestPieces = TheForestPieces_Halloween;
            TheTransitionsPieces = TheTransitionsPieces_Halloween;
        }
        else
        {
            TheCountrysidePieces = TheCountrysidePieces_NoTheme;
            TheForestPieces = TheForestPieces_NoTheme;
            TheTransitionsPieces = TheTransitionsPieces_NoTheme;
        }

        // Caves have no holiday set, so they always use the plain list. This must run before the
        // nulling below, or the caves list would end up null.
        TheCavePieces = TheCavePieces_NoTheme;
        TheCavePieces_NoTheme = null;
        TheCountrysidePieces_NoTheme = null;
        TheForestPieces_NoTheme = null;
        TheTransitionsPieces_NoTheme = null;
        TheCavePieces_Halloween = null;
        TheCountrysidePieces_Halloween = null;
        TheForestPieces_Halloween = null;
        TheTransitionsPieces_Halloween = null;
    }

    /// <summary>
    /// Get a list of piece types for a certain floor and theme
    /// </summary>
    public void GetFloorTypesForTheme(FloorType floor, PieceTheme theme, ref List<PieceMetadata> list)
    {
        List<PieceMetadata> ThemeList = null;

        // Unknown leaves the list null, so nothing is added. Any theme other than the three named
        // ones is looked up among the transition pieces.
        switch (theme)
        {
            case PieceTheme.TheCaves: ThemeList = TheCavePieces; break;
            case PieceTheme.TheCountryside: ThemeList = TheCountrysidePieces; break;
            case PieceTheme.TheForest: ThemeList = TheForestPieces; break;

            case PieceTheme.Unknown: break;
            default: ThemeList = TheTransitionsPieces; break;
        }

        if (ThemeList == null)
            return;

        // Transition pieces are matched by their theme and the floor argument is ignored; the
        // other lists are matched by floor only. Matches are appended, so the caller's list keeps
        // any earlier entries.
        if (ThemeList == TheTransitionsPieces)//GET ALL THE THEMES FOR EACH TRANSITION
        {
            for (int i = 0; i < ThemeList.Count; i++)
            {
                if (ThemeList[i].PieceRef.Theme == theme)
                    list.Add(ThemeList[i]);
            }
        }
        else
        {
            for (int i = 0; i < ThemeList.Count; i++)
            {
                if (ThemeList[i].PieceRef.Floor == floor)
                    list.Add(ThemeList[i]);
            }
        }
    }

    /// <summary>
    /// Get a piece metadata for theme transitions (e.g. TheCaves to TheCountryside)
    /// </summary>
    public PieceMetadata GetTransitionFor(PieceTheme themeTransitionType)
    {
        #region Temp

        PieceMetadata newPiece = null;
        int LoopCount = 0;

        do
        {
            newPiece = TheTransitionsPieces.RandomItem();

            if (newPiece.PieceRef.Theme != themeTransitionType)
                newPiece = null;

            // The counter is checked after each draw, so the search gives up after 52 draws. If
            // that last draw did not match, null is returned.
            if (LoopCount++ > 50)
            {
                Debug.LogException(new System.Exception("GetTransitionFor() has looped 50 times, " +
                        "something may be wrong. Theme transition requested: "
                        + themeTransitionType.ToString()));
                break;
            }
        } while (newPiece == null);

        return newPiece;

        #endregion //Temp
    }
}
