public enum EAdsResult
{
    Finished,
    Skipped,
    Failed
}
