/*
 * Tracks server switches that open or close game functions and shows their state on UI icons.
 * SetFun reads a three-element array (key, close message, flag), stores one GMFunInfo per key in
 * GMFunOpenList and applies it at once through SetFunUI. The target views may not exist yet, so
 * stored entries are applied again when their view fires ViewShow, and from UpdateCheck, which is
 * registered through a 0.2-second SetTimeout, for views currently shown. SetFunUI finds transforms
 * from config paths and greys buttons, hides red dots, swaps effects and toggles extra nodes.
 * CheckGMFun lets other code ask whether a key is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GMFunOpenManager
{
	/// <summary>
	/// Set by the constructor, so the most recently constructed manager is the one reachable here.
	/// </summary>
	public static GMFunOpenManager Inst;

	/// <summary>
	/// Keyed by gmKey; a later message for the same key replaces the stored entry instead of adding
	/// a second one.
	/// </summary>
	Dictionary<string, GMFunInfo> GMFunOpenList = new Dictionary<string, GMFunInfo>();

	public GMFunOpenManager()
	{
		Inst = this;
		GlobalEvent.add(eEventName.ViewShow, OnViewShow);
		GlobalNet.addEvent("send_gm_close", OnReceiveGMClose);
		SetTimeout.add(0.2f, UpdateCheck, false, true);
		//初始化调用
	}

	/// <summary>
	/// Clears every stored switch, then removes and re-adds the ViewShow, send_gm_close and timer
	/// hooks, so repeated resets re-register each hook rather than stacking new ones.
	/// </summary>
	public void Reset()
	{
		GMFunOpenList.Clear();
		SetTimeout.remove(UpdateCheck);
		GlobalEvent.remove(eEventName.ViewShow, OnViewShow);
		GlobalNet.removeEvent("send_gm_close", OnReceiveGMClose);

		GlobalEvent.add(eEventName.ViewShow, OnViewShow);
		GlobalNet.addEvent("send_gm_close", OnReceiveGMClose);
		SetTimeout.add(0.2f, UpdateCheck, false, true);
	}

	void UpdateCheck()
	{
		// Only entries whose view is currently shown are applied again; entries without a
		// moduleName are skipped.
		foreach(var info in GMFunOpenList.Values)
		{
			if(!string.IsNullOrEmpty(info.moduleName) && BaseView.isShow(info.moduleName))	//只更新被显示过来的
			{
                var tempInfo = info;
                SetFunUI(tempInfo);
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////
	//网络消息
	void OnReceiveGMClose(ErlKVMessage kvMsg, Connect conn)
	{
		// The "msg" value must be a single entry in the key/message/flag form that SetFun reads;
		// the cast throws for any other type.
		ErlArray erl = (ErlArray)(kvMsg.getValue("msg"));
		SetFun(erl);
	}
	//////////////////////////////////////////////////////////////////////////////////////////////////
	//事件
	void OnViewShow(params object[] args)
	{
		// The first event argument is the shown view; its runtime type name is matched against
		// moduleName, which comes from a controller's viewName.
		string viewName = args[0].GetType().Name;
		foreach(var info in GMFunOpenList.Values)
		{
			if(!string.IsNullOrEmpty(info.moduleName) && info.moduleName.Equals(viewName))
			{
                var tempINfo = info;
                SetFunUI(tempINfo);
			}
		}
	}
	//////////////////////////////////////////////////////////////////////////////////////////////////
	//设置逻辑
	public void InitGMFun(ErlArray erl)
	{
		// Each element must itself be an ErlArray holding key, close message and flag.
		for (int i = 0; i < erl.Value.Length; i++)
		{
			ErlArray ea = (ErlArray)erl.Value[i];
			SetFun (ea);
		}
	}

	void SetFun(ErlArray ea)
	{
		GMFunInfo info = new GMFunInfo ();
		var key = ea.Value [0].getValueString ();
		var msg = ea.Value [1].getValueString ();
		// "0" means open; any other flag string, such as "1", marks the function closed.
		var isOpen = ea.Value [2].getValueString ().Equals ("0");
		
		info.gmKey = key;
		info.baseData = GameConfig.get<GMFunConfig> (key);
		info.closeMsg = msg;
		info.open = isOpen;
		// Resolved once, here; if the controller for funPath[0] isn't registered yet, moduleName
		// stays null and neither UpdateCheck nor OnViewShow will refresh this entry.
		info.moduleName = GetModuleName (info);

		if(GMFunOpenList.ContainsKey(key)) GMFunOpenList[key] = info;
		else GMFunOpenList.Add (key, info);

		SetFunUI (info);
	}

	void SetFunUI(GMFunInfo info)
	{
		// A configured funId must be an eFunOpenType name. The UI is left as it is while
		// FunOpenManager reports the function locked, or while the GalaxyBattle or GalaxyRTPVP
		// models report theirs not open.
		if(!string.IsNullOrEmpty(info.baseData.funId)){
			eFunOpenType type = (eFunOpenType)Enum.Parse (typeof(eFunOpenType), info.baseData.funId);
			if (!FunOpenManager.GetInstance ().CheckFunOpen (type)) {
				return;
			}
			if (type == eFunOpenType.GalaxyBattle && !GalaxyBattleModel.inst.GalaxyBattleOpen) {
				return;
			}
			if (type == eFunOpenType.GalaxyRTPVP && !GalaxyRTPVPModel.Inst.GalaxyRTPVPOpen) {
				return;
			} 
		}

		// funPath locates the main button; without it, or if that transform isn't found, the red,
		// effect and other paths aren't applied either.
		if (info.baseData.funPath == null || info.baseData.funPath.Length == 0)	return;
		Transform moduleIcon = GetModuleTrans (info.baseData.funPath);
		if (null != moduleIcon) {
			SetFunIocn (moduleIcon, info);
			if(info.baseData.redPath != null && info.baseData.redPath.Length != 0){
				Transform redIcon = GetModuleTrans (info.baseData.redPath);
				SetFunRed (redIcon, info);
			}
			if(info.baseData.effectPath != null && info.baseData.effectPath.Length != 0){
				Transform effect = GetModuleTrans (info.baseData.effectPath);
				Transform replaceEffect = null;
				if(info.baseData.replaceEffectPath != null && info.baseData.replaceEffectPath.Length != 0) replaceEffect = GetModuleTrans (info.baseData.replaceEffectPath[0]);
				SetFunEffect (effect, replaceEffect, info);
			}
			if(info.baseData.otherPath != null && info.baseData.otherPath.Length != 0){
				SetOtherInfo(info);
			}
		}
	}

	void SetFunIocn(Transform moduleIcon, GMFunInfo info)
	{
		FUIButton btn = moduleIcon.GetComponent<FUIButton> ();
		if (null != btn) {
			// Closed functions get the Disabled button state and a grey tint, and open ones get
			// Normal and white, so the same button can switch both ways.
			UIButtonColor.State slateGMFun = info.open ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
			btn.SetBttonDisableState (slateGMFun, false);
			Color newColor = info.open ? DefColor.WHITE : DefColor.DISABLE_BTN;
			FUITexture iconTexture = btn.GetComponent<FUITexture> ();
			if (null != iconTexture) {
				iconTexture.color = newColor;
			}
			UISprite iconUISprite = btn.GetComponent<UISprite> ();
			if(null != iconUISprite) {
				iconUISprite.color = newColor;
			}
			// Clearing the callback matters when a function reopens, since the button would
			// otherwise keep showing the old close message on click.
			if (info.open) {
				btn.OnClickGMFunOpenCall = null;
			} else {
				btn.OnClickGMFunOpenCall = (GameObject arg0) => {
					GlobalEvent.dispatch (eEventName.SmallTipsShow, info.closeMsg);
				};
			}
		}
	}

	void SetFunRed(Transform redIcon, GMFunInfo info)
	{
		// The red dot is only hidden when closed; reopening does not reactivate it here.
		if(null == redIcon || info.open) return;
		redIcon.gameObject.SetActive (false);
	}

	void SetFunEffect(Transform effect, Transform replaceEffect, GMFunInfo info)
	{
		if (null == effect)	return;
		// The effect is active exactly while the function is open.
		effect.gameObject.SetActive (info.open);
		if(null != replaceEffect)
		{
			var target = replaceEffect.Find ("replaceEffect");
			if(!info.open)
			{
				if(null == target)
				{
					// Each entry's strings are read by position: [1][0] is the texture asset,
					// [2][0] the depth, [3][0] and [3][1] width and height; e.g. depth {"5"} and
					// size {"100","80"} give depth 5 and a 100×80 texture.
					string[] assertFarm = info.baseData.replaceEffectPath[1];
					string[] depth = info.baseData.replaceEffectPath[2];
					string[] size = info.baseData.replaceEffectPath[3];
					var go = NGUITools.AddChild(replaceEffect.gameObject);
					go.name = "replaceEffect";
					var tex = go.AddComponent<FUITexture>();
					tex.load(assertFarm[0]);
					tex.depth = depth[0].ToInt();
					tex.width = size[0].ToInt();
					tex.height = size[1].ToInt();
					tex.color = DefColor.DISABLE_BTN;
				}
				else
				{
					target.gameObject.SetActive(true);
				}
			}
			else
			{
				if (null != target) target.gameObject.SetActive(false);
			}
		}
	}

	public void SetOtherInfo(GMFunInfo info)
	{
		// Looked up through moduleName, so these nodes are only touched once that module's view
		// exists.
		BaseView view = BaseView.getView (info.moduleName);
		if (null != view) {
            for (int i = 0; i < info.baseData.otherPath.Length; i++)
            {
                // Each otherPath entry is a child path under the view, shown only while the
                // function is open.
                view.transform.Find(info.baseData.otherPath[i]).gameObject.SetActive(info.open);
            }
		}
	}

	/// <summary>
	/// A two-element cfg is {controller type name, path in its view}; a three-element cfg is
	/// {controller type name, shown widget name, path in that widget}. Any other length, or a
	/// missing controller, view or widget, returns null.
	/// </summary>
	Transform GetModuleTrans(string[] cfg)
	{
		Transform tran = null;
		//1: 普通方式
		if (cfg.Length == 2) {
			string moduleName = cfg[0];
			string path = cfg[1];
			
			BaseController ctr;
			
			ctr = Facade.getModule(GameUtils.getType(moduleName));
			//获取控制器上的View
			if (ctr != null)
			{
				BaseView view = ctr.GetView ();
				if (view) {
                    tran = view.transform.Find(path);
				}
			}
		}
		else if(cfg.Length == 3) {//3: widget页
			string moduleName = cfg[0];
			string widgetName = cfg[1];
			string path = cfg[2];
			
			BaseController ctr;
			
			ctr = Facade.getModule(GameUtils.getType(moduleName));
			//获取控制器上的View
			if (ctr != null)
			{
				BaseView view = ctr.GetView ();

				if(null != view)
				{
					BaseViewWidgets widget = view.GetShowedWidgets(widgetName);
                    
					if (widget)
					{
                        tran = widget.transform.Find(path);
					}
				}
			}
		}
		return tran;
	}
	

	string GetModuleName(GMFunInfo info)
	{
		if (info.baseData.funPath == null || info.baseData.funPath.Length == 0)	return null;
		BaseController ctr = Facade.getModule (System.Type.GetType(info.baseData.funPath[0]));
		if (ctr == null) return null;
		return ctr.viewName;
	}

	public bool CheckGMFun(string key)
	{
		// Keys never sent by the server count as open, so functions without a GM entry are not
		// blocked.
		if(GMFunOpenList.ContainsKey(key)) return GMFunOpenList[key].open;
		return true;
	}
}
