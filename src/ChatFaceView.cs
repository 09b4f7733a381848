/*
 * Face picker panel. When shown, it sets ChatFaceIsOpen, clones the Content/Face template 24 times
 * into the grid with a ChatFace on each, and lays out the grid. OnClose closes the panel and
 * clears the flag.
 */
using UnityEngine;
/// <summary>
/// 聊天表情
/// </summary>
public class ChatFaceView : BaseViewWidgets
{
    public Transform mFace;
    public FUIButton Btn_face;

    public UIGrid mGrid;

    public Transform mBg;
    protected override void Awake()
    {    
        base.Awake();
        mFace = Utils.FindObj<Transform>(transform, "Content/Face");
        mGrid = Utils.FindObj<UIGrid>(transform, "Content/Grid");      
        mBg = Utils.FindObj<Transform>(transform, "Bg");
    }

    protected override void OnShow()
    {
        base.OnShow();
        ChatModel.inst.ChatFaceIsOpen = true;
        // Faces are numbered 1 to 24, and each number becomes both the clone's object name and its
        // sprite name.
        for (int i = 1; i <= 24; i++)
        {
            GameObject obj = GameObject.Instantiate(mFace.gameObject);
            obj.transform.parent = mGrid.transform;
            obj.SetActive(true);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.name = i.ToString();
            UISprite face = obj.GetComponent<UISprite>();

            ChatFace face1 = obj.AddComponent<ChatFace>();
            face1.InitFace(i);
        }
        mGrid.Reposition();


    }

    private void OnClose(GameObject go)
    {
        Close();
        ChatModel.inst.ChatFaceIsOpen = false;
    }
}
