/*
 * Shows one point-reward row. SetItemData copies a CommonPointRewardData into the rank, portrait
 * and status widgets located in Awake. Start wires the claim button and starts a coroutine that
 * fills the grid with one CommonItem per award entry. UpdateStatus sets the claim button and
 * status text or sprite from the claimable and claimed flags. SetItemData must run before Start,
 * which reads the stored award list; the button only broadcasts the data through GlobalEvent, and
 * OnClose stops the fill coroutine.
 */
using UnityEngine;
using System.Collections;

public class ComIntegralItem : BaseViewWidgets
{
    FUILabel ranking_num;
    UISprite ranking_mask_bg;
    FUITexture role_heard;
    FUILabel role_name;
    FUIButton getbtn;
    UISprite status_sprite;
    FUILabel status_label;
    UIGrid guid;

    int index;
    public int Index
    {
        get
        {
            return index;
        }
    }

    Transform mCommonItem;
    Coroutine mInitCoroutine;
    CommonPointRewardData  comitemdata;

    public CommonPointRewardData Comitendata
    {
        get
        {
            return comitemdata;
        }
    }


    protected override void Awake()
    {
        base.Awake();
        ranking_num = this.find<FUILabel>(transform, "ranknum");
        // The rank background and role name are looked up under the rank label and the portrait,
        // so those children must be nested there.
        ranking_mask_bg = this.find<UISprite>(ranking_num.transform, "ranking");
        role_heard = this.find<FUITexture>(transform, "role");
        role_name = this.find<FUILabel>(role_heard.transform, "name");
        getbtn = this.find<FUIButton>(transform, "getBtn");
        status_sprite = this.find<UISprite>(transform, "status_sprite");
        status_label = this.find<FUILabel>(transform, "status_label");
        guid = this.find<UIGrid>(transform,"sv/grid");
        mCommonItem = ViewInfo.TransfDic["CommonItem"];
    }
    public void SetItemData(CommonPointRewardData _comitemdata)
    {
        comitemdata = _comitemdata;
        index = _comitemdata._index;
        
        // A rank equal to "-1" means no rank: the text is left unchanged here and the label is
        // hidden below.
        if(!_comitemdata._ranking_num.Equals("-1"))
        {
            ranking_num.text = _comitemdata._ranking_num.ToString();
        }
        if (_comitemdata._ranking_mask_bg != null)
            
            ranking_mask_bg.spriteName = _comitemdata._ranking_mask_bg;
        if (_comitemdata._role_heard!=null)
        {
            role_heard.load(_comitemdata._role_heard,null);
            role_name.text = _comitemdata._role_name;
        }
        


        
        ranking_num.gameObject.SetActive(!_comitemdata._ranking_num.Equals("-1"));
        role_heard.gameObject.SetActive(_comitemdata._role_heard!=null);
        UpdateStatus();
        
    }

    protected override void Start()
    {
        
        

        base.Start();
        getbtn.OnClickCallback = OnclickMsgNetGetRewards;
        mInitCoroutine = StartCoroutine(InitstanceObj(guid,comitemdata._award));

    }

    IEnumerator InitstanceObj(UIGrid grid, int[][] _award, AsyncCombiner.AsyncHandle handle=null)
    {
        // Existing children are removed first, so calling this again rebuilds the grid rather than
        // appending; an empty award array leaves the grid empty and never repositions it.
        Utils.clearChild(grid.transform);
        int len = _award.Length;
        bool isCountinue = false;
        for (int i = 0; i < len; i++)
        {
            isCountinue = false;
            CommonItem sp = GetWidgets<CommonItem>(mCommonItem, grid.transform);
            ItemUtils.LoadAwardItem(sp, _award[i], new GeneralCommonInfo() { C_IsClick =true,C_Scroll =true,C_ShowTips=true },(go,info)=>
            {
                if (i == len - 1)
                    grid.repositionNow = true;
                isCountinue = true;
            });
            // Waits a frame at a time until this entry's load callback runs, so entries load one
            // after another and the captured i still holds the current index when the callback
            // checks for the last entry.
            while (!isCountinue)
                yield return null;
            sp = null;
        }

    }

    public void UpdateStatus()
    {
        // The claim button shows only when the reward is claimable and not yet claimed; while it
        // is claimable, the status widgets are left as they were.
        getbtn.gameObject.SetActive(comitemdata.isCanGet && !comitemdata._isGet);
        if (!comitemdata.isCanGet)
        {
            if (comitemdata._status_label != null)
            {
                if (comitemdata._isGet)
                {
                    // Index 0 is the unclaimed text and index 1 the claimed one. With a single
                    // label entry, a claimed row falls back to sprite index 1 and the sprite is
                    // shown only then; e.g. claimed, one label and two sprites shows sprite[1].
                    if (comitemdata._status_label.Length > 1)
                        status_label.text = comitemdata._status_label[1];
                    else if (comitemdata._status_sprite != null && comitemdata._status_sprite.Length > 1)
                        status_sprite.spriteName = comitemdata._status_sprite[1];
                }
                else
                    status_label.text = comitemdata._status_label[0];
                status_sprite.gameObject.SetActive(comitemdata._isGet && !(comitemdata._status_label.Length > 1));
            }
            else if (comitemdata._status_sprite != null)
            {
                if (comitemdata._isGet)

                    status_sprite.spriteName = comitemdata._status_sprite[1];
                else
                    status_sprite.spriteName = comitemdata._status_sprite[0];
                status_sprite.gameObject.SetActive(true);
            }
        }
    }

    void OnclickMsgNetGetRewards(GameObject go)
    {
        


        GlobalEvent.dispatch(eEventName.OnClickMsg,comitemdata);
    }

    protected override void OnClose()
    {        
        base.OnClose();
        if (mInitCoroutine != null)
            StopCoroutine(mInitCoroutine);
    }


}
