/*
 * Fills a loading screen with either a random hero or a random background picture, plus a random
 * tip, and reports when its textures have loaded. SetInfo sets the panel depth and picks a
 * LoadingShowConfig row from the scene type and login count. SetDetail then draws one entry from
 * that row. A hero entry starts coroutines whose ten load callbacks each raise LoadCount; at ten
 * the panel goes opaque and LoginLoadingTextureLoaded is dispatched with the scene type. A caller
 * may also register a callback that Update runs once the count reaches its own threshold.
 * OnReleaseAsset resets the count and clears every texture and label.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class LoadingHeroShow : BaseViewWidgets
{
    #region
    private FUILabel mHeroName;
    private UILabel mHeroDesc;
    private FUITexture[] mHeroSkills;
    private FUITexture mHeroTexture;
    private FUITexture mMicrocosm;
    private FUITexture mBgTexture;
    private FUITexture m_Circle;
    private FUITexture mBgBorder;
    //nodes
    private Transform mContent;

    private Transform mTransform;
    private UIPanel mPanel;
    /// <summary>
    /// Sent with the loaded event; SetShowInfo overwrites it on every SetInfo.
    /// </summary>
    private sceneLodingType m_sceneLodingType = sceneLodingType.typeLoding;

    #endregion

    /// <summary>
    /// Number of finished texture loads in the current show; only OnReleaseAsset resets it to zero.
    /// </summary>
    private int m_loadCount = 0;
    private int LoadCount
    {
        get { return m_loadCount;}
        // The check runs on every assignment, so each assignment at or above MaxCount makes the
        // panel opaque and dispatches the event again.
        set { m_loadCount = value; if (m_loadCount >= MaxCount)
        {
            Debug.LogError("执行打开SceneLoadingView页面");
            mPanel.alpha = 1;
			GlobalEvent.dispatch(eEventName.LoginLoadingTextureLoaded, m_sceneLodingType);
        }
        }
    }

    /// <summary>
    /// True when no background texture is assigned, e.g. after OnReleaseAsset.
    /// </summary>
    public bool IsBgTextureNull { get { return null == mBgTexture.mainTexture; } }

    /// <summary>
    /// Matches the load callbacks of a hero entry: hero, background, micro, circle and border
    /// textures plus five skill icons.
    /// </summary>
    private const int MaxCount = 10;

    protected override void Awake()
    {
        base.Awake();

        mTransform = transform;
        mPanel = transform.GetComponent<UIPanel>();
        mHeroSkills = new FUITexture[5];
        mContent = mTransform.Find("Content");
        mHeroName = mContent.Find("Name").GetComponent<FUILabel>();
        mHeroDesc = mContent.Find("Desc").GetComponent<UILabel>();
        mHeroTexture = mContent.Find("HeroRoot/Hero").GetComponent<FUITexture>();
        mMicrocosm = mContent.Find("Micro").GetComponent<FUITexture>();
        m_Circle = mContent.Find("Circle").GetComponent<FUITexture>();
        mBgBorder = mContent.Find("BgBorder").GetComponent<FUITexture>();
        mBgTexture = mContent.Find("BgTexture").GetComponent<FUITexture>();
        mTipsLabel = mContent.Find("BgBorder/tempTipsRoot/TipsLabel").GetComponent<FUILabel>();
        mTipsFlow = mContent.Find("BgBorder/tempTipsRoot/TipsFlow").GetComponent<FUILabel>();
        mTipsFlow.text = Lang.get("tips_flow");
        mTipsLabel.text = "";
        TipsIcon = mContent.Find("Container/TipsIcon").GetComponent<FUITexture>();

        m_Circle.mainTexture = null;
        mBgBorder.mainTexture = null;
        mPanel.AlphaVisible = false;
        // Closes this widget when the map finishes loading; OnDestroy removes the handler.
        GlobalEvent.add(eEventName.CsLoadMapOver, CsLoadMapOver);
    }

    private void CsLoadMapOver(object[] args)
    {
        Close();
    }

    private int m_CsLoadCount = 0;
    private bool m_LoadFlag = false;
    private CallBack m_LoadCallBack = null;
    private RoleConfig m_roleConfig = null;

    /// <param name="_callBack"></param>
    /// <param name="loadCount"></param>
    public void CsLoadingSetCallBack(CallBack _callBack, int loadCount = 1)
    {
        // A null callback is ignored and leaves any earlier registration in place. loadCount is
        // the threshold Update compares with the finished-load count.
        if (null != _callBack)
        {
            m_CsLoadCount = loadCount;
            m_LoadFlag = true;
            m_LoadCallBack = _callBack;
        }
    }

    protected override void Start()
    {
        base.Start();
        mHeroDesc.text = "";
        // Sets the CacheTime of the cached LoadingHeroInfo asset to 60 * 9 = 540.
        AssetsCachePool.GetFromCache(Paths.getOtherRes("HeroShow/LoadingHeroInfo")).CacheTime = 60 * 9;
    }

    protected override void Update()
    {
        base.Update();

        if (m_LoadFlag && null != m_LoadCallBack)
        {
            // With the default threshold of 1, the first finished texture triggers this. Clearing
            // the flag makes the callback run once per registration.
            if (m_loadCount >= m_CsLoadCount)
            {
                mPanel.alpha = 1;
                m_LoadFlag = false;
                m_LoadCallBack();
            }
        }
    }

    public void SetInfo(sceneLodingType scenetype, int depth)
    {
        // Depth is applied before SetShowInfo starts any loads.
        mPanel.depth = depth;

        SetShowInfo(scenetype);
    }


    private IEnumerator LoadRoleTexture()
    {
        // The coroutine only starts the load and yields once; the count rises in the callback when
        // the texture arrives.
        mHeroTexture.load(m_roleConfig.iconShow, delegate ()
        {
            LoadCount++;
            mHeroTexture.MakePixelPerfect();
            // Runs after MakePixelPerfect so the config's adjustment applies on top of native
            // size.
            m_roleConfig.OnMakeTransformPerfect(mHeroTexture, true);
        });
        yield return null;
    }



    private IEnumerator LoadBackTexture()
    {
        mBgTexture.load(m_roleConfig.bgIcon, delegate ()
        {
            LoadCount++;
        });
        yield return null;
    }
    private IEnumerator LoadMicroTexture()
    {
        mMicrocosm.load("MicrocosmIcon/" + m_roleConfig.Sid, delegate ()
        {
            mMicrocosm.MakePixelPerfect();
            LoadCount++;
        });
        yield return null;
    }


    private IEnumerator LoadCircleTexture()
    {
		m_Circle.load( m_roleConfig.bgHuaWen,delegate()
        {
            LoadCount++;
        });
		yield return null;
	}
	
	private IEnumerator LoadBorderTexture()
    {
        mBgBorder.load(m_roleConfig.bgBorder, delegate()
       {
           LoadCount++;
       });
        yield return null;
    }


    private IEnumerator LoadSkillTexture()
    {
        // Binds slots skill_1 to skill_5 to indexes 0 to 4.
        for (int index = 1; index < 6; index++)
        {
            string s = "Skills/skill_" + index;
            mHeroSkills[index - 1] = mContent.Find(s).GetComponent<FUITexture>();
        }
        for (int index = 0; index < mHeroSkills.Length; index++)
        {
            // Sid and the slot number are joined with no separator; a Sid whose text is "101"
            // gives "SkillIcon/1011" for the first slot.
            string skillIcon = "SkillIcon/" + m_roleConfig.Sid + (index + 1);
            mHeroSkills[index].load(skillIcon, delegate()
            {
                LoadCount++;
            });
        }
        yield return null;
    }

    private void SetHeroInfo(string roleid)
    {
        mContent.gameObject.SetActive(true);

        ConfigData rCfg = null;
        Dictionary<string, ConfigData> dict = GameConfig.getConfig<RoleConfig>();
        // An id missing from the table leaves m_roleConfig unchanged, so the return below happens
        // only if no role was set before.
        if (dict.TryGetValue(roleid, out rCfg))
        {
            m_roleConfig = (RoleConfig)rCfg;
        }
        if (m_roleConfig == null) return;
        StartCoroutine(LoadRoleTexture());
        StartCoroutine(LoadBackTexture());
        StartCoroutine(LoadMicroTexture());
        StartCoroutine(LoadCircleTexture());
        StartCoroutine(LoadBorderTexture());
        StartCoroutine(LoadSkillTexture());
        RoleConfig roleCfg = m_roleConfig;
        if (null != roleCfg)
        {
            // Shows "xzName.name" when xzName is set, otherwise just the name.
            if (string.IsNullOrEmpty(roleCfg.xzName)) mHeroName.setText(roleCfg.name);
            else mHeroName.setText(roleCfg.xzName + "." + roleCfg.name);

            string[] keyString = { "\\n" };
            // Splits on the two characters backslash and n, not on a newline, and drops empty
            // pieces. Config text written as A\nB becomes lines "A" and "B".
            string[] values = roleCfg.descEx.Split(keyString, System.StringSplitOptions.RemoveEmptyEntries);
            var utl = mHeroDesc.GetComponent<UITextList>();
            if (null == utl)
            {
                // The text list is added on first use and cleared on each call, so lines do not
                // pile up across shows.
                utl = mHeroDesc.gameObject.AddComponent<UITextList>();
            }
            utl.Clear();
            for (int i = 0; i < values.Length; i++)
            {
                utl.Add(values[i]);
            }
            GameObject prefab = mContent.Find("starPrefab").gameObject;
            var grid = mContent.Find("StarUIGrid").GetComponent<UIGrid>();
            // Stars from an earlier call are removed before new children are added.
            for (int i = grid.transform.childCount - 1; i >= 0; i--)
            {
                Transform oldStar = grid.transform.GetChild(i);
                oldStar.parent = null;
                GameObject.Destroy(oldStar.gameObject);
            }
            for (int index = 0; index < roleCfg.originalStar; index++)
            {
                GameObject starGo = NGUITools.AddChild(grid.gameObject, prefab);
                starGo.SetActive(true);
            }
            // Lays the stars out at once instead of waiting for a later frame.
            grid.Reposition();
        }
    }

    private void SetShowInfo(sceneLodingType type)
    {
        m_sceneLodingType = type;
        if (type == sceneLodingType.typeLogin)
        {
			// Login counts of 1 or less, 2, 3 to 7, and 8 or more pick rows "1" to "4" here and
			// rows "5" to "8" for loading. For example, LoginCount 5 with typeLoding picks "7".
			// Any other scene type picks nothing.
			if (UserInfoModel.inst.LoginCount <= 1) { 
				SetDetail ("1");
			} else if(UserInfoModel.inst.LoginCount > 1 && UserInfoModel.inst.LoginCount <3 ) { 
				SetDetail ("2");
			}
			else if(UserInfoModel.inst.LoginCount >= 3 && UserInfoModel.inst.LoginCount <8 ) { 
				SetDetail ("3");
			}
			else if(UserInfoModel.inst.LoginCount > 7){ 
				SetDetail ("4");
			}
        }
        else if (type == sceneLodingType.typeLoding)
        {
			if (UserInfoModel.inst.LoginCount <= 1) { 
				SetDetail ("5");
			} else if(UserInfoModel.inst.LoginCount > 1 && UserInfoModel.inst.LoginCount <3 ) { 
				SetDetail ("6");
			}
			else if(UserInfoModel.inst.LoginCount >= 3 && UserInfoModel.inst.LoginCount <8 ) { 
				SetDetail ("7");
			}
			else if(UserInfoModel.inst.LoginCount > 7){ 
				SetDetail ("8");
			}
        }
    }

	private FUILabel mTipsLabel;

    private FUILabel mTipsFlow;
	private FUITexture TipsIcon;
	private void SetDetail(string id)
	{
		LoadingShowConfig cfg =  Config.get<LoadingShowConfig>(id);
		// A missing row loads nothing, so LoadCount never reaches MaxCount.
		if(cfg == null) return;

		string randomStr = "";
		int giftLen = cfg.giveHeroArr.Length;
		int showLen = cfg.showHeroArr.Length;
		int picLen = cfg.picArr.Length;
		int totalLen = giftLen +  showLen + picLen;
		// The upper bound is exclusive, so ran runs from 1 to totalLen across the three arrays
		// laid end to end. With 2 gift, 3 show and 1 picture entries, 4 maps to showHeroArr[1] and
		// 6 maps to picArr[0]. With all arrays empty, no branch matches.
		int ran = UnityEngine.Random.Range(1, totalLen + 1);

		if (ran > 0 && ran <= giftLen) {
			ran--;
			randomStr = cfg.giveHeroArr[ran];
			SetHeroInfo(randomStr);
		} else if ((ran > giftLen) && (ran <= (giftLen + showLen))) {
			ran = ran - giftLen - 1;
			randomStr = cfg.showHeroArr [ran];
			SetHeroInfo(randomStr);
		} else if ((ran > (giftLen + showLen)) && (ran <= totalLen)) {
			ran = ran - giftLen - showLen - 1;
			// A picture entry shows only that background picture; its one load counts as all of them.
			randomStr = cfg.picArr [ran];
			mContent.gameObject.SetActive(true);
			mBgTexture.load(randomStr, delegate () { LoadCount = MaxCount; });
		}

		// The tips icon shows only when the drawn string is one of the gift heroes and the row
		// names an icon.
		if(!string.IsNullOrEmpty(cfg.tipsIcon) && cfg.giveHeroArr != null && cfg.giveHeroArr.Length > 0 && cfg.giveHeroArr.Contains(randomStr)){
			TipsIcon.gameObject.SetActive(true);
			TipsIcon.load(cfg.tipsIcon,delegate() {
				TipsIcon.MakePixelPerfect();
			});
		}else{
			TipsIcon.gameObject.SetActive(false);
		}

		if(cfg.tipsArr.Length == 0)
			return;
		// The tip index runs from 0 to Length - 1.
		int randomCount = UnityEngine.Random.Range(0, cfg.tipsArr.Length);
		mTipsLabel.text = cfg.tipsArr[randomCount];
	}
	

    public void OnReleaseAsset()
    {
        // Resetting the count lets the next show count its loads from zero again.
        m_loadCount = 0;
        mContent.gameObject.SetActive(false);
        mHeroName.text = "";
		mHeroDesc.text = "";
        for (int i = 0; i < mHeroSkills.Length; i++)
        {
            mHeroSkills[i].mainTexture = null;
        }
        mHeroTexture.mainTexture = null;
        mMicrocosm.mainTexture = null;
        mBgTexture.mainTexture = null;
        m_Circle.mainTexture = null;
        mBgBorder.mainTexture = null;
        mTipsLabel.text = "";
        mTipsFlow.text = "";
        TipsIcon.mainTexture = null;
    }

    protected override void OnDestroy()
    {
        GlobalEvent.remove(eEventName.CsLoadMapOver, CsLoadMapOver);
        base.OnDestroy();
    }
}
