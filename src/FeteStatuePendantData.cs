/*
 * One statue pendant. The constructor stores its sid, starting quality and active flag, then loads
 * the pendant config. Quality configs are keyed by the sid with the quality number appended. The
 * key is built both with string.Format and with concatenation, and both give the same key.
 */
using UnityEngine;
public class FeteStatuePendantData
{
    public string Sid;
    public bool IsActive;
    private int quality;
    public FeteStatuePendantConfig BasePendantData;
    public FeteStatuePendantQualityConfig BasePendantQualityData;

    public FeteStatuePendantData(string id, int qualityTemp = 0, bool isActive = false)
    {
        this.Sid = id;
        this.Quality = qualityTemp;
        this.IsActive = isActive;
        this.BasePendantData = GameConfig.get<FeteStatuePendantConfig>(this.Sid);
    }

    /// <summary>
    /// 得到部件的某个品阶的配置信息
    /// </summary>
    /// <param name="pendantQualityId"></param>
    /// <returns></returns>
    public FeteStatuePendantQualityConfig GetQualityBaseData(string pendantQualityId)
    {
        // Looks up a pendant quality config by a full key, such as the one GetQualityConfig
        // builds.
        return GameConfig.get<FeteStatuePendantQualityConfig>(pendantQualityId);
    }

    public FeteStatuePendantQualityConfig GetQualityConfig(int quality)
    {
        return GameConfig.get<FeteStatuePendantQualityConfig>(string.Format("{0}{1}", this.Sid, quality));
    }

    public int Quality
    {
        get { return quality; }
        set
        {
            quality = value;
            // Quality 0 skips the lookup, so the previous BasePendantQualityData stays.
            if (quality != 0)
            {
                this.BasePendantQualityData = GameConfig.get<FeteStatuePendantQualityConfig>(this.Sid + quality);
            }
        }
    }
}
