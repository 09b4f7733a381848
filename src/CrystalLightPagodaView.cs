/*
 * Shows the panel for a crystal event point: InitData fills the title, description, output, stock
 * and garrison count from the event's config entry and CrystalBattleModel. InitView then fills the
 * position, the guild banner and the garrison slot list. Init must run before InitView, because
 * InitData sets m_Model and creates m_PlayerInfoList. A once-a-second timer counts down to the
 * next crystal production and reloads event info from the server when it expires. When the point
 * belongs to the player's guild, or has no garrison, the list shows every slot so the player can
 * join or leave. Otherwise it lists the current defenders read-only.
 */
using System.Collections.Generic;
using UnityEngine;

//水晶之城光耀塔界面

public class CrystalLightPagodaView : BaseViewWidgets
{
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;

    [ViewComponentBind(AbsolutePath = "Content/title/TitleLab")]
    public FUILabel UI_TitleName;
    [ViewComponentBind(AbsolutePath = "Content/BuildDesc")]
    public FUILabel UI_BuildDesc;
    [ViewComponentBind(AbsolutePath = "Content/ButtomDesc/Output")]
    public FUILabel UI_Output;
    [ViewComponentBind(AbsolutePath = "Content/ButtomDesc/Stock")]
    public FUILabel UI_Stock;
    [ViewComponentBind(AbsolutePath = "Content/ButtomDesc/Timer")]
    public FUILabel UI_RemainTime;
    [ViewComponentBind(AbsolutePath = "Content/ButtomDesc/InnerCount")]
    public FUILabel UI_InnerCount;
    [ViewComponentBind(AbsolutePath = "Content/Position")]
    public FUILabel UI_Position;
    [ViewComponentBind(AbsolutePath = "Content/SharePosBtn")]
    public FUIButton UI_SharePosBtn;
    [ViewComponentBind(AbsolutePath = "Content/UserRoot")]
    public Transform UI_UserRoot;
    [ViewComponentBind(AbsolutePath = "Content/UserRoot/ScrollView")]
    public FUIScrollView UI_ScrollView;
    [ViewComponentBind(AbsolutePath = "Content/TempItem")]
    public Transform UI_TempItem;
    [ViewComponentBind(ParentPath = "Content/BuildItem/")]
    public UISprite UI_flag;


    /// <summary>
    /// Stays null when the current event type is not crystal, because InitData returns before the
    /// config lookup.
    /// </summary>
    public CrystalPointEventConfig m_CurrentData;//当前事件配置文件
    public int m_EventID;
    /// <summary>
    /// Map coordinates passed to InitView; they are resent with join and leave requests and reused
    /// whenever the view rebuilds itself.
    /// </summary>
    private int x;
    private int y;
    /// <summary>
    /// True when the event has no owner ("0"), when the owner is the player's guild, or when nobody
    /// is garrisoned; it selects between the slot layout and the defender list.
    /// </summary>
    private bool m_IsOurArmy;//所有者是不是我们
    private bool m_CanControll;//是否能控制
    public CrystalBattleModel m_Model;
    private CrystalBattleView rootView;//父界面
    /// <summary>
    /// Copy of EventGarrisonDic's values, taken in InitView, so the read-only list can index
    /// defenders by position.
    /// </summary>
    private List<PlayerTeamInfo> m_PlayerInfoList;//已经存在teamInfo 给玩家
    /// <summary>
    /// Production time that has already triggered a refresh request; UpdateTime compares against it
    /// so each expiry is requested once.
    /// </summary>
    private long m_RequestedProductTime;//已请求刷新的产出时间


    public override void Init()
    {
        base.Init();
        UI_Close.OnClickCallback = (GameObject go) =>
        {
            Close();
        };

        // Runs before the timer starts, so the first tick already has m_Model set.
        InitData();


        // The first call is immediate, then one call per second, so the countdown label is filled
        // without waiting a second.
        InvokeRepeating("UpdateTime", 0, 1f);
        // Reset to false in OnDestroy; the flag stays true for as long as this panel exists.
        CrystalBattleModel.Inst.OpenChildView = true;

        // The scroll view raises Init for slots that need a new node and UpdateItem for recycled
        // nodes; both handlers render a slot the same way.
        UI_ScrollView.AddEvent (eFUIScrollViewEvent.Init, InitScrollView);
        UI_ScrollView.AddEvent (eFUIScrollViewEvent.UpdateItem, UpdateScrollView);
    }

