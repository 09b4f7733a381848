/*
 * Lists server names in a recycled scroll view. The names come from RelicModel.Servers, which is
 * fetched once through GetServerList and cached there. Init events clone the template into a node
 * slot, and update events rewrite an existing node's label for a new data index.
 */
using UnityEngine;

public class RelicServersView : BaseViewWidgets
{


    public FUIScrollView UI_Scrolls;
    public GameObject UI_ItemTemplate;
    public FUIButton UI_Close;


    protected override void Awake ()
    {
        base.Awake ();
        UI_Scrolls = find<FUIScrollView> ("Content/Panel");
        UI_ItemTemplate = find ("Content/Item");
        UI_Close = find<FUIButton> ("Close");
    }

    private string[] mServers;

    protected override void OnShow ()
    {
        base.OnShow ();

        // Null means the list hasn't been fetched yet; the reply is cached so later opens skip the
        // request.
        if (RelicModel.Inst.Servers == null) {
            RelicNet.Inst.GetServerList ((string[] servers) => {
                RelicModel.Inst.Servers = servers;
                mServers = servers;
                UI_Scrolls.reLoad (mServers.Length);
            });
        } else {
            mServers = RelicModel.Inst.Servers;
            UI_Scrolls.reLoad (mServers.Length);
        }

        UI_Close.OnClickCallback = (go) => Close ();
        UI_Scrolls.AddEvent (eFUIScrollViewEvent.Init, onInitScrollView);
        UI_Scrolls.AddEvent (eFUIScrollViewEvent.UpdateItem, onUpdateScrollView);
    }

    private void onInitScrollView (params object[] args)
    {
        // args[0] is the node slot and args[1] is the data index.
        int index = (int)args [0];
        int dataIndex = (int)args [1];
        var go = Utils.addChild (UI_ItemTemplate, UI_Scrolls.transform);
        go.SetActive (true);
        initItem (dataIndex, go.transform);
        UI_Scrolls.nodeList [index] = go;
    }

    private void onUpdateScrollView (params object[] args)
    {
        int index = (int)args [0];
        // For updates, args[0] is the data index and args[1] is the reused node.
        var go = (GameObject)args [1];
        initItem (index, go.transform);
    }

    private void initItem (int index, Transform transf)
    {
        // index must lie within mServers.
        find<FUILabel> (transf, "Label").text = mServers [index];
    }
}
