/*
 * Rewrites the label of a FUIProgress on the same object every frame, also in edit mode, by
 * putting the current values in place of {V}, {MaxV} and {MinV} in its TextTemplate.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FUIProgressLabelFormat : MonoBehaviour, IInitialization 
{
	public FUIProgress UI_Prog;
	public string Format;

	void Start()
	{
		UI_Prog = GetComponent<FUIProgress>();
	}

	void Update()
	{
		if (UI_Prog == null) return;
		// {V} and {MaxV} are formatted with "f0", but {MinV} uses plain ToString.
		var str = UI_Prog.TextTemplate.Replace("{V}" , GameUtils.GetFormatDouble(UI_Prog.Value, "f0"));
		str = str.Replace("{MaxV}" , GameUtils.GetFormatDouble(UI_Prog.MaxValue, "f0"));
		str = str.Replace("{MinV}" , UI_Prog.MinValue.ToString());
		UI_Prog.UI_Text.text = str;
	}

	public void Init(InspectorAddScriptEx args)
	{
		if(args.InspectorDic.ContainsKey("StrFormat"))
			this.Format = args.DicGet("StrFormat").Str;
	}
}
