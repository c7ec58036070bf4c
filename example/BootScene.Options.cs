using System.IO;
using UnityEngine;

namespace Example
{
	// The options and credits parts of the Boot scene: the audio and invincibility toggles (each keeps its state under
	// its own key and shows it by its sprite), the background music clip, and the credits list under the credits
	// screen with its text asset and the entries the scene holds for each of its lines.
	public static partial class BootScene
	{
		static void Options()
		{
			StateManager states = Singleton<StateManager>.Instance;
			states.AudioToggleButton = Toggle("AudioToggleButton", "Audio", "AudioOn", "AudioOff", states.transform);
			states.InvincibilityToggleButton = Toggle("InvincibilityToggleButton", "Invincibility", "InvincibilityOff", "InvincibilityOn", states.transform);
			Singleton<SoundManager>.Instance.BackgroundMusic = new SoundManager.HolidayAudioResource { NormalClip = new AudioClip("BackgroundMusic", 120f) };

			CreditsList credits = Add<CreditsList>("CreditsList", states.CreditsState.transform);
			credits.UIRootRef = states.GetComponentInParent<UIRoot>();
			using (StreamReader reader = new StreamReader(typeof(CreditsList).Assembly.GetManifestResourceStream("Credits.txt")))
			{
				credits.Credits = new TextAsset(reader.ReadToEnd());
			}
			credits.CreditsTextEntryPrefab = Prefabs.Make("CreditsTextEntry", typeof(UILabel));
			credits.CreditsImageEntryPrefab = Prefabs.Make("CreditsImageEntry", typeof(UISprite));
			credits.LineSpacing = 40f;
			credits.Heading1TextSize = 48f;
			credits.Heading2TextSize = 36f;
			credits.NormalTextSize = 28f;
			credits.ScrollSpeed = 100f;
			CreditEntries(credits);
		}

		static ToggleButton Toggle(string name, string saveID, string normalSprite, string toggleSprite, Transform parent)
		{
			ToggleButton toggle = Add<ToggleButton>(name, parent);
			toggle.StateSaveID = saveID;
			toggle.normalSprite = normalSprite;
			toggle.toggleSprite = toggleSprite;
			toggle.target = toggle.gameObject.AddComponent<UISprite>();
			return toggle;
		}

		// One text entry a line of the credits text, placed down the list ("# " and "## " lines are headings), as the
		// scene holds them; the list scrolls through TotalHeight.
		static void CreditEntries(CreditsList credits)
		{
			float y = 0f;
			foreach (string line in credits.Credits.text.Split('\n'))
			{
				string text = line.Trim();
				if (text.Length > 0)
				{
					float size = text.StartsWith("## ") ? credits.Heading2TextSize : text.StartsWith("# ") ? credits.Heading1TextSize : credits.NormalTextSize;
					GameObject entry = (GameObject)Object.Instantiate(credits.CreditsTextEntryPrefab);
					entry.name = "Credit";
					entry.transform.parent = credits.transform;
					entry.transform.localPosition = new Vector3(0f, -y, 0f);
					entry.transform.localScale = new Vector3(size, size, 1f);
					entry.GetComponent<UILabel>().text = text.TrimStart('#', ' ');
				}
				y += credits.LineSpacing;
			}
			credits.TotalHeight = y;
		}
	}
}
