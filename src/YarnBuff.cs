/*
 * Shows one buff icon of the yarn activity with its remaining count, read from MissYarnModel by
 * the buff's event type. InitView stores the config, updates the count and hides the whole widget
 * when the count is not positive. Pressing the icon dispatches a tips event unless the player is
 * moving.
 */
using UnityEngine;

public class YarnBuff : BaseViewWidgets
{
    private FUITexture mIcon;
    private FUIButton mBtn;
    private FUILabel mNum;

    private MYBuffData mData;
    private MissYarnBuffConfig mConfig;

    protected override void Awake()
    {
        base.Awake();
        mIcon = find<FUITexture>(transform, "Buff");
        // The icon and the button are looked up on the same Buff node.
        mBtn = find<FUIButton>(transform, "Buff");
        mNum = find<FUILabel>(transform, "Label");
    }


    protected override void Start()
    {
        base.Start();
        mBtn.onPressCallBack = OnClickEvent;
    }

    public void InitView(MissYarnBuffConfig buff)
    {
        mConfig = buff;
        if (mConfig != null)
            mIcon.load(mConfig.icon);
        UpdateNumber();
        SetActiveMe();
    }




    public void UpdateNumber()
    {
        if (mConfig != null)
        {
            // config.type is a numeric string converted to the EventType enum; CheckBuff compares
            // that same string.
            var type = (MYEventData.EventType)mConfig.type.ToInt();
            SrtNumber(type);
        }
    }

    /// <summary>
    /// Adds the local positions of this transform and its three ancestors, which gives a position
    /// in the space of the great-grandparent's parent; rotation and scale along the way are not
    /// applied.
    /// </summary>
    public Vector3 GetTweenPos()
    {

        var myTran = transform;
        var value = myTran.localPosition;
        myTran = myTran.parent;
        value += myTran.localPosition;
        myTran = myTran.parent;
        value += myTran.localPosition;
        myTran = myTran.parent;
        value += myTran.localPosition;
        return value;
    }

    public bool CheckBuff(string type)
    {
        if (type.Equals(mConfig.type))
            return true;
        return false;
    }


    private void SrtNumber(MYEventData.EventType type)
    {
        var value = 0;
        // mData is looked up once and then kept, so later calls read num from the same MYBuffData;
        // SetActiveMe depends on this having run first.
        if (mData == null)
            mData = MissYarnModel.inst.GetBuffWithType(type);
        if (mData != null)
            value = mData.num;
        if (value > 0)
        {
            mNum.text = Lang.get("MissYarn_Hint_08", value.ToString());
            mNum.gameObject.SetActive(true);
        }
        else
        {
            mNum.gameObject.SetActive(false);
        }
        SetGrey(value <= 0);
    }

    public void SetActiveMe()
    {
        if (mData != null && mData.num > 0)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void SetGrey(bool grey)
    {
        if(grey)
        {
            // The button state is changed only when the icon colour does not already match black
            // or white.
            if (mIcon.color != Color.black)
                mBtn.SetBttonDisableState(UIButtonColor.State.Disabled);
        }
        else
        {
            if (mIcon.color != Color.white)
                mBtn.SetBttonDisableState(UIButtonColor.State.Normal);
        }
    }

    /// <summary>
    /// Bound to press, so pass is the pressed state forwarded with the config.
    /// </summary>
    private void OnClickEvent(GameObject go, bool pass)
    {
        if (MissYarnModel.inst.isMove)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("MissYarn_Hint_34"), Vector3.zero);
        }
        else if (mConfig != null)
            GlobalEvent.dispatch(eEventName.MissYarnTipsShow, pass, mConfig);
    }
}
