/// <summary>
/// Holds data for touch points. SPAwardData pairs a required count with award items, and SPRankData
/// is a plain ranking row. SPPointData picks a StolelPracticePointConfig whose inclusive min..max
/// range contains a touch count and rolls its life and birth times once from that config. It keeps
/// a square of half-width prefabRadius around pos, recomputed whenever pos changes, and InMy tests
/// points against that square.
/// </summary>
public class SPAwardData
{
    public SPAwardData()
    {
        need = 0;
        giveItems = new System.Collections.Generic.List<AwardData>();
    }
    public int need;
    public System.Collections.Generic.List<AwardData> giveItems;
}

public class SPPointData
{
    public SPPointData(int touchCount)
    {
        System.Collections.Generic.Dictionary<string, ConfigData> configDatas = Config.getConfig<StolelPracticePointConfig>();
        StolelPracticePointConfig[] configs = new StolelPracticePointConfig[configDatas.Values.Count];
        configDatas.Values.CopyTo(configs, 0);
        // Configs are scanned in the dictionary's value order, and the first whose range covers
        // touchCount wins, so with overlapping ranges the earlier one is used. With no match, the
        // last config in that order is used; an empty config set makes configs.Length - 1 equal -1
        // and throws.
        for (int i = 0; i < configs.Length; i++) {
            if (configs[i].min <= touchCount && touchCount <= configs[i].max)
            {
                baseConfig = configs[i];
                break;
            }
        }
        if(null == baseConfig)
        {
            baseConfig = configs[configs.Length - 1];
        }
        lifeTime = UnityEngine.Random.Range(baseConfig.lifeTimeMin, baseConfig.lifeTimeMax);
        birthTime = UnityEngine.Random.Range(baseConfig.birthTimeMin, baseConfig.birthTimeMax);
    }
    public float lifeTime { get; private set; }
    public float birthTime;
    public StolelPracticePointConfig baseConfig;
    private UnityEngine.Vector3 mPos;
    public UnityEngine.Vector3 pos
    {
        get { return mPos; }
        set
        {
            // Skips the work only when the position is unchanged and the corners are already set.
            // Before the first assignment all corners are the zero vector and equal, so even
            // assigning Vector3.zero first still computes them.
            if (mPos == value && leftTopPos != rightDownPos)
                return;

            mPos = value;
            // For example, pos (10,5) with radius 2 gives leftTop (8,7), leftDown (8,3), rightTop
            // (12,7) and rightDown (12,3).
            leftTopPos = new UnityEngine.Vector3(value.x - baseConfig.prefabRadius, value.y + baseConfig.prefabRadius, 0);
            leftDownPos = new UnityEngine.Vector3(value.x - baseConfig.prefabRadius, value.y - baseConfig.prefabRadius, 0);
            rightTopPos = new UnityEngine.Vector3(value.x + baseConfig.prefabRadius, value.y + baseConfig.prefabRadius, 0);
            rightDownPos = new UnityEngine.Vector3(value.x + baseConfig.prefabRadius, value.y - baseConfig.prefabRadius, 0);
        }
    }
    public UnityEngine.Vector3 leftTopPos { get; private set; }
    public UnityEngine.Vector3 leftDownPos { get; private set; }
    public UnityEngine.Vector3 rightTopPos { get; private set; }
    public UnityEngine.Vector3 rightDownPos { get; private set; }

    public bool InMy(UnityEngine.Vector3 vec)
    {
        // Only leftTop and rightDown are used, and the bounds are strict, so edge points are
        // outside. With the corners above, (11,4) is inside and (12,4) is not.
        if (vec.x > leftTopPos.x && vec.x < rightDownPos.x && vec.y > rightDownPos.y && vec.y < leftTopPos.y)
            return true;
        else
            return false;
    }
}

public class SPRankData
{
    public int lv;
    public int rank;
    public int vip;
    public int count;
    public string Uid;
    public string icon;
    public string name;
}
