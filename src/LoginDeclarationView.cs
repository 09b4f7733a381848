/*
 * Shows a maintenance notice text with a confirm button. OnShow takes the text from the first show
 * argument, and the button clears the stored notice on LoginModel and then dispatches the close
 * event.
 */
using UnityEngine;

/// <summary>
/// 登录公告
/// </summary>
public class LoginDeclarationView : BaseView
{
    Transform mTransform;
    FUILabel mTex;
    FUIButton mBtn;
    string str;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mTex = mTransform.Find("Content/scroll/tex").GetComponent<FUILabel>();
        mBtn = mTransform.Find("Content/sureBtn").GetComponent<FUIButton>();

    }
    protected override void Start()
    {
        base.Start();
        mBtn.OnClickCallback = go => {
            // Clearing the stored notice here means it will not be shown again.
            if (!LoginModel.inst.MaintainNoticeStr.IsNullOrEmpty()) LoginModel.inst.MaintainNoticeStr = "";
            GlobalEvent.dispatch(eEventName.LoginDeclarationClose);
        };
    }

    protected override void OnShow()
    {
        base.OnShow();
        
        if (ShowArgs != null && ShowArgs.Length > 0)
        {
            // Without arguments the text from the previous show is kept and shown again.
            str = ShowArgs[0].ToString();
        }
        InitData(str);
    }

    public void InitData(string str)
    {
        mTex.setText(str);
    }
}