    protected override void OnDestroy()
    {
        UI_ScrollView.RemoveEvent (eFUIScrollViewEvent.Init, InitScrollView);
        UI_ScrollView.RemoveEvent (eFUIScrollViewEvent.UpdateItem, UpdateScrollView);
        CrystalBattleModel.Inst.OpenChildView = false;
        base.OnDestroy();
    }
    /// <summary>
    /// 数据初始化
    /// </summary>
    private void InitData()
    {
        m_Model = CrystalBattleModel.Inst;
        m_PlayerInfoList = new List<PlayerTeamInfo>();
        if (m_Model.CurrentEventType != eCsEventType.crystal)
        {
            return;
        }
        // The new dictionary is replaced at once by the config table and never used.
        Dictionary<string, ConfigData> temdic = new Dictionary<string, ConfigData>();

        temdic = Config.getConfig<CrystalPointEventConfig>();
        ConfigData temData = null;
        if (temdic.TryGetValue(m_Model.CurrentEventId.ToString(), out temData))//有
        {
            m_CurrentData = (temData as CrystalPointEventConfig);
        }
        UI_TitleName.setText(m_CurrentData.name);
        UI_BuildDesc.setText(m_CurrentData.desc);
        UI_Output.setText(m_CurrentData.output);
        UI_RemainTime.setText(m_CurrentData.timerDesc);
        UI_Stock.setText(m_Model.crystalProduction.ToString());
        // Shows occupied over capacity, e.g. 3 garrisoned teams with maxInner 5 gives "3/5".
        UI_InnerCount.setText(string.Format("{0}/{1}", m_Model.EventGarrisonDic.Count, m_CurrentData.maxInner));

    }


    /// <summary>
    /// 初始化界面通用函数
    /// </summary>
    public void InitView(int eventID,int x,int y,bool canControll)
    {
        m_CanControll = canControll;
        m_EventID = eventID;
        this.x = x;
        this.y = y;
        // E.g. x=12, y=34 shows "(12,34)".
        string desx = string.Format("({0},{1})", x, y);
        UI_Position.setText(desx);
        // An armyId of "0" means no owning guild, so the banner is hidden; otherwise the sprite
        // comes from GuildBanner keyed by the owner's id.
        if (!m_Model.CsEventDic[eventID].armyId.Equals("0"))
        {
            UI_flag.gameObject.SetActive(true);
            UI_flag.spriteName = m_Model.GuildBanner[m_Model.CsEventDic[eventID].armyId];
        }
        else
            UI_flag.gameObject.SetActive(false);

        
        m_IsOurArmy = false;
        CsEvent temData = new CsEvent();
        if (m_Model.CsEventDic.TryGetValue(m_EventID, out temData))
        {
            if (temData.armyId.Equals("0") || temData.armyId == SociatySystemModel.s_instance.m_sociatyID)
            {
                m_IsOurArmy = true;
            }
        }

        // An empty garrison counts as ours, so a free point always offers join slots.
        if (m_Model.EventGarrisonDic.Count <= 0)//没有驻守
        {
            m_IsOurArmy = true;
        }


        // Removes the old nodes before reLoad, because InitView runs again after every join, leave
        // and refresh.
        UI_ScrollView.cleanAll();
        //初始化滚动列表
        if (m_IsOurArmy)//是我们的
        {
            CrystalPointEventConfig tem = Config.get<CrystalPointEventConfig>(m_EventID.ToString());
            var dataCount = tem.maxInner;
            // One row per config slot (maxInner), including empty ones; empty rows show the add
            // button.
            UI_ScrollView.reLoad(dataCount);
        }
        else
        {
            // Cleared first because InitView is called repeatedly on the same list.
            m_PlayerInfoList.Clear();
            foreach (PlayerTeamInfo kvp in m_Model.EventGarrisonDic.Values)
            {
                m_PlayerInfoList.Add(kvp);
            }

            UI_ScrollView.reLoad(m_Model.EventGarrisonDic.Count);
        }

        


        // Loads chat info for the current chat type first; only then does it open the chat child
        // view to share (x, y) and close this panel.
        UI_SharePosBtn.OnClickCallback = (GameObject go) =>
        {
            if (RootView is CrystalBattleView)
            {
                GameNetBase.getNet<CrystalBattleNet>().GetChatInfo((int)CrystalBattleModel.Inst.m_CurrentChatType, delegate ()
                {
                    (RootView as CrystalBattleView).ChildView<CrystalChatView>((chat) => { chat.SharePosition(x, y); });
                    Close();
                });
               
            }
        };


    }

