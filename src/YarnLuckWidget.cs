/*
 * Shows the result popup for a board event and plays a role animation into a RenderTexture while
 * it is open. InitView resets both content sections, loads the title and chooses a layout by event
 * type. Fixed and random awards are listed in a table and added to the local models as they are
 * listed. The other types show a hint row made of text, an optional dice icon and more text. The
 * button applies the event's effect through the root view, clears the model's trigger state and
 * closes, and OnDestroy frees the texture.
 */
using System.Collections.Generic;
using UnityEngine;

public class YarnLuckWidget : BaseViewWidgets {

    Transform mTrans;
    /// <summary>
    /// mFixRoot holds the award table and mHintRoot the text/dice/text hint row; at most one is
    /// shown per event.
    /// </summary>
    GameObject mFixRoot;
    GameObject mHintRoot;
    UITable mTable;
    FUIButton mBtn;
    FUILabel mHint1;
    UISprite mIcon2;
    FUILabel mHint3;
    FUITexture mTitle;
    FUITexture mRoleTex;
    RenderTexture mRenderTexture;
    MYEventData mData;
    
    protected override void Awake()
    {
        base.Awake();
        mTrans=transform;
        Transform trans = mTrans.Find("Content");
        mFixRoot = trans.Find("FixAward").gameObject;
        mHintRoot = trans.Find("Food").gameObject;
        mBtn = find<FUIButton>(trans,"Btn");
        mTitle = find<FUITexture>(trans,"title");
        mRoleTex = find<FUITexture>(trans,"RoleTex");
        
        mHint1 = find<FUILabel>(mHintRoot.transform, "hint1");
        mIcon2 = find<UISprite>(mHintRoot.transform, "dice");
        mHint3 = find<FUILabel>(mHintRoot.transform, "hint2");

        mTable = find<UITable>(mFixRoot.transform,"ScrollView/Table");
    }

    protected override void Start()
    {
        base.Start();
        mBtn.OnClickCallback = OnClickEvent;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Stop();
    }


    public void InitView(MYEventData data)
    {
        mData = data;
        // Both sections are hidden and the three hint parts re-enabled first, because
        // SaintsAidShow hides two of them and the widget may be reused.
        mFixRoot.SetActive(false);
        mHintRoot.SetActive(false);
        mHint1.gameObject.SetActive(true);
        mIcon2.gameObject.SetActive(true);
        mHint3.gameObject.SetActive(true);
        mTitle.load(mData.baseConfig.titlePath, () =>
        {
            // The load can finish after the widget is destroyed, so the Unity object test guards
            // MakePixelPerfect.
            if (this)
                mTitle.MakePixelPerfect();
        }, true);
        // Types not listed here show neither section but still start the role animation.
        switch (mData.type)
        {
            case MYEventData.EventType.RandomAward:
            case MYEventData.EventType.FixAward:
                FixAwardShow();
                break;
            case MYEventData.EventType.Lucky:
                LuckShow();
                break;
            case MYEventData.EventType.DeliciousLunch:
                DeliciousLunchShow();
                break;
            case MYEventData.EventType.SaintsAid:
                SaintsAidShow();
                break;
        }
        Play();

    }

    void Play()
    {
        
        // The render texture matches the role texture's size and is handed to the root view to
        // draw animation 2 into; Stop releases it.
        mRenderTexture = new RenderTexture(mRoleTex.width,mRoleTex.height,1);
        mRoleTex.mainTexture = mRenderTexture;
        ((MissYarnView)RootView).SetPlayAni(2, mRenderTexture);
        mRoleTex.gameObject.SetActive(true);
    }

    void Stop()
    {
        // The texture is released and destroyed only if one exists, but SetStopPlay is called
        // either way.
        if (mRenderTexture)
        {
            mRenderTexture.Release();
            Destroy(mRenderTexture);
            mRenderTexture = null;
        }
        ((MissYarnView) RootView).SetStopPlay();
    }
    
    /// <summary>
    /// 圣徒光环
    /// </summary>
    void SaintsAidShow()
    {
        mHint1.text = Lang.get("MissYarn_Hint_16");
        mIcon2.gameObject.SetActive(false);
        mHint3.gameObject.SetActive(false);
        mHintRoot.SetActive(true);
        ByAlignCenter(mHintRoot.transform);
        
    }

    void DeliciousLunchShow()
    {
        // The localized text must contain a '+': the part before it goes left of the dice icon and
        // the part after it to the right.
        string[] strs=Lang.get("MissYarn_Hint_07").Split('+');
        mHint1.text = strs[0];
        mHint3.text = strs[1];
        // keyValue[0] picks the dice face sprite, such as "dice_3" for a value of 3.
        mIcon2.spriteName = string.Format("dice_{0}", mData.keyValue[0]);
        mHintRoot.SetActive(true);
        ByAlignCenter(mHintRoot.transform);
    }
    void FixAwardShow()
    {
        mFixRoot.SetActive(true);
        SetAwardList();
    }

