/*
 * A list entry for one task type in the carnival view. UpdateMainTask fills the icon, name, hot
 * tag and red point from an SCMainTaskData. Turning its toggle on shows the select marker and asks
 * SuperCarnivalView to reload the task list for that data. The red point is recomputed whenever
 * SuperCarnivalSuccess is raised, and that listener is removed in OnDestroy.
 */
using UnityEngine;

public class SuperCarnivalMainTask : BaseViewWidgets
{
	private Transform mTrans;

	private GameObject mHot;
	private GameObject mRedPoint;
	private GameObject mSelect;
    
	private FUITexture mIconTex;
    private FUITexture mTips;    

	private FUILabel mNameLab;
	private FUILabel mHotLab;
	private UIToggle mToggle;

	protected SCMainTaskData mData;

    //local
    private SuperCarnivalModel mModel;
    private SuperCarnivalView mRoot;

	protected override void Awake()
	{
		base.Awake();
		mTrans = transform;
        mHot = mTrans.Find("hot").gameObject;
		mRedPoint = mTrans.Find("redPoint").gameObject;
		mSelect = mTrans.Find("select").gameObject;

        mIconTex = this.find<FUITexture>(mTrans, "icon");
        mTips = this.find<FUITexture>(mTrans, "tips");
        mToggle = this.find<UIToggle>(mTrans, "icon");
        
		mNameLab = this.find<FUILabel>(mTrans, "name");
		mHotLab = this.find<FUILabel>(mTrans, "hot/Label");

        mRoot = BaseView.getView<SuperCarnivalView>();

		mModel = SuperCarnivalModel.inst;

		EventDelegate.Add(mToggle.onChange, MainTaskOnValueChange);
	    GlobalEvent.add(eEventName.SuperCarnivalSuccess, UpdateRedPoint, false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.SuperCarnivalSuccess, UpdateRedPoint);

    }

    public void UpdateMainTask(SCMainTaskData data)
	{
		mData = data;
		mSelect.SetActive(false);

        mIconTex.load(mData.baseData.headIcon);
		mNameLab.text = mData.baseData.headStr;

		mRedPoint.SetActive(mModel.CheckMainTaskRedPoint(mData));

		if (string.IsNullOrEmpty(mData.baseData.iconTip))
			mHot.SetActive(false);
		else
		{
			mHotLab.text = mData.baseData.iconTip;
			mHot.SetActive(true);
		}
	}

	public void OnClickEvent()
	{
		// The handler is also called directly, so the marker and reload happen even when the
		// toggle was already on. A second call through onChange does no harm because ReLoadTask
		// ignores data it already shows.
		mToggle.value = true;
		MainTaskOnValueChange();
	}

	private void MainTaskOnValueChange()
	{
		mSelect.SetActive(mToggle.value);
		if (mToggle.value)
		{
			mRoot.ReLoadTask(mData);
		}
	}

	private void UpdateRedPoint(params object[] args)
	{
		mRedPoint.SetActive(mModel.CheckMainTaskRedPoint(mData));
    }

}
