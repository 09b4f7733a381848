/*
 * Sets up one gift row: initWidget runs a one-time setup step, then updateUI, which looks up the
 * title label, the get button and its label, the two tag sprites and the award table under fixed
 * child paths of this object.
 */
using UnityEngine;


public class EMExtraGiftItem : MonoBehaviour
{
    EMExtraGiftView.LevelConditionData m_data;
    CallBack<EMExtraGiftView.LevelConditionData> m_call;
    bool isRead = false;
    public void initWidget()
    {
        initUI();
        updateUI();
    }

    void initUI()
    {
        // isRead lets the setup body run once per component; later initWidget calls only repeat
        // updateUI.
        if (isRead) return;
        isRead = true;
    }

    void updateUI()
    {
        Transform tr = gameObject.transform;

        FUILabel titleLabel = tr.Find("TitleLabel").GetComponent<FUILabel>();
        FUILabel getButtonLabel = tr.Find("GiftBGSprite/GetButtonSprite/GetButtonLabel").GetComponent<FUILabel>();
        GameObject getTagSprite = tr.Find("GiftBGSprite/GetTagSprite").gameObject;
        GameObject noGetTagSprite = tr.Find("GiftBGSprite/NoGetTagSprite").gameObject;
        GameObject rootNode = tr.Find("GiftBGSprite/RootNode").gameObject;

        UITable tb = rootNode.GetComponent<UITable>();
        FUIButton getButton = tr.Find("GiftBGSprite/GetButtonSprite").GetComponent<FUIButton>();
    }

}
