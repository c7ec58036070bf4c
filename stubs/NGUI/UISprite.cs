// Stand-in for NGUI's UISprite (UI plugin stand-in; not the real plugin).

/// A sprite widget: holds the name of the atlas sprite it shows. Nothing is drawn.
public class UISprite : UIWidget
{
	public string spriteName;
}