    /// <summary>
    /// update 里更新时间
    /// </summary>
    private void UpdateTime()
    {
        // Once production time has passed and a refresh was already requested for that exact time,
        // ticks do nothing until the model gets a new production time.
        if (m_Model.crystalProductTime < STime.getNowUnixTime() && m_Model.crystalProductTime == m_RequestedProductTime)
        {
            return;
        }
        // E.g. productTime 1000 and now 940 gives 60 seconds left, which is shown formatted; at
        // now 1000 the difference is 0 and a refresh is requested.
        long tem = m_Model.crystalProductTime - STime.getNowUnixTime();//还有多长时间
        if (tem <= 0)//判断时间是否到了 
        {
            // Recorded before the request, so later ticks stop at the guard while the response is
            // pending.
            m_RequestedProductTime = m_Model.crystalProductTime;
            GameNetBase.getNet<CrystalBattleNet>().GetEventInfo(m_EventID, m_Model.currentMyTeamId, delegate (string state)
                {
                    // The event type may have changed while the request was in flight; the panel
                    // rebuilds only if it is still a crystal event.
                    if (m_Model.CurrentEventType == eCsEventType.crystal)
                    {
                        InitData();
                        InitView(m_EventID, x, y,m_CanControll);
                    }
                });
        } 
        else
        { 
            UI_RemainTime.text = Utils.SecondFormat(tem, Lang.get("Crystal_Battle_TeamInfo_BuffRemainTime"));
        }
    }


