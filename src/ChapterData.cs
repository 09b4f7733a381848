/*
 * Serializable chapter model built from ChapterConfig. The style string is parsed into LevelStyle,
 * and the level and award lists start empty for callers to fill. ChapterStarAwardsData mirrors one
 * star-award config row and adds a claimed flag. The private fields carry SerializeField so Unity
 * serializes them, and matching public properties read and write them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


[System.Serializable]
public class ChapterData
{
    [SerializeField]
    private string _id;
    [SerializeField]
    private string _nextCId;
    [SerializeField]
    private string _extId;
    [SerializeField]
    private string _name;
    [SerializeField]
    private LevelStyle _style;
    [SerializeField]
    private string _desc;
    [SerializeField]
    private string[] _openCon;
    [SerializeField]
    private List<LevelData> _levels;
    [SerializeField]
    private List<ChapterStarAwardsData> _awards;
    [SerializeField]
    private int _totalStar;
    [SerializeField]
    private int _maxStar;


    public ChapterConfig BaseData;

    /// <summary>
    /// This constructor leaves every field at its default, including null lists, so Levels must be
    /// assigned before ConstansLevel is called.
    /// </summary>
    public ChapterData() { }

    public ChapterData(ChapterConfig config)
    {
        _id = config.id;
        _nextCId = config.nextCId;
        _extId = config.extId;
        _name = config.name;
        _style = ConvertType(config.style);
        _desc = config.desc;
        _openCon = config.openCon;
        // The lists start empty. TotalStar and MaxStar stay 0 until they are set.
        _levels = new List<LevelData>();
        _awards = new List<ChapterStarAwardsData>();
        BaseData = config;
    }

    public string Id { get { return _id; } set { _id = value; } }
    public string Name {  get { return _name; } set { _name = value; } }
    public string Desc {  get { return _desc; } set { _desc = value; } }
    public List<LevelData> Levels { get { return _levels; } set { _levels = value; } }
    public LevelStyle Style { get { return _style; } set { _style = value; } }
    public string ExtId { get { return _extId; } set { _extId = value; } }
    public string NextCId { get { return _nextCId; } set { _nextCId = value; } }
    public List<ChapterStarAwardsData> Awards { get { return _awards; } set { _awards = value; } }
    public int TotalStar { get { return _totalStar; } set { _totalStar = value; } }
    public int MaxStar { get { return _maxStar; } set { _maxStar = value; } }
    public string[] OpenCon { get { return _openCon; } set { _openCon = value; } }
    
    /// <summary>
    /// Compares against the enum member names, so "JY" maps to JY, while any other text, including
    /// "jy", falls back to PT. A null style throws because Equals is called on it.
    /// </summary>
    private LevelStyle ConvertType(string style)
    {
        if (style.Equals(LevelStyle.PT.ToString()))
        {
            return LevelStyle.PT;
        }
        else if (style.Equals(LevelStyle.JY.ToString()))
        {
            return LevelStyle.JY;
        }
        else if (style.Equals(LevelStyle.EM.ToString()))
        {
            return LevelStyle.EM;
        }
        else
        {
            return LevelStyle.PT;
        }
    }

    /// <summary>
    /// Linear scan that compares each level Id with Equals. An empty list returns false, and a
    /// level with a null Id throws.
    /// </summary>
    public bool ConstansLevel(string id)
    {
        for (int i = 0;i < Levels.Count;i++)
        {
            if (Levels[i].Id.Equals(id))
                return true;
        }
        return false;
    }

}

public class ChapterStarAwardsData
{
    [SerializeField]
    private string _id;
    [SerializeField]
    private string _chapterId;
    [SerializeField]
    private string _gear;
    [SerializeField]
    private string _starNum;
    [SerializeField]
    private string [][] _items;
    [SerializeField]
    private bool _isGet;

    /// <summary>
    /// IsGet is not set here and stays false. Items holds the same array reference as
    /// config.awards.
    /// </summary>
    public ChapterStarAwardsData(ChapterStarAwardsConfig config)
    {
        Id = config.id;
        ChapterId = config.chapterId;
        Gear = config.gear;
        StarNum = config.starNum;
        Items = config.awards;
    }

    public string Id { get { return _id; } set { _id = value; } }
    public string ChapterId { get { return _chapterId; } set { _chapterId = value; } }
    public string Gear { get { return _gear; } set { _gear = value; } }
    public string StarNum { get { return _starNum; } set { _starNum = value; } }
    public string[][] Items { get { return _items; } set { _items = value; } }
    public bool IsGet { get { return _isGet; } set { _isGet = value; } }

}
