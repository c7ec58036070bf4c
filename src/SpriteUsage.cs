/*
 * Records how many times a sprite is used in each piece and estimates how many copies are needed
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteUsage
{
	public enum SpriteType
	{
		Unknown,
		Scenery,
		AnimatedScenery,
		Other
	}

	public SpriteType SpriteUse;
	public tk2dSpriteCollectionData SpriteCollection;
	public tk2dSpriteAnimation SpriteAnimation;
	public int SpriteAnimationClipID;
	List<UsageEntry> UsesPerPiece = new List<UsageEntry>();

	public void RegisterUsage(int usage, bool isForAPO)
	{
		UsesPerPiece.Add(new UsageEntry(usage, isForAPO));
	}

	/// <summary>
	/// Sums every registered usage.
	/// </summary>
	public int GetTotalUsage()
	{
		int total = 0;

		for (int i = 0, len = UsesPerPiece.Count; i < len; i++)
		{
			total += UsesPerPiece[i].Count;
		}

		return total;
	}

	/// <summary>
	/// Sorts usages in place, largest first, adds the three largest, then adds every APO usage
	/// again, e.g. counts 5, 4, 3, 2 with 2 marked APO give 5+4+3+2 = 14.
	/// </summary>
	public int GetMaxUsage()
	{
		UsesPerPiece.Sort(
			delegate(UsageEntry A, UsageEntry B)
			{
				return B.Count.CompareTo(A.Count);
			}
		);

		int total = 0;

		// Stops early when fewer than three entries exist.
		for (int i = 0, len = UsesPerPiece.Count; i < PreloadedPiecesCount && i < len; i++)
		{
			total += UsesPerPiece[i].Count;
		}

		for (int i = 0, len = UsesPerPiece.Count; i < len; i++)
		{
			if (UsesPerPiece[i].IsForAPO)
			{
				total += UsesPerPiece[i].Count;
			}
		}

		return total;
	}

	private class UsageEntry
	{
		public UsageEntry(int count, bool isForAPO)
		{
			Count = count;
			IsForAPO = isForAPO;
		}

		public int Count { get; private set; }

		public bool IsForAPO { get; private set; }
	}

	/// <summary>
	/// Number of largest per-piece usages summed by GetMaxUsage.
	/// </summary>
	private static int PreloadedPiecesCount = 3;
}
