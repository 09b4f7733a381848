/*
 * Displays one hero slot. Awake binds the child widgets by path, and OnRefresh fills the icon,
 * stage frame, level, star row and role sprites from a SharasojyuModel.HeroItemInfo. Start
 * subscribes to three global events that play the level-up effect and the experience popups. Each
 * event carries a key in args[0], and only the item whose GameObject name equals that key reacts,
 * so the name serves as the item's id. OnDestroy unsubscribes through RemoveEvent.
 */
using UnityEngine;

public class HeroItem3 : MonoBehaviour
{
    public FUIButton m_selfButton;
    public FUITexture m_heroIcon;
    public UISprite m_circle;
    public UISprite m_Labelback;
    public FUILabel m_levelLabel;
    public UIGrid m_starGrid;
    public GameObject m_starPrefab;

    private Transform m_Transform;
    private Transform mStagePlus;
    private Transform m_starStage;

    GameObject _levelUp;

    GameObject mZw;
    GameObject mAttack;
    UILabel m_lv;    

    /// <summary>
    /// Every reference is looked up here by child path, which overwrites anything set in the
    /// Inspector. A renamed or missing child makes Find return null, and the GetComponent or
    /// gameObject access that follows then throws. The star prefab, level-up effect and experience
    /// label all start hidden.
    /// </summary>
    void Awake()
    {
        m_Transform = transform;
        m_selfButton = m_Transform.GetComponent<FUIButton>();
        m_heroIcon = m_Transform.Find("heroIcon").GetComponent<FUITexture>();
        m_circle = m_Transform.Find("heroIcon/circle").GetComponent<UISprite>();
        m_Labelback = m_Transform.Find("Labelback").GetComponent<UISprite>();
        m_levelLabel = m_Transform.Find("Labelback/levelLabel").GetComponent<FUILabel>();
        m_starGrid = m_Transform.Find("starGrid").GetComponent<UIGrid>();
        m_starStage = m_Transform.Find("starRange");         
        mStagePlus = m_Transform.Find("heroIcon/StagePlus");
        m_starPrefab = m_Transform.Find("starPrefab").gameObject;
        m_lv = m_Transform.Find("Lv/lv").GetComponent<UILabel>();

        m_starPrefab.SetActive(false);
        
        mZw = Utils.FindObj<Transform>(m_Transform, "zw").gameObject;
        mAttack = Utils.FindObj<Transform>(m_Transform, "attack").gameObject;
        _levelUp = m_Transform.Find("lvUp").gameObject;
        _levelUp.gameObject.SetActive(false);
        _expAdd = m_Transform.Find("expAdd").GetComponent<FUILabel>();
        _expAdd.gameObject.SetActive(false);
    }

