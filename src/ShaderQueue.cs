/*
 * Keeps render queues of this object's renderer, or of every child renderer when IsAll, at an NGUI
 * widget's draw-call queue plus Offset, so the content sorts against that widget. Init reads
 * Target, Offset and IsAll and keeps the inspector dictionary for per-renderer extra offsets.
 * UpdateQueue runs at Start, after an effect on the same object loads and again a frame later, and
 * in LateUpdate whenever the draw call's queue changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShaderQueue : MonoBehaviour , IInitialization
{
    public UIWidget Target;
	public int Offset;
	public bool IsAll;

	private Dictionary<string , InspectorDictionaryEx.DicValue> mDics;

    public void Init(InspectorAddScriptEx args)
    {
        Target = args.DicGet("Target").Transf.GetComponent<UIWidget>();
		this.Offset = args.DicGet("Offset").Str.ToInt();
		// IsAll changes only when the argument is present; otherwise the serialized value stays.
		if(args.DicGet("IsAll") != null)
			this.IsAll = args.DicGet("IsAll").Str == "1";
		// An entry whose key equals a child renderer's name adds its integer to that renderer's
		// queue.
		mDics = args.InspectorDic;
    }

	int mLastTargetQueue = 0;

    void Start()
    {
        UpdateQueue();
		var em = GetComponent<InspectorPlayUIEffect>();
		if (em != null) em.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, onLoadUIEffectComplete);
    }

	void onLoadUIEffectComplete(object[] args)
	{
		UpdateQueue();
		if (gameObject.activeInHierarchy)
			StartCoroutine(GameUtils.delayFrameRun(()=>
		{
            UpdateQueue();
        }));
	}

	void LateUpdate()
	{
		// mLastTargetQueue holds the last base queue applied, so work is redone only when NGUI
		// gives the draw call a new queue.
		if (Target != null && Target.drawCall != null && Target.drawCall.renderQueue != mLastTargetQueue)
			UpdateQueue();
	}

	void OnDestroy()
	{
		var em = GetComponent<InspectorPlayUIEffect>();
		// IsDispose is checked so the listener isn't removed from an effect that is already
		// disposed.
		if (em != null && !em.IsDispose) em.RemoveEvent(InspectorPlayUIEffect.eEventName.LoadEnd, onLoadUIEffectComplete);
	}

	[ContextMenu("SetQueue")]
    public void UpdateQueue()
    {
        if (Target == null || Target.drawCall == null) return;
		mLastTargetQueue = Target.drawCall.renderQueue;

        // E.g. a draw-call queue of 3005 with Offset 2 gives 3007; a child whose name maps to "1"
        // gets 3008.
        var queue = Target.drawCall.renderQueue + Offset;
		if(IsAll)
		{
			var renders = this.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renders.Length; i++) {
				if(mDics != null && mDics.ContainsKey(renders[i].name))
					setRenderQueue(renders[i],queue  + mDics[renders[i].name].Str.ToInt());
				else
					setRenderQueue(renders[i],queue);
			}
		}
		else
		{
			setRenderQueue(this.GetComponent<Renderer>() , queue);
		}
    }

	private void setRenderQueue(Renderer renderer ,int v)
	{
		// Sets every material slot of the renderer, not only the first.
		for (int i = 0; i < renderer.materials.Length; i++) {
			renderer.materials[i].renderQueue = v;
		}
	}

    [ContextMenu("LogQueue")]
    public void LogQueue()
    {
		Log.l("Target",Target.drawCall.renderQueue);
		if(IsAll)
		{
			var renders = this.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renders.Length; i++) {
				for (int j = 0; j < renders[i].materials.Length; j++) {
					Log.l(renders[i].name,renders[i].materials[j].renderQueue);
				}
			}
		}
		else
		{
			Log.l(this.GetComponent<Renderer>().material.renderQueue);
		}
    }
}
