using UnityEngine;

namespace Example
{
	// The HUD's infinite-ammo icon, shown instead of the ammo label while the unlimited-cherries reward is in force.
	public static partial class BootScene
	{
		static void Rewards()
		{
			HUD hud = Singleton<HUD>.Instance;
			UISprite icon = Add<UISprite>("InfiniteAmmoIcon", hud.transform);
			icon.spriteName = "InfiniteAmmo";
			hud.InfiniteAmmoIcon = icon.gameObject;
		}
	}
}
