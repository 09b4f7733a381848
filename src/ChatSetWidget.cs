using UnityEngine;

/// <summary>
/// Shows a dialog that picks the minimum level used to filter world chat, from 0 to maxFilterLv.
/// The count label and slider show it as "level/max". InitView wires the buttons and loads the
/// current level from ChatModel, so it must be called before the controls respond. Apply stores the
/// level in the model, dispatches WorldChatFilterLvSet and closes. The close button, wired in
/// Start, closes without saving.
/// </summary>
public class ChatSetWidget : BaseViewWidgets
{
    public FUILabel mTitleLabel;
    public FUILabel mHintLabel;
    public FUILabel mInputHintLabel;

    public FUIButton mMinBtn;
    public FUIButton mMaxBtn;
    public FUIButton mSubBtn;
    public FUIButton mAddBtn;

    public FUILabel mCountLabel;

    public FUIButton mApplyBtn;
    public UISlider mSlider;

    /// <summary>
    /// Working value while the dialog is open. It reaches ChatModel only through the apply button.
    /// </summary>
    public int filterLv = 0;

    public int maxFilterLv = 100;

    protected override void Awake()
    {
        base.Awake();
        mTitleLabel = this.find<FUILabel>(transform, "Content/Title/Label");
        mHintLabel = this.find<FUILabel>(transform, "Content/Hint");
        mInputHintLabel = this.find<FUILabel>(transform, "Content/InputBox/HintTitle");
        mMinBtn = this.find<FUIButton>(transform, "Content/InputBox/BtnMin");
        mMaxBtn = this.find<FUIButton>(transform, "Content/InputBox/BtnMax");
        mSubBtn = this.find<FUIButton>(transform, "Content/InputBox/BtnSub");
        mAddBtn = this.find<FUIButton>(transform, "Content/InputBox/BtnAdd");
        mCountLabel = this.find<FUILabel>(transform, "Content/InputBox/SellCount");
        mApplyBtn = this.find<FUIButton>(transform, "Content/SetBtn");
        mSlider = this.find<UISlider>(transform, "Content/InputBox/Slider");
    }
    protected override void Start()
    {
        base.Start();
        this.find<FUIButton>(transform, "Content/CloseBtn").OnClickCallback = (go) =>
        {
            Close();
        };
    }

    public void InitView()
    {
        mTitleLabel.text = Lang.get("filter_title");
        mHintLabel.text = Lang.get("filter_hint");
        mInputHintLabel.text = Lang.get("filter_input_hint");

        mSubBtn.OnClickCallback = go =>
        {
            // The decrement and increment buttons stop at 0 and maxFilterLv. The min and max
            // buttons jump straight to those ends.
            if (filterLv > 0)
            {
                filterLv--;
                RefreshCount();
            }
        };

        mAddBtn.OnClickCallback = go =>
        {
            if (filterLv < maxFilterLv)
            {
                filterLv++;
                RefreshCount();
            }
        };

        mMinBtn.OnClickCallback = go =>
        {
            filterLv = 0;
            RefreshCount();
        };
        mMaxBtn.OnClickCallback = go =>
        {
            filterLv = maxFilterLv;
            RefreshCount();
        };

        mApplyBtn.OnClickCallback = go =>
        {
            ChatModel.inst.worldFilterLv = filterLv;
            GlobalEvent.dispatch(eEventName.WorldChatFilterLvSet);
            Close();
        };

        EventDelegate.Add(mSlider.onChange, OnSliderChange);
        mSlider.numberOfSteps = 1;

        // Starts from the level already saved in the model, so reopening the dialog shows the
        // current filter.
        filterLv = ChatModel.inst.worldFilterLv;
        RefreshCount();
    }

    void OnSliderChange()
    {
        // Converts the slider's 0 to 1 fraction back into a level out of maxFilterLv.
        filterLv = GameUtils.CeilAndFloorToInt(mSlider.value * maxFilterLv);
        mCountLabel.text = filterLv + "/" + maxFilterLv;
    }

    public void RefreshCount()
    {
        mCountLabel.text = filterLv + "/" + maxFilterLv;
        // Pushes the level into the slider as a fraction. For example, 25 of 100 becomes 0.25. The
        // float cast keeps this from becoming integer division, which would give 0.
        mSlider.value = (float)filterLv/ maxFilterLv;
        mSlider.ForceUpdate();
    }
}
