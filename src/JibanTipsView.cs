/*
 * Shows bond tips in batches of up to four. Each tip slides in from the right, waits, slides out
 * to the left, and then the next batch starts; the view closes after the last batch. Start takes
 * the owner-to-bond map from ShowArgs[0]. InitTips turns it into one JibanTipsData per bond, with
 * the owner's head first, then the bond's heroes and the bonus text. InitTweenPosition runs each
 * batch through TweenPosition finish callbacks, and the shared list shrinks as tips leave.
 * Clicking the mask closes the view early.
 */
using System.Collections.Generic;
using UnityEngine;

public class JibanTipsView : BaseView
{
	private Transform mTrans;
	/// <summary>
	/// Slot i uses index i of all three arrays. Tips move along x from 1058 to 0 to -1058 while
	/// keeping their own row y.
	/// </summary>
	private Vector3[] tipFromPos = new Vector3[4];
	private Vector3[] tipMidPos = new Vector3[4];
	private Vector3[] tipToPos = new Vector3[4];
	private GameObject[] tipsObj = new GameObject[4];
	private GameObject headTmp;
	private FUIButton maskBtn;

	protected override void Awake()
	{
		base.Awake();

		tipFromPos[0] = new Vector3(1058, 74, 0);
		tipFromPos[1] = new Vector3(1058, -62, 0);
		tipFromPos[2] = new Vector3(1058, -197, 0);
		tipFromPos[3] = new Vector3(1058, -332, 0);
		tipMidPos[0] = new Vector3(0, 74, 0);
		tipMidPos[1] = new Vector3(0, -62, 0);
		tipMidPos[2] = new Vector3(0, -197, 0);
		tipMidPos[3] = new Vector3(0, -332, 0);
		tipToPos[0] = new Vector3(-1058, 74, 0);
		tipToPos[1] = new Vector3(-1058, -62, 0);
		tipToPos[2] = new Vector3(-1058, -197, 0);
		tipToPos[3] = new Vector3(-1058, -332, 0);

		mTrans = transform;
		for (int i = 0; i < 4; i++)
		{
			tipsObj[i] = mTrans.Find("tips/tip" + i).gameObject;
		}

		maskBtn = mTrans.Find("mask").GetComponent<FUIButton>();
		maskBtn.OnClickCallback = o =>
		{
			Close();
		};
		headTmp = mTrans.Find("headTmp").gameObject;
	}

	public void InitTips(Dictionary<string, List<string>> _activeJibanGroups)
	{
		SetTipsDisable();

		Dictionary<string, List<string>> activeJibanGroups = _activeJibanGroups;

		List<JibanTipsData> jibanTipsDatas = new List<JibanTipsData>();
		foreach (KeyValuePair<string, List<string>> kv in activeJibanGroups)
		{
			string activeJibanOwnerSid = kv.Key;
			for (int i = 0; i < kv.Value.Count; i++)
			{
				JibanTipsData jibanData = new JibanTipsData();
				jibanData.heros.Add(activeJibanOwnerSid);
				RoleJiBanItemConfig activeJibanCfg = Config.get<RoleJiBanItemConfig>(kv.Value[i]);
				for (int j = 0; j < activeJibanCfg.heros.Length; j++)
				{
					jibanData.heros.Add(activeJibanCfg.heros[j]);
				}
				jibanData.addPropStr = JibanTipsModel.inst.GetAddProp(activeJibanCfg);
				jibanTipsDatas.Add(jibanData);
			}
		}

		InitTweenPosition(jibanTipsDatas);
	}

