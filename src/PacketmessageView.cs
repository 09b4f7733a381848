/*
 * Shows a scrolling log of gift records fetched from the server. Start wires the close button and
 * title, registers the scroll view's row callbacks, then asks YearGiftNet for the log. When the
 * reply arrives, the list is stored in mYGLogInfo, the scroll view is cleared and it is reloaded
 * with one row per record. New rows are cloned from the hidden item template and kept in the
 * scroll view's nodeList, while reused rows are refilled in place. OnDestroy unregisters both
 * callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PacketmessageView : BaseViewWidgets
{
    FUIButton cloese;
    GameObject item;
    FUILabel title;
    FUIScrollView m_Scroll;
    List<YGLogInfo> mYGLogInfo;

    protected override void Awake()
    {
        base.Awake();
        Transform content = transform.Find("Container");
        cloese = content.Find("Cloes").GetComponent<FUIButton>();
        title = content.Find("Title_BG/Label").GetComponent<FUILabel>();
        item = content.Find("item").gameObject;
        m_Scroll = content.Find("Root/Container/Scroll View").GetComponent<FUIScrollView>();
    }

    protected override void Start()
    {
        base.Start();
        cloese.OnClickCallback = (g) =>
        {            
            Close();
        };
        title.setText(Lang.get("YearGift2"));
        m_Scroll.AddEvent(eFUIScrollViewEvent.Init, itemShow);
        m_Scroll.AddEvent(eFUIScrollViewEvent.UpdateItem, Updatitem);
        


        GameNetBase.getNet<YearGiftNet>().GetLog(delegate(List<YGLogInfo> go) 
        {
            // The list is stored before reLoad so that row callbacks raised by the reload can
            // index into it.
            mYGLogInfo = go;
            m_Scroll.cleanAll();
            m_Scroll.reLoad(go.Count);
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_Scroll.RemoveEvent(eFUIScrollViewEvent.Init,itemShow);
        m_Scroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, Updatitem);
    }

    void itemShow(params object[] obj)
    {
        int index = (int)obj[0];
        var g = items(index , null);
        m_Scroll.nodeList[index] = g;
    }

    void Updatitem(params object[] obj)
    {
        int index = (int)obj[0];
        GameObject g = (GameObject)obj[1];
        items(index, g);
    }

    /// <summary>
    /// Fills the row for record index, cloning the item template under the scroll view only when no
    /// existing row is passed in.
    /// </summary>
    GameObject items(int index ,GameObject o)
    {
        if (o == null)
        {
            o = NGUITools.AddChild(m_Scroll.gameObject, item);
        }
        var time = Utils.UnixTimeToDateTime(mYGLogInfo[index].time);
        o.transform.Find("time").GetComponent<FUILabel>().setText(time.ToString("yyyy-MM-dd HH:mm"));

        string info = "";
        if (mYGLogInfo[index].type == 0)//系统红包
        {
            // Type 0 records use a message with no sender; the text key is built from the type, so
            // type 0 looks up "YG0".
            info = Lang.get("YearGift4_system", Lang.get("YG" + mYGLogInfo[index].type), mYGLogInfo[index].count.ToString());
        }
        else
        {
            // Other types add the sender's nickname; a record of type 2, for example, looks up the
            // key "YG2" for its gift name.
            info = Lang.get("YearGift4", mYGLogInfo[index].nickName, Lang.get("YG" + mYGLogInfo[index].type), mYGLogInfo[index].count.ToString());
        }
        o.transform.Find("info").GetComponent<FUILabel>().setText(info);

        return o;
    }
}
