/*
 * Part of the main UI view that keeps fields for icon lists, banner sliding, chat and hero counts,
 * and finishes setting up each loaded hero display. LoadShowRoleEx turns the hero's shadow fully
 * opaque, moves the hero onto the role layer and counts it in m_currentRoleNum; each time
 * CanShowMainUI then returns true, Finish runs.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MainUIView : BaseView
{
    #region Older Temporarily

    public struct IconInfo
    {
        public string data;
        public FUIButton Btn;
        public UISprite TipsPoint;
        public IIconTips Module;
    }

    public List<IconInfo> IconsList = new List<IconInfo>();

    public struct IconEffectInfo
    {
        public FUIButton Btn;
        public FunOpenConfig data;
    }

    public List<IconEffectInfo> IconsEffectList = new List<IconEffectInfo>();

    private bool _bannerOpen = false;
    private float _bannerMoveDistance = 410;

    private bool m_IsShowInitChat = true;

    private int m_totalRoleNum = 0; //上阵总英雄数 
    private int m_currentRoleNum = 0; //当前上阵英雄数
    bool m_canClickLevel = true;                //  节流

    #endregion

    private bool mShowMysticStore = false;
    public static Vector3? staticChatVector3 = null;


    #region 出场英雄

    /// <summary>
    /// Both arrays have exactly five slots, so any index above 4 throws.
    /// </summary>
    private Transform[] m_rolePositionArray = new Transform[5];
    private Vector3[] mOldRolePos = new Vector3[5];

    private bool _shouldMove = false;
    private float _nowX = float.MaxValue;
    private float _nowOffect = float.MaxValue;
    private float _dea = 0;
    private bool pointShow = true;

    /// <summary>
    /// Each call adds exactly one to m_currentRoleNum, so Finish may run on any call where
    /// CanShowMainUI allows it, not only the last.
    /// </summary>
    private void LoadShowRoleEx(ShowRoleEx ex)
    {
        ex.AddCacheInstantied();
        // GetChild(0) throws if the display has no child, so it must already hold its instantiated
        // model.
        GameObject go = ex.transform.GetChild(0).gameObject;
        Transform shadow = go.transform.Find("root/shadow");
        // The shadow is optional; only its alpha is forced to 1 and its colour channels are kept.
        if(null != shadow)
        {
            Color c = shadow.GetComponent<SpriteRenderer> ().color;
            shadow.GetComponent<SpriteRenderer> ().color = new Color(c.r,c.g,c.b,1f);
        }

        Utils.setLayer(ex.gameObject, Def.LAYER.role.GetHashCode());
        m_currentRoleNum++;

        if (CanShowMainUI())
        {
            Finish();
        }
    }

    #endregion
}
