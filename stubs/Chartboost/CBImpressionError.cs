// Stand-in for Chartboost's ChartboostSDK.CBImpressionError (plain stand-in, not the vendor's code): why an
// interstitial could not be loaded or shown.
namespace ChartboostSDK
{
	public enum CBImpressionError
	{
		InternetUnavailable,
		NoAdFound,
	}
}