	void InitTweenPosition(List<JibanTipsData> jibanTipsDatas)
	{
		// Caps the batch at the four slots: six tips show as a batch of four, then a batch of two.
		int len = jibanTipsDatas.Count >= tipsObj.Length ? tipsObj.Length : jibanTipsDatas.Count;
		for (int i = 0; i < len; i++)
		{
			SetTips(jibanTipsDatas[i], tipsObj[i].transform);

			EventDelegate.Callback cb = null;
			// Only the last slot gets the callback. It starts last and all tweens last 0.8 s, so
			// it finishes last and starts the exit phase 2.0 later.
			if (i == len - 1) cb = () =>
			{
				// Unity's overloaded null check: stop if the view has already been destroyed.
				if (this == null)
				{
					return;
				}
				StartCoroutine(GameUtils.delayFrameRun(2.0f, () =>
				{
					if (this == null)
					{
						return;
					}
					int count = 0;
					for (int j = 0; j < len; j++)
					{
						EventDelegate.Callback uCb = () =>
						{
							if (this == null)
							{
								return;
							}
							count++;
							// Each finished exit drops the front item. After len exits the shown
							// batch is gone; with six tips, two remain and run as the next batch.
							jibanTipsDatas.RemoveAt(0);
							if (count == len)
							{
								//递归
								if (jibanTipsDatas.Count > 0)
								{
									SetTipsDisable();
									InitTweenPosition(jibanTipsDatas);
								}
								else Close();
							}
						};
						SetTipsTweenPostion(tipsObj[j].transform, tipMidPos[j], tipToPos[j], j * 0.3f, uCb);
					}
				}));
			};

			// Entry delays are i*0.3, so slots start at 0, 0.3, 0.6 and 0.9 s.
			SetTipsTweenPostion(tipsObj[i].transform, tipFromPos[i], tipMidPos[i], i * 0.3f, cb);
		}
	}

	void SetTips(JibanTipsData data, Transform tipsTran)
	{
		tipsTran.gameObject.SetActive(true);
		// Heads are cloned from headTmp into a grid that SetTipsDisable emptied beforehand.
		UIGrid grid = tipsTran.Find("heros/grid").GetComponent<UIGrid>();
		for (int i = 0; i < data.heros.Count; i++)
		{
			RoleConfig roleCfg = Config.get<RoleConfig>(data.heros[i]);
			GameObject headObj = Utils.addChild(headTmp, grid.transform);
			headObj.SetActive(true);
			headObj.transform.Find("icon").GetComponent<FUITexture>().load(roleCfg.icon);
		}
		grid.repositionNow = true;
		tipsTran.Find("jibanEffect").GetComponent<FUILabel>().text = data.addPropStr;
	}

	void SetTipsTweenPostion(Transform tipsTran, Vector3 from, Vector3 to, float delayRunTime, EventDelegate.Callback call = null)
	{
		// Replacing the tween drops any earlier finish callback. The new tween stays disabled
		// until its delay has passed.
		TweenPosition tp = tipsTran.GetComponent<TweenPosition>();
		if (tp != null) Destroy(tp);

		tp = tipsTran.gameObject.AddComponent<TweenPosition>();
		tp.enabled = false;
		tp.from = from;
		tp.to = to;
		tp.duration = 0.8f;
		if (call != null) EventDelegate.Add(tp.onFinished, call);
		StartCoroutine(GameUtils.delayFrameRun(delayRunTime, () =>
		{
			if (this == null) return;
			tp.enabled = true;
		}));
	}

	/// <summary>
	/// Resets all four slots: removes tweens and heads, returns each slot to its start position and
	/// hides it.
	/// </summary>
	void SetTipsDisable()
	{
		for (int i = 0; i < tipsObj.Length; i++)
		{
			TweenPosition tp = tipsObj[i].transform.GetComponent<TweenPosition>();
			if (tp != null) Destroy(tp);
			Utils.clearChild(tipsObj[i].transform.Find("heros/grid"));
			tipsObj[i].transform.localPosition = tipFromPos[i];
			tipsObj[i].SetActive(false);
		}
	}

	protected override void Start()
	{
		base.Start();
		// Expects the map built by GetActiveJibanByGetNewHero as the first show argument.
		Dictionary<string, List<string>> activeJibanGroups = ShowArgs[0] as Dictionary<string, List<string>>;
		InitTips(activeJibanGroups);
	}

	public override void Dispose()
	{
		base.Dispose();
	}
}