    /// <summary>
    /// 初始化每一项  当我们的时候
    /// </summary>
    private void InitScrollView(params object[] args)
    {
        // The scroll view index is zero-based. Garrison slots are keyed from 1, so scroll index 0
        // is slot 1.
        int index = (int)args[0];
        index += 1;

        // Builds a node from the hidden template and shows it.
        GameObject cacheNode = GameUtils.AddChild(UI_TempItem.gameObject, UI_ScrollView.transform);
        cacheNode.SetActive(true);
        FUITexture touImg = cacheNode.transform.Find("icon").GetComponent<FUITexture>();
        FUILabel playerName = cacheNode.transform.Find("name").GetComponent<FUILabel>();
        FUIButton leaveBtn = cacheNode.transform.Find("LeaveBtn").GetComponent<FUIButton>();
        FUIButton AddBtn = cacheNode.transform.Find("waitAdd").GetComponent<FUIButton>();
        if (m_IsOurArmy)//是我们的
        {
            // Occupied slot: an icon is always shown. The current user's own team gets a leave
            // button; other players' teams show their name.
            if (m_Model.EventGarrisonDic.ContainsKey(index) )//有人入驻
            {
                PlayerTeamInfo temPlayerInfo = null;
                m_Model.EventGarrisonDic.TryGetValue(index, out temPlayerInfo);
                AddBtn.gameObject.SetActive(false);
                touImg.gameObject.SetActive(true);
                playerName.gameObject.SetActive(false);
                leaveBtn.gameObject.SetActive(false);
                if (temPlayerInfo.player != null)
                {
                    if (temPlayerInfo.player.uid.Equals(UserInfoModel.inst.Uid))
                    {
                        playerName.gameObject.SetActive(false);
                        leaveBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        playerName.gameObject.SetActive(true);
                        playerName.setText(temPlayerInfo.player.playerName);
                        leaveBtn.gameObject.SetActive(false);
                    }
                }
                // Uses the first fight entry's icon as the team icon.
                GameUtils.SetIcon(temPlayerInfo.teamFightList[0].icon.ToInt(), touImg);
                int tempTeamID = 0;
                // Finds which of the player's teams is stationed at this event. If several match,
                // the last one wins; 0 means none, and the current team is used instead.
                for (int i = 0; i < m_Model.MyTeam.Length; i++)
                {
                    if (m_Model.MyTeam[i].eventPos != null &&m_Model.MyTeam[i].eventPos.Equals(m_EventID.ToString()))
                    {
                        tempTeamID = m_Model.MyTeam[i].teamId;
                    }
                }
                tempTeamID = tempTeamID == 0 ? m_Model.currentMyTeamId : tempTeamID;

                // Leaving is blocked with a tip only when the player lacks control and the point's
                // owner is not their guild.
                leaveBtn.OnClickCallback = (GameObject go) =>
                {
                    if (!m_CanControll && m_Model.CsEventDic[m_EventID].armyId != SociatySystemModel.s_instance.m_sociatyID)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_Portal_Tips6"));
                        return;
                    }
                    if (RootView is CrystalBattleView)
                    {    
                        // Sends the request with action code 2, the code the leave button uses;
                        // the add path sends 1.
                        GameNetBase.getNet<CrystalBattleNet>().Interview(tempTeamID, m_Model.CurrentEventId, 2, x, y
                        , string.Empty, delegate ()
                        {
                            // On success the slot is freed locally before the view is rebuilt, so
                            // the rebuilt list shows it empty.
                            m_Model.EventGarrisonDic.Remove(index);
                            (RootView as CrystalBattleView).AsyncLocaltion(tempTeamID);
                            InitData();
                            InitView(m_EventID, x, y, m_CanControll);
                            // MyTeam is indexed by teamId-1, so team ids start at 1.
                            m_Model.MyTeam[tempTeamID-1].eventPos = string.Empty;
                        });
                    }
                };

            }
            else
            {
                AddBtn.gameObject.SetActive(true);
                leaveBtn.gameObject.SetActive(false);
                touImg.gameObject.SetActive(false);
                playerName.gameObject.SetActive(false);
                // The slot number is captured so a join lands in the clicked position.
                AddBtn.OnClickCallback = (GameObject go) => OnAddClick(index);
            }
        }
        else
        {
            AddBtn.gameObject.SetActive(false);
            leaveBtn.gameObject.SetActive(false);
            touImg.gameObject.SetActive(true);
            playerName.gameObject.SetActive(true);
            
            // The defender list has no empty slots, so the 1-based slot minus one indexes the
            // snapshot directly.
            PlayerTeamInfo temPlayerInfo = m_PlayerInfoList[index-1];
            GameUtils.SetIcon(temPlayerInfo.teamFightList[0].icon.ToInt(), touImg);
            playerName.setText(temPlayerInfo.player.playerName);
        }
        //最后要装进去 - -
        UI_ScrollView.nodeList[index - 1] = cacheNode;
    }

    /// <summary>
    /// 入驻第index个位置
    /// </summary>
    private void OnAddClick(int index)
    {
        // Joining needs control rights; unlike leaving, guild ownership does not bypass this.
        if (!m_CanControll)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_Portal_Tips6"));
            return;
        }
        if (RootView is CrystalBattleView)
        {
            rootView = RootView as CrystalBattleView;
            // Looks up the collect view's parent transform by name in the root view's ViewInfo.
            Transform tran = rootView.ViewInfo.TransfDic["CrystalCollectView"];//Transf转到激活层
            CrystalCollectView collectView = rootView.GetWidgets<CrystalCollectView>(tran, rootView.UI_Widgets);

            // Passes the current team to the collect view; the join request is sent only from that
            // view's confirm callback.
            collectView.InitView(m_Model.MyTeam[m_Model.currentMyTeamId - 1], (gameObject) =>
            {
                GameNetBase.getNet<CrystalBattleNet>().Interview(m_Model.currentMyTeamId
                 , m_Model.CurrentEventId, 1, x, y
                 , string.Empty, delegate ()
                 {
                     // On success the banner switches to the player's guild, since the joining
                     // team now holds the point.
                     UI_flag.spriteName = m_Model.GuildBanner[SociatySystemModel.s_instance.m_sociatyID];
                     m_Model.MyTeam[m_Model.currentMyTeamId - 1].player = new PlayerInfo { playerName = UserInfoModel.inst.Nickname, uid = UserInfoModel.inst.Uid };
                     rootView.MyTeamGarrison(m_Model.MyTeam[m_Model.currentMyTeamId - 1].x, m_Model.MyTeam[m_Model.currentMyTeamId - 1].y);
                     // Sets the "garrison" mission counter to 1 and refreshes the mission red dot.
                     m_Model.SetCsMissionValue("garrison", 1f);
                     rootView.RefreshMissionRed();
                     // Set before InitView, so the rebuilt slot's team lookup finds this team and
                     // its leave button targets it.
                     m_Model.MyTeam[m_Model.currentMyTeamId-1].eventPos = m_EventID.ToString();
                     m_Model.MyTeam[m_Model.currentMyTeamId - 1].x = 0;
                     m_Model.MyTeam[m_Model.currentMyTeamId - 1].y = 0;
                     // Dictionary.Add throws on a duplicate key. This is only reached from an
                     // empty slot's add button.
                     m_Model.EventGarrisonDic.Add(index, m_Model.MyTeam[m_Model.currentMyTeamId - 1]);
                     InitData();
                     InitView(m_EventID, x, y, m_CanControll);
                     collectView.Close();
                 });

            });
        }
    }

    /// <summary>
    /// 当我们的时候 
    /// </summary>
    /// <param name="args"></param>
    private void UpdateScrollView(params object[] args)
    {
        // Handles slots whose node the scroll view recycles (passed in args[1]). The rendering
        // mirrors InitScrollView, so a change to one must be made to the other.
        var index = (int)args[0];

        GameObject cacheNode = (GameObject)args[1];
        cacheNode.SetActive(true);
        // Converted to the 1-based slot key after reading the node.
        index += 1;
        FUITexture touImg = cacheNode.transform.Find("icon").GetComponent<FUITexture>();
        FUILabel playerName = cacheNode.transform.Find("name").GetComponent<FUILabel>();
        FUIButton leaveBtn = cacheNode.transform.Find("LeaveBtn").GetComponent<FUIButton>();
        FUIButton AddBtn = cacheNode.transform.Find("waitAdd").GetComponent<FUIButton>();
        if (m_IsOurArmy)//是我们的
        {
            if (m_Model.EventGarrisonDic.ContainsKey(index))//有人入驻
            {
                PlayerTeamInfo temPlayerInfo = null;
                m_Model.EventGarrisonDic.TryGetValue(index, out temPlayerInfo);
                AddBtn.gameObject.SetActive(false);
                touImg.gameObject.SetActive(true);
                playerName.gameObject.SetActive(false);
                leaveBtn.gameObject.SetActive(false);
                if (temPlayerInfo.player != null)
                {
                    if (temPlayerInfo.player.uid.Equals(UserInfoModel.inst.Uid))
                    {
                        playerName.gameObject.SetActive(false);
                        leaveBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        playerName.gameObject.SetActive(true);
                        playerName.setText(temPlayerInfo.player.playerName);
                        leaveBtn.gameObject.SetActive(false);
                    }
                }
                GameUtils.SetIcon(temPlayerInfo.teamFightList[0].icon.ToInt(), touImg);
                int tempTeamID = 0;
                for (int i = 0; i < m_Model.MyTeam.Length; i++)
                {
                    if (m_Model.MyTeam[i].eventPos != null &&m_Model.MyTeam[i].eventPos.Equals(m_EventID.ToString()))
                    {
                        tempTeamID = m_Model.MyTeam[i].teamId;
                    }
                }
                tempTeamID = tempTeamID == 0 ? m_Model.currentMyTeamId : tempTeamID;
                leaveBtn.OnClickCallback = (GameObject go) =>
                {
                    if (!m_CanControll && m_Model.CsEventDic[m_EventID].armyId != SociatySystemModel.s_instance.m_sociatyID)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_Portal_Tips6"));
                        return;
                    }
                    if (RootView is CrystalBattleView)
                    {
                        GameNetBase.getNet<CrystalBattleNet>().Interview(tempTeamID, m_Model.CurrentEventId, 2, x, y
                        , string.Empty, delegate ()
                        {
                            m_Model.EventGarrisonDic.Remove(index);
                            (RootView as CrystalBattleView).AsyncLocaltion(tempTeamID);
                            InitData();
                            InitView(m_EventID, x, y, m_CanControll);
                            m_Model.MyTeam[tempTeamID-1].eventPos = string.Empty;
                        });
                    }
                };

            }
            else
            {
                AddBtn.gameObject.SetActive(true);
                leaveBtn.gameObject.SetActive(false);
                touImg.gameObject.SetActive(false);
                playerName.gameObject.SetActive(false);
                AddBtn.OnClickCallback = (GameObject go) => OnAddClick(index);
            }
        }
        else
        {
            AddBtn.gameObject.SetActive(false);
            leaveBtn.gameObject.SetActive(false);
            touImg.gameObject.SetActive(true);
            playerName.gameObject.SetActive(true);

            PlayerTeamInfo temPlayerInfo = m_PlayerInfoList[index - 1];
            GameUtils.SetIcon(temPlayerInfo.teamFightList[0].icon.ToInt(), touImg);
            playerName.setText(temPlayerInfo.player.playerName);
        }

        cacheNode.SetActive(true);
    }




}
