/// <summary>
/// An ad network as AdsManager drives it; Name is the key of its placement table.
/// </summary>
public interface IAdsPlatform
{
    string Name { get; }

    bool IsReady();
    bool IsReady(string placementId, EAdsType adType);
    void Show();
    void Show(string placement);
    void Load(string placementId);
}
