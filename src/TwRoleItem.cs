/*
 * One hero tile in the three-world pick phase. InitView stores the hero data and draws either a
 * random placeholder or the hero's icon with position, stage and corner info. A click adds the
 * hero's sid to the model's shared cacheHeros list. If the allowed pick count is already reached,
 * the oldest entry is dropped first. Each change is announced with TwChangeMySelectRole, followed
 * by TwSelectHero. Every tile listens to TwSelectHero to show its marker while its sid is cached.
 * It listens to TwSelectRoleOk to lock itself with an "ok" label once that sid is confirmed.
 */
using UnityEngine;

public class TwRoleItem : BaseViewWidgets
{
    TWHeroData mData;

    UISprite mState;

    GameObject mMsgShow;

    GameObject mOk;

    ThreeWorldModel mModel;

    protected override void Awake()
    {
        base.Awake();
        mState = find<UISprite>(transform, "state");
        mMsgShow = transform.Find("msg").gameObject;
        mOk = transform.Find("ok").gameObject;
        find<FUIButton>(transform, "icon").OnClickCallback = OnClickEvent;
        // Both listeners are removed again in OnDestroy.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwSelectHero, CloseSelectState);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwSelectRoleOk, SelectThisOne);

        mModel = ThreeWorldModel.inst;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.TwSelectHero, CloseSelectState);
        GlobalEvent.remove(eEventName.TwSelectRoleOk, SelectThisOne);
    } 

    public void InitView(TWHeroData data)
    {
        mData = data;
        // mData must be set before LoadInfo, because both branches, and the stage sprite after
        // them, read it.
        LoadInfo(mData.isRandom);
    }

    void LoadInfo(bool random)
    {
        var icon = find<FUITexture>(transform, "icon");
        if(random)
        {
            icon.load("ThreeWorld/randomRole");
            mMsgShow.SetActive(false);
        }
        else
        {     
            mMsgShow.SetActive(true);          
            icon.load(mData.baseConfig.icon);
            var zw = find<UISprite>(transform, "msg/zw");
            zw.spriteName = GameUtils.GetRolePosSpriteName(mData.baseConfig);
            GameUtils.SetPieceStageShow(transform.Find("msg/StagePlus"), GameUtils.GetRoleStageBgSpriteName(mData.sid).ToInt(), GameUtils.GetRoleStagePlusByRoleSid(mData.sid), false);
            UISprite attack = transform.Find("msg/attack").GetComponent<UISprite>();
            attack.spriteName = mData.baseConfig.Corner;
        }
        //升阶背景    横杠1~7    横杠+ 1~5
        var stageTx = find<UISprite>(transform, "icon/stage");
        // The stage frame is set in both branches from mData.stage, so even the random placeholder
        // shows it.
        stageTx.spriteName = GameUtils.GetStagePlusByQuality(mData.stage).ToString(); 
    }

    void CloseSelectState(params object[] args)
    {
        // This runs on every tile whenever any tile is clicked, so each marker follows membership
        // in the shared cacheHeros list.
        mState.gameObject.SetActive(mModel.cacheHeros.Contains(mData.sid));
    }

    void SelectThisOne(params object[] args)
    {
        // Any confirmation hides every tile's pending marker. Tiles that are already locked stop
        // here.
        mState.gameObject.SetActive(false);
        if(mOk.activeSelf)return;
        if(args != null && args.Length > 0)
        {
            // args[0] is the confirmed sid and args[1] the uid of whoever confirmed it, as
            // dispatched by SetRoleRecovery.
            var cid = (string)args[0];
            if(mData.sid.Equals(cid) && !mOk.activeSelf)
            {
                var uid = (string)args[1];               
                mOk.SetActive(true);
                var lab = find<FUILabel>(transform, "ok/Label");
                lab.text = Lang.get("threeWorld_ok");
                // Light blue means the local user confirmed it and red means anyone else.
                // SetRoleRecovery("0") therefore shows red.
                lab.color = uid.Equals(UserInfoModel.inst.Uid) ? (new Color32(11, 223, 255, 255)) : (new Color32(255,43,38,255));   
                // The full info is reloaded even on a random tile, so a confirmed hero always
                // shows its real icon and stats.
                LoadInfo(false);
            }
        }
    }

    void OnClickEvent(GameObject go)
    {
        // Clicks are ignored in this order: a locked tile, then the opponent's turn (with a tip),
        // then a hero already cached.
        if(mOk.activeSelf)
        {
            Log.l("当前角色已被选择");
            return;
        }
        if(!mModel.isMy)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWorld_dontSelect"), Vector3.zero);
            return;
        } 
        if(mModel.cacheHeros.Contains(mData.sid))
        {
            Log.l("已选择当前英雄");
            return;
        }
        
        
        Log.l(mData.baseConfig.name + " " + (int)mData.baseConfig.RolePosType);

        // Example: 2 picks allowed and cacheHeros [A, B]. Clicking C removes A, sends (false, A),
        // adds C to give [B, C], then sends (true, C).
        if(mModel.cacheHeros.Count >= mModel.GetMyCanSelectRole())
        {
            var cid = mModel.cacheHeros[0];
            if(mModel.cacheHeros.Count > 0) mModel.cacheHeros.RemoveAt(0);            
            GlobalEvent.dispatch(eEventName.TwChangeMySelectRole, false, cid);
        }
        mModel.cacheHeros.Add(mData.sid);
        GlobalEvent.dispatch(eEventName.TwChangeMySelectRole, true, mData.sid);
            
        var uTag = ThreeWorldModel.inst.isMy;
        if(uTag) mState.spriteName = "icon_tagbule"; 
        else mState.spriteName = "icon_tgered";

        mState.gameObject.SetActive(true);
        
        // TwSelectHero makes every tile refresh its marker and lets the team widget recheck its
        // buttons.
        GlobalEvent.dispatch(eEventName.TwSelectHero);
    }

}
