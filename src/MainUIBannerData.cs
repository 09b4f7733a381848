/// <summary>
/// Data record for one main UI banner and its callback.
/// </summary>
public class MainUIBannerData {
    public MainUIBannerType funType;
    public string bannerName;
    public string bannerPath;
    public CallBack funCall;
    public bool isShow;
}
