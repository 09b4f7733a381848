/*
 * Holds one seven-day activity entry: a progress count, a claim state that also sets a sort key,
 * and two config records that are loaded the first time they are read. The type record is looked
 * up with the type field of the base record.
 */
using UnityEngine;

/// <summary>
/// 活动数据
/// </summary>
public class ActivitySevenDayData
{
	public string  id;

	/**累积数量*/
	public int num;

    private int _state;
    /**
     * 0 活动条件未达成
     * 1 已达成，可领取
     * 2 已经领取完毕
     * */
    public int state 
    {
        get {
            return _state;
        }
        set
        {
            _state = value;
            // Setting state maps 1 to stateSort 0, 0 to 1 and 2 to 2, so claimable entries sort
            // first; any other value leaves stateSort unchanged.
            if (1 == _state)
            {
                stateSort = 0;
            }
            else if (0 == _state)
            {
                stateSort = 1;
            }
            else if (2 == _state)
            {
                stateSort = 2;
            }
        }
    }

    public int stateSort = 0;

    /**活动基础数据*/
    private ActivitySevenDayConfig _baseData;
    public ActivitySevenDayConfig baseData
    {
        get
        {
            if (_baseData == null)
                _baseData = Config.get<ActivitySevenDayConfig>(id);
            // A failed lookup leaves the cache null, so every later read repeats the lookup and
            // logs again.
            if (_baseData == null)
            {
                Log.error("ActivitySevenDayConfig 没有id为" + id + "的条目。");
            }
            return _baseData;
        }
        set
        {
            _baseData = value;
        }
    }

    /**活动基础数据*/
    private ActivitySevenDayTypeConfig _baseTypeData;
    public ActivitySevenDayTypeConfig baseTypeData
    {
        get
        {
            if (_baseTypeData == null)
                _baseTypeData = GameConfig.get<ActivitySevenDayTypeConfig>(baseData.type);
            return _baseTypeData;
        }
        set
        {
            _baseTypeData = value;
        }
    }
}