    void Start()
    {
        GlobalEvent.add(eEventName.SharasojyuLvUp, ShowLvUp ,false);
        GlobalEvent.add(eEventName.SharasojyuExpAdd, ShowExpUp, false);
        GlobalEvent.add(eEventName.SharasojyuExpFull, ShowExpFull, false);  
        // Adds a ShaderQueue to the level-up effect once per item and points it at the hero icon
        // with an offset of 1 and IsAll set.
        var shaderComp = _levelUp.AddComponent<ShaderQueue>();
        shaderComp.Target = m_heroIcon;
        shaderComp.Offset = 1;
        shaderComp.IsAll = true;
    }
    /// <summary>
    /// Shows the localized "exp full" text on the shared experience label, with the same rising
    /// animation as ShowExpUp.
    /// </summary>
    void ShowExpFull(object[] args)
    {
        string key = args[0] as string;
        if (key.Equals(gameObject.name))
        {
            _expAdd.gameObject.SetActive(true);
            _expAdd.text = Lang.get("SharasojyuExpFull");
            // The TweenPosition is created only on the first popup, so its onFinished handler is
            // attached only once. Later popups rewind and replay it. After the 0.7 s, 70-unit
            // rise, the handler snaps the label back to the origin and hides it.
            if (_expAdd.gameObject.GetComponent<TweenPosition>())
            {
                TweenPosition p = _expAdd.gameObject.GetComponent<TweenPosition>();
                p.ResetToBeginning();
                p.PlayForward();
            }
            else
            {                
                TweenPosition p = _expAdd.gameObject.AddComponent<TweenPosition>();
                p.from = new Vector3(0, 0, 0);
                p.to = new Vector3(0, 70, 0);
                p.duration = 0.7f;
                p.PlayForward();
                p.onFinished.Add(new EventDelegate(() =>
                {
                    _expAdd.transform.localPosition = Vector3.zero;
                    _expAdd.gameObject.SetActive(false);
                }));
            }
        }
    }
    void ShowExpUp(object[] args)
    {
        string key = args[0] as string;        
        string num = args[1] as string;
        if (key.Equals(gameObject.name))
        {
            _expAdd.gameObject.SetActive(true);
            // num arrives as a string in args[1]. For example, "15" produces the NGUI text EXP+15
            // colored 55FF33, closed by the [-] tag.
            _expAdd.text = "[55FF33]EXP+" + num + "[-]";
            if (_expAdd.gameObject.GetComponent<TweenPosition>())
            {
                TweenPosition p = _expAdd.gameObject.GetComponent<TweenPosition>();
                p.ResetToBeginning();
                p.PlayForward();
            }
            else
            {
                TweenPosition p = _expAdd.gameObject.AddComponent<TweenPosition>();
                p.from = new Vector3(0, 0, 0);
                p.to = new Vector3(0, 70, 0);
                p.duration = 0.7f;
                p.PlayForward();
                p.onFinished.Add(new EventDelegate(() =>
                {
                    _expAdd.transform.localPosition = Vector3.zero;
                    _expAdd.gameObject.SetActive(false);
                }));
            }
        }
    }
    void ShowLvUp(object[] args)
    {
        string key = args[0] as string;
        if (key.Equals(gameObject.name))
        {
            _levelUp.SetActive(true);
            // The effect hides itself after 1.5 s. Unity's overloaded == reports a destroyed
            // component as null, so the callback does nothing if the item was destroyed in the
            // meantime.
            SetTimeout.add(1.5f, new CallBack(() =>
            {
                if (this == null) return;
                _levelUp.SetActive(false);
            }));
        }
    }
    
    /// <summary>
    /// Experience popup label, bound in Awake and shared by ShowExpUp and ShowExpFull.
    /// </summary>
    FUILabel _expAdd;
    public void RemoveEvent()
    {
        GlobalEvent.remove(eEventName.SharasojyuLvUp,ShowLvUp);
        GlobalEvent.remove(eEventName.SharasojyuExpAdd);
        GlobalEvent.remove(eEventName.SharasojyuExpFull,ShowExpFull);
    }
    void OnDestroy()
    {
        RemoveEvent();
    }
    /// <summary>
    /// A null info leaves the slot unchanged.
    /// </summary>
    public void OnRefresh(SharasojyuModel.HeroItemInfo _data)
    {
        if(_data == null)
            return;
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // valid while this loop runs.
        int child = m_starGrid.transform.childCount;
        for(int i = 0;i<child;i++)
        {
            Destroy(m_starGrid.transform.GetChild(i).gameObject);
        }

        GameUtils.SetSkinIconTex(_data, m_heroIcon,null);
        m_circle.spriteName =  GameUtils.GetRoleStage2SpriteName(_data.m_stage);
        m_circle.MakePixelPerfect();
        GameUtils.SetPieceStageShow(mStagePlus, GameUtils.GetStagePlusByQuality(_data.m_stage, false), GameUtils.GetStagePlusByQuality(_data.m_stage, true), false);
        // Every refresh forces the item to 0.7 scale.
        transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        m_lv.text = _data.m_level.ToString();

        // Clones the hidden prefab once per star; for example, m_star 3 adds three active stars.
        // Setting repositionNow makes the UIGrid lay them out on its next update.
        int num = _data.m_star;
        for(int i =0; i < num;i++)
        {
            GameObject go = NGUITools.AddChild(m_starGrid.gameObject,m_starPrefab);
            go.SetActive(true);
        }
        m_starGrid.repositionNow = true;
        // If no RoleConfig exists for m_SID, only an error is logged, and the position and corner
        // sprites keep their previous values.
        RoleConfig config = GameConfig.get<RoleConfig>(_data.m_SID);
        if(config == null)
        {
            Log.error("RoleConfig 英雄id  "+_data.m_SID+"为空");
        }
        else
        {
            mZw.GetComponent<UISprite>().spriteName = GameUtils.GetRolePosSpriteName(config);
            UISprite sp = mAttack.GetComponent<UISprite>();
            sp.spriteName = config.Corner;
        }
       
       
    }
}
