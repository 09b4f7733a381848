/*
 * Plays a star-up result screen for a role. Awake caches child widgets and hides templates and the
 * parts shown later, and InitRisesStarView starts a chain of timed steps. Stars appear at 0.5s,
 * then attribute rows from 0.8s at one every 0.3s, then NewSkillAnim reveals any new skill and
 * finally sets isOver. Until isOver is set, clicks on the background and on the share button do
 * nothing. The HeroRoleView buttons are hidden in Awake and shown again in OnDestroy, so those two
 * calls must stay paired.
 */
using UnityEngine;
using System.Collections.Generic;

public class RisesStarView : BaseView
{
	public FUITexture roleIcon;
	private FUITexture m_backGround;
	private Transform mTransform;
	private FUIButton m_btnContinu;

	private UITable m_starTable;
	public UIGrid downContentTemp;
	public GameObject attribute;
	public GameObject flystar;
	public Transform endStar;

	private Transform mNewSkillContent;
	public GameObject m_newSkill;
	public GameObject m_NewSkill;
	public FUILabel m_skillTitleLabel;
	public FUITexture m_skillIcon;
	public FUILabel m_skillDescription;

	/// <summary>
	/// Set only at the end of NewSkillAnim. It gates both closing and sharing, so neither works
	/// while the sequence is still running.
	/// </summary>
	private bool isOver = false;
	private FUIButton shareBtn;

	private GameObject _Tips;


	protected override void Awake ()
	{
		base.Awake ();
		mTransform = this.transform; 
		m_backGround = mTransform.Find("Content/BackGround").GetComponent<FUITexture>();
		roleIcon = mTransform.Find("Content/RoleRoot/Role").GetComponent<FUITexture>();
		m_btnContinu = m_backGround.GetComponent<FUIButton>();
		shareBtn = Utils.FindObj<FUIButton>(mTransform,"Content/shareBtn");
		m_starTable = mTransform.Find("Content/endStar/starTable").GetComponent<UITable>();
		downContentTemp = mTransform.Find("Content/DownContent/DownContentTemp").GetComponent<UIGrid>();
		this.attribute = mTransform.Find ("Content/DownContent/attribute").gameObject;
		// The attribute row and the star below are templates that get cloned later. The originals
		// are kept inactive so they never show themselves.
		this.attribute.SetActive (false);
		this.flystar = mTransform.Find ("Content/endStar/star").gameObject;
		this.endStar = mTransform.Find ("Content/endStar");
		mNewSkillContent = Utils.FindObj<Transform>(mTransform,"Content/NewSkillContent");
		m_newSkill = mTransform.Find("Content/NewSkillContent/newSkill").gameObject;
		m_NewSkill = mTransform.Find("Content/NewSkillContent/NewSkill").gameObject;
		// Stays hidden until NewSkillAnim. That method also reveals the icon, title and
		// description hidden below, one at a time.
		m_NewSkill.SetActive(false);
		m_skillTitleLabel = mTransform.Find("Content/NewSkillContent/newSkill/title/skillTitleLabel").GetComponent<FUILabel>();
		m_skillIcon = mTransform.Find("Content/NewSkillContent/newSkill/skillIconBack/skillIcon").GetComponent<FUITexture>();
		m_skillDescription = mTransform.Find("Content/NewSkillContent/newSkill/skillDescription").GetComponent<FUILabel>();
		m_skillTitleLabel.gameObject.SetActive(false);
		m_skillIcon.gameObject.SetActive(false);
		m_skillDescription.gameObject.SetActive(false);
		_Tips = this.transform.Find ("Content/Title/Tips").gameObject;
		_Tips.gameObject.SetActive(false);
		// Hides the hero view's buttons while this screen is open; OnDestroy shows them again.
		HeroRoleView view = getView<HeroRoleView> ();
		view.OnShowOrHideBtn (false);

		isOver = false;
	}
	protected override void OnShow ()
	{
		base.OnShow ();
		// flystar is only the clone source, so it is hidden here, and each clone is activated in
		// flystarEffect.
		flystar.SetActive (false);
		m_btnContinu.OnClickCallback = onClickMask;
		m_backGround.load("BgTexture/tex_0");
	}
	public void OnDestroy()
	{
		HeroRoleView view = getView<HeroRoleView> ();
		view.OnShowOrHideBtn (true);
	}
	void onClickMask(GameObject arg0)
	{
		if (isOver) 
		{
			Close ();
		}
	}

