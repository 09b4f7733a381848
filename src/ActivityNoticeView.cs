/*
 * Shows one activity's notice, meaning its title art, hero portrait, description, notice text and
 * end-time line. Load stores the ActivityData and must be called before the view is shown, because
 * OnShow reads it without a null check. OnShow fills the static parts, then ShowActContent
 * computes openTime and fills the notice from the ActivityNoticeData payload. After that, Update
 * re-evaluates the time label about once a second through SetTimes.
 */
using System;
using UnityEngine;

public class ActivityNoticeView : BaseViewWidgets
{
	private UITable mTable;
	//标题
	private FUITexture title;
	private FUITexture titleBg;
	//人物图像
	private FUITexture heroIcon;
	//背景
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
	private ActivityData activity;
	
	public override void Init()
	{
		base.Init();
		contentRoot = Utils.FindObj<Transform>(transform, "contentRoot");
		DescLabel = Utils.FindObj<FUILabel>(contentRoot, "scroll/fallDescLabel");
		downTime = Utils.FindObj<FUILabel>(contentRoot, "downTime");
		noExBg = Utils.FindObj<FUITexture>(contentRoot, "contentBg");
		noExDescBg = Utils.FindObj<FUITexture>(contentRoot, "contentBg/bg");
		noticeLabel = Utils.FindObj<FUILabel>(contentRoot, "titleDesc");
		title = Utils.FindObj<FUITexture>(transform, "Title");
		titleBg = Utils.FindObj<FUITexture>(transform, "Title/bg");
		bg = Utils.FindObj<FUITexture>(transform, "bg");
		heroIcon = Utils.FindObj<FUITexture>(transform, "Container/heroIcon");
		bg.load("BgTexture/tex_0");

		titleBg.load("Activity/guang", () =>
		{
			// Unity's overloaded equality reports a destroyed object as null, so a texture
			// callback that finishes after the widget is gone does nothing.
			if (null == this)
				return;
			titleBg.MakePixelPerfect();
		});

		actDesc = Utils.FindObj<FUILabel>(transform, "desc/Label");
		chouziBg = Utils.FindObj<FUITexture>(transform, "Title/bg1");
		chouziBg.load("VIPGiftGuide/tiitleBack");
	}

	private float timer;
	protected override void Update()
	{
		base.Update();

		// Frame times accumulate and the timer resets to zero rather than subtracting one, so
		// leftovers are dropped; for example, 0.6 + 0.5 = 1.1 triggers a refresh and discards the
		// 0.1.
		timer += Time.deltaTime;
		if (timer >= 1)
		{
			timer = 0;
			SetTimes();
		}
	}

	private void SetTimes()
	{
		DateTime now = STime.getNowDateTime(0);
		// This is the same guard ShowActContent uses before assigning openTime, so openTime is
		// only compared after it has been set.
		if (activity != null && activity.obj != null)
		{
			if (now > openTime)
			{
				downTime.setText(Lang.get("tips_fallTimeOver"));
			}
			else
			{
				TimeSpan days = openTime - now;
				// The label shows the end moment itself, formatted, not a remaining duration.
				downTime.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(openTime));
			}
		}
	}

	public void Load(ActivityData act)
	{
		activity = act;
	}

	protected override void OnShow()
	{
		base.OnShow();
		actDesc.setText(activity.desc);
		heroIcon.load(activity.GetRoleIcon(), () => 
		{
			if (null == this)
				return;
			activity.MakeHroIconPerfect(heroIcon);
		});
		ShowActContent();
	}

	//显示最新活动公告

	private void ShowActContent()
	{
		// The label is cleared first, so an activity without a payload leaves it empty.
		downTime.setText("");
		if (activity.obj != null)
		{
			// The end time is the start plus the operation span, converted from the stored numeric
			// form.
			openTime = STime.ConvertLongDateTime(activity.startTime + activity.operationTime);
			noExBg.load("Activity/active_noticeBg");
			noExDescBg.load("Activity/active_notice_descBg");
			SetTimes();
			setDesc();
		}
	}

	private void setDesc()
	{
		// If the payload is some other type, `as` yields null and the title and texts are left as
		// they were.
		ActivityNoticeData data = activity.obj as ActivityNoticeData;
		if (data != null)
		{
			title.load(data.noticeTitlePath, () =>
			{
				if (null == this)
					return;
				title.MakePixelPerfect();
			});
			noticeLabel.setText(data.noticeTitle);
			// NGUI colour markup wraps the content; [-] closes the colour tag.
			DescLabel.setText("[5F330D]" + data.noticeContent + "[-]");
		}
	}
}
