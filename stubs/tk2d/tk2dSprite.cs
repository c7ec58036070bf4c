// Stand-in for 2D Toolkit's tk2dSprite (2D sprite plugin stand-in; not the real plugin).

/// A plain sprite; everything it does is in tk2dBaseSprite.
public class tk2dSprite : tk2dBaseSprite
{
}
