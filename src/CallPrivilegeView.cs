/*
 * Shows a privilege activity: a numbered list of localized lines built from activity.obj, the
 * activity name, its end time, and a button that opens the lottery and closes the activity view.
 * Init must run first to find the nodes that InitData fills; Load then supplies the activity.
 */
using UnityEngine;

public class CallPrivilegeView : BaseViewWidgets
{
    ActivityData     activity;
    private FUILabel TitleDesTxt;
    private GameObject       ContentDesgo;
    private FUILabel TimerText;
    private FUILabel IconDes;
    private FUITexture       ActivityImage;
    private FUIButton        GetBtn;
    private string           type;
    private string           multiple;
    private string           GotoNext;
    private FUILabel         Title1;
    private FUILabel         Title2;
    private UITable          Grid;

    public override void Init()
    {
        base.Init();
        InitUI();
    }

    public void Load(ActivityData act)
    {
        activity = act;
        InitData();    
    }
      
    private void InitUI()
    {
        Transform go = this.transform;

        this.TitleDesTxt = Utils.FindObj<FUILabel>(go, "content/titledes");
        this.ContentDesgo = go.Find("content/contentdes").gameObject;
        this.ActivityImage = Utils.FindObj<FUITexture>(go, "content/bg/diban");
        this.TimerText = Utils.FindObj<FUILabel>(go, "content/timer");
        this.GetBtn = Utils.FindObj<FUIButton>(go, "content/getbtn");
        this.Grid = Utils.FindObj<UITable>(go, "content/contgrid");
        this.Title1 = Utils.FindObj<FUILabel>(go, "content/title1");
        this.Title2 = Utils.FindObj<FUILabel>(go, "content/title2");
        this.IconDes = Utils.FindObj<FUILabel>(go, "content/icondes/Label");
        this.Title1.setText(Lang.get("UpdateResNoticeView_tips2"));
        this.Title2.setText(Lang.get("CallPrivilege_des"));
        this.IconDes.setText(Lang.get("CallPrivilege_icondes"));
      
        // Both events share one SyncUiEvent, and TryFinish is called only after both dispatches
        // have been made.
        GetBtn.OnClickCallback = (obj) => {
            SyncUiEvent syncUi = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.LotteryShow, syncUi);
            GlobalEvent.dispatch(eEventName.ActivityClose, syncUi);
            syncUi.TryFinish();
        };
    }

    private void InitData()
    {
        // obj must be an ErlArray of ErlArrays. Element 1 of each is appended to "CallPrivilege_"
        // to form the text key, and element 2 is passed as the key's argument.
        ErlArray param = activity.obj as ErlArray;

        string local = "CallPrivilege_";
        int count = 0;
        for (int i = 0; i < param.Value.Length; i++)
        {
            count++;
            ErlArray item = (ErlArray)param.Value[i];
            GameObject go = GameObject.Instantiate(this.ContentDesgo);
            // count always equals i + 1, so the lines read "1、…", "2、…" in list order.
            go.GetComponent<FUILabel>().setText(count + "、" + Lang.get(local + item.Value[1].getValueString(), item.Value[2].getValueString()));
            go.SetActive(true);
            // Passing false keeps the clone's local transform relative to the grid.
            go.transform.SetParent(this.Grid.transform, false);
        }
        this.Grid.enabled = true;
        this.Grid.Reposition();
        TitleDesTxt.setText(activity.name);
        // The end time is startTime + operationTime, converted from Unix time to a DateTime.
        TimerText.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(Utils.UnixTimeToDateTime(activity.startTime + activity.operationTime)));
        // Calls ActivityView's Finish once the list and texts are set.
        BaseView.getView<ActivityView>().Finish();
    }

 
}