	private RisesStarInfo mRisesStarInfo;
	/// <summary>
	/// Call this with the data to display after the view exists. It stores the info for the share
	/// button and NewSkillAnim, then schedules every timed step of the sequence.
	/// </summary>
	public void InitRisesStarView(RisesStarInfo risesStarInfo)
	{
		this.mRisesStarInfo = risesStarInfo;

		shareBtn.OnClickCallback = (GameObject arg0) => 
		{
			if (isOver)
			{
				GlobalEvent.dispatch(eEventName.ShareShow,eShareStyle.RoleUpStar,mRisesStarInfo);
			}
		};

		RoleConfig roleInfo = GameConfig.get<RoleConfig> (HeroRoleModel.inst.m_currentRoleConfig.Sid);
		if (roleInfo != null)
			this.roleIcon.load (roleInfo.iconShow, () => 
			{
				this.roleIcon.MakePixelPerfect ();
				roleInfo.OnMakeTransformPerfect (this.roleIcon,true);
			});
		flystarEffect(risesStarInfo);
		DoShowNewSkill(risesStarInfo);
		InstantiateRisesStarInfo(risesStarInfo.attrRisesCount,risesStarInfo.attrName,risesStarInfo.cAttrNum,risesStarInfo.nAttrNum,risesStarInfo.addHowMuch);

		GlobalEvent.dispatch (eEventName.FightTipsShow, HeroRoleModel.inst.mRoleData.ChangeFighting, new Vector3(-310, 0));
		
		// After 0.5s, shows one floating text tip for each stat-up row of the current star and
		// qualification, skipping the two attack strength stats.
		this.DelayRun(0.5f, () => 
		{
			RoleStarConfig roleStarConfig = GameConfig.get<RoleStarConfig>(HeroRoleModel.inst.mRoleData.baseData.Sid + HeroRoleModel.inst.mRoleData.Star);         
			RoleData roleData = HeroRoleModel.inst.mRoleData;
			for (int i=0; i < roleStarConfig.upProp [roleData.AddQualifications].Length; i++)
			{
				if(!roleStarConfig.upProp[roleData.AddQualifications][i][0].Equals("PAttackStrength") && !roleStarConfig.upProp[roleData.AddQualifications][i][0].Equals("MAttackStrength"))
				{
					string msg = Lang.get(roleStarConfig.upProp[roleData.AddQualifications][i][0])+"+"+roleStarConfig.upProp[roleData.AddQualifications][i][1];
					// The delay uses i, so a skipped row leaves a gap. If row 1 is skipped, rows 0
					// and 2 show their tips at 0s and 0.6s.
					SetTimeout.add(i * 0.3f, () =>
					{
						// Unity's overloaded equality makes a destroyed view compare equal to
						// null, so a tip that fires after the screen closes does nothing.
						if (null == this) return;
						msg = "["+GameUtils.ColorToString(new Color(70/255f, 228/255f, 65/255f))+"]"+msg+"[-]";
						GlobalEvent.dispatch(eEventName.TextTipsShow, msg, new Vector3(-370, -60), new Vector2(1, 1), new Vector3(9, 8, 9), 20);
					}, true, true);
				}
			}
		});

	}

	/// <summary>
	/// Only the first new skill is filled in. Its widgets stay hidden until NewSkillAnim reveals
	/// them.
	/// </summary>
	private void DoShowNewSkill (RisesStarInfo starInfo)
	{
		if(starInfo.m_newSkills.Length > 0)
		{
			this.m_skillTitleLabel.setText(starInfo.m_newSkills[0].baseData.name);
			this.m_skillIcon.load(starInfo.m_newSkills[0].baseData.icon);
			this.m_skillDescription.setText(starInfo.m_newSkills[0].baseData.desc);
		}
	}

	/// <summary>
	/// The skill panel shows at once, the icon at 0.2s and the text at 0.4s, and isOver is set at
	/// 0.6s. With no new skill, isOver is set after 0.2s. The Tips object appears at the same
	/// moment isOver is set.
	/// </summary>
	private void NewSkillAnim ()
	{
		if(mRisesStarInfo.m_newSkills.Length > 0)
		{
			m_NewSkill.gameObject.SetActive(true);
			
			DelayRun(0.2f,()=>{
				m_skillIcon.gameObject.SetActive(true);
			});
			
			DelayRun(0.4f,()=>{
				m_skillTitleLabel.gameObject.SetActive(true);
				m_skillDescription.gameObject.SetActive(true);
				
				DelayRun(0.2f,()=>{
					isOver = true;
					_Tips.gameObject.SetActive(true);
				});
			});
		}
		else 
		{
			DelayRun(0.2f,()=> 
			{
				isOver = true;
				_Tips.gameObject.SetActive(true);
			});
		}
	}

