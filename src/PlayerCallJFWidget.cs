/*
 * Shows the feature's rules text and a numbered list of friends whose invites are complete, with a
 * back button.
 */
using UnityEngine;

public class PlayerCallJFWidget : BaseViewWidgets
{
    private FUIButton BackButtonSprite;
    private FUILabel DescLabel;
    private UIScrollView ScrollView;

    protected override void Awake()
	{
        base.Awake();
        BackButtonSprite = find<FUIButton>(transform, "widget/BackButtonSprite");
        DescLabel = find<FUILabel>(transform, "widget/ScrollView/DescLabel");
        ScrollView = find<UIScrollView>(transform, "widget/ScrollView");
        BackButtonSprite.OnClickCallback = OnBackClicked;
    }

    public void initWidget()
    {
        string content = "";

        // The text uses bracketed color tags, each closed by [-]. The last tag stays open around
        // the name list until the closing tag after the loop.
        content += "[5E340E]" + Lang.get("PlayerCall_1") + "[-]\n[A2642E]" + Lang.get("PlayerCall_3") + "[-]\n[5E340E]" + Lang.get("PlayerCall_2") + "[-][A2642E]";

        for (int i = 0; i < PlayerCallModel.inst.callFinishFriend.Count; i++)
        {
            // Numbering starts at 1.
            content += "\n  " + (i + 1) + "." + PlayerCallModel.inst.callFinishFriend[i].name;
        }

        content += "[-]";
        DescLabel.text = content;
    }

    private void OnBackClicked(GameObject obj)
    {
        Close();
    }
}
