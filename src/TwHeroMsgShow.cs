/*
 * Shows one team slot's hero: its icon, position and attack corner sprites, stage, star row and
 * level. UpdateView and TryChooseRole set mData and call LoadInfo to redraw. Clicking the portrait
 * removes the hero from ThreeWorldModel.cacheHeros, empties the slot and broadcasts TwSelectHero
 * so other views can resync.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TwHeroMsgShow : BaseViewWidgets
{
    private GameObject mShow;
    private GameObject mMsg;
    private GameObject mStarPrefab;
    private Transform  mStagePlus;

    private UISprite mZw;
    private UISprite mAttack;
    private UIGrid   mGrid;
    private FUILabel mLv;
    private UISprite mStage;
    private FUITexture mIcon;

    private TWHeroData mData;

    protected override void Awake()
    {
        base.Awake();
        mShow = transform.Find("show").gameObject;
        mMsg = transform.Find("msg").gameObject;
        mZw = this.find<UISprite>(mMsg, "zw");
        mStagePlus = mMsg.transform.Find("StagePlus");
        mAttack = this.find<UISprite>(mMsg, "attack");
        mStarPrefab = mMsg.transform.Find("starPrefab").gameObject;
        mGrid = this.find<UIGrid>(mMsg, "starBack/starGrid");
        mStage = this.find<UISprite>(transform, "hero/stage");
        mLv = this.find<FUILabel>(mMsg, "lv");
        mIcon = this.find<FUITexture>(transform, "hero");
        this.find<FUIButton>(transform, "hero").OnClickCallback = OnClickEvent;
    }

    /// <summary>
    /// 初始化右侧显示
    /// </summary>
    public void UpdateView(TWHeroData data)
    {
        mShow.gameObject.SetActive(false);
        // Skips the reload when the same real hero is passed again. A random placeholder whose sid
        // matches is still redrawn.
        if (mData != null &&  mData.sid.Equals(data.sid) && !mData.isRandom)
            return;
        mData = data;
        LoadInfo(false);
    }

    /// <summary>
    /// With isRandom, only the placeholder portrait is shown, raised to y 11 instead of 3, and the
    /// detail panel is hidden. Otherwise every detail field is filled from mData. mStage is set in
    /// both cases, so mData must be non-null.
    /// </summary>
    private void LoadInfo(bool isRandom)
    {
        mIcon.gameObject.SetActive(true);
        if (isRandom)
        {
            mIcon.load("ThreeWorld/randomRole");
            mMsg.SetActive(false);
            mIcon.transform.localPosition = new Vector3(-2f, 11f, 0f);
        }
        else
        {
            mMsg.SetActive(true);
            mIcon.load(mData.baseConfig.icon);
            mIcon.transform.localPosition = new Vector3(-2f, 3f, 0f);
            mZw.spriteName = GameUtils.GetRolePosSpriteName(mData.baseConfig);
            GameUtils.SetPieceStageShow(mStagePlus, GameUtils.GetRoleStageBgSpriteName(mData.sid).ToInt(),
                GameUtils.GetRoleStagePlusByRoleSid(mData.sid), false);
            mAttack.spriteName = mData.baseConfig.Corner;
            // Old stars are removed first so redraws don't stack. Then mData.star copies of the
            // template are added, e.g. star 3 gives three stars at 0.55 scale, and Reposition lays
            // them out.
            Utils.clearChild(mGrid.transform);
            for (int i = 0; i < mData.star; i++)
            {
                var star = NGUITools.AddChild(mGrid.gameObject, mStarPrefab);
                star.SetActive(true);
                star.transform.localPosition = Vector3.zero;
                star.transform.localScale = Vector3.one * 0.55f;
            }
            mGrid.Reposition();
            mLv.text = mData.lv.ToString();
        }

        mStage.spriteName = GameUtils.GetStagePlusByQuality(mData.stage, false).ToString();
    }

    /// <summary>
    /// 上下阵控制本身
    /// </summary>
    public bool TryChooseRole(bool up, string sid)
    {
        var model = ThreeWorldModel.inst;
        if (up)
        {
            if (mData == null || !model.cacheHeros.Contains(mData.sid))
            {
                var tem = model.allHeros.Find(k => k.sid.Equals(sid));
                mData = tem;
                LoadInfo(tem.isRandom);
                return true;
            }
        }
        else
        {
            if (mData != null &&  mData.sid.Equals(sid))
            {
                mMsg.SetActive(false);
                mIcon.gameObject.SetActive(false);
                mData = null;
                return true;
            }
        }
        return false;
    }

    private void OnClickEvent(GameObject go)
    {
        var model = ThreeWorldModel.inst;
        // A hero already marked isSelect stays in place and only a log line is written. Otherwise
        // removal happens only when its sid is in cacheHeros.
        if (mData.isSelect)
        {
            Log.l("当前角色已经上阵");
            return;
        }
        if (model.cacheHeros.Contains(mData.sid))
        {
            model.cacheHeros.Remove(mData.sid);
            TryChooseRole(false, mData.sid);
            GlobalEvent.dispatch(eEventName.TwSelectHero);
        }
    }
}
