/*
 * One face in the picker. InitFace sets its sprite name from the number i, and a click dispatches
 * ChatFaceOnClick with "#" plus that name, for example "#7".
 */
using UnityEngine;

public class ChatFace : MonoBehaviour {
    public UISprite face;

    public void InitFace(int i)
    {
        face = gameObject.GetComponent<UISprite>();
        face.spriteName = i.ToString();
        UIEventListener.Get(gameObject).onClick = OnClickFace;
    }

    private void OnClickFace(GameObject go)
    {
        string fStr = "#" + face.GetComponent<UISprite>().spriteName;
        GlobalEvent.dispatch(eEventName.ChatFaceOnClick, fStr);
    }
}
