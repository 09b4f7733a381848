using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Notice screen: NT and AT tabs list notices, and selecting one shows its text or picture plus up
/// to two action buttons and marks it read.
/// </summary>
public class NoticeView : BaseView
{
    #region Fields
    FUITexture titleTex;
    UIToggle NTTab;
    UIToggle ATTab;
    UIScrollView NoticeScrollView;
    UITable NoticeTable;
    Transform ShowContent;
    FUITexture ShowTexture;
    UIScrollView TextView;
    FUILabel NoticeText;
    FUIButton Btn0;
    FUIButton Btn1;
    FUIButton Back;
    Vector3 TextViewPos;
    Vector3 NoticeScrollViewPos;
    FUITexture notice_bg;
    Transform NoticeItem;
    bool isShowSevenDayLogin;
    
    #region NoticeBg
    FUILabel mNoticeTitleLab;
    Vector3 cloneTittleLabelPos = new Vector3(100, -5, 0);
    Vector3 tittleLabelPos = new Vector3(-61, -5, 0);
    FUITexture newTittle;
    #endregion
    #endregion
    protected override void Awake()
    {
        base.Awake();
        NoticeItem = transform.Find("Template");
        // The panel stays invisible until the async loads finish, avoiding a half-built frame.
        M_mask = transform.Find("Mask").gameObject;
        titleTex = transform.Find("Content/Title").GetComponent<FUITexture>();
        NTTab = transform.Find("Content/Tabs/NT").GetComponent<UIToggle>();
        ATTab = transform.Find("Content/Tabs/AT").GetComponent<UIToggle>();
        NoticeScrollView = transform.Find("Content/ShowPanel").GetComponent<UIScrollView>();
        this.NoticeScrollViewPos = this.NoticeScrollView.transform.localPosition;
        this.NoticeTable = this.transform.Find("Content/ShowPanel/Table").GetComponent<UITable>();
        this.ShowContent = this.transform.Find("Content/ShowContent");
        this.ShowTexture = this.ShowContent.Find("Texture").GetComponent<FUITexture>();
        this.TextView = this.ShowContent.Find("TextView").GetComponent<UIScrollView>();
        this.NoticeText = this.ShowContent.Find("TextView/NoticeText").GetComponent<FUILabel>();
        this.TextViewPos = this.TextView.transform.localPosition;
        this.Btn0 = this.ShowContent.Find("Btn0").GetComponent<FUIButton>();
        this.Btn1 = this.ShowContent.Find("Btn1").GetComponent<FUIButton>();
        this.Back = this.transform.Find("Content/Back").GetComponent<FUIButton>();
        this.mNoticeTitleLab = this.transform.Find("Content/RootPanelBg/bg/NoticeTitleLab").GetComponent<FUILabel>();

        this.notice_bg = Utils.FindObj<FUITexture>(this.transform, "Content/Tabs/bg");
        newTittle = Utils.FindObj<FUITexture>(this.transform, "Content/newTittle");
        newTittle.load("NoticeView/new_tittle");
        SetManuallyFinish();
        UIPanel panel = base.gameObject.GetComponent<UIPanel>();
        panel.AlphaVisible = false;

        CloseCallBack = OnCloseClick;
    }
    protected override void Start()
    {
        base.Start();
        if (AsyncCombiner != null)
        {
            // Reveals the panel only after all combined loads complete; without a combiner it
            // shows at once.
            AsyncCombiner.AddCompletionCall(()=> {
                UIPanel _panel = base.gameObject.GetComponent<UIPanel>();
                _panel.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel panel = base.gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }
        this.Back.OnClickCallback = OnCloseClick;

        EventDelegate.Add(this.NTTab.onChange, TapChange);
        EventDelegate.Add(this.ATTab.onChange, TapChange);
    }

    /// <summary>
    /// Before closing, checks whether the seven-day reward should open next. That needs the
    /// function unlocked, level "30003" passed and the current time still within the reward period
    /// from first login.
    /// </summary>
    public override void Close()
    {
        bool unlock = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SevendayLogin, null, null);
        bool level = false;
        
        level = LevelModel.inst.OnLevelPass("30003");
        if (unlock && level)
        {
            long keeppingTime = UserInfoModel.inst.FirstLoginTime + SevenDayLoginModel.inst.KeeppingSeconds;
            if (STime.getNowUnixTime() <= keeppingTime)
            {
                bool canTakeTodayReward = SevenDayLoginModel.inst.CheckIsCanGetRewardByDay();
                // Remembered so OnDisable does not restore the main UI back control while the
                // seven-day screen takes over.
                isShowSevenDayLogin = canTakeTodayReward;
                if (canTakeTodayReward && NoticeModel.inst.OnCanShowSevendayLoginWhenClose())
                {
                    GlobalEvent.dispatch(eEventName.SevendayLoginShow);
                }
                else
                {
                    MainUIModel.s_instance.BackControl(true);
                }
            }
        }
        base.Close();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        MainUIModel.s_instance.BackControl(false);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (!isShowSevenDayLogin) MainUIModel.s_instance.BackControl(true);
    }

    /// <summary>
    /// Tab toggle handler. The tab being turned off clears the list, and the tab being turned on
    /// restyles both tab labels and fills the list with its own notices.
    /// </summary>
    void TapChange()
    {
        ClearShowPanel();
        
        if (!UIToggle.current.value)
        {
            Utils.clearChild(NoticeTable.transform);
        }
        else
        {

            switch (UIToggle.current.name)
            {
                case "NT":
                    FUILabel label1 = this.NTTab.GetComponent<FUILabel>();
                    FUIButton btn1 = this.NTTab.GetComponent<FUIButton>();
                    label1.applyGradient = true;
                    label1.color = new Color(1, 1, 1);
                    label1.effectColor = Color.black;
                    btn1.defaultColor = label1.color;

                    FUILabel label2 = this.ATTab.GetComponent<FUILabel>();
                    FUIButton btn2 = this.ATTab.GetComponent<FUIButton>();
                    label2.applyGradient = false;
                    label2.color = new Color(0.5764706f, 0.7450981f, 0.7803922f);
                    label2.effectColor = new Color(0.05882353f, 0.2392157f, 0.2784314f);
                    btn2.defaultColor = label2.color;
                    InitNotices(NoticeModel.inst.NTList, null);
                    break;
                case "AT":
                    FUILabel label3 = this.NTTab.GetComponent<FUILabel>();
                    FUIButton btn3 = this.NTTab.GetComponent<FUIButton>();
                    label3.applyGradient = false;
                    label3.color = new Color(0.5764706f, 0.7450981f, 0.7803922f);
                    label3.effectColor = new Color(0.05882353f, 0.2392157f, 0.2784314f);
                    btn3.defaultColor = label3.color;

                    FUILabel label4 = this.ATTab.GetComponent<FUILabel>();
                    FUIButton btn4 = this.ATTab.GetComponent<FUIButton>();
                    label4.applyGradient = true;
                    label4.color = new Color(1, 1, 1);
                    label4.effectColor = Color.black;
                    btn4.defaultColor = label4.color;
                    InitNotices(NoticeModel.inst.ATList, null);
                    break;
            }
            DelayRun(()=> {
                NoticeTable.Reposition();
            });
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
        InitNotices(NoticeModel.inst.allNotice, null);
    }

    void InitNotices(List<NoticeData> datas, AsyncCombiner.AsyncHandle handle = null)
    {
        Utils.clearChild(this.NoticeTable.transform);
        this.NoticeScrollView.ResetPosition();
        this.NoticeScrollView.transform.localPosition = this.NoticeScrollViewPos;
        this.NoticeScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        // Higher sort values are listed first.
        datas = datas.OrderByDescending(o => o.sort).ToList();
        // Items are built one frame later, after clearChild has taken effect, so old children do
        // not mix into the table layout.
        StartCoroutine(DelayNextFrameRun(()=> {
            for (int i = 0; i < datas.Count; ++i)
            {
                var obj = NGUITools.AddChild(NoticeTable.gameObject, NoticeItem.gameObject);
                LoadNoticeTile(obj, datas[i]);
                UIToggle toggle = obj.GetComponent<UIToggle>();
                EventDelegate.Add(toggle.onChange, NoticeToggleChange);
                // The first item is clicked programmatically, so its content is shown and marked
                // read at once.
                if (i == 0)
                {
                    this.lastToggle = obj.transform;
                    obj.GetComponent<FUIButton>().SendMessage("OnClick");
                    mNoticeTitleLab.text = datas[i].title;
                }
                CheckNewMessage(obj, datas[i]);
                StartCoroutine(WaitFrame());
            }
            // No items means no WaitFrame coroutine calls Finish, so Finish is called here
            // instead.
            if (datas.Count <= 0)
            {
                Finish();
            }
            CheckPanleRedPoint();
            DelayRun(() => {
                NoticeTable.Reposition();
            });
        }));
    }

    /// <summary>
    /// If an automatic daily sign-in is due, the sign-in screen opens first and this view closes
    /// only after it completes.
    /// </summary>
    void OnCloseClick(GameObject go)
    {
        if (SignInModel.Inst.CanAutoSignIn(STime.getNowDateTime(0)))
        {
            SignInModel.Inst.isFromNotice = true;
            SyncUiEvent evt = new SyncUiEvent();
            evt.Combiner.AddCompletionCall(() =>
            {
                Close();
                GlobalEvent.dispatch(eEventName.RefreshMainUIRedPoint);
            });
            GlobalEvent.dispatch(eEventName.SignInShow, evt);
            evt.TryFinish();
        }
        else
        {
            Close();
            GlobalEvent.dispatch(eEventName.RefreshMainUIRedPoint);
        }
    }

    /// <summary>
    /// Waits two frames so NGUI can lay out new items before the view reports finished and the
    /// table repositions.
    /// </summary>
    private IEnumerator WaitFrame()
    {
        yield return null;
        yield return null;
        Finish();
        NoticeTable.repositionNow = true;
    }

    void LoadNoticeTile(GameObject notice, NoticeData noticeData)
    {
        notice.SetActive(true);
        notice.name = noticeData.noticeID.ToString();
        notice.AddComponent<RecordNotice>().Notice = noticeData;

        var name = notice.transform.Find("namePanel/name").GetComponent<FUILabel>();
        var name2 = notice.transform.Find("namePanel/name2").GetComponent<FUILabel>();
        var namePanel = notice.transform.Find("namePanel").GetComponent<UIPanel>();
        name.text = noticeData.title;
        name2.text = noticeData.title;
        if (!string.IsNullOrEmpty(noticeData.titleTip))
        {
            notice.transform.Find("tip").GetComponent<FUITexture>().load(noticeData.titleTip);
        }
        if (!string.IsNullOrEmpty(noticeData.titleIcon))
        {
            notice.transform.Find("icon").GetComponent<FUITexture>().load(noticeData.titleIcon);
        }
    }

    void TittleLabelTweenPosition(FUILabel label, Vector3 formPos)
    {
        var tweenPos = label.transform.GetComponent<TweenPosition>();
        if (tweenPos != null) Destroy(tweenPos);
        tweenPos = label.gameObject.AddComponent<TweenPosition>();
        tweenPos.enabled = false;
        tweenPos.duration = 3.5f;
        tweenPos.style = UITweener.Style.Once;
        tweenPos.from = formPos;
        // Scrolls the title left until its right edge reaches the start position. stayTime starts
        // the second copy, name2, early enough to trail the first by about three font sizes.
        Vector3 toPosition = new Vector3(tittleLabelPos.x - label.width, label.transform.localPosition.y, label.transform.localPosition.z);
        tweenPos.to = toPosition;
        EventDelegate.Add(tweenPos.onFinished, () =>
        {
            label.transform.localPosition = cloneTittleLabelPos;
        });
        float offset = Mathf.Abs(toPosition.x - tittleLabelPos.x);
        float speed = offset / tweenPos.duration;
        float stayTime = (offset - 3 * label.fontSize) / speed;
        tweenPos.enabled = true;
        StartCoroutine(PlayNextLabel(stayTime, () => {
            PlayTittleLabel(label.transform.parent.Find("name2").GetComponent<FUILabel>(), toPosition);
        }));
    }

    IEnumerator PlayNextLabel(float time, CallBack call)
    {
        yield return new WaitForSeconds(time);
        if (call != null)
        {
            call();
        }
    }

    /// <summary>
    /// name and name2 take turns scrolling in from the clone position, giving a continuous marquee;
    /// each copy queues the other.
    /// </summary>
    void PlayTittleLabel(FUILabel label, Vector3 toPos)
    {
        var tweenPos = label.GetComponent<TweenPosition>();
        if (tweenPos != null) Destroy(tweenPos);
        tweenPos = label.gameObject.AddComponent<TweenPosition>();
        tweenPos.enabled = false;
        tweenPos.duration = 4f;
        tweenPos.style = UITweener.Style.Once;
        tweenPos.from = cloneTittleLabelPos;
        tweenPos.to = toPos;
        EventDelegate.Add(tweenPos.onFinished, () => {
            label.transform.localPosition = cloneTittleLabelPos;
        });
        float offset = Mathf.Abs(toPos.x - cloneTittleLabelPos.x);
        float speed = offset / tweenPos.duration;
        float stayTime = (offset - 4 * label.fontSize) / speed;
        tweenPos.enabled = true;
        StartCoroutine(PlayNextLabel(stayTime, () =>
        {
            if(label.name == "name")
                PlayTittleLabel(label.transform.parent.Find("name2").GetComponent<FUILabel>(), toPos);
            else
                PlayTittleLabel(label.transform.parent.Find("name").GetComponent<FUILabel>(), toPos);
        }));
    }

    void RestTittleLabel(Transform parent)
    {
        var label1 = parent.Find("name");
        var label2 = parent.Find("name2");
        if (label1.GetComponent<TweenPosition>()) label1.GetComponent<TweenPosition>().enabled = false;
        if (label2.GetComponent<TweenPosition>()) label2.GetComponent<TweenPosition>().enabled = false;
        label1.localPosition = tittleLabelPos;
        label2.localPosition = cloneTittleLabelPos;
        // Stops every coroutine of this view, which ends the pending marquee hand-offs of the
        // previous item.
        StopAllCoroutines();
    }

    Transform lastToggle;
    void NoticeToggleChange()
    {
        if (!UIToggle.current.value)
        {
            FUILabel nameLabel = UIToggle.current.transform.Find("namePanel/name").GetComponent<FUILabel>();
            nameLabel.color = new Color(0.8980392f, 0.8156863f, 0.6313726f);
            nameLabel.effectColor = new Color(0.30588236f, 0.16862746f, 0.12156863f);
            nameLabel.applyGradient = false;
            nameLabel = UIToggle.current.transform.Find("namePanel/name2").GetComponent<FUILabel>();
            nameLabel.color = new Color(0.8980392f, 0.8156863f, 0.6313726f);
            nameLabel.effectColor = new Color(0.30588236f, 0.16862746f, 0.12156863f);
            nameLabel.applyGradient = false;
        }
        if (UIToggle.current.value)
        {
            if (lastToggle != null && lastToggle != UIToggle.current.transform) RestTittleLabel(lastToggle.transform.Find("namePanel"));
            lastToggle = UIToggle.current.transform;
            FUILabel nameLabel = UIToggle.current.transform.Find("namePanel/name2").GetComponent<FUILabel>();
            nameLabel.applyGradient = true;
            nameLabel.color = new Color(1, 1, 1);
            nameLabel.gradientTop = new Color(0.88235295f, 0.99215686f, 0.7372549f);
            nameLabel.gradientBottom = new Color(1f, 0.78039217f, 0.43137255f);
            nameLabel.effectColor = new Color(0.1882353f, 0.043137256f, 0.011764706f);

            nameLabel = UIToggle.current.transform.Find("namePanel/name").GetComponent<FUILabel>();
            nameLabel.applyGradient = true;
            nameLabel.color = new Color(1, 1, 1);
            nameLabel.gradientTop = new Color(0.88235295f, 0.99215686f, 0.7372549f);
            nameLabel.gradientBottom = new Color(1f, 0.78039217f, 0.43137255f);
            nameLabel.effectColor = new Color(0.1882353f, 0.043137256f, 0.011764706f);
            // Only titles wider than the clip region scroll.
            if (nameLabel.width > lastToggle.Find("namePanel").GetComponent<UIPanel>().finalClipRegion.z)
                TittleLabelTweenPosition(nameLabel, tittleLabelPos);
            NoticeData noticeData = UIToggle.current.GetComponent<RecordNotice>().Notice;
            ShowContent.gameObject.SetActive(true);
            // Without a picture only the text is shown. With a picture the text is hidden but
            // still laid out when present, and the picture appears once it has loaded.
            if (string.IsNullOrEmpty(noticeData.icon))
            {
                TextView.ResetPosition();
                TextView.transform.localPosition = TextViewPos;
                TextView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
                NoticeText.setText(noticeData.notice);
                NoticeText.gameObject.SetActive(true);
                ShowTexture.gameObject.SetActive(false);
                ChangeNoticeBoxCollider();
                 
            }
            else
            {
                NoticeText.text = "";
                NoticeText.gameObject.SetActive(false);
                if (!string.IsNullOrEmpty(noticeData.notice))
                {
                    TextView.ResetPosition();
                    TextView.transform.localPosition = TextViewPos;
                    TextView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
                    NoticeText.setText(noticeData.notice);
                    ChangeNoticeBoxCollider();
                }
                ShowTexture.load(noticeData.icon, () => { 
                    ShowTexture.gameObject.SetActive(true);
                });
            }
            LoadNoticeBtns(noticeData);
            mNoticeTitleLab.text = noticeData.title;
            // Marks the notice read and then refreshes the tab and item badges, which depend on
            // that record.
            NoticeModel.inst.AddNoticeOkList(noticeData);
            CheckPanleRedPoint();
            CheckNewMessage(UIToggle.current.gameObject, noticeData);
        }
    }

    void ChangeNoticeBoxCollider()
    {
        BoxCollider ntbc = this.NoticeText.GetComponent<BoxCollider>();
        // Sizes the collider to the text so dragging anywhere on the text scrolls it; the center
        // shifts down because the label is anchored at its top.
        ntbc.size = this.NoticeText.localSize;
        ntbc.center = new Vector3(0, -ntbc.size.y / 2);
    }

    /// <summary>
    /// Each BtnList entry is [position, label, event name, optional parameter]; entries after the
    /// second are ignored.
    /// </summary>
    void LoadNoticeBtns(NoticeData noticeData)
    {
        Btn0.gameObject.SetActive(false);
        Btn1.gameObject.SetActive(false);
        if (noticeData.BtnList == null || noticeData.BtnList.Count <= 0) return;
        
        for (int i = 0; i < noticeData.BtnList.Count; i++)
        {
            if (i > 1) return;
            List<object> btnCofig = noticeData.BtnList[i];
            Vector3 pos = (Vector3)btnCofig[0];
            string label = (string)btnCofig[1];
            string eName = (string)btnCofig[2];
            string eParam = string.Empty;
            if (btnCofig.Count > 3)
            {
                eParam = (string)btnCofig[3];
            }
            switch (i)
            {
                case 0:
                    Btn0.gameObject.SetActive(true);
                    Btn0.transform.localPosition = pos;
                    Btn0.transform.Find("label").GetComponent<FUILabel>().text = label;
                    Btn0.OnClickCallback = (arg0) => ExecuteEvents(eName,eParam);
                    break;
                case 1:
                    Btn1.gameObject.SetActive(true);
                    Btn1.transform.localPosition = pos;
                    Btn1.transform.Find("label").GetComponent<FUILabel>().text = label;
                    Btn1.OnClickCallback = (arg0) => ExecuteEvents(eName, eParam);
                    break;
            }
        }
    }

    void ClearShowPanel()
    {
        ShowTexture.gameObject.SetActive(false);
        NoticeText.text = string.Empty;
        mNoticeTitleLab.text = string.Empty;
        NoticeText.gameObject.SetActive(false);
        Btn0.gameObject.SetActive(false);
        Btn1.gameObject.SetActive(false);
    }
    /// <summary>
    /// 执行事件 event 为string 类型 如果存在 参数则执行args参数为第一个参数
    /// </summary>
    private void ExecuteEvents(string even, params string[] args)
    {
        if (string.IsNullOrEmpty(even))
        {
            if(args.Length != 0) Application.OpenURL(args[0]);
        }
        else
        {
            eEventName eName = (eEventName)System.Enum.Parse(typeof(eEventName), even);
            GlobalEvent.dispatch(eName, args);
            Close();
        }
    }

    void CheckNewMessage(GameObject obj,NoticeData dat)
    {
        bool hav = NoticeModel.inst.CheckOkBy(dat);
        Transform red = obj.transform.Find("red");
        if (red != null)
            red.gameObject.SetActive(!hav);
    }

    void CheckPanleRedPoint()
    {
        CheckPanleRedPoint(NTTab.transform);
        CheckPanleRedPoint(ATTab.transform);
    }

    void CheckPanleRedPoint(Transform tar)
    {
        int newCount = 0;

        switch (tar.name)
        {
            case "AT": newCount = NoticeModel.inst.NewActivityNumber(); break;
            case "NT": newCount = NoticeModel.inst.NewNoticeNumber(); break;
        }
        Transform red = tar.Find("red");
        if (red != null)
            red.gameObject.SetActive(newCount > 0);
    }
}
/// <summary>
/// Attached to each list item so the toggle handler can find the notice it stands for.
/// </summary>
public class RecordNotice : MonoBehaviour
{
    public NoticeData Notice;
}
