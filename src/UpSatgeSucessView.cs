/*
 * Shows the result of raising a feel region's stage: the region before and after, plus one
 * animated row per changed property. Init must run before Show because Show relies on the widgets
 * Init finds. Show stores the callback that the OK button runs right after closing the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UpSatgeSucessView : BaseViewWidgets
{
	Transform eCurrentFeel;
	Transform eNextFeel;

	FUITexture uTitle;
	UIGrid uGrid;
	FUIButton uOk;
	Transform uItem;
	CallBack uCloseCall;
	public override void Init()
	{
		base.Init();
		eCurrentFeel = transform.Find("Content/feel/current");
		eNextFeel = transform.Find("Content/feel/next");

		uTitle = find<FUITexture>(transform,"Content/EvolutionOK/Effect/Gongxihuode/Gongxihuode/GameObject/plane");
		uGrid = find<UIGrid>(transform, "Content/Scroll/Grid");
		uOk = find<FUIButton>(transform, "Content/Btn");
		uItem = ViewInfo.TransfDic["propItem"];
      
		uTitle.load("TittleIcon/role_success");
	}

	protected override void Start()
	{
		base.Start();	
		uOk.OnClickCallback = (go)=>
		{
			Close();
			if(uCloseCall!=null) uCloseCall();
		};
	}

	public void Show(FeelRegionData feelData,List<UpInfo> infos,CallBack closeCall,int autoMaxNum = 0)
	{
		uCloseCall = closeCall;
		GetWidgets<FeelItem>("Microcosm/FeelRegion/FeelItem",(view)=>
		{
			// Picks the earlier stage for the left preview: stage 5 with autoMaxNum 2 gives 3,
			// with autoMaxNum 0 gives 4, and stage 0 stays 0 with the stage hidden.
			int nextStage =  feelData.stage > 0 ? autoMaxNum > 0 ? feelData.stage - autoMaxNum : feelData.stage -1 : 0;
			view.Load(new FeelItemInfo()
			{
				stage = nextStage,
				cfg = feelData.baseData,
				hideStage = nextStage ==0,
         });
        } , eCurrentFeel,false);

        GetWidgets<FeelItem>("Microcosm/FeelRegion/FeelItem",(view)=>
		{
			view.Load(new FeelItemInfo()
			{
				stage = feelData.stage,
				cfg = feelData.baseData,
         });
        } , eNextFeel, false);
		
		if(infos!=null && infos.Count>0)
		{
			for (int i = 0; i < infos.Count; i++)
			{
				// One coroutine is started per row, all in the same frame.
				StartCoroutine(WaitAddItem(infos[i]));
			}
		}
	}

	IEnumerator WaitAddItem(UpInfo info)
	{
		// Yielding a plain value waits one frame before the row is built.
		yield return 1;

		GameObject item = NGUITools.AddChild(uGrid.gameObject, uItem.gameObject);
        Animator anim = item.GetComponent < Animator >();
        Transform labelChild = item.transform.Find("Label");
        labelChild.gameObject.SetActive(true);
        Transform listChild = item.transform.Find("list");
        listChild.gameObject.SetActive(false);

        FUILabel current = find<FUILabel>(labelChild, "Label1");
        FUILabel next = find<FUILabel>(labelChild, "Label2");
        FUILabel currentVal = find<FUILabel>(labelChild, "Label1/val");
        current.setText(info.propName);
        currentVal.setText(info.currentVal);
        next.setText(info.nextVal);
		if(info.initWhiteColor)
		{
			current.color = Color.white;
			currentVal.color = Color.white;
			next.color = Color.white;
		}
		uGrid.repositionNow = true;
		// Waits another frame after the grid reposition request before enabling the row's
		// animation.
		yield return 1;
        anim.enabled = true;
        yield return new WaitForSeconds(1);
	}

}
