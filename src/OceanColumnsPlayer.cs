/*
 * Animates the fishing player through a small state machine held in mAType. Play separates attack
 * types (Normal, Kill, Super) from Hurt. Attacks start only from Idle, except Super, which always
 * overrides. Configs are looked up once and cached in mDic. InitEffect schedules the effect spawns
 * and a return to Idle after skillTime; the end of a Super also calls mRootView.SetRoleShow. Every
 * delayed callback checks this against null because a destroyed Unity object compares equal to
 * null.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// date： 20171012
/// desc：海钓玩家
/// </summary>
public class OceanColumnsPlayer : MonoBehaviour
{
	private Transform mEffectRoot; 			//特效根节点
	public  Animator  mAnim;  				//动画组件
    
    private OceanColumnsModel	mModel;		//数据层
	private OceanColumnsFightView mRootView;      //战场层

	
	/// <summary>
	/// Config cache keyed by the enum's integer value as a string, for example "3" for Super.
	/// </summary>
	private Dictionary<string, OceanColumnsPlayerConfig> mDic = new Dictionary<string,OceanColumnsPlayerConfig>();
	
	private AnimType 		mAType; 			//动画状态
	private float 			mHurtBeginTime;		

	private void Awake()
	{	
		//生命周期
		mAnim = transform.Find("root").GetComponent<Animator>();
		GameUtils.AddScript<RoleEffect>(mAnim.gameObject);
		mModel = OceanColumnsModel.inst;
		mAType =  AnimType.Idle;
		mEffectRoot =  mAnim.transform;
		
	}
	
	public void SetData(OceanColumnsFightView rootview)
	{
		mRootView = rootview;

	}
	
	//动画播放
	public void Play(AnimType animtype, float hurtBeginTime = 0, float hurtTime = 0)
	{
		// An enum's GetHashCode returns its underlying value, so Normal=1 and Hurt=4. Anything
		// below 4, including Idle=0, takes the attack branch.
		int itype = animtype.GetHashCode();
		mHurtBeginTime = hurtBeginTime;

		
		//攻击受伤冲突 ，受伤被正常攻击打断，正常攻击被> 受伤覆盖
		if (itype <  AnimType.Hurt.GetHashCode())
		{
			
			// Super may interrupt any current state, including a scheduled hurt. Normal and Kill
			// are dropped unless the player is idle.
			if (mAType == AnimType.Idle || animtype == AnimType.Super)
			{
				OceanColumnsPlayerConfig o = null;
				if(mDic.TryGetValue(itype.ToString(), out o))
				{
					
				}else
				{
					o = GameConfig.get<OceanColumnsPlayerConfig>(itype.ToString());
					if(o != null)
						mDic.Add(itype.ToString(),o);
				}
				
				mAType = animtype;
				
				//播放正常的攻击或受伤动作
				mAnim.Play(o.skillAnim);
				
				//消耗特效
				InitEffect(o);
			
				//播放普通攻击、击杀音效
				if(animtype == AnimType.Normal)
					Audio.PlaySound(mModel.OceanCon.attackMusic[0]);
				else if(animtype == AnimType.Kill)
					Audio.PlaySound(mModel.OceanCon.attackMusic[1]);
			}
		
		}else
		{
			if(mAType == AnimType.Idle)
			{
				mAType = animtype;
				
				// The state becomes Hurt immediately, so attacks are blocked during the
				// hurtBeginTime delay before the hurt clip plays.
				SetTimeout.add(mHurtBeginTime,() => {
					
					if(null == this)
					{
						return;
					}
					
					
					mAnim.Play("hurt");

					SetTimeout.add(hurtTime, () => {
						
						if(null == this)
						{
							return;
						}
						
						// Returns to idle only if nothing replaced Hurt meanwhile. If a Super took
						// over, its own skillTime timer restores Idle.
						if(mAType == AnimType.Hurt)
						{
							mAnim.Play("idle");
							mAType = AnimType.Idle;
						}
				});
				
				});
			}
		}
		
		
	}
	
	//动画类型
	public enum AnimType
	{
		Idle = 0,
		Normal,
		Kill,
		Super,
		Hurt
		
	}
	
	//技能特效
	private void InitEffect(OceanColumnsPlayerConfig con)
	{
		
		if(mModel.EffectCache.ContainsKey(con.effectName))
		{
			GameObject obj = mModel.EffectCache[con.effectName] as GameObject;
			InspectorEffectLinkTool effetLink = obj.GetComponent<InspectorEffectLinkTool>();
			
			// Each index i pairs delayTime[i] with effectARR[i] and effectOffset[i].
			for(int i=0; i< con.delayTime.Length; i++)
			{
				CreateEffect(i,effetLink,con);
			}

			if(mAType == AnimType.Super)
				Audio.PlaySound(mModel.OceanCon.attackMusic[2]);

			SetTimeout.add(con.skillTime, () => {
				if(null != this)
				{
					mAnim.Play("idle");
					AnimType prvType = mAType;
					mAType = AnimType.Idle;
					//发动技能后水波纹解除
					if (prvType == AnimType.Super && mRootView != null)
						mRootView.SetRoleShow();
				}
			});
		}
		
	}
	
	//延迟创建特效
	private void CreateEffect(int i, InspectorEffectLinkTool effetLink, OceanColumnsPlayerConfig con)
	{
		SetTimeout.add(con.delayTime[i], () => {
			
			if(this == null)
				return;
			
			Transform trans = effetLink.DicGet(con.effectARR[i]).Transf;
			
			
			if(trans != null)
			{

				GameObject effect = GameObject.Instantiate(trans.gameObject);
				effect.transform.parent = mEffectRoot;
				effect.transform.localScale = Vector3.one;
				// The player's own local position is cancelled, then InitPos is added. For
				// example, player (2,0), InitPos (5,1) and offset (1,1) give local (4,2,0).
				effect.transform.localPosition = -transform.localPosition + mModel.InitPos + new Vector3 (con.effectOffset[i][0], con.effectOffset[i][1]);
				
				//销毁
				DestroyEffect(con.skillTime, effect);

			}
		});

	}
	
	//销毁特效
	void DestroyEffect(float time, GameObject obj)
	{
		SetTimeout.add(time, () => {
			if(null != this && obj != null)
			{
				GameObject.Destroy(obj);
			}
		});
	}
	
} 
