/*
 * Plays the reveal of one or more newly obtained heroes, one after another, inside a full-screen
 * widget. A SetHeroInfo overload stores the ids, the owned flags and optional star counts, resets
 * the index and calls InitHero. InitHero loads the first-stage art, stars, skills and description,
 * then after two seconds sets isShowDown so that Update accepts clicks. Update turns a qualifying
 * click into OnMaskClick: for an unowned hero this first opens a second stage with a 3D model and
 * effect, then moves to the next id, and after the last id fades to white, invokes the callback
 * and closes. Depending on Opentype, a store-tips view may open between the intro and the first
 * click.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonHeroShowAnim : BaseViewWidgets
{

    private FUILabel mHeroName;
    private UILabel mHasOwn;
    private UILabel mContinue;
    private UILabel mHeroDesc;
    private ShowRoleEx mShowRoleEffect;
    private Transform mRoleEffectRoot;
    private FUIButton mMask;
    private GameObject m_mask;
    private GameObject mTips;
    private GameObject mHeroComeEffect;
    /// <summary>
    /// Five skill icons found in Awake as skill_1 to skill_5; InitHero loads "SkillIcon/" + id +
    /// 1..5 into them.
    /// </summary>
    private FUITexture[] mHeroSkills;
    private GameObject m_skillStar;
    private UITable m_tatleSillStar;

    //用来表示图片的所有形式
    private FUITexture mHeroTexture;
    private FUITexture mMicrocosm;
    private TweenAlpha mWhiteMaskTween;
    private TweenAlpha mWhiteMaskOut;
    private Transform mCamera;
    private Transform mSkillParent;
    /// <summary>
    /// Gate for Update's click handling. It is false during the two-second intro, while a store
    /// view is pending, and after the click that leaves the second stage.
    /// </summary>
    private bool isShowDown = false;
    private UICamera uiCamera;
    private Camera mMainCamera;
    private Camera mHeroShowCam;

    CallBack mCallBack;
    /// <summary>
    /// Display order of heroes, taken from the key enumeration of the dictionary given to
    /// SetHeroInfo; mIndex points into it.
    /// </summary>
    List<string> mHeroIdList;
    int mIndex = 0;
    Vector3 mScale = new Vector3(1.3f, 1.3f, 1.3f);
    string mHeroID;
    //英雄站das位置
    private Transform mHeroPosParent;
    RoleConfig mRoleConfig;
    /// <summary>
    /// Maps each hero id to its owned flag. InitHero copies the flag into hasown, which decides
    /// whether a second stage is shown.
    /// </summary>
    private Dictionary<string, bool> mHeroIDDic = new Dictionary<string, bool>();
    /// <summary>
    /// A star count found here for an id overrides the star passed to InitHero. Only the first
    /// SetHeroInfo overload fills it, and the single-hero setters clear it.
    /// </summary>
    private Dictionary<string, int> mHeroStarDic = new Dictionary<string, int>();
    private Camera mHeroCamera;
    private FUITexture cTexture;
    /// <summary>
    /// Star count resolved by InitHero. It is reused to draw the second-stage stars and is compared
    /// with the store threshold.
    /// </summary>
    int mStarCount = 1;
    /// <summary>
    /// Zero until the current hero's second stage has been shown, then one; OnMaskClick uses it to
    /// tell the first click from the second.
    /// </summary>
    int mClickTime = 0;
    bool hasown = false;

    //展示英雄信息
    private FUILabel mHeroNameShow;
    private GameObject mStar;
    private UITable mStarTable;
    private FUILabel mTipsLabel;
    private GameObject mHeroShowTwo;
    private GameObject mHeroShowOne;
    private FUITexture m_background;
    private FUITexture m_backgroudCircle;
    private FUITexture m_getHeroPic;
    private UIPanel m_getHeroPicPanel;
    private GameObject m_getHeroEffect;
    private Transform mAptitudeBg;
    private FUILabel mAptitudeLab;
    private Transform mOneAptitudeRoot;
    private Transform mTwoAptitudeRoot;

    private ShowRoleEx roleEx;
    private Transform mTransform;
    private GameObject mAnimation;
    private FUITexture backGround;

    private ShareWigets _shareW;
    private Transform _shareItem;
    private FUITexture _shareBg;

    /// <summary>
    /// Chooses whether a store-tips view may appear after the intro. It can be set by the caller or
    /// replaced by the first argument of the JumpStoreViewShow event.
    /// </summary>
    public OpenCommonHeroShowAnimType Opentype = OpenCommonHeroShowAnimType.No;
    private JumpStoreTipsView JumpStoreview;
    /// <summary>
    /// Binds every child by a fixed hierarchy path, and Transform.Find returns null on a missing
    /// path, so renaming a node breaks the binding. The tips, the effect root, the mask button and
    /// both white masks start hidden until InitHero shows them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        m_backgroudCircle = mTransform.Find("chuxianrenwu/chuxianrenwu/Background/circle").GetComponent<FUITexture>();
        m_background = mTransform.Find("chuxianrenwu/chuxianrenwu/Background").GetComponent<FUITexture>();
        mHeroSkills = new FUITexture[5];
        m_skillStar = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/HeroShowOne/Star/star").gameObject;
        m_tatleSillStar = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/HeroShowOne/Star/starTable").GetComponent<UITable>();
        mHeroShowOne = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/HeroShowOne").gameObject;
        mHeroShowTwo = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/Micro").gameObject;
        mHeroName = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/HeroShowOne/Name").GetComponent<FUILabel>();
        mHasOwn = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/HeroShowOne/HasOwn").GetComponent<UILabel>();
        mContinue = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/HeroShowOne/ContinueTex").GetComponent<UILabel>();
        mHeroDesc = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/HeroShowOne/Desc").GetComponent<UILabel>();
        mHeroPosParent = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/heroParent");
        mMask = mTransform.Find("MaskBtn").GetComponent<FUIButton>();
        m_mask = mTransform.Find("Mask").gameObject;
        cTexture = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/cTexture").GetComponent<FUITexture>();
        mAnimation = mTransform.Find("chuxianrenwu/chuxianrenwu").gameObject;
        mTips = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips").gameObject;
        mCamera = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera");
        mHeroComeEffect = mTransform.Find("chuxianrenwu").gameObject;
        mRoleEffectRoot = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/EffectCamera/effecRoot");
        mHeroCamera = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/heroCamera").GetComponent<Camera>();
        mHeroShowCam = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera").GetComponent<Camera>();
        mMainCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();

        mAptitudeBg = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/AptitudeBg");
        mOneAptitudeRoot = mHeroShowOne.transform.Find("Aptitude");
        mTwoAptitudeRoot = mHeroShowTwo.transform.Find("Aptitude");
        mAptitudeLab = mAptitudeBg.transform.Find("Hint/AptitudeLab").GetComponent<FUILabel>();

        mSkillParent = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/HeroShowOne/Skills");
        // Loop bounds 1..5 map the nodes skill_1..skill_5 onto array indices 0..4.
        for (int i = 1; i < 6; i++)
        {
            mHeroSkills[i - 1] = mSkillParent.Find("skill_" + i).GetComponent<FUITexture>();
        }
        mHeroTexture = mTransform.Find("chuxianrenwu/chuxianrenwu/renwu/IconParent/heroIcon").GetComponent<FUITexture>();
        _shareBg = Utils.FindObj<FUITexture>(mTransform, "chuxianrenwu/chuxianrenwu/renwu");
        mMicrocosm = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/HeroShowOne/Micro").GetComponent<FUITexture>();
        mWhiteMaskTween = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/WhiteMask").GetComponent<TweenAlpha>();
        mWhiteMaskOut = mTransform.Find("WhiteMask").GetComponent<TweenAlpha>();
        mHeroNameShow = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/Micro/Name").GetComponent<FUILabel>();
        mStar = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/Micro/star").gameObject;
        mStarTable = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/Micro/starTable").GetComponent<UITable>();
        mTipsLabel = mTransform.Find("chuxianrenwu/chuxianrenwu/Camera/Camera/Tips/Micro/Tittle").GetComponent<FUILabel>();
        m_getHeroPicPanel = mHeroShowTwo.transform.Find("Gongxihuode/GameObject").GetComponent<UIPanel>();
        m_getHeroPic = mHeroShowTwo.transform.Find("Gongxihuode/GameObject/plane").GetComponent<FUITexture>();
        m_getHeroEffect = mHeroShowTwo.transform.Find("Gongxihuode/Gongxihuode").gameObject;
        // Only the share-widget template is looked up here; InitHero creates the instance on first
        // use.
        _shareItem = ViewInfo.TransfDic["shareWigets"];
        mTips.SetActive(false);
        mHeroComeEffect.SetActive(false);
        mWhiteMaskTween.gameObject.SetActive(false);
        mMask.gameObject.SetActive(false);
        mWhiteMaskOut.gameObject.SetActive(false);



        // Kept so that CheckNGUIClick can inspect the current touch and OnDestroy can re-enable
        // this camera.
        uiCamera = UICamera.mainCamera.GetComponent<UICamera>();

        // Screen-sized temporary texture with a 16-bit depth buffer. heroCamera renders into it
        // and cTexture displays it, and OnDestroy returns it to the temporary pool.
        RenderTexture rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 16);
        rt.filterMode = FilterMode.Point;
        mHeroCamera.targetTexture = rt;
        cTexture.mainTexture = rt;

        Opentype = OpenCommonHeroShowAnimType.No;
        // Lets other code trigger the store tips with a type argument; OnDestroy removes the
        // handler again.
        GlobalEvent.add(eEventName.JumpStoreViewShow, ToStoreTipsView);
    }

    protected override void Start()
    {
        base.Start();
        mClickTime = 0;
    }
    /// <summary>
    /// Each hero takes its star count from starDic when present. A null starDic leaves the previous
    /// star map in place, and a null dic throws at dic.Keys.
    /// </summary>
    public void SetHeroInfo(Dictionary<string, bool> dic, Dictionary<string, int> starDic, CallBack callback, AsyncCombiner.AsyncHandle _handle = null)
    {
        mCallBack = callback;
        mHeroIdList = new List<string>(dic.Keys);
        mHeroIDDic = new Dictionary<string, bool>(dic);
        if (starDic != null) mHeroStarDic = new Dictionary<string, int>(starDic);
        mIndex = 0;
        InitHero(0, _handle);
    }

    public void SetHeroInfo(Dictionary<string, bool> dic, CallBack callback, AsyncCombiner.AsyncHandle _handle = null)
    {
        mCallBack = callback;
        mHeroIdList = new List<string>(dic.Keys);
        mHeroIDDic = new Dictionary<string, bool>(dic);
        mIndex = 0;
        InitHero(0, _handle);
    }

    /// <summary>
    /// The star argument reaches InitHero for the first hero only. Later heroes are started by
    /// OnMaskClick with InitHero(), so they fall back to the star map or the configured original
    /// star.
    /// </summary>
    public void SetHeroInfo(int star, Dictionary<string, bool> dic, CallBack callback, AsyncCombiner.AsyncHandle _handle = null)
    {
        mCallBack = callback;
        mHeroIdList = new List<string>(dic.Keys);
        mHeroIDDic = new Dictionary<string, bool>(dic);
        mIndex = 0;
        InitHero(star, _handle);
    }
    /// <summary>
    /// A star of zero or less is passed as 0, which makes InitHero use the configured original
    /// star. The dictionary is cleared before the add, so a repeated call does not throw on a
    /// duplicate key.
    /// </summary>
    public void SetHeroInfo(string id, bool hasown, CallBack callback, int star = 0)
    {
        mCallBack = callback;
        mHeroIDDic.Clear();
        mHeroIDDic.Add(id, hasown);

        mHeroIdList = new List<string>();
        mHeroIdList.Add(id);
        mHeroStarDic.Clear();
        mIndex = 0;
        if (!(star > 0)) InitHero(0);
        else InitHero(star);
    }

    /// <summary>
    /// Same as the single-id setter, but the id and the star count come from hero.sid and
    /// hero.star.
    /// </summary>
    public void SetHeroInfoHaveStar(HeroModelInfo hero, bool hasown, CallBack callback, AsyncCombiner.AsyncHandle handle = null)
    {
        mCallBack = callback;
        mHeroIDDic.Clear();
        mHeroIDDic.Add(hero.sid, hasown);
        mHeroStarDic.Clear();
        mHeroIdList = new List<string>();
        mHeroIdList.Add(hero.sid);
        mIndex = 0;
        InitHero(hero.star, handle);
    }

    /// <summary>
    /// Resolves the star count in this order: a star-map entry, then a positive star argument, then
    /// RoleConfig.originalStar. For example, with argument 0, no map entry and originalStar 3,
    /// three stars are drawn. The method resets all per-hero state before loading, so it can be
    /// called again for each id.
    /// </summary>
    private void InitHero(int star = 0, AsyncCombiner.AsyncHandle handle = null)
    {
        string id = mHeroIdList[mIndex];
        if (_shareW == null)
        {
            _shareW = GetWidgets<ShareWigets>(_shareItem, this.transform);
        }
        if (mHeroStarDic.ContainsKey(id)) star = mHeroStarDic[id];
        _shareW.InitShare(id, star, eShareStyle.RoleFirstGet);
        // Indexing throws on a missing key, but the ids in the list come from this dictionary's
        // own keys.
        hasown = mHeroIDDic[id];
        mHeroTexture.gameObject.SetActive(true);
        mHeroShowOne.SetActive(true);
        mHeroShowTwo.SetActive(false);
        mHeroID = id;
        mAptitudeBg.gameObject.SetActive(true);
        mClickTime = 0;
        // The main UI camera stays off while the show runs. The fade in OnMaskClick or OnDestroy
        // turns it back on.
        mMainCamera.enabled = false;
        isShowDown = false;
        mMask.gameObject.SetActive(false);
        m_mask.SetActive(true);
        mRoleConfig = Config.get<RoleConfig>(id);
        mAnimation.SetActive(true);
        // A missing config returns with the animation active and the main camera off. isShowDown
        // stays false, so clicks are ignored and the async handle is never finished.
        if (null == mRoleConfig)
        {
            Log.error("id is null");
            return;
        }
        else
        {
            m_backgroudCircle.transform.localPosition = new Vector3(-282.75f, 0, 0);
            m_background.load(mRoleConfig.bgIcon);
            m_backgroudCircle.load(mRoleConfig.bgHuaWen);
            star = star > 0 ? star : mRoleConfig.originalStar;
            CreateStars(m_tatleSillStar, m_skillStar, star);
            mHeroTexture.load(mRoleConfig.iconShow, () =>
            {
                mHeroTexture.MakePixelPerfect();
                mRoleConfig.OnMakeTransformPerfect(mHeroTexture);
            });
            mMicrocosm.load("MicrocosmIcon/" + id, () =>
            {
                mMicrocosm.MakePixelPerfect();
                mMicrocosm.transform.localScale = new Vector3(1.45f, 1.45f, 1);
                // The async handle completes only when the small portrait has loaded, not when the
                // large art or the skill icons have.
                if (handle != null) handle.Finish();
            }
            ); //- 小狗头像缩略图
            mStarCount = star;
            mHeroName.text = mRoleConfig.xzName + "." + mRoleConfig.name;
            mAptitudeLab.text = mRoleConfig.Aptitude;
            mAptitudeBg.parent = mOneAptitudeRoot;
            mAptitudeBg.localPosition = Vector3.zero;
            mContinue.text = Lang.get("tips_clickSreenContinue");
            // An unowned hero raises JibanTipsShow, but only when the model returns at least one
            // entry for it.
            if (hasown) mHasOwn.text = Lang.get("ScriptLang_326");
            else
            {
                mHasOwn.text = "";
                var activeDict = JibanTipsModel.inst.GetActiveJibanByGetNewHero(id);
                if (activeDict.Count > 0) GlobalEvent.dispatch(eEventName.JibanTipsShow, activeDict);
            }
            for (int i = 0; i < mHeroSkills.Length; i++)
            {//  子级
                mHeroSkills[i].load("SkillIcon/" + id + (i + 1));
            }

            // Removes the 3D model left by the previous hero before this one is set up.
            if (roleEx != null) Object.Destroy(roleEx.gameObject);
            // The separator is the two characters backslash and n, not a newline, so descEx must
            // hold that literal pair. Empty pieces are dropped, so a text ending in the pair adds
            // no blank line.
            string[] str = { "\\n" };
            string[] str_array = mRoleConfig.descEx.Split(str, System.StringSplitOptions.RemoveEmptyEntries);

            UITextList textlist = mHeroDesc.GetComponent<UITextList>();
            // The text list is added on first use and cleared each time, so lines from the
            // previous hero do not build up.
            if (null == textlist)
            {
                textlist = mHeroDesc.gameObject.AddComponent<UITextList>();
            }
            textlist.Clear();
            for (int j = 0; j < str_array.Length; j++)
            {        
                textlist.Add(str_array[j]);
            }

            mTips.SetActive(false);
            mHeroComeEffect.SetActive(true);
            mWhiteMaskTween.gameObject.SetActive(false);
            mWhiteMaskOut.gameObject.SetActive(false);
            Log.l("展示英雄");

            Audio.PlaySound("EffectUI/common_get_saint", 0);
            // After two seconds the tips and mask button appear. Only in Lottery or loginActive
            // mode, for an unowned hero at or above JumpStoreConfig "1".startcount, does the store
            // path take over instead of enabling clicks at once. For example, with startcount 5 a
            // new 5-star hero opens the store tips and a new 4-star hero does not. The null check
            // skips the body if the widget was destroyed during the delay.
            DelayRun(2, () =>
            {
                if (null == this)
                {
                    return;
                }
                mTips.SetActive(true);
                mMask.gameObject.SetActive(true);
                if (Opentype == OpenCommonHeroShowAnimType.Lottery || Opentype == OpenCommonHeroShowAnimType.loginActive)
                {
                    if (mStarCount >= Config.get<JumpStoreConfig>("1").startcount && !hasown)
                    {
                        ToStoreTipsView();
                    }
                    else
                    {
                        isShowDown = true;
                    }
                }
                else
                {
                    isShowDown = true;
                }
            });
        }
    }

    /// <summary>
    /// Used both as the event handler and as a direct call. A first argument replaces Opentype. In
    /// Lottery mode on Android or iPhone, the store opens only while UserInfoModel.inst.ishave is
    /// set; otherwise clicks are enabled. Other platforms log an error and enable clicks,
    /// loginActive always loads the view, and any other type leaves isShowDown unchanged.
    /// </summary>
    private void ToStoreTipsView(params object[] gs)
    {
        Log.warning("调用打开提示界面");
        if (gs != null && gs.Length != 0) Opentype = (OpenCommonHeroShowAnimType)(gs[0]);
        if (Opentype == OpenCommonHeroShowAnimType.Lottery)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Log.warning("调用打开提示界面UNITY_ANDROID");
                if (UserInfoModel.inst.ishave)
                    LoadJumpStoreView();
                else
                    isShowDown = true;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                LoadJumpStoreView();
            }
            else
            {
                Log.error("其他系统");
                isShowDown = true;
            }
        }
        else if (Opentype == OpenCommonHeroShowAnimType.loginActive)
        {
            LoadJumpStoreView();
        }
    }

    /// <summary>
    /// Creates the store view asynchronously. The callback passes it the current hero id, enables
    /// clicks and clears ishave, so later lottery reveals skip the store until the flag is set
    /// again.
    /// </summary>
    public void LoadJumpStoreView()
    {
        GetWidgets(System.Type.GetType("JumpStoreTipsView"), "JumpStoreView/JumpStoreTipsView",
            delegate(BaseViewWidgets go)
            {
                JumpStoreview = (JumpStoreTipsView)go;
                JumpStoreview.InstView(mHeroIdList[mIndex]);
                isShowDown = true;
                UserInfoModel.inst.ishave = false;
            }
            ,
            this.transform, true);
    }

    /// <summary>
    /// Returns the temporary render texture and turns both cameras back on, even when the widget
    /// closes in the middle of a show.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        RenderTexture.ReleaseTemporary(mHeroCamera.targetTexture);
        uiCamera.enabled = true;
        mMainCamera.enabled = true;
        GlobalEvent.remove(eEventName.JumpStoreViewShow, ToStoreTipsView);
    }
    /// <summary>
    /// Acts only on release, and only when the NGUI touch check and the background raycast both
    /// pass.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (isShowDown)
        {
            if (Input.GetMouseButtonDown(0))
            {
                mPressMousePos = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (CheckNGUIClick())
                {
                    if (!CheckClickBg()) return;
                    OnMaskClick();
                }
            }
        }
    }
    private Vector3 mPressMousePos = Vector3.zero;
    /// <summary>
    /// 检测是否点击到 NGUI
    /// </summary>
    /// <returns></returns>
    private bool CheckNGUIClick()
    {
        // A click counts only when the touch raised a click notification and the press ended on
        // the same object it began on, excluding a press on UI Root itself.
        if (null != uiCamera && uiCamera.MCurrentTouch != null && uiCamera.MCurrentTouch.clickNotification != UICamera.ClickNotification.None && uiCamera.MCurrentTouch.pressed == uiCamera.MCurrentTouch.current)
        {
            if (uiCamera.MCurrentTouch.pressed.name.Equals("UI Root")) return false;
            else return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Two-step state machine for each hero. On the first click the first stage hides; an unowned
    /// hero then gets the second stage, a 3D model and stars, and the method returns. On a second
    /// click, clicks are disabled and the counter resets. After either step, an unowned hero with
    /// ids left moves on, and otherwise the sequence closes. For example, two unowned heroes need
    /// four clicks. An owned hero falls straight through, so its first click ends the sequence,
    /// even with ids left.
    /// </summary>
    private void OnMaskClick()
    {
        if (mClickTime == 0)
        {
            m_backgroudCircle.transform.localPosition = new Vector3(0, 0, 0);
            mHeroTexture.gameObject.SetActive(false);
            mHeroShowOne.SetActive(false);
            m_getHeroPic.load("Common/getHero");
            if (!hasown)
            {
                Log.l("第一次点击");
                mHeroShowTwo.SetActive(true);
                mHeroNameShow.text = mRoleConfig.xzName + "." + mRoleConfig.name;

                mAptitudeBg.parent = mTwoAptitudeRoot;
                mAptitudeBg.localPosition = Vector3.zero;
                CreateStars(mStarCount);
                mClickTime = 1;

                LoadHero(mRoleConfig);
                // The share widget is closed once the second stage replaces the first.
                if (_shareW != null) _shareW.Close();
                return;
            }
        }
        else
        {
            isShowDown = false;
            mClickTime = 0;
        }
        if (!hasown)
        {
            Log.l("第二次点击");
            if (mIndex < mHeroIdList.Count - 1)
            {
                ++mIndex;
                // The animation root is turned off before InitHero turns it back on for the next
                // hero.
                mAnimation.SetActive(false);
                InitHero();
                return;
            }
        }


        // Fades white in over one second. At half a second the stage is torn down and the outer
        // mask fades out; half a second later children are cleared, the callback runs and then the
        // widget closes.
        mWhiteMaskTween.gameObject.SetActive(true);
        mWhiteMaskTween.ResetToBeginning();
        mWhiteMaskTween.from = 0;
        mWhiteMaskTween.to = 1;
        mWhiteMaskTween.duration = 1;
        mWhiteMaskTween.PlayForward();

        mMask.gameObject.SetActive(false);
        mWhiteMaskOut.gameObject.SetActive(true);
        DelayRun(0.5f, delegate
        {
            mWhiteMaskTween.gameObject.SetActive(false);
            CloseAll();
            mWhiteMaskOut.gameObject.SetActive(true);
            mWhiteMaskOut.ResetToBeginning();
            mWhiteMaskOut.from = 1;
            mWhiteMaskOut.to = 0;
            mWhiteMaskOut.duration = 1;
            mWhiteMaskOut.PlayForward();
            mMainCamera.enabled = true;
            DelayRun(0.5f, delegate
            {
                mWhiteMaskOut.gameObject.SetActive(false);
                if (null != mHeroPosParent)
                    Utils.clearChild(mHeroPosParent);
                Utils.clearChild(mStarTable.transform);
                Utils.clearChild(m_tatleSillStar.transform);
                if (mCallBack != null)
                    mCallBack();
                Close();
            });
        }
        );
    }

    /// <summary>
    /// Blocks background clicks while the share view or the store view is open. The ray comes from
    /// the hero show camera and must hit a collider that has neither a blocking tag nor a
    /// grandparent named JumpStoreTipsView(Clone). A ray that hits nothing returns false, so a
    /// click needs a background collider.
    /// </summary>
    bool CheckClickBg()
    {
        Ray ray = mHeroShowCam.ScreenPointToRay(Input.mousePosition);
        if (Facade.getModuleView<ShareController, ShareView>())
        {
            return false;
        }
        if (JumpStoreview != null)
        {
            if (JumpStoreview.gameObject.activeInHierarchy) return false;
        }
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (!(!hit.collider.tag.Equals("GameNetTips") && !hit.collider.tag.Equals("MessageBox") && !hit.collider.tag.Equals("GameNetTips")) || hit.collider.transform.parent.transform.parent.name.Equals("JumpStoreTipsView(Clone)")) return false;
            else return true;
        }
        else return false;
    }

    /// <summary>
    /// Tears down the model, the second-stage stars and the reveal objects. Skill-row stars and
    /// hero-slot children are cleared later, in the fade callback.
    /// </summary>
    void CloseAll()
    {
        if (roleEx != null) Object.Destroy(roleEx.gameObject);
        Utils.clearChild(mStarTable.transform);
        mTips.SetActive(false);
        mHeroComeEffect.SetActive(false);
        mMask.gameObject.SetActive(false);
        m_mask.SetActive(false);
    }
    /// <summary>
    /// ShowRoleEx.Create may call back later. The check after it also centres assets that are
    /// already present. The skill effect is loaded only in the callback, once mShowRoleEffect is
    /// set.
    /// </summary>
    void LoadHero(RoleConfig role)
    {
        roleEx = ShowRoleEx.Create(role, mHeroPosParent, delegate(ShowRoleEx rex)
        {
            rex.LoadedAssets.transform.localPosition = Vector3.zero;
            mShowRoleEffect = rex;
            if (mHeroIDDic.ContainsKey(mHeroID)) LoadHeroEffect(mHeroID);
        });
        if (roleEx.LoadedAssets)
        {
            roleEx.LoadedAssets.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Reuses existing children first, clones the template for any that are missing and hides the
    /// surplus. For example, with 3 children a count of 5 reuses 3 and adds 2, while a count of 2
    /// hides the third child.
    /// </summary>
    private void CreateStars(int starCount)
    {
        int childCount = mStarTable.transform.childCount;
        for (int i = 0; i < starCount; i++)
        {
            GameObject star = null;
            if (i >= childCount)
            {
                star = NGUITools.AddChild(mStarTable.gameObject, mStar);
            }
            else
                star = mStarTable.transform.GetChild(i).gameObject;
            star.gameObject.SetActive(true);
        }
        for (int i = starCount; i < childCount; i++)
        {
            mStarTable.transform.GetChild(i).gameObject.SetActive(false);
        }
        mStarTable.repositionNow = true;
    }
    /// <summary>
    /// Same reuse-or-clone rule as the other overload, applied to the given table and template.
    /// </summary>
    private void CreateStars(UITable table, GameObject star, int starCount)
    {
        int childCount = table.transform.childCount;
        for (int i = 0; i < starCount; i++)
        {
            GameObject s = null;
            if (i >= childCount)
                s = NGUITools.AddChild(table.gameObject, star);
            else
                s = table.transform.GetChild(i).gameObject;
            s.gameObject.SetActive(true);
        }
        for (int i = starCount; i < childCount; i++)
        {
            table.transform.GetChild(i).gameObject.SetActive(false);
        }
        table.repositionNow = true;
    }

    /// <summary>
    /// Without a LotteryHeroConfig entry nothing plays. If the effect path or name is missing, only
    /// the sound plays, after soundDelay, and only when a sound path is set. Otherwise the effect
    /// bundle is loaded and the named link from its InspectorEffectLinkTool is passed to
    /// onLoadComplete.
    /// </summary>
    void LoadHeroEffect(string id)
    {
        string effectname;
        var c = Config.get<LotteryHeroConfig>(id);
        if (c == null)
            return;
        string path = c.effectPath;
        if (string.IsNullOrEmpty(c.effectPath) || string.IsNullOrEmpty(c.effectName))
        {
            if (string.IsNullOrEmpty(c.soundPath))
                return;
            DelayRun(c.soundDelay, delegate
            {
                Audio.PlaySound(c.soundPath, 1);
            });
            return;
        }
        else
        {
            effectname = c.effectName;
        }
        AssetsCachePool.Load(null, Paths.getFinalPath(Paths.inst.EffectRoot, path),

            delegate(CacheInfoData info, object[] args)
            {
                // Each lookup step returns quietly on a missing cache entry, object, tool or link,
                // so no effect or sound plays in those cases.
                if (info == null) return;
                GameObject model = (GameObject)info.assetsData.DebugObj;
                if (model == null)
                {
                    return;
                }

                InspectorEffectLinkTool tools = model.GetComponent<InspectorEffectLinkTool>();
                if (tools == null)
                {
                    return;
                }
                Log.l("name ", effectname);

                if (tools.DicGet(effectname) == null)
                {
                    return;
                }
                var effect = tools.DicGet(effectname).Transf.gameObject;
                onLoadComplete(mRoleEffectRoot, effect, c.effectDelay, c.soundDelay, c.skillTime, c.soundPath);
            });
    }

    /// <summary>
    /// Clones the effect hidden under the effect root and starts the model's skill_1 animation.
    /// After skilltime the model returns to idle, after effecttime the effect is shown, and after
    /// soundtime the sound plays. The clone is destroyed after five seconds whatever the other
    /// delays are, so an effectDelay of 5 or more means it is never seen.
    /// </summary>
    void onLoadComplete(Transform parent, GameObject go, float effecttime, float soundtime, float skilltime, string soundpath)
    {

        GameObject effect = NGUITools.AddChild(parent.gameObject, go);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
        effect.SetActive(false);

        mShowRoleEffect.Anim.Play("skill_1");
        DelayRun(skilltime, delegate
        {
            mShowRoleEffect.Anim.Play("idle");
        });
        DelayRun(effecttime, delegate
        {
            effect.SetActive(true);
        });
        DelayRun(soundtime, delegate
        {
            Audio.PlaySound(soundpath, 1);
        });
        DelayRun(5, delegate
        {
            Object.Destroy(effect);
        });
    }
}
