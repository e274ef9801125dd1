public enum EAdsReadyState
{
    Ready,
    NotReady
}
