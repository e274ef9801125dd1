public enum EAdsType
{
    Interstitial,
    RewardedVideo
}
