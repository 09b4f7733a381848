using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One maze type's state for today: counts from the type reply, and the current floor, position and
/// event lists from the join reply (see MazeNet).
/// </summary>
public class MazeBaseInfo
{
    // Hex side length the maze view lays cells out with.
    const float CellR = 1f;

    public string m_typeSid;
    public string m_openTime;
    public string m_closeTime;
    public string[] m_mazeSidArray;
    public bool m_isGM;
    public bool m_firstTimeToday;

    public MazeTypeConfig m_currentMazeTypeConfig;
    public MazeConfig m_currentMazeConfig;
    public int m_currentMazeLayer;
    public string m_currentMazeMapSid;
    public string m_lastMazeMapSid;

    public int m_remainResetCount;
    public int m_remainBuyCount;
    public int m_BuyResetCount;

    public int RemainMoveCount;
    public bool LimitMoveCount;
    public int m_allMoveCount;
    public int m_costMoveCount;

    public Vector2 CurrentAtIndex;
    public MazeEventInfo m_currentMazeEventInfo;
    public string m_currentFightingRoleArray;

    public int m_AllProgress;
    public int m_currentProgress;
    public int m_AllBoxProgress;
    public int m_BoxProgress;
    public int m_AllMonsterProgress;
    public int m_MonsterProgress;

    public List<MazeEventInfo> m_ReimainMazeEventInfoList = new List<MazeEventInfo>();
    public List<MazeEventInfo> m_CookedMazeEventInfoList = new List<MazeEventInfo>();

    public int m_currentDifficulty
    {
        get { return m_currentMazeConfig != null ? m_currentMazeConfig.Difficulty : 0; }
    }

    /// <summary>
    /// Local position of the current cell, on the same honeycomb the maze view builds: column step
    /// 1.5 R, row step sqrt(3) R, odd columns raised by half a row.
    /// </summary>
    public Vector3 CurrentAtPosition
    {
        get
        {
            float rowStep = Mathf.Sqrt(3f) * CellR;
            int col = (int)CurrentAtIndex.x;
            float z = rowStep * CurrentAtIndex.y;
            if (col % 2 == 1) z += rowStep * 0.5f;
            return new Vector3(CellR * 1.5f * col, 0f, z);
        }
    }
}
