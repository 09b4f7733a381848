/*
 * Floating text tip that rises and fades after being placed.
 */
using UnityEngine;

	public class FightTipsItem : BaseViewWidgets {

	public FUILabel UI_Val;

	protected override void Awake ()
	{
		base.Awake ();
		UI_Val = transform.Find ("val").GetComponent<FUILabel> ();
	}

	public void Init(string fight,Vector3 pos)
	{
        transform.localPosition = pos; 
        UI_Val.text = fight;

        // Floats 150 units up over two seconds and passes Dispose as the completion callback,
        // while alpha fades to zero over three seconds.
        pos.y += 150;
        iTween.MoveTo(gameObject, iTween.Hash("time", 2f, "position", pos, "easeType", iTween.EaseType.easeOutQuad,"f_oncomplete", new CallBack(Dispose)));
        TweenAlpha.Begin(gameObject,3f,0); 
	}

}
