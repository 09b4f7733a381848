/*
 * Builds the blacklist panel once, on Start. Up to the first 50 entries of ChatModel.blackList
 * become rows cloned from the "item" template, each showing the nickname, the army name or a
 * no-team text, and a head with the user's level. A row's cancel button asks the server to remove
 * that user; on success it shows a tip, drops the user from the model list, destroys the row and
 * re-lays out the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatBlackWidgets : BaseViewWidgets {
    private Transform mTrans;
    private UIGrid grid;

    private GameObject item;
    protected override void Awake()
    {
	    base.Awake();
        mTrans = this.transform;

        grid = mTrans.Find("Content/sortItem/itemUIGrid").GetComponent<UIGrid>();
        item = ViewInfo.TransfDic["item"].gameObject;
    }

    private void InitBlackView()
    {
        int li = ChatModel.inst.blackList.Count ;

        // Rows are capped at 50, and users past that index are not shown by this view.
        if (li >= 50)
            li = 50;
        
        for (int i = 0; i < li; i++)
        {
            UserData data = ChatModel.inst.blackList[i];
            GameObject obj = Utils.addChild(item, grid.transform);
            Transform trans = obj.transform;
            Transform player = trans.Find("player");
            trans.Find("playerName").GetComponent<FUILabel>().text = data.Nickname;
            if (string.IsNullOrEmpty(data.unionName))
                trans.Find("guildName").GetComponent<FUILabel>().text = Lang.get("noTeam");
            else
                trans.Find("guildName").GetComponent<FUILabel>().text = data.unionName;

            CommonUserHead head = GetWidgets<CommonUserHead>(trans.GetComponent<ViewInfoWidgets>().ViewInfo.TransfDic["UserHead"], trans.Find("player"),null);
            head.ShowUserHead(new UserInfo(GameUtils.GetUserIcon(data.Style)) {C_lv = data.Lv});
            // The closure captures this iteration's data and obj, so each button removes its own
            // user and row.
            trans.Find("cancelLabel/cancelButton").GetComponent<FUIButton>().OnClickCallback = delegate(GameObject o)
            {
                //请求移除黑名单
                GameNetBase.getNet<ChatNet>().RemoveBlackList(data.Uid, delegate()
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("chat_removeBlackListSuccess"), Vector3.zero);
                    ChatModel.inst.blackList.Remove(data);
                    Destroy(obj);
                    grid.repositionNow = true;
                });

            };
        }
        // The grid is laid out once after all rows are added, and again after each removal.
        grid.repositionNow = true;
    }

    protected override void Start()
    {
        base.Start();
        InitBlackView();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
