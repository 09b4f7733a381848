/*
 * Drives an activity panel where the player binds a Facebook account and then claims a one-time
 * reward. Load fills the description, the role texture and a row of award items, then sets the
 * single button to bind or to claim depending on whether the user model already holds an account.
 * Binding runs through BindFaceBookCallBack, which is also subscribed to the BindingFaceBookState
 * global event from Start until OnDestroy; once the bind request returns it relabels the button
 * and refreshes activity data. Claiming asks the server for the award, shows the award view, and
 * reports the activity as updated when that view finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class BindingFaceBookWidget : BaseViewWidgets
{

    private Transform mTrans;
    private Transform mCommonItem;       // 奖励
    private Transform mAwardPrefab;      // 获取到奖励的界面

    private FUIButton mBtn;
    private FUILabel mTipsLab;
    private FUITexture mRoleTex;
    private UITable mOffset;
    private UIScrollView mScrollRect;
    private ActivityData mData;
    private UserInfoModel mModel;

    protected override void Awake()
    {
        base.Awake();

        mTrans = base.transform;
        mBtn = find<FUIButton>(mTrans, "Btn");
        mTipsLab = find<FUILabel>(mTrans, "tips/Label");
        mRoleTex = find<FUITexture>(mTrans, "RoleTex");
        mOffset = find<UITable>(mTrans, "ScrollView/Offset");
        mScrollRect = find<UIScrollView>(mTrans, "ScrollView");

        mModel = UserInfoModel.inst;

        // The ActivityView must already exist and its transform dictionary must hold
        // "GetAwardView" and "Item", or the dictionary indexer throws.
        ActivityView view = BaseView.getView<ActivityView>();
        mAwardPrefab = view.ViewInfo.TransfDic["GetAwardView"];
        mCommonItem = view.ViewInfo.TransfDic["Item"];
    }


    protected override void Start()
    {
        base.Start();
        GlobalEvent.add(eEventName.BindingFaceBookState, BindFaceBookCallBack);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.BindingFaceBookState, BindFaceBookCallBack);
    }

    public void Load(ActivityData act)
    {
        mData = act;
        ShowRole();
        AwardMessageShow();
        ButtonStateChange();
    }

    private void ShowRole()
    {
        mTipsLab.text = mData.desc;
        mRoleTex.load(mData.GetRoleIcon(), () =>
        {
            // The texture loads asynchronously, so the Unity object check skips resizing if this
            // widget was destroyed before the load finished.
            if(this)mRoleTex.MakePixelPerfect();
        });
    }

    private void AwardMessageShow()
    {
        Transform offset = mOffset.transform;
        // Load expects mData.obj to be a List<AwardData>; any other type gives null here and the
        // Count below throws.
        List<AwardData> awards = mData.obj as List<AwardData>;
        CommonItem item;
        for (int i = 0; i < awards.Count; i++)
        {
            item = GetWidgets<CommonItem>(mCommonItem, offset);
            ItemUtils.LoadAwardItem(item, awards[i], new GeneralCommonInfo());
        }
        mOffset.Reposition();

        // More than five awards overflow the view, so the content is pinned left to start at the
        // first item and scroll; five or fewer are centred, e.g. 3 awards centred, 6 awards
        // left-aligned.
        if (awards.Count > 5)
            mScrollRect.contentPivot = UIWidget.Pivot.Left;
        else
            mScrollRect.contentPivot = UIWidget.Pivot.Center;

        // Runs after Reposition so the chosen pivot applies to the final table size.
        mScrollRect.ResetPosition();
    }
    
    private void ButtonStateChange()
    {
        // An empty or null account means not yet bound, so the button offers binding; otherwise it
        // offers the claim.
        if (string.IsNullOrEmpty(mModel.faceBookAccount))
        {
            mBtn.SetBtnText(Lang.get("FaceBook_Hint_04"));
            mBtn.OnClickCallback = FaceBookOnClickEvent;
        }
        else
        {
            mBtn.SetBtnText(Lang.get("ShakaEpiphanyGetAward"));
            mBtn.OnClickCallback = GetAwardOnClickEvent;
        }
    }

    private void GetAwardOnClickEvent(GameObject go)
    {

        // An already-claimed reward only shows a tip and sends no request.
        if (mModel.isGetBindingFaceBookAeard)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, new object[] { Lang.get("Army_boss_already_award"), Vector3.zero });
        }
        else
        {
            GameNetBase.getNet<FaceBookNet>().GetFaceBookAward(() =>
            {
                CommonGetAwardView award = GetWidgets<CommonGetAwardView>(mAwardPrefab, mTrans);
                award.ShowAwards(mData.obj, () =>
                {
                    // The activity's operationTime is zeroed before ActivityServerUpdate goes out,
                    // and only after the award view's callback runs.
                    mData.operationTime = 0;
                    GlobalEvent.dispatch(eEventName.ActivityServerUpdate);
                });
            });

        }
    }
    private void FaceBookOnClickEvent(GameObject go)
    {
        // Sets the model's account field, then calls the bind callback directly with true instead
        // of waiting for the global event.
        UserInfoModel.inst.faceBookAccount = "qq1111";
        BindFaceBookCallBack(true);
    }

    private void BindFaceBookCallBack(params object[] args)
    {
        // Events dispatched without arguments are ignored; otherwise args[0] must be a bool or the
        // cast throws.
        if (args == null || args.Length == 0) return;
        bool evt = (bool)args[0];
        if (evt)
        {
            // Only a true argument sends the bind request; the button is relabelled from the model
            // after the reply.
            GameNetBase.getNet<FaceBookNet>().BindFaceBook(() =>
                    {
                        ButtonStateChange();
                        ActivityModel.inst.RefreshActivityDataGet(true);
                    });
        }
    }
}
