/*
 * Shows an info label for the player's current chapter level and an extra-award box for EM-style
 * chapters. InitLevelInfo clones the hidden "temp" template under "Container" and fills in the
 * name, stars and level requirement. For the next ten frames, Update pins the label to the level's
 * scene object by projecting it from the chapter camera into UI space. updateEM refreshes the
 * extra-award box, fetching award data from the server first when LevelModel.isGetStageExtraData
 * is set. The box opens EMExtraGiftView, and that view's close event runs updateEM again to
 * refresh the box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelInfoView : BaseViewWidgets
{
	/// <summary>
	/// Created labels keyed by level id; UpdatePos looks up the current level's entry here.
	/// </summary>
	public Dictionary<string, GameObject> levelInfos = new Dictionary<string, GameObject>();
	private Transform Container;
	private Transform infoTmep;
	public FUIButton mExtraBox ;
	private bool isUpdateInfo = false;
	
	private Transform mEMExtraGiftViewPrefab ;
    private Camera mCamera;
    private int updateCount = 0;
    private RecordChaperData mRecordChaper;
	/// <summary>
	/// Caches the container, the template and the extra box before InitLevelInfo can run, since
	/// InitLevelInfo and UpdatePos use them.
	/// </summary>
	override protected void Awake ()
	{
		base.Awake ();
		Container = transform.Find ("Container");
		infoTmep = transform.Find ("temp");
		mExtraBox = this.find<FUIButton>(transform,"ExtraBox");

        // Prefab used by OpenExtraAwardsView to build the gift window.
        mEMExtraGiftViewPrefab = ViewInfo.TransfDic ["EMExtraGiftView"];
    }

    /// <summary>
    /// The camera must be the one that renders the chapter scene, because UpdatePos projects scene
    /// positions through it. Call this once per level id: Dictionary.Add below throws if that id is
    /// already present.
    /// </summary>
    public void InitLevelInfo(Camera chapterCamera, RecordChaperData recordChaper)
	{
        mCamera = chapterCamera;
        mRecordChaper = recordChaper;
        LevelData levelData = LevelModel.inst.GetLevelDataByLevelId(recordChaper.GetCurrentLevelTrans().name);

        // ACT-type levels and unknown ids get no label, and isUpdateInfo stays false, so Update
        // never repositions anything. The extra box is still refreshed by updateEM.
        if (levelData != null && levelData.CType != LevelType.ACT)
        {
            GameObject lvInfo = NGUITools.AddChild(Container.gameObject, infoTmep.gameObject);
            lvInfo.name = levelData.Id;
            Transform nameObj = lvInfo.transform.Find("name");
            nameObj.GetComponent<FUILabel>().setText(levelData.Name);
            
            // The template holds children named "stars/1" to "stars/3"; only the child matching
            // the star count is shown, so 2 stars shows only "stars/2".
            if (levelData.Star > 0 && levelData.Star <= 3)
            {
                lvInfo.transform.Find("stars/" + levelData.Star).gameObject.SetActive(true);
            }

            // The required-level tip appears only while the level is not passed and its MaxLv is
            // above the player's level. For example, MaxLv 30 and player level 25 shows the tip
            // with 25 and 30.
            if (levelData.MaxLv > UserInfoModel.inst.Lv && !levelData.Pass)
            {
                Transform lvTip = lvInfo.transform.Find("lvTip");
                lvTip.gameObject.SetActive(true);
                lvTip.GetComponent<UILabel>().text = Lang.get("tips_needLv", UserInfoModel.inst.Lv.ToString(), levelData.MaxLv.ToString());
            }

            levelInfos.Add(levelData.Id, lvInfo);

            // Starts the per-frame repositioning in Update.
            isUpdateInfo = true;
        }
        updateEM();
    }
	
	protected override void Update ()
	{
		base.Update ();
		// Position is recomputed on only the first 10 frames after InitLevelInfo, which lets the
		// cameras and scene settle; after that the label stays where it was last placed.
		if (isUpdateInfo && updateCount<10) {
			UpdatePos();
			updateCount++;
		}		
	}
	
	/// <summary>
	/// Maps the current level's scene transform into UI space. The level object may carry optional
	/// "namePoint" and "starPoint" children that anchor the name and the stars separately.
	/// </summary>
	private void UpdatePos()
	{
        Transform chapter = mRecordChaper.GetCurrentLevelTrans();
        if (null == chapter) { return; }

		LevelData data = LevelModel.inst.GetLevelDataByLevelId (chapter.name);
		if (levelInfos.ContainsKey (data.Id)) {
			GameObject info = levelInfos[data.Id];
			// Goes from world space to screen space through the chapter camera, then back to world
			// space through the UI camera. z is zeroed so the label sits on the UI plane.
			Vector3 pos = mCamera.WorldToScreenPoint(chapter.position);
			pos = UICamera.currentCamera.ScreenToWorldPoint(pos);
			pos.z=0;
			info.transform.position = pos;
			Transform namePoint =  chapter.Find ("namePoint");
			if(namePoint){
				Vector3 namePos = mCamera.WorldToScreenPoint(namePoint.position);
				namePos = UICamera.currentCamera.ScreenToWorldPoint(namePos);
				namePos.z=0;
				info.transform.Find ("name").position = namePos;
			}

            // Uses the same condition as InitLevelInfo, so lvTip exists and is active here; it is
            // snapped back onto the label's origin.
            if (data.MaxLv > UserInfoModel.inst.Lv && !data.Pass)
            {
                Transform lvTip = info.transform.Find("lvTip");
                lvTip.transform.localPosition = Vector3.zero;
            }
			
			if(data.Star > 0)
			{
				Transform starPoint =  chapter.Find ("starPoint");
				if(starPoint){
					Vector3 starPos = mCamera.WorldToScreenPoint(starPoint.position);
					starPos = UICamera.currentCamera.ScreenToWorldPoint(starPos);
					starPos.z=0;
					info.transform.Find ("stars").position = starPos;
				}
			}
		}
	}

    /// <summary>
    /// If the flag is set, the server's extra-award data is fetched and cached through
    /// InitAwardsView; otherwise the box is rebuilt from the cached LevelModel data.
    /// </summary>
    private void updateEM()
    {
        if (LevelModel.isGetStageExtraData)
        {
            GameNetBase.getNet<ChapterNet>().GetExtraAward((data) =>
            {
                InitAwardsView(data);
            });
        }
        else
        {
            CallGetStageExtra();
        }
    }

    /// <summary>
    /// 设置奖励数据
    /// </summary>
    private void InitAwardsView(Dictionary<string, StageExtraGiftData> awardsDatas)
    {
        // Clears the flag so later refreshes reuse this data instead of requesting it again.
        LevelModel.isGetStageExtraData = false;
        LevelModel.inst._StageExtraGiftDict = awardsDatas;
        CallGetStageExtra();
    }

    /// <summary>
    /// Rebuilds the extra-award box for the current level. It returns early if there is no current
    /// level transform, and hides the box outside EM-style chapters.
    /// </summary>
    private void CallGetStageExtra()
    {
        Transform currentChapter = mRecordChaper.GetCurrentLevelTrans();
        if (null == currentChapter) { return; }

        LevelData levelData = LevelModel.inst.GetLevelDataByLevelId(currentChapter.name);
        if (LevelModel.inst.Style == LevelStyle.EM)
        {
            StageExtraAwardsConfig stageExtraAwardsConfig = LevelModel.inst.getStageExtraAwardsConfig(levelData.Id);
            mExtraBox.gameObject.SetActive(true);
            // Uses the per-level offset from the config when one exists, otherwise the container
            // origin.
            if (null != stageExtraAwardsConfig)
            {
                mExtraBox.transform.localPosition = new Vector3(stageExtraAwardsConfig.x, stageExtraAwardsConfig.y, 0);
            }
            else
            {
                mExtraBox.transform.localPosition = new Vector3(0, 0, 0);
            }
            mExtraBox.isEnabled = true;
            // The click handler captures this call's levelData. Clicking removes the novice-guide
            // "helper" effect, if present, before opening the gift view.
            mExtraBox.OnClickCallback = (GameObject obj) =>
            {
                if (mExtraBox.transform.Find("helper"))
                {
                    UnityEngine.Object.DestroyImmediate(mExtraBox.transform.Find("helper").gameObject);
                }
                OpenExtraAwardsView(levelData);
            };
            GameObject red = mExtraBox.transform.Find("red").gameObject;

            //---funOpen--begin
            FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.StarAward, mExtraBox.gameObject);
            //---funOpen--end

            UISprite spExtraBoxUi = mExtraBox.gameObject.GetComponent<UISprite>();
            // A finished extra gift shows the open-box sprite with no red dot. Otherwise the box
            // shows closed, and levelData.ExtraGiftRed decides the red dot.
            if (levelData.ExtraGiftGetFinish())
            {
                red.SetActive(false);
                spExtraBoxUi.spriteName = "em_box_open";
            }
            else
            {
                spExtraBoxUi.spriteName = "em_box";
                red.SetActive(levelData.ExtraGiftRed());
            }
            // InSrc "helper" is consumed (set to null) so the guide effect is attached only once;
            // the effect is named "helper" so the lookups above and below can find and destroy it.
            // Any other InSrc removes a leftover effect.
            if (!string.IsNullOrEmpty(LevelModel.inst.InSrc) && LevelModel.inst.InSrc.Equals("helper"))
            {
                LevelModel.inst.InSrc = null;
                Loader.getUIEffect("Novice_Guide/Novice_Guide", mExtraBox.transform, (g) =>
                {
                    g.name = "helper";
                });
            }
            else
            {
                if (mExtraBox.transform.Find("helper"))
                {
                    UnityEngine.Object.DestroyImmediate(mExtraBox.transform.Find("helper").gameObject);
                }
            }
        }
        else
        {
            mExtraBox.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the gift window under the root view's "levelLoad" node and passes it the level.
    /// </summary>
    private void OpenExtraAwardsView(LevelData levelData)
    {
        EMExtraGiftView EMExtraGiftWin = GetWidgets<EMExtraGiftView>(mEMExtraGiftViewPrefab, RootView.transform.Find("levelLoad"));
        EMExtraGiftWin.levelData = levelData;
        EMExtraGiftWin.AddEventListenerTarget(GlobalEvent.inst, eEventName.EMExtraGiftViewClose, (object[] msg) =>
        {
            updateEM();
        });
    }
}
