/*
 * Passes an NGUI panel's clip rectangle to child renderers' shaders as _ClipMinX/Y and
 * _ClipMaxX/Y, fractions of the screen, so that content is cut at the panel edges. It has to be
 * set up through Init, which clears mCheckPrefabRef; otherwise Start logs an error and does
 * nothing. The clip is computed at Start, again a frame later, and each time an
 * InspectorPlayUIEffect on the same object finishes loading.
 */
using System.Collections;
using UnityEngine;

public class UIPanelRendererClip : MonoBehaviour , IInitialization
{
	public bool mCheckPrefabRef = true;
	public Vector3 PanelPos;
	public string TargetPanelStr;

	public void Init(InspectorAddScriptEx args)
	{
		mCheckPrefabRef = false;
		if(args.InspectorDic.ContainsKey("PanelPos"))
		PanelPos = args.DicGet("PanelPos").Vector;
		InspectorDictionaryEx.DicValue panelName;
		if (args.InspectorDic.TryGetValue("Panel", out panelName)) TargetPanelStr = panelName.Str;
    }

	[ContextMenu("Refresh")]
	void Refresh()
	{
		// Context-menu helper that recomputes the clip through a 0.1-second SetTimeout.
		SetTimeout.add(0.1f,()=>
		{
			UpdateClip();
		}, true, true);

	}

	void Start()
	{
		if(mCheckPrefabRef)
		{
			Log.error("use InspectorAddScriptEx");
			return;
		}
        UpdateClip();
        StartCoroutine(UpdateClipDelay());
    }

    IEnumerator UpdateClipDelay()
    {
        // Runs one frame after Start, then hooks LoadEnd so renderers from a newly loaded effect
        // get clipped too.
        yield return 0;
        var loadEffect = GetComponent<InspectorPlayUIEffect>();
        if (loadEffect != null) loadEffect.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, UpdateClip);
        UpdateClip();
    }

    void UpdateClip(params object[] args)
	{
		var panel = this.transform.GetComponentsInParent<UIPanel> ();
		// The nearest parent panel is the default; the first ancestor whose name equals
		// TargetPanelStr is used instead.
		var parentPanel = panel[0];
		for (int i = 0; i < panel.Length; i++) {
			if(panel[i].name == TargetPanelStr)
			{
				parentPanel = panel[i];
				break;
			}
		}

		var rendererComponents = this.transform.GetComponentsInChildren<Renderer>(true);
		var clipPanelRegion = new Vector4 ();
		// A zero PanelPos counts as unset; it is replaced by the panel's local position and kept
		// for later calls.
		if(PanelPos == Vector3.zero)PanelPos = parentPanel.transform.localPosition;
		var addOffeset = new Vector2 ((parentPanel.clipOffset.x + PanelPos.x) * 2 , (parentPanel.clipOffset.y + PanelPos.y) * 2);
		var deviceScreenAspectRatio = Screen.width / (float)Screen.height;//设备屏幕分辨率
		// UI space is 1280 wide up to a 16:9 ratio, and 720 high on wider screens; e.g. 2340×1080
		// (ratio 2.1667) gives 1560×720, and 4:3 gives 1280×960.
		var uiCommonWidth = deviceScreenAspectRatio > 1.77778f ? deviceScreenAspectRatio * 720 : 1280f;//ui公共屏幕宽度
		var uiCommonHeight = uiCommonWidth / deviceScreenAspectRatio;//ui公共屏幕高度
		// Edges are fractions of UI space around the center, and both edges shift by (clipOffset +
		// PanelPos)/size. E.g. a 640×360 region with zero offset at 1280×720 gives 0.25 to 0.75 on
		// both axes.
		clipPanelRegion.x = (uiCommonWidth - (parentPanel.finalClipRegion.z - addOffeset.x)) * .5f / uiCommonWidth;
		clipPanelRegion.y = (uiCommonHeight - (parentPanel.finalClipRegion.w - addOffeset.y)) * .5f / uiCommonHeight;
		clipPanelRegion.z = (uiCommonWidth + (parentPanel.finalClipRegion.z + addOffeset.x)) * .5f / uiCommonWidth;
		clipPanelRegion.w = (uiCommonHeight + (parentPanel.finalClipRegion.w + addOffeset.y)) * .5f / uiCommonHeight;
		for (int i = 0; i < rendererComponents.Length; i++) {
			// sharedMaterial is written, so every renderer using that material gets these clip
			// values.
			rendererComponents[i].sharedMaterial.SetFloat("_ClipMinX", clipPanelRegion.x);
			rendererComponents[i].sharedMaterial.SetFloat("_ClipMinY", clipPanelRegion.y);
			rendererComponents[i].sharedMaterial.SetFloat("_ClipMaxX", clipPanelRegion.z);
			rendererComponents[i].sharedMaterial.SetFloat("_ClipMaxY", clipPanelRegion.w);
		}
	}
}