	private void flystarEffect(RisesStarInfo StarInfo)
	{
		this.DelayRun(0.5f, ()=>
		{
			// Adds cStarLevel + 1 star clones and enables the animator only on the last one. For
			// cStarLevel 2 that gives three stars, with the third animated.
			for (int i=0; i<StarInfo.cStarLevel + 1; i++) 
			{
				GameObject go = NGUITools.AddChild(m_starTable.gameObject, flystar);
				go.SetActive(true);
				if(i == StarInfo.cStarLevel) 
				{
					go.transform.GetComponentInChildren<Animator>().enabled = true;
				}
			}
			// Lays out the clones in the table after all of them have been added.
			m_starTable.Reposition ();
		});
	}
	private void InitRoleInfo()
	{
		var role = GameConfig.get<RoleConfig> (HeroRoleModel.inst.m_currentRoleConfig.Sid);
		var roleShow = ShowRoleEx.Create(role, null, (showRole) =>
		                                 {
			showRole.transform.localPosition = Vector3.zero;
		});
	}

	/// <summary>
	/// Index into the attribute lists, shared by the delayed row callbacks. Each callback takes the
	/// next entry, so rows are filled in the order the callbacks fire.
	/// </summary>
	private int _currentIndex = 0;
	private void InstantiateRisesStarInfo(int attrRisesCount,List<string> attrName,List<string> cAttrNum,List<string> nAttrNum,List<string> addHowMuch)
	{
		this._currentIndex = 0;
		// Removes the rows from any earlier call before the new ones are added.
		ClearContent(downContentTemp.gameObject);
		DelayRun (0.8f, () => 
		{
			for(int i =0; i<attrRisesCount;i++) 
			{
				DelayRun(i*0.3f,()=>
				{
					GameObject go = Object.Instantiate(this.attribute);
					go.gameObject.SetActive(true);
					go.transform.parent = this.downContentTemp.transform;
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;
					InitRisesStarInfo(go,attrName[_currentIndex],cAttrNum[_currentIndex],nAttrNum[_currentIndex],addHowMuch[_currentIndex]);
					_currentIndex+=1;
					downContentTemp.Reposition();
				});
			}
		});

		// Fires just as the last row's delay ends. For 3 rows, the rows come at 0.8s, 1.1s and
		// 1.4s, and NewSkillAnim runs at 1.7s.
		DelayRun (0.8f+ 0.3f * attrRisesCount, () =>
		{
			NewSkillAnim();
		});
	}
	private void InitRisesStarInfo(GameObject info,string attrName,string cAttrNum,string nAttrNum,string addHowMuch)
	{
		// The gain is next minus current, with two decimals. Current "10" and next "12.5" give
		// "2.50", which is shown as "10 +2.50" in two colours.
		string tempNum = (Utils.StrToFloat(nAttrNum) - Utils.StrToFloat(cAttrNum)).ToString("f2");
		InitInfoData(info,"currentLabel",attrName + ":");
		InitInfoData(info,"currentLabel/Label","[D2BF9A]"+cAttrNum+"[-]"+"[38C03E] +"+tempNum+"[-]");
		InitInfoData(info,"nextLabel" ,nAttrNum);
	}

	/// <summary>
	/// Sets the text of the FUILabel found at path under the row. It logs instead when either the
	/// child or its label is missing.
	/// </summary>
	private void InitInfoData(GameObject info,string path,string text)
	{
		Transform transform = info.transform.Find(path);
		FUILabel infoLabel = transform != null ? transform.GetComponent<FUILabel>() : null;
		if(transform!=null && infoLabel != null)
		{
			infoLabel.text = text;
		}
		else 
		{
			Log.l("findCurrentLabel OR currentLabelObj is null!");
		}
	}

	/// <summary>
	/// Destroys every child of content; a null content is ignored.
	/// </summary>
	public void ClearContent(GameObject content)
	{
		if(content==null)return;
		for (int i = 0; i < content.transform.childCount; i++)
		{
			GameObject go = content.transform.GetChild(i).gameObject;
			GameObject.Destroy(go);
		}
	}
}
