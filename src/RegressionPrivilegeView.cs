/*
 * Shows the privilege page of a regression activity. Init caches nodes and loads the fixed art,
 * and Load stores the RegressionData. OnShow fills the description and hero portrait, plus the
 * countdown and privilege text when the data carries an Obj. Update then refreshes the countdown
 * about once a second.
 */
using System;
using UnityEngine;

public class RegressionPrivilegeView : BaseViewWidgets
{
	private UITable mTable;

	private FUITexture title;
	private FUITexture titleBg;
	private FUITexture heroIcon;
	private FUITexture bg;
	private FUILabel DescLabel;
	private FUILabel downTime;
	private FUITexture noExBg;
	private FUITexture noExDescBg;
	private FUILabel noticeLabel;
	private Transform contentRoot;

	private DateTime openTime;

	private FUILabel actDesc;
	private FUITexture chouziBg;

	public override void Init()
	{
        base.Init();

		contentRoot = Utils.FindObj<Transform>(transform, "contentRoot");
        DescLabel = Utils.FindObj<FUILabel>(contentRoot, "scroll/fallDescLabel");
		downTime = Utils.FindObj<FUILabel>(contentRoot, "downTime");
		noExBg = Utils.FindObj<FUITexture>(contentRoot, "contentBg");
		noExDescBg = Utils.FindObj<FUITexture>(contentRoot, "contentBg/bg");
		noticeLabel = Utils.FindObj<FUILabel>(contentRoot, "titleDesc");
        title = Utils.FindObj<FUITexture>(transform,"Title");
        // The title is placed at a fixed position.
        title.transform.localPosition = new Vector3(227f,275f,0f);
        titleBg = Utils.FindObj<FUITexture>(transform,"Title/bg");
        bg = Utils.FindObj<FUITexture>(transform, "bg");
        heroIcon = Utils.FindObj<FUITexture>(transform, "Container/heroIcon");

		bg.load("BgTexture/tex_0");

        titleBg.load("Activity/guang", () => {
            // Unity reports a destroyed view as null, so a load that finishes after destruction is
            // ignored.
            if (null == this) {
                return;
            }
            titleBg.MakePixelPerfect();
        }, true);

		actDesc = Utils.FindObj<FUILabel>(transform, "desc/Label");
		chouziBg = Utils.FindObj<FUITexture>(transform, "Title/bg1");
		chouziBg.load("VIPGiftGuide/tiitleBack");
	}

	float timer;
    protected override void Update()
    {
        base.Update();
        timer += Time.deltaTime;

        if (timer >= 1)
        {
            timer = 0;
            SetTime();
        }
    }

    void SetTime()
    {
        DateTime nowTime = STime.getNowDateTime(0);

        // Nothing is written until Load has supplied data with an Obj, which is also when
        // ShowActContent sets openTime.
        if (regression != null && regression.Obj != null)
        {
            if (nowTime > openTime)
            {
                downTime.setText(Lang.get("Regression_ActDowntimeOver"));
                // Once past the end time, this event is dispatched on every tick while the view
                // keeps updating.
                GlobalEvent.dispatch(eEventName.RegressionTimeOverRefresh);
            }
            else
            {
                downTime.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(openTime));
            }
        }
    }

	RegressionData regression;
	/// <summary>
	/// Must be called before OnShow, which reads the data without a null check.
	/// </summary>
	public void Load(RegressionData regre)
	{
		regression = regre;
	}

	protected override void OnShow()
	{
		base.OnShow();

		actDesc.setText(regression.Desc);
        heroIcon.load(regression.RolePath, () => {
            if (null == this) {
                return;
            }
            heroIcon.MakePixelPerfect();
            RoleConfig role = GameConfig.get<RoleConfig>(regression.HeroSid);
            role.OnMakeTransformPerfect(heroIcon);
        }, true);
		ShowActContent();
	}

	private void ShowActContent()
	{
		if(regression.Obj != null)
		{
			// End time is StartTime plus DurationTime.
			openTime = STime.ConvertLongDateTime(regression.StartTime + regression.DurationTime);

			noExBg.load("Activity/active_noticeBg");
			noExDescBg.load("Activity/active_notice_descBg");

			SetTime();
			SetDesc();
		}
	}

	private void SetDesc()
	{
		// Text is set only when Obj is a RegressionPrivilegeInfo; any other type leaves the title
		// and labels unchanged.
		var info = regression.Obj as RegressionPrivilegeInfo;
		if(info != null)
		{
            title.load("Regression/privilege",() => {
                if (null == this) {
                    return;
                }
                title.MakePixelPerfect();
            },true);
			noticeLabel.setText(Lang.get("Regression_OldPlayerDescribed"));
			// NGUI colour markup wraps the content in a fixed colour that [-] closes.
			DescLabel.setText("[5F330D]" + info.Content + "[-]");
		}
	}
}
