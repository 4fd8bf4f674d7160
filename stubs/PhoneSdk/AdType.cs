// Stand-in for the phone SDK's ads: the ad kinds reported by PluginManager's ad events.
public enum AdType
{
    Banner,
    InterstitalAds,
    RewardAds,
    CrossAds
}