    /// <summary>
    /// Adds one award to the local models by type: currencies through the goods type, props and
    /// stones to the bag, heroes with their star, and yarn dice to the model's count; other types
    /// are ignored.
    /// </summary>
    void AwardToPlayer(AwardData data)
    {
        switch (data.mAwardType)
        {
            case AwardType.role_exp:
            case AwardType.role_money:
            case AwardType.rmb:
            case AwardType.arena_money:
            case AwardType.guard_money:
            case AwardType.nebula:
            case AwardType.add_pve:
            case AwardType.arena_some_money:
            case AwardType.honor_medal:
            case AwardType.army_money:
            case AwardType.single_cross_money:
                UserInfoModel.inst.AddMoneyByType(data.mGoodsType, data.mCount);
                break;
            case AwardType.prop:
            case AwardType.stone:
                BagModel.inst.AddItem(data.mItemData.sid, (int)data.mCount);
                break;
            case AwardType.hero:
                BagModel.inst.AddRoleBySid(data.m_heroModelInfo.sid, data.m_heroModelInfo.star);
                break;
            case AwardType.yarn_dice:
                MissYarnModel.inst.diceCount += (int)data.mCount;
                break;
        }
    }

    void LuckShow()
    {
        string[] strs = Lang.get("MissYarn_Hint_06").Split('+');
        mHint1.text = strs[0];
        mHint3.text = strs[1];
        mIcon2.spriteName = string.Format("dice_{0}", mData.keyValue[0]);
        mHintRoot.SetActive(true);
        ByAlignCenter(mHintRoot.transform);
    }

    /// <summary>
    /// Unlike a plain row layout, only active children with a UIWidget are placed, so hidden hint
    /// parts leave no gap, and a lone widget is simply set to x=0.
    /// </summary>
    void ByAlignCenter(Transform parentTran)
    {
        int index = 0;
        float allWidth = 0;
        GameObject go;
        UIWidget widget;
        List<UIWidget> arr = new List<UIWidget>();
        for (int i = 0; i < parentTran.childCount; i++)
        {
            go = parentTran.GetChild(i).gameObject;
            if (go.activeSelf)
            {
                widget = go.GetComponent<UIWidget>();
                if(widget!=null)
                    arr.Add(widget);    
            }
        }

        if (arr.Count == 1)
        {
            Vector3 pos = arr[0].transform.localPosition;
            pos.x = 0;
            arr[0].transform.localPosition = pos;
        }
        else
        {
            while (index < arr.Count)
            {
                allWidth += arr[index].width;
                index += 1;
            }

            for (int i = 0; i < arr.Count; i++)
            {
                Vector3 pos = arr[i].transform.localPosition;
                float beforeWdith = GetBeforeWidth(arr, i);
                // With active widths 80, 40 and 80, the total is 200 and the x values are -60, 0
                // and 60.
                pos.x = -allWidth / 2 + GetBeforeWidth(arr, i);
                arr[i].transform.localPosition = pos;

            }

        }
        
    }

    private float GetBeforeWidth(List<UIWidget> list, int index)
    {
        float width = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (i == index)
            {
                // Integer widths make the half round down, so a width of 45 adds 22.
                width += list[i].width / 2;
                break;
            }

            if (i < index)
            {
                width += list[i].width;
            }
            else
            {
                break;
            }
        }

        return width;
    }
    
    void SetAwardList()
    {
        Utils.clearChild(mTable.transform);
        // Each listed award is applied to the local models as it is shown, so every call of
        // InitView applies the list again.
        List<AwardData> list = mData.GetAwards();
        CommonItem item;
        for (int i = 0; i < list.Count; i++)
        {
 
            AwardToPlayer(list[i]);
            // Item rows are built from the root view's "item" template under the table.
            item = GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["item"], mTable.transform);
            ItemUtils.LoadAwardItem(item, list[i], new GeneralCommonInfo {C_IsClick = true, C_Scroll = true });
        }
        mTable.Reposition();
    }
    

    void OnClickEvent(GameObject go)
    {
        MissYarnView view = (MissYarnView) RootView;
        // The effect is applied when the button is pressed: a buff for SaintsAid, skill points for
        // Lucky, a move of keyValue[0] for DeliciousLunch, or a dice-label refresh for awards.
        switch (mData.type)
        {
            case MYEventData.EventType.SaintsAid:
                view.BuffShow(mData.type);
                break;
            case MYEventData.EventType.Lucky:
                view.ChangeSkillPoint(mData.keyValue[0]);
                break;
            case MYEventData.EventType.DeliciousLunch:
                view.PlayerMove(true, mData.keyValue[0]);
                break;
            case MYEventData.EventType.RandomAward:
            case MYEventData.EventType.FixAward:
                view.SetHaveDiceLabel();
                break;
        }
        // The trigger state is cleared so the model no longer reports this event as pending.
        MissYarnModel.inst.triggerAward = null;
        MissYarnModel.inst.lastTriggerType = MYEventData.EventType.None;
        Close();
    }
}
