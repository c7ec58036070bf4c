// Stand-in for Prime31's FacebookSessionDefaultAudience (plain stand-in, not the vendor's code).
public enum FacebookSessionDefaultAudience
{
	EVERYONE,
}
