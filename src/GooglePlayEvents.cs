/// <summary>
/// Kinds of in-game events: spins, coin purchases, offer walls and adverts.
/// </summary>
public enum GooglePlayEvents
{
	CharacterSpinned,
	CoinsPurchased,
	OfferWallCompleted,
	InterstitialAppeared,
	RewardedVideoWatched
}
