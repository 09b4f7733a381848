/*
 * 穿越绒线迷宫
 * 幸运 厄运显示界面
 */

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class YarnBadLuckWidget : BaseViewWidgets
{
    //根节点
    private Transform mTrans;
    //提问显示
    private GameObject mHintRoot;
    private UITable mTable;
    private FUIButton mBtn;

    private UISprite mIcon3;
    private FUILabel mHint1;
    private FUILabel mHint2;
    private FUILabel mHint4;

    private FUITexture mTitle;
    private FUITexture mRoleTex;
    //渲染贴图
    private RenderTexture mRenderTexture;

    private MYEventData mData;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        var content = mTrans.Find("Content");

        mHintRoot = content.Find("questions").gameObject;
        mBtn = find<FUIButton>(content, "Btn");
        mRoleTex = find<FUITexture>(content, "RoleTex");
        mTitle = find<FUITexture>(content, "title");

        mIcon3 = find<UISprite>(mHintRoot.transform, "dice");
        mHint4 = find<FUILabel>(mHintRoot.transform, "lab3");
        mHint2 = find<FUILabel>(mHintRoot.transform, "lab2");
        mHint1 = find<FUILabel>(mHintRoot.transform, "lab1");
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

    /// <summary>
    /// Stores the event and makes every hint part visible with the hint root hidden, then lets the
    /// type-specific method hide unused parts and centre the rest. Event types outside the four
    /// cases leave the hint root hidden, while Play runs for every type.
    /// </summary>
    public void InitView(MYEventData data)
    {
        mData = data;
        mHintRoot.SetActive(false);
        mHint4.gameObject.SetActive(true);
        mIcon3.gameObject.SetActive(true);
        mHint2.gameObject.SetActive(true);
        mHint1.gameObject.SetActive(true);

        // The load callback tests this because the widget may be destroyed before the texture
        // arrives, and a destroyed Unity object compares as false.
        mTitle.load(mData.baseConfig.titlePath, () =>
        {
            if (this)
                mTitle.MakePixelPerfect();
        }, true);

        switch (mData.type)
        {
            case MYEventData.EventType.EnemyAttack:
                EnemyAttackShow();
                break;
            case MYEventData.EventType.FierceDog:
                FierceDogShow();
                break;
            case MYEventData.EventType.BadLuck:
                BadLuckShow();
                break;
            case MYEventData.EventType.Questions:
                QuestionsShow();
                break;
        }

        Play();
    }
    void Play()
    {
        mRenderTexture = new RenderTexture(mRoleTex.width, mRoleTex.height, 1);
        mRoleTex.mainTexture = mRenderTexture;
        ((MissYarnView)RootView).SetPlayAni(1, mRenderTexture);
        mRoleTex.gameObject.SetActive(true);
    }

    /// <summary>
    /// Called from OnDestroy; Release frees the texture's GPU memory before Destroy removes the
    /// asset, and the root view is told to stop even when no texture exists.
    /// </summary>
    void Stop()
    {
        if (mRenderTexture)
        {
            mRenderTexture.Release();
            Destroy(mRenderTexture);
            mRenderTexture = null;
        }
        ((MissYarnView)RootView).SetStopPlay();
    }

    /// <summary>
    /// 敌人抓住
    /// </summary>
    void EnemyAttackShow()
    {
        mHint1.text = Lang.get("MissYarn_Hint_09");
        mHint2.gameObject.SetActive(false);
        mIcon3.gameObject.SetActive(false);
        mHint4.gameObject.SetActive(false);
        mHintRoot.SetActive(true);
        ByAlignCenter(mHintRoot.transform);
    }

    /// <summary>
    /// 神犬飞机
    /// </summary>
    void FierceDogShow()
    {
        // The localized text is split on '+' into label segments, so this type needs at least two;
        // keyValue[0] picks the dice sprite, and a value of 4 gives dice_4.
        var hints = Lang.get("MissYarn_Hint_10").Split('+');
        mHint1.text = hints[0];
        mHint4.text = hints[1];
        mIcon3.spriteName = string.Format("dice_{0}", mData.keyValue[0]);
        mHint2.gameObject.SetActive(false);
        mHintRoot.SetActive(true);
        ByAlignCenter(mHintRoot.transform);
    }

    /// <summary>
    /// 厄运骰子
    /// </summary>
    void BadLuckShow()
    {
        var hints = Lang.get("MissYarn_Hint_11").Split('+');
        mHint1.text = hints[0];
        mHint4.text = hints[1];
        mIcon3.spriteName = string.Format("dice_{0}", mData.keyValue[0]);
        mHint2.gameObject.SetActive(false);
        mHintRoot.SetActive(true);
        ByAlignCenter(mHintRoot.transform);
    }

    /// <summary>
    /// 提问
    /// </summary>
    void QuestionsShow()
    {
        var hints = Lang.get("MissYarn_Hint_12").Split('+');
        mHint1.text = hints[0];
        // Reads triggerAward, which OnClickEvent clears only after this dialog is used, so the
        // model must hold it when InitView runs for a question event; the error count is put in
        // front of the second segment.
        mHint2.text = MissYarnModel.inst.triggerAward.errorQuesCount + hints[1];
        mHint4.text = hints[2];
        mIcon3.spriteName = string.Format("dice_{0}", mData.keyValue[1]);
        mHintRoot.SetActive(true);
        ByAlignCenter(mHintRoot.transform);
    }

    /// <summary>
    /// Lays the active UIWidget children side by side, centred on x 0 in child order. With widths
    /// 40, 20 and 60 the total is 120 and the x values become -40, -10 and 30, each widget's
    /// centre. A single widget is only moved to x 0; inactive children and children without a
    /// UIWidget keep their position.
    /// </summary>
    void ByAlignCenter(Transform parentTran)
    {
        var index = 0;
        var width = 0f;
        var childTran = parentTran.childCount;
        var tempList = new List<UIWidget>();
        GameObject tempGO;
        UIWidget tempNow;
        for (var i = 0; i < childTran; i++)
        {
            tempGO = parentTran.GetChild(i).gameObject;
            if (tempGO.activeSelf)
            {
                tempNow = tempGO.GetComponent<UIWidget>();
                if (tempNow != null)
                    tempList.Add(tempNow);
            }
        }

        
        if (tempList.Count == 1)
        {
            //显示一个数据时，单独处理
            var temp =tempList[0].transform.localPosition;
            temp.x = 0;
            tempList[0].transform.localPosition = temp;
        }
        else
        {
            while (index < tempList.Count)
            {
                width += tempList[index].width;
                index++;
            }
            for (int i = 0; i < tempList.Count; i++)
            {
                var temp = tempList[i].transform.localPosition;
                var width2 = GetBeforeWidth(tempList, i);
                temp.x = -width / 2 + GetBeforeWidth(tempList, i);
                tempList[i].transform.localPosition = temp;
            }
        }

    }
    /// <summary>
    /// Returns the widths of all widgets before index plus half of the one at index. UIWidget.width
    /// is an int, so the half uses integer division and an odd width of 25 adds 12.
    /// </summary>
    private float GetBeforeWidth(List<UIWidget> list, int index)
    {
        var value = 0f;
        for (int i = 0; i < list.Count; i++)
        {
            if (i == index)
            {
                value += list[i].width / 2;
                break;
            }
            else if (i<index)
            {
                value += list[i].width;
            }
            else
            {
                break;
            }
        }
        return value;
    }
    /// <summary>
    /// Applies the event on the root view. Questions and fierce dog move the player by keyValue[1]
    /// or keyValue[0], bad luck subtracts keyValue[0] skill points, and enemy attack shows the
    /// buff. Whatever the type, the model's triggerAward and lastTriggerType are then reset before
    /// closing.
    /// </summary>
    private void OnClickEvent(GameObject go)
    {
        MissYarnView view = (MissYarnView)RootView;
        switch (mData.type)
        {
            case MYEventData.EventType.Questions:
                view.PlayerMove(false, mData.keyValue[1]);
                break;
            case MYEventData.EventType.EnemyAttack:
                view.BuffShow(mData.type);
                break;
            case MYEventData.EventType.BadLuck:
                view.ChangeSkillPoint(- mData.keyValue[0]);
                break;
            case MYEventData.EventType.FierceDog:
                view.PlayerMove(false, mData.keyValue[0]);
                break;
        }
        MissYarnModel.inst.triggerAward = null;
        MissYarnModel.inst.lastTriggerType = MYEventData.EventType.None;
        Close();
    }
}
