/*
 * Renders a buff entry in an item widget: Load casts the shared CommonInfo to CommonBuffInfo and
 * sets the icon, use count, gray state, scroll and click colliders, scale, position and effect.
 * RefreshCount later updates only the count text. Awake must run first, because it looks up every
 * field by child name, and the icon, button, collider and drag view all sit on the same "icon"
 * child.
 */
using UnityEngine;

public class CommonBuffView : ItemWidgets
{

	private FUITexture mIcon;
	private FUIButton mIconBtn;
	private BoxCollider mBoxCollider;
	private UIDragScrollView mDragScrollView;
	private FUILabel mCount;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		mIcon = find<FUITexture> (this.transform, "icon");
		mIconBtn = find<FUIButton> (this.transform, "icon");
		mBoxCollider = find<BoxCollider> (this.transform, "icon");
		mDragScrollView = find<UIDragScrollView> (this.transform, "icon");
		mCount = find<FUILabel> (this.transform, "Count");
		
	}


	/// <summary>
	/// Negative counts are clamped so the label never shows a minus sign; for example, -3 displays
	/// "0". This method does not re-show a count label that Load hid.
	/// </summary>
	public void RefreshCount(int  count){
		if(count<0)
			count = 0;
		mCount.setText(count.ToString());
	}
	
	public override void Load (CommonInfo bInfo)
	{
		CommonBuffInfo buffInfo = (CommonBuffInfo)bInfo;
		mIcon.load (buffInfo.Icon);
		// A negative Count hides the label and leaves its old text untouched.
		mCount.gameObject.SetActive (buffInfo.Count>=0);
		if (buffInfo.Count >= 0)     // 显示 次数
			mCount.setText (buffInfo.Count.ToString ());
		
		if (buffInfo.C_IsGray) {
			if(!mIcon.GetGray())
			{
				mIconBtn.SetBttonDisableState(UIButtonColor.State.Disabled);
				mIcon.SetGray(true);
			}
		}
		else {
			mIconBtn.SetBttonDisableState(UIButtonColor.State.Normal);
			mIcon.color = Color.white;
		}
			
		if (buffInfo.C_Scroll)
		{
			if(mDragScrollView)
			{
				mDragScrollView.enabled = true;
				mBoxCollider.enabled = true;
				mBoxCollider.size = mIcon.localSize;
			}
		}
		
		if (buffInfo.C_IsClick)
		{
			if(mIconBtn)
			{
				if(!buffInfo.C_Scroll)
				{
					mBoxCollider.enabled = true;
					mBoxCollider.size = mIcon.localSize;
				}
				mIconBtn.enabled = true;
			}
		}
		
		if (buffInfo.C_Size > 0)
			transform.localScale = new Vector3(buffInfo.C_Size,buffInfo.C_Size,buffInfo.C_Size);
		if (buffInfo.C_Pos != Vector3.zero)
			transform.localPosition = buffInfo.C_Pos;
		
		if (buffInfo.C_ShowEffect)
			CommonItem.LoadEffect(buffInfo, Loader, true, this.transform, this.mIcon, 4);
		else
			CommonItem.RemoveEffect(this.transform);
		
		// The callback is attached only when the button is enabled at this point; with the button
		// disabled, ClickCall is dropped.
		if (buffInfo.ClickCall!=null)
		if (mIconBtn.enabled){
			mIconBtn.OnClickCallback = buffInfo.ClickCall;
		} 
	}

    public override void SetTransparency(float a)
    {
    }


}
