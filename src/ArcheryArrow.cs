/*
 * Moves a fired arrow and turns its collisions into scoring events. CreateArrow aims and launches
 * the arrow from screen-space input, and Update then moves it through ArcheryGravity. A balloon
 * hit builds an ArcheryScoreData with configured multi-kill and combo bonuses. A hit on a border
 * ends the shot, resets the combo if nothing was hit, and schedules DesctroyThis. DesctroyThis
 * returns the GameObject to the manager's pool by arrow id. The combo count lives on the manager
 * and is shared across arrows; triggerBalloons counts hits for this arrow only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArcheryArrowData
{
	/// <summary>
	/// 射箭的唯一ID
	/// </summary>
    public string id;
	/// <summary>
	/// 发射时的坐标
	/// </summary>
    public Vector3 vec;
	/// <summary>
	/// 射箭速度比率
	/// </summary>
    public float speedRate;
}

/// <summary>
/// Position and combo count sent with the ArrowDestroy event.
/// </summary>
public class ArcheryDestroyData 
{    
    public Vector3 vec;  
    public int count;
}

public class ArcheryScoreData  
{
    public Vector3 vec;
    public ArcheryBalloonConfig balloonConfig;
    /// <summary>
    /// 该次得分数
    /// </summary>
    public long score;
	/// <summary>
	/// 连击加分
	/// </summary>
	public long comboScore;
	/// <summary>
	/// 连杀加分
	/// </summary>
	public long extraScore;
	/// <summary>
	/// 连杀数
	/// </summary>
	public int multiCount;
	/// <summary>
	/// 连击数
	/// </summary>
	public int comboCount;
}

public class ArcheryArrow : ArcheryObj
{
    public Transform m_Root;
    public ArcheryManager m_Manager;
    public ArcheryGravity m_Gravity;
    public ArcheryArrowConfig DB;

	protected GameObject m_GameObj;
	private ArcheryCollider m_Collider;

	/// <summary>
	/// Number of balloons this arrow has hit since Init; used as the multi-kill count.
	/// </summary>
	private int triggerBalloons = 0;

    private static ArcheryArrow inst;
	public static ArcheryArrow Inst { 
		get { if (inst == null) inst = new ArcheryArrow(); return inst; }
	}
	
	public ArcheryArrow() {}

    public virtual void Init(ArcheryManager _manager, Transform root, ArcheryArrowConfig configData)
    {
        m_Manager = _manager;
		m_Root = root;
        DB = configData;
		triggerBalloons = 0;
    }

    public virtual void Update(float time)
    {       
        // Gravity advances only between CreateArrow and DesctroyThis, the span in which both the
        // root and the object are set.
        if (m_Root != null)
        {
            if (m_GameObj != null)
            {
                if (m_Gravity != null)
                {
                    m_Gravity.Update(time);
                }
            }
        }
    }

    protected Vector2[] ParseRoleLimitPos(float[][] limitPos)
    {
        // Only the first two pairs of limitPos are read; each pair must hold at least two values.
        Vector2[] roleLimitPos = new Vector2[2];

        Vector2 pos1 = new Vector2(limitPos[0][0], limitPos[0][1]);
        Vector2 pos2 = new Vector2(limitPos[1][0], limitPos[1][1]);

        roleLimitPos[0] = pos1;
        roleLimitPos[1] = pos2;

        return roleLimitPos;
    }	

	public virtual void CreateArrow(GameObject gameObj, Vector3 vec, float rate, float maxSpeed)
    {
        m_GameObj = gameObj;
		m_GameObj.name = string.Format ("ArcheryArrow:"+DB.id);
		m_GameObj.transform.parent = m_Root;
		m_GameObj.transform.localPosition = Vector3.zero;
		// The target is given in screen space, so the root is also projected to the screen before
		// the direction is taken.
		Vector3 uiVec = UICamera.mainCamera.WorldToScreenPoint(m_Root.position);
		Vector3 tmpVec = vec - uiVec;
		float rotateAngle = Vector3.Angle (Vector3.right, tmpVec);
		// Vector3.Angle is unsigned (0–180), so a target below the root flips the sign to rotate
		// clockwise.
		rotateAngle = tmpVec.y < 0 ? -rotateAngle : rotateAngle;
		m_GameObj.transform.Rotate(Vector3.forward, rotateAngle);
		m_GameObj.transform.localScale = new Vector3(DB.objScale[0], DB.objScale[1], DB.objScale[2]);
		m_GameObj.SetActive(true);
		Component comp = GameUtils.AddScript(m_GameObj, typeof(ArcheryCollider).FullName);
		m_Collider = comp as ArcheryCollider;
		m_Collider.onArcheryTrigger += OnArcheryTrigger;
		m_Gravity = new ArcheryGravity(this, m_GameObj.transform, DB.gravity, ParseRoleLimitPos(DB.limitPos));
		Vector3 forceVec = Vector3.zero;
		// Speed is speedRate*rate, capped at maxSpeed. For example, speedRate 10 and rate 1.5 give
		// 15; with maxSpeed 12 the force has magnitude 12.
		if (maxSpeed < DB.speedRate * rate) {
			//爆炸符最大速度限制
			forceVec = tmpVec.normalized * maxSpeed;
		} else {
			forceVec = tmpVec.normalized * DB.speedRate;
			forceVec *= rate;
		}
		m_Gravity.SetForce (forceVec, true);
    }

	public virtual void ResetTime(float time, bool pauseFlag)
	{
		m_Gravity.ResetStartTime (time, pauseFlag);
	}

    protected void OnArcheryTrigger(GameObject gameObj)
    {
		if (gameObj.name.Contains ("ArcheryBalloon:")) {
			triggerBalloons++;
			// The shared combo count rises once per arrow, on its first balloon only, however many
			// balloons the arrow passes through.
			if (triggerBalloons == 1) {
				m_Manager.m_ComboCount++;
			}
			string balloonID = gameObj.name.Replace ("ArcheryBalloon:", "");
			ArcheryBalloonConfig balloonConfig = Config.get<ArcheryBalloonConfig>(balloonID);
			ArcheryScoreData data = new ArcheryScoreData
			{
				vec = gameObj.transform.position,
				multiCount = triggerBalloons,
				comboCount = m_Manager.m_ComboCount,
				balloonConfig = balloonConfig,
				score = balloonConfig.score
			};
			//连杀加分
			Dictionary<string, ConfigData> killMultiConfig = new Dictionary<string, ConfigData>();
			killMultiConfig = Config.getConfig<ArcheryKillMultiConfig>();
			foreach (ConfigData configData in killMultiConfig.Values) {
				ArcheryKillMultiConfig killMultiData = configData as ArcheryKillMultiConfig;
				// The multi-kill bonus comes from the entry whose type matches the balloon's
				// killMultiID and whose count equals this arrow's hit count. If several entries
				// match, the last one iterated wins.
				if(killMultiData.type.Equals(balloonConfig.killMultiID) && data.multiCount == killMultiData.count){
					data.extraScore = killMultiData.addScore;
				}
			}
			//连击加分
			Dictionary<string, ConfigData> mulitHitConfig = new Dictionary<string, ConfigData>();
			mulitHitConfig = Config.getConfig<ArcheryMultipleeHitConfig>();
			foreach (ConfigData configData in mulitHitConfig.Values) {
				ArcheryMultipleeHitConfig mulitHitData = configData as ArcheryMultipleeHitConfig;
				// The combo bonus comes from an entry whose inclusive range
				// hitCount[0]..hitCount[1] contains the combo count; later matches overwrite
				// earlier ones.
				if(data.comboCount >= mulitHitData.hitCount[0] && data.comboCount <= mulitHitData.hitCount[1]){
					data.comboScore = mulitHitData.addScore;
				}
			}
			
			ArcheryEventArgs e = new ArcheryEventArgs();
			e.args = new object[] { data };
			m_Manager.m_ArcheryEvent.Dispatch(eEventName.ArrowHitTarget, new object[] { e });
		}

        if (gameObj.name.Contains("Border"))
        {
			// A border reached with no balloon hit resets the shared combo to zero before the
			// count is reported.
			if(triggerBalloons <= 0){
				//攻击没中目标则清除连击
				m_Manager.m_ComboCount = 0;
			}
			ArcheryDestroyData data = new ArcheryDestroyData
			{				
				vec = gameObj.transform.position,    
				count = m_Manager.m_ComboCount
			};
			ArcheryEventArgs e = new ArcheryEventArgs();
			e.args = new object[] { data };
			m_Manager.m_ArcheryEvent.Dispatch(eEventName.ArrowDestroy, new object[] { e });

			// The destroy runs after 0.1 seconds through SetTimeout; DesctroyThis removes this
			// timeout in case it is called directly.
			SetTimeout.add(0.1f, DelayDesctroy, true, true);
        }       
    }
	
	protected void DelayDesctroy() {
		DesctroyThis ();
	}

    public override void DesctroyThis()
    {
		// A null DB marks an arrow that is already returned, so a second call does nothing.
		if(DB == null) return;
		GameObject.Destroy(m_GameObj.GetComponent<ArcheryCollider>());
		m_GameObj.SetActive(false);
		// The pooled object is hidden and moved far off screen before being stored under its arrow
		// id for reuse.
		m_GameObj.transform.localPosition = new Vector3(0, 100000, 0);
		if(m_Manager.m_ArrowObj.ContainsKey(DB.id)){
			m_Manager.m_ArrowObj[DB.id].Add(m_GameObj);
		}else{
			List<GameObject> list = new List<GameObject>();
			list.Add(m_GameObj);
			m_Manager.m_ArrowObj.Add(DB.id, list);
		}
		m_Manager.m_ArcheryEvent.Dispatch(eEventName.DisposeArcheryObj, new object[]{ArcheryObjType.Arrow, this});
		// References are cleared only after DB.id has been used to pool the object and the dispose
		// event has been sent.
		m_Root = null;
		DB = null;
		m_Gravity = null;
		SetTimeout.remove (DelayDesctroy, false);
    }

	
	public void Reset(){
		m_Root = null;
		DB = null;
		m_Gravity = null;
		SetTimeout.remove (DelayDesctroy, false);
		// Unlike DesctroyThis, this destroys the GameObject outright instead of pooling it.
		GameObject.Destroy(m_GameObj);
	}
}
