using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	// The HUD's infinite-ammo icon, shown instead of the ammo label while the unlimited-cherries reward is in force, and
	// the game over screen's row of flight badges, one for each of StatsController's ranks: a badge spans the scores from
	// the rank before it to its own, and shows how far the player's total score has come through it.
	public static partial class BootScene
	{
		static readonly int[] kRankScores = { 0, 50000, 250000, 500000, 1000000, 5000000, 10000000, 25000000, 50000000, 100000000, 150000000, 200000000 };

		static void Rewards()
		{
			HUD hud = Singleton<HUD>.Instance;
			UISprite icon = Add<UISprite>("InfiniteAmmoIcon", hud.transform);
			icon.spriteName = "InfiniteAmmo";
			hud.InfiniteAmmoIcon = icon.gameObject;

			FlightBadgeRow row = Add<FlightBadgeRow>("FlightBadgeRow", Singleton<StateManager>.Instance.GameOverState.transform);
			row.FlightBadges = new List<GameObject>();
			for (int rank = 1; rank < kRankScores.Length; rank++)
			{
				FlightBadge badge = Add<FlightBadge>("FlightBadge" + rank, row.transform);
				badge.ScoreFrom = kRankScores[rank - 1];
				badge.ScoreTo = kRankScores[rank];
				row.FlightBadges.Add(badge.gameObject);
			}
		}
	}
}
