/// <summary>
/// Eight product values, numbered from 0 in declared order, SmallCoinPack300 first.
/// </summary>
public enum Products
{
	SmallCoinPack300,
	SmallCoinPack,
	MediumCoinPack,
	LargeCoinPack,
	UnlockPack2,
	UnlockPack3,
	RemoveAds,
	FreeCheckpoints
}
