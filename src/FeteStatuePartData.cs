/// <summary>
/// One statue part. The constructor stores its sid, starting quality and active flag, then loads
/// the part config. Quality configs are keyed by the sid with the quality number appended, so sid
/// "p1" at quality 3 reads key "p13".
/// </summary>
public class FeteStatuePartData
{
    public string Sid;
    public bool IsActive;
    private int quality;
    public FeteStatuePartConfig BasePartData;
    public FeteStatuePartQualityConfig BasePartQualityData;

    public FeteStatuePartData(string id, int qualityTemp = 0, bool isActive = false)
    {
        this.Sid = id;
        // Quality is set through the property before BasePartData loads; the setter only needs
        // Sid.
        this.Quality = qualityTemp;
        this.IsActive = isActive;
        this.BasePartData = GameConfig.get<FeteStatuePartConfig>(this.Sid);       
    }

    /// <summary>
    /// 得到部件的某个品阶的配置信息
    /// </summary>
    /// <param name="partQualityId"></param>
    /// <returns></returns>
    public FeteStatuePartQualityConfig GetQualityBaseData(string partQualityId)
    {
        return GameConfig.get<FeteStatuePartQualityConfig>(partQualityId);
    }

    public FeteStatuePartQualityConfig GetQualityConfig(int quality)
    {
        return GetQualityBaseData(this.Sid + quality);
    }

    public int Quality
    {
        get { return quality; }
        set
        {
            quality = value;
            // Quality 0 skips the lookup and keeps whatever BasePartQualityData already held.
            if (quality != 0)
            {
                this.BasePartQualityData = GameConfig.get<FeteStatuePartQualityConfig>(this.Sid + quality);
            }
        }
    }
     
    public int MaxPartQuality
    {
        get
        {
            return this.BasePartData.qualityArr.Length;
        }
    }

}
