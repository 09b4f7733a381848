/*
 * Raises material render queues of this object's renderer, or of all child renderers when IsAll is
 * 1, by QueueAdd read from inspector arguments in Init. Context-menu commands set every queue to
 * TestQueueValue or log the current ones.
 */
using UnityEngine;

public class InspectorShaderQueue : MonoBehaviour, IInitialization
{
	public int TestQueueValue;
	public int QueueAdd;

	public void Init(InspectorAddScriptEx args)
	{
		InspectorDictionaryEx.DicValue dicValue;
		args.InspectorDic.TryGetValue("IsAll", out dicValue);
		if (dicValue != null) QueueAdd = dicValue.Str.ToInt();
		// QueueAdd is required: indexing the dictionary throws if the key is absent.
		QueueAdd = args.InspectorDic["QueueAdd"].Str.ToInt();
		args.InspectorDic.TryGetValue("IsAll", out dicValue);
		if (dicValue != null) IsAll = dicValue.Str.ToInt();
		if(IsAll == 1)
		{
			var renders = this.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renders.Length; i++) {
				// Using .material gives each renderer its own material instance, so the offset
				// changes that instance only; e.g. queue 3000 with QueueAdd 10 becomes 3010.
				renders[i].material.renderQueue += QueueAdd;
			}
		}
		else
		{
			this.GetComponent<Renderer>().material.renderQueue += QueueAdd;
		}
	}

	public int IsAll = 1;
	public int m_offsetValue;
	private int m_origionValue;

	[ContextMenu("Execute")]
	void Execute()
	{
		if(IsAll == 1)
		{
			var renders = this.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renders.Length; i++) {
				renders[i].material.renderQueue = TestQueueValue;
			}
		}
		else
		{
			this.GetComponent<Renderer>().material.renderQueue = TestQueueValue;
		}
		m_offsetValue = TestQueueValue - m_origionValue;
	}

	[ContextMenu("TestLogQueue")]

	void TestLogQueue()
	{
		if (IsAll == 1) {
			var renders = this.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < renders.Length; i++) {
				Log.l (renders [i].material.renderQueue);
			}
		} else {
			Log.l (this.GetComponent<Renderer> ().material.renderQueue);
		}
		
	}
}
