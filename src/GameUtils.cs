/*
 * Gathers helpers that screens call directly: reflection-based component and property access, NGUI
 * widget styling by quality tier, experience and level lookups over config tables, time and number
 * formatting, and building item acquisition entries with click handlers. Many helpers read shared
 * singletons such as GameConfig, Config, BagModel, RoleSkinModel and FunOpenManager, and return
 * strings, colors or lists without keeping state of their own. The only shared state is the three
 * private fields behind the rolling fight-number display, which SetFightNum and SetFi update
 * across timed callbacks. The battle event helpers work as a pair: IgnoreBattleViewEvent strips
 * and records handlers, and AddIgnoreBattleViewEvent later reattaches the list it returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using UnityEngine;
using BattleSystem;
using MiniJSON;

public static class GameUtils
{
	/// <summary>
	/// Accumulated roll time; SetFightNum adds 0.01 per redraw, and SetFi keeps stepping only while
	/// this stays at or below 0.1.
	/// </summary>
	private static float mFinghtTime = 0f;
	/// <summary>
	/// Number currently drawn during the roll; SetFi moves it one unit toward mFightNum per step,
	/// and a non-rolling SetFightNum stores the value it drew here.
	/// </summary>
	private static int mLastFightNum = 0;
	/// <summary>
	/// Target value of the roll, starting at -1.
	/// </summary>
	private static int mFightNum = -1;

	/// <summary>
	/// 根据脚本名字获取脚本类型
	/// </summary>
	/// <returns>The type.</returns>
	/// <param name="name">Name.</param>
	public static System.Type getType(string name)
	{
		// Resolves a script type by name through Runtime.GetType; GetComponentScript and the
		// string AddScript overload pass their script name straight through here.
		return Runtime.GetType(name, false);
	}

    /// <summary>
    /// 根据 物体 和  脚本名字 获取脚本
    /// </summary>
    /// <returns>The script.</returns>
    /// <param name="go">Go.</param>
    /// <param name="name">Name.</param>
    public static Component GetComponentScript(GameObject go, string script)
    {
        // The name is resolved to a Type first, so the lookup depends on getType finding that
        // name.
        Type type = getType(script);
        return go.GetComponent(type);
    }

    //设置灰色
    /// <summary>
    /// Sets the bтn gary.  是否能点
    /// </summary>
    /// <param name="isDisableClick">If set to <c>true</c> is disable click.</param>
	public static void SetBtnGary(FUIButton btn, bool isDisableClick, bool isGray = true)
	{
		// Both branches set the button state, passing isDisableClick through, and tint the
		// UISprite on the same object through SetSpritGary.
		UISprite uiSprite = btn.GetComponent<UISprite>();
		if (isGray)
		{
            btn.SetBttonDisableState(UIButtonColor.State.Disabled, isDisableClick);
			SetSpritGary(uiSprite, true);
		}
		else 
		{
            btn.SetBttonDisableState(UIButtonColor.State.Normal, isDisableClick);
			SetSpritGary(uiSprite, false);
		}
	}

	  /// <summary>
    /// 添加脚本到gameobject
    /// </summary>
    /// <returns>The script.</returns>
    /// <param name="go">Go.</param>
    /// <param name="name">Name.</param>
    public static Component AddScript(GameObject go,string script)
    {
        // This string overload is the base that the Transform, MonoBehaviour and generic overloads
        // all funnel into, each reducing its target to a GameObject.
        Type type = getType(script);
        return go.AddComponent(type);
    }

    // 添加脚本
    public static Component AddScript(Transform transf, string script)
    {
        return AddScript(transf.gameObject, script);
    }   

    public static Component AddScript(MonoBehaviour mono, string script)
    {
        return AddScript(mono.gameObject, script);
    }

    /// <summary>
    /// 添加脚本
    /// </summary>
    /// <returns>The script.</returns>
    /// <param name="go">Go.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T AddScript<T>(GameObject go) where T : Component
    {
        // Uses the full name, namespace included, so getType receives the same string typeof(T)
        // reports; the as cast yields null if the added component is not a T.
        string script = typeof(T).FullName;
        return AddScript(go, script) as T;
    }

    /// <summary>
    /// 添加脚本
    /// </summary>
    /// <returns>The script.</returns>
    /// <param name="transf">Transf.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T AddScript<T>(Transform transf) where T : Component
    {
        // Same as the GameObject generic overload, routed through the Transform overload.
        string script = typeof(T).FullName;
        return AddScript(transf, script) as T;
    }
	
	/// <summary>
	/// Coroutine that waits one frame before running c; yielding 0 resumes on the next frame, and
	/// nothing happens until it is passed to StartCoroutine.
	/// </summary>
	public static IEnumerator delayFrameRun(CallBack c)
	{
		yield return 0;
		c();
	}
	
	
	/// <summary>
	/// Same as above but waits the given number of seconds, which WaitForSeconds measures in scaled
	/// time.
	/// </summary>
	public static IEnumerator delayFrameRun(float seconds, CallBack c)
	{
		yield return new WaitForSeconds(seconds);
		
		c();
	}

	public static GameObject AddChild(GameObject child, Transform parent)
	{
		// Clones child; SetParent with worldPositionStays false keeps the clone's local position,
		// rotation and scale under the new parent. A null parent leaves the clone at the scene
		// root.
		GameObject go = UnityEngine.Object.Instantiate(child);
		if(parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="modifyObj">因为数值成长的对象</param>
	/// <param name="baseObj">项目的原始数据</param>
	/// <param name="propName">数值调整的key名字</param>
	/// <param name="propValue">数值调整的公式</param>
	public static void setProp(object modifyObj, object baseObj, string[] propName, string[] propValue)
	{
		// For each name, reads a public property on modifyObj and a public field of the same name
		// on baseObj, both truncated to int, feeds them with propValue[i] into Utils.PropFormat
		// and writes the int result back to the property. propName and propValue are indexed
		// together, so propValue needs at least as many entries; a name missing on either object
		// makes GetProperty or GetField return null and the GetValue call after it throw.
		System.Type objModifyType = modifyObj.GetType();
		for(int i = 0; i < propName.Length; i++)
		{
			System.Reflection.PropertyInfo objModifyPropertyInfo = objModifyType.GetProperty(propName[i]);
			int modifyPropertyValue = (int)Utils.ObjToFloat(objModifyPropertyInfo.GetValue(modifyObj, null));

			System.Reflection.FieldInfo objBaseFieldInfo = baseObj.GetType().GetField(propName[i]);
			int basePropertyValue = (int)Utils.ObjToFloat(objBaseFieldInfo.GetValue(baseObj));
			objModifyPropertyInfo.SetValue(
				 modifyObj, 
				 (int)Utils.PropFormat(propValue[i], modifyPropertyValue, basePropertyValue),
				null
			);
		}
	}

	/// <summary>
	/// Same write as above, but each row of propValue is a pair of property name and formula. When
	/// baseObj has no field of that name, the base value falls back to the current property value,
	/// so the formula sees the same number twice.
	/// </summary>
	public static void setProp(object modifyObj, object baseObj, string[][] propValue)
	{
		System.Type objModifyType = modifyObj.GetType();
		for(int i = 0; i < propValue.Length; i++)
		{
			System.Reflection.PropertyInfo objModifyPropertyInfo = objModifyType.GetProperty(propValue[i][0]);
			
			int modifyPropertyValue = (int)Utils.ObjToFloat(objModifyPropertyInfo.GetValue(modifyObj, null));


			System.Reflection.FieldInfo objBaseFieldInfo = baseObj.GetType().GetField(propValue[i][0]);
            
            float basePropertyValue = modifyPropertyValue;
			if(objBaseFieldInfo != null)
                basePropertyValue = Utils.ObjToFloat(objBaseFieldInfo.GetValue(baseObj));

			objModifyPropertyInfo.SetValue(
				 modifyObj, 
				 (int)Utils.PropFormat(propValue[i][1], modifyPropertyValue, basePropertyValue),
				null
			);
		}
	}

	/// <summary>
	/// Unlike setProp, the formula result is added to the property's current value instead of
	/// replacing it. Example: a property at 100 whose formula yields 25 ends at 125.
	/// </summary>
	public static void addProp(object modifyObj, object baseObj, string[][] propValue)
	{
		System.Type objModifyType = modifyObj.GetType();
		for(int i = 0; i < propValue.Length; i++)
		{
			System.Reflection.PropertyInfo objModifyPropertyInfo = objModifyType.GetProperty(propValue[i][0]);
			
			int modifyPropertyValue = (int)Utils.ObjToFloat(objModifyPropertyInfo.GetValue(modifyObj, null));

			System.Reflection.FieldInfo objBaseFieldInfo = baseObj.GetType().GetField(propValue[i][0]);
            
            float basePropertyValue = modifyPropertyValue;
			if(objBaseFieldInfo != null)
                basePropertyValue = Utils.ObjToFloat(objBaseFieldInfo.GetValue(baseObj));


			// Read again as float here; modifyPropertyValue above holds the same value already
			// truncated to int for the formula.
			float beforeValue = Utils.ObjToFloat(objModifyPropertyInfo.GetValue(modifyObj, null));

			objModifyPropertyInfo.SetValue(
				 modifyObj, 
				 beforeValue + (int)Utils.PropFormat(propValue[i][1], modifyPropertyValue, basePropertyValue),
				null
			);
		}
	}

	/// <summary>
	/// Only computes: sums the truncated FUtils.PropFormat result of each row, using nowV as the
	/// current value and the matching baseData field as base, or 0 when baseData has no such field,
	/// and returns the total. roleData itself is not written to. Example: two rows yielding 12.7
	/// and 3.2 return 15, since each is truncated before summing.
	/// </summary>
	public static int AddPropByRoleSid(RoleData roleData, float nowV, string[][] propValue)
	{
		int sum = 0;
		System.Type objModifyType = roleData.GetType();
		for (int i = 0; i < propValue.Length; i++)
		{
			System.Reflection.PropertyInfo objModifyPropertyInfo = objModifyType.GetProperty(propValue[i][0]);
			System.Reflection.FieldInfo objBaseFieldInfo = roleData.baseData.GetType().GetField(propValue[i][0]);
			float basePropertyValue = 0;
			if (objBaseFieldInfo != null)
			{
				basePropertyValue = Utils.ObjToFloat(objBaseFieldInfo.GetValue(roleData.baseData));
			}
			float beforeValue = Utils.ObjToFloat(objModifyPropertyInfo.GetValue(roleData, null));
			// 0.01 is passed as FUtils.PropFormat's fourth argument; the int cast truncates toward
			// zero.
			int addValue = (int)FUtils.PropFormat(propValue[i][1], nowV, basePropertyValue, 0.01d);
			sum += addValue;
		}

		return sum;
	}

	/// <summary>
	/// item容器 根据 显示个数 调整 item 显示个数和 内容
	/// </summary>
	/// <param name="parent">item的容器</param>
	/// <param name="itemPrefab">item的预制对象</param>
	/// <param name="itemCount">显示item的个数</param>
	/// <param name="loadItemCall">加载数据的回调 参数 加载对象（每一个item对象）、index 序号、 new 是否是新建</param>
	public static void LoadItems(Transform parent, Transform itemPrefab, int itemCount, CallBack<GameObject,int,bool> loadItemCall)
	{ 
		// Reuses existing children of parent in order and clones itemPrefab only when more are
		// needed, so the child count never shrinks. Example: 3 children and itemCount 5 reuse
		// indices 0 to 2 with the new flag false and create 3 and 4 with it true; 3 children and
		// itemCount 2 show 0 and 1 and deactivate 2. loadItemCall runs only for items left active.
		bool newItem = false;
		int prefabCount = parent.transform.childCount;
		if(itemCount > prefabCount)
		{
			// Growing branch: every existing child index is in range here because itemCount
			// exceeds the child count.
			for(int i = 0; i < itemCount; ++i)
			{
				GameObject item = null ;
				
				if( i < prefabCount ) // 存在
				{
					item = parent.transform.GetChild(i).gameObject;
					item.SetActive(true);
					
					newItem = false;
				}
				else  // 新建
				{
					// NGUITools.AddChild parents the clone under parent, where it becomes the last
					// child, so its index matches i on later calls.
					item = NGUITools.AddChild (parent.gameObject, itemPrefab.gameObject);
					newItem = true;
				}
				
				if(loadItemCall != null)
					loadItemCall(item, i, newItem);
			}    
			
		}
		else
		{
			// Shrinking or equal branch: newItem stays false throughout, since nothing is created.
			for(int i = 0; i < prefabCount;++i)
			{
				GameObject item = parent.GetChild(i).gameObject;
				
				if(i >= itemCount)
				{
					item.SetActive(false);
				}
				else
				{
					item.SetActive(true);
					
					if(loadItemCall != null)
						loadItemCall(item, i, newItem);
				}
				
			}
		}
	}

	public static Dictionary<string, CoatProperty> GetShowProperList(Dictionary<string, CoatProperty> mProps)
	{
		// Builds a display copy: entries whose key has a ProperConvertConfig become a new
		// CoatProperty under convertKey, with the value times convertCoeff rounded to 4 places and
		// maxValue times convertMaxCoeff; other entries are copied by reference. Example: value
		// 0.35 with coefficient 100 shows as 35 under the converted key. The input dictionary is
		// not modified.
		Dictionary<string, CoatProperty> newProps = new Dictionary<string, CoatProperty>();
		foreach (KeyValuePair<string, CoatProperty> pair in mProps)
		{
			var temp = pair.Value;
			ProperConvertConfig convert = null;
			//1:转换数值
			if (GameConfig.contains<ProperConvertConfig>(temp.key))
			{
				convert = GameConfig.get<ProperConvertConfig>(temp.key);
				// Several source keys may convert to the same shown key; the first one seen is
				// kept, and later ones only log an error when their scaled value differs from it
				// by more than 1e-7.
				if (newProps.ContainsKey(convert.convertKey) && newProps[convert.convertKey].type == convert.convertType)
				{
					if (Math.Abs(newProps[convert.convertKey].value - temp.value * convert.convertCoeff) > 0.0000001)
						Log.error("property item convert to show not matching!");
				}
				else
				{
					CoatProperty newProp = new CoatProperty();
					newProp.id = temp.id;
					newProp.key = convert.convertKey;
					newProp.name = convert.convertName;
					newProp.type = convert.convertType;
					newProp.value = FMath.Round((temp.value * convert.convertCoeff), 4);
					newProp.maxValue = temp.maxValue * convert.convertMaxCoeff;
					newProps.Add(convert.convertKey, newProp);
				}
			}
			else
			{
				newProps.Add(pair.Key, pair.Value);
			}
		}
		return newProps;
	}

	public static string GetClothTypeName(int clothType)
	{
		// The cloth type number is used as the config key string, and fullName is read from the
		// returned entry directly.
		return GameConfig.get<ClothTypeConfig>(clothType.ToString()).fullName;
	}

    /// <summary>
    /// 根据职位的类型，获取对应的SpriteName
    /// </summary>
    /// <param name="type">职位类型</param>
    /// <returns></returns>
    public static string GetRolePosSpriteName(DefRole.eRolePosType type)
    {
        // Maps the seat position to its tip sprite; any other value returns an empty string. The
        // RoleConfig overload further down gives the same names.
        switch (type)
        {
            case DefRole.eRolePosType.Far:
                return "tip_back";

            case DefRole.eRolePosType.Middle:
                return "tip_middle";

            case DefRole.eRolePosType.Near:
                return "tip_front";

            default:
                return string.Empty;
        }
    }

	//3D摄像机 转UI摄像机 
	public static Vector3 toUICameraPos(Camera camera, Vector3 pos)
	{
		// NaN in the input or in the screen projection returns Vector3.zero, which callers cannot
		// tell apart from a real origin.
		if(float.IsNaN(pos.x) || float.IsNaN(pos.y) || float.IsNaN(pos.z))
			return Vector3.zero;
		// World to screen through the 3D camera, then screen to world through the current NGUI
		// camera; z is flattened to 0 so the point sits on the UI plane.
		pos = camera.WorldToScreenPoint(pos);
		if(float.IsNaN(pos.x) || float.IsNaN(pos.y) || float.IsNaN(pos.z))
			return Vector3.zero;
		pos = UICamera.currentCamera.ScreenToWorldPoint(pos);
		pos.z = 0;
		return pos;
	}

	//3D摄像机 转UI摄像机 
	public static Vector3 toUICameraPosView(Camera camera, Vector3 pos, float xOffset)
	{
		if(float.IsNaN(pos.x) || float.IsNaN(pos.y) || float.IsNaN(pos.z))
			return Vector3.zero;
		// Same conversion through viewport coordinates instead of screen pixels, with the
		// resulting x multiplied by xOffset after z is flattened; xOffset 1 leaves x unchanged.
		pos = camera.WorldToViewportPoint(pos);
		if(float.IsNaN(pos.x) || float.IsNaN(pos.y) || float.IsNaN(pos.z))
			return Vector3.zero;
		pos = UICamera.currentCamera.ViewportToWorldPoint(pos);
		pos.z = 0;
		pos.x *= xOffset;
		return pos;
	}

	public static Texture2D TexShareWH(Texture2D tex)
	{
		// Only textures wider than 1000 pixels are scaled, to width 1000 with height kept in
		// proportion. Example: 2000x1500 gives a ratio of 1.333 and a target of 1000x750. The same
		// reference passed in is returned.
		int maxWidth = 1000;
		if(tex.width > maxWidth)
		{
			float scaleTex = tex.width/(float)tex.height;
			
			TextureScale.Bilinear(tex,maxWidth,(int)(maxWidth / scaleTex));
		}
		
		return tex;
	}

	public static bool HasDenyWord (string _content)
	{
		// Checks word list "0" first and asks list "1" only when the first finds nothing; both
		// entries must exist, since their methods are called on the results.
		var cfg1 = GameConfig.get<DenyWordConfig>("0");
		var cfg2 = GameConfig.get<DenyWordConfig>("1");
		bool check = cfg1.HasDenyWord(_content);

		if (!check)
			check = cfg2.HasDenyWord(_content);
		return check;
	}

	public static string ReplaceMaskWord (string ipt, string replace = "")
	{
		// The words from WordConfig "2" are concatenated raw into the pattern's character class
		// without escaping, so their characters join that class. IgnoreCase lets the a-z range
		// cover upper case as well. With the default empty replace, matches are deleted.
		var mc = GameConfig.get<WordConfig>("2");
		string[] specialChar = mc.name;
		string regStr = "";
		for (int i = 0; i < specialChar.Length; i++)
		regStr = regStr + specialChar[i];
		return System.Text.RegularExpressions.Regex.Replace(ipt, "[^0-9a-z\\u4e00-\\u9fa5\\u0800-\\u4e00"+regStr+"~!@#$%^&*()_+-=～？！＠＃＄％＾＆＊（）＿＋｀－＝１２３４５６７８９０≈≡≠=≤≥，、。．！～＄％＠＆＃＊?；︰…‥﹐﹒˙?‘’“”〝〞‵′〃↑↓←→↖↗≈≡≠=≤≥≮≯∷±+-×÷∫∮∝∞∧∨∑∏∪∩∈∵∴⊥‖∠⌒⊙≌∽√↙Ψ※ω□∮卐√╳々♀♂のδφΩ╬╭╮╰╯『』＄¤￠＃「」ξζ①╱╲ッ＠◣◥◢◣◤◥ㄨぁД∧∩へめ〓つくэノて＿︻︼︽︾〒↑↓→←☉⊙●〇◎¤★☆■◆◇▲△▼▽⊙↘,.，．／＜＞]ˇ", replace, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
	}

	public static string GetRandomIcon ()
	{
		// Picks one hero entry uniformly from ArenaHeroFigure "1"; the int form of Random.Range
		// excludes the upper bound, so every index from 0 to Length-1 can come out. An empty heros
		// array gives index 0 and throws.
		var cfg = Config.get<ArenaHeroFigure>("1");

		int index = UnityEngine.Random.Range (0, cfg.heros.Length);
		return cfg.heros[index];
	}

	public static string GetRandomRoleName ()
	{
        // A new System.Random is created on each call with its default time-based seed.
        string random = "";
        var name1 = GameConfig.get<WordConfig> ("0");
        var name2 = GameConfig.get<WordConfig> ("1");
        var name3 = GameConfig.get<WordConfig> ("2");
       
        System.Random rd = new System.Random();
        string one = name1.name [rd.Next (0, name1.name.Length)];
        string two = name2.name [rd.Next (0, name2.name.Length)];
        string three = name3.name [rd.Next (0, name3.name.Length)];
        // Order is one + three + two: the part drawn from list "2" sits in the middle and the part
        // from list "1" comes last.
        random = one + three + two;

		return random;
	}

	public static string GetRandomArenaMoreRoleName ()
	{
		// Same composition as GetRandomRoleName, but draws from UnityEngine.Random's shared
		// generator instead of a new System.Random.
		string random = "";
		var name1 = GameConfig.get<WordConfig> ("0");
		var name2 = GameConfig.get<WordConfig> ("1");
		var name3 = GameConfig.get<WordConfig> ("2");
		
		string one = name1.name [UnityEngine.Random.Range (0, name1.name.Length)];
		string two = name2.name [UnityEngine.Random.Range (0, name2.name.Length)];
		string three = name3.name [UnityEngine.Random.Range (0, name3.name.Length)];
		random = one + three + two;
		
		return random;
	}

	public static GameObject OnClickedSomething (Camera _camera, LayerMask _layerMask) 
	{
		// Casts a ray from the mouse through _camera and returns the GameObject of the collider
		// hit, or null when nothing is hit.
		GameObject go = null;
		RaycastHit hit;
		// Divides by the screen size to get viewport coordinates, which ViewportPointToRay
		// expects.
		Vector3 v3 = new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height, 0);
		Ray ray = _camera.ViewportPointToRay (v3);
        // The layer mask's value is used as a layer index: a value of 5 tests layer 5 only, mask
        // 32. The distance is long.MaxValue converted to float.
        if (Physics.Raycast(ray, out hit, long.MaxValue, 1 << _layerMask.value))
		{
			go = hit.collider.gameObject; 
		}
		return go;
	}
	
	public static float getUIOffsetY()
	{
		// Algebraically height*1280/(720*width): the screen's height-to-width ratio relative to a
		// 1280x720 reference. Example: 1280x720 or 1920x1080 gives 1; 2340x1080 gives about 0.82.
		return Screen.height / (720 / (1280 / (float)Screen.width));
	}

	public static string getArrPropValue(string[][] arr, string name)
	{
		// Returns the value of the first row whose key equals name, or null when none does; each
		// row needs at least two entries.
		for( int i = 0; i<arr.Length; i++)
		{
			if(arr[i][0].Equals(name))
				return arr[i][1];
		}
		return null;
	}

	//取整数类型时传1
	public static float getArrPropValue(string[][] arr, string _propName,int _type)
	{

		// _type 1 returns the first plain value for the key, skipping rows that contain %; _type 2
		// returns the first percentage value divided by 100. Example: "15%" with _type 2 gives
		// 0.15. Any other _type, or no matching row, returns 0.
		if(1 == _type)
		{
			for( int i = 0; i<arr.Length; i++)
			{
				if(arr[i][0].Equals(_propName)&& !arr[i][1].Contains("%"))
				{
					return arr[i][1].ToFloat();
				}
			}
		}

		else if(2 == _type)
		{
			for( int i = 0; i<arr.Length; i++)
			{
				if(arr[i][0].Equals(_propName)&& arr[i][1].Contains("%"))
				{
					string [] newString = arr[i][1].Split('%');
					// Split drops the % sign, and the number before it is scaled by 0.01 before
					// the round trip through a string.
					return (newString[0].ToFloat() * 0.01f).ToString().ToFloat();
				}
			}
		}
		
		return 0;
	}

	public static int getNextExpbyLv(int lv)
	{
		// Count >= lv guards the lookup, so level keys are assumed to run from 1 without gaps;
		// within that bound a missing key makes the dictionary indexer throw. Past it, 0 is
		// returned.
		Dictionary<string, ConfigData> roleExpCfgs = GameConfig.getConfig<RoleExpConfig>();
		return (roleExpCfgs.Count >= lv) ? ((RoleExpConfig)roleExpCfgs[lv.ToString()]).needExp : 0;
	}

	public static int getCurrentExpbyLv(int lv)
	{
		Dictionary<string, ConfigData> roleExpCfgs = GameConfig.getConfig<RoleExpConfig>();
		// Reads the needExp of the previous level's entry, so level 1 looks up key "0"; a missing
		// previous entry returns 0.
		if(!roleExpCfgs.ContainsKey((lv-1).ToString())) {
			return 0;
		}
		return (roleExpCfgs.Count >= lv) ? roleExpCfgs[(lv-1).ToString()]["needExp"].StrToInt() : 0;
	}

	/// <summary>
	/// 角色升级经验
	/// </summary>
	/// <returns>The V.</returns>
	/// <param name="config">Config.</param>
	/// <param name="_lv">Current Lv.</param>
	public static int lvToExp (Dictionary<string, ConfigData> config, int _lv)
	{
		// Walks config in enumeration order, overwriting retVal with each entry's needExp and
		// stopping at the entry whose lv equals _lv. Levels of 0 or below return 0, an empty
		// config returns -1, and when no lv matches, the needExp of the last entry walked is
		// returned.
		if(_lv <= 0) return 0;
		
		int retVal = -1;
		foreach (KeyValuePair<string, ConfigData> pair in config)
		{
			int lv = pair.Value.Get("lv").StrToInt();
			retVal = pair.Value.Get("needExp").StrToInt();
			
			if(lv == _lv) {
				break;
			}
		}
		
		return retVal;
	}

	public static int expToLv <T>(Dictionary<string, ConfigData> config, int exp) where T : GameConfigData
	{
		// Returns the lv of the first entry, in enumeration order, whose needExp is above exp or
		// is 0. Example: entries lv 1 needing 100 and lv 2 needing 300 with exp 150 give 2. If exp
		// clears every entry, the last entry's lv comes back; an empty config gives -1.
		int retVal = -1;
		foreach (KeyValuePair<string, ConfigData> pair in config)
		{
			retVal = pair.Value.Get("lv").StrToInt();
			int needExp = pair.Value.Get("needExp").StrToInt();
			if(exp < needExp  || needExp == 0)
			{
				break;
			}
		}
		return retVal;
	}

	public static int expToLv (Dictionary<string, ConfigData> config, long exp)
	{
		// Same walk as the generic overload, with long experience values.
		int retVal = -1;
		foreach (KeyValuePair<string, ConfigData> pair in config)
		{
			retVal = pair.Value.Get("lv").StrToInt();
			long needExp = pair.Value.Get("needExp").StrToLong();
			if (exp < needExp || needExp == 0)
			{
				break;
			} 
		}

		return retVal;
	}
	
	public static int expTolvNew(Dictionary<string,StoleStrengthenConfig> config, long exp)
	{
		// Returns the lv of the first entry whose needExp is above exp or is 0. When the loop runs
		// out, or the matched lv and needExp are both 0 or below, the number of keys is returned
		// instead. Example: three entries all below exp return 3.
		int retVal = -1;
		int lvIndex = 0;
		long needExpVal = 0;
		foreach(KeyValuePair<string,StoleStrengthenConfig> cfg in config)
		{
			long needExp = cfg.Value.needExp;
			if (exp < needExp || needExp == 0)
			{
				retVal = (cfg.Value.lv).StrToInt();
				needExpVal = needExp;
				break;
			} 
			lvIndex++;
		}
		if (retVal<=0 && needExpVal<=0) retVal = config.Keys.Count;
		return retVal;
	} 

	public static void SetHeroIcon(int rank, FUITexture icon)
	{
        // Ranks up to 100 use IconConfig keyed by the rank; above that the rank is a role key, and
        // an entry that is not a RoleConfig leaves the icon untouched.
        if (rank <= 100)
        {
            icon.load(GameConfig.get<IconConfig>(rank.ToString()).icon);
        }
        else
        {
            RoleConfig config = Config.getConfig("RoleConfig")[rank.ToString()] as RoleConfig;
            if (config != null)
            {                
                icon.load(config.icon);
            }
        }
    }

	// 设置头像或装备背景框品质星级框   transform     第一个子物体挂有透明面板  第二个开始才是那些框
	public static void SetHeroIconQualityStage(Transform transform, RoleData roleData)
	{
		// Every child is deactivated first, so a null roleData leaves all frames hidden.
		for (int i = 0; i < transform.transform.childCount; i++)
		{
			transform.transform.GetChild(i).gameObject.SetActive(false);
		}

		if (roleData == null)
        {
			return;
		}
        // stage is the quality digit from GetRoleStage2SpriteName and names the frame sprites;
        // curStage, from GetCurrentStageAddValue, only picks which frame group is shown and is
        // capped at 3. Example: curStage 5 shows "Stage3".
        string stage = GetRoleStage2SpriteName(roleData);
		int curStage = roleData.GetCurrentStageAddValue();
		GameObject bkg = null;
		if (curStage > 0)
		{
			if (curStage >= 3)
				bkg = transform.transform.Find("Stage" + 3).gameObject;
			else
				bkg = transform.transform.Find("Stage" + curStage).gameObject;
			if (bkg != null)
			{
				bkg.SetActive(true);
				
				for (int j = 0; j < bkg.transform.childCount; j++)
				{
                    // Every sprite in the chosen group gets "stage_" plus that digit, for example
                    // "stage_4" for a role in the purple band.
                    bkg.transform.GetChild(j).GetComponent<UISprite>().spriteName = "stage_" + stage;
				}
			}
		}
	}

	/// <summary>
	/// 人民币转换砖石弹框提示(风云页面)
	/// </summary>
	/// <param name="rmb">Rmb.</param>
	/// <param name="call">Call.</param>
	public static void RmbConsumeDoubleTips (int rmb, CallBack call)
	{
		// With the confirmation setting on, a message box is raised and call runs only from its
		// second button; with it off, call runs immediately.
		if (GameSetModel.inst.IsTipsRmbConsume)
		{
			GlobalEvent.dispatch (eEventName.MessageBoxShow, new NewMessageBoxInfo (
				"btnNames", Lang.get ("cancelOrSureSpace"),
				"str", Lang.get("SureConsumeRmb",rmb),
				"tgeName", Lang.get("arena_sd_no_hint"), 
				"tgePos", new Vector3 (-48, 1), 
				"btnEvents", new CallBack<GameObject>[]{null, (go) =>{
					call ();
				}},
				"tgeEvent", new CallBack<bool> (v => {
					// Ticking the toggle stores the inverted value, so a ticked box turns the
					// confirmation off for later calls.
					GameSetModel.inst.SetTipsRmbConsume (!v);
				})));
		}
		else
			call ();
	}

	/// <summary>
	/// 根据配置表信息获取战斗数据
	/// </summary>
	/// <returns>The role data prop.</returns>
	/// <param name="sid">Sid.</param>
	public static int[] getBattleRoleDataProp( string sid )
	{
		// An entry that is not a RoleConfig leaves cfg null, and the next line then throws.
		RoleConfig cfg = Config.getConfig("RoleConfig")[sid] as RoleConfig; // 带表参数格式有问题
		System.Type cfgType = cfg.GetType();
		
		// 40 slots indexed by eRoleAttr; only the attributes assigned below are set and all others
		// stay 0. hp and hp_max both start at MaxHp.
		int[] rDataProp = new int[40];
		rDataProp[(int)eRoleAttr.hp] 	 				= cfg.MaxHp;
		rDataProp[(int)eRoleAttr.hp_max] 				= cfg.MaxHp;
		rDataProp[(int)eRoleAttr.P_ATK] 				= cfg.Attack;
		rDataProp[(int)eRoleAttr.HIT] 					= cfg.Hit;
		rDataProp[(int)eRoleAttr.M_DEF] 				= cfg.MArmor;
		rDataProp[(int)eRoleAttr.M_ATK] 				= cfg.MAttackStrength;
		rDataProp[(int)eRoleAttr.P_ATK_RATING] 			= cfg.PAttackStrength;
		rDataProp[(int)eRoleAttr.M_HURT_ADD] 			= cfg.MHurtAdd;
		rDataProp[(int)eRoleAttr.P_HURT_ADD] 			= cfg.PHurtAdd;
		rDataProp[(int)eRoleAttr.M_PIERCE_RATING] 		= cfg.MPiercing;
		rDataProp[(int)eRoleAttr.P_PIERCE_RATING] 		= cfg.PPiercing;
		rDataProp[(int)eRoleAttr.HP_RECOVERY] 			= cfg.RecoverHp;
		rDataProp[(int)eRoleAttr.XP_RECOVERY] 			= cfg.RecoverXp;
		rDataProp[(int)eRoleAttr.HURT_FLOAT_TIME] 		= cfg.HurtTime;

		return rDataProp;
	}

	public static long[] getStroyRoleDataProp( string _sid )
	{
		// Same layout as getBattleRoleDataProp, read from StoryRoleConfig and also filling
		// MOVE_SPEED truncated to int; an unknown sid logs an error and returns the array with
		// every slot 0.
		long[] rDataProp = new long[40];
		Dictionary<string, ConfigData> _configs = Config.getConfig<StoryRoleConfig>();
		ConfigData config = null;
		StoryRoleConfig cfg = null; // 带表参数格式有问题
		
		if( _configs.TryGetValue(_sid, out config) )
		{
			cfg = (StoryRoleConfig)config;
			System.Type cfgType = cfg.GetType();
			
			rDataProp[(int)eRoleAttr.hp] 	 				= cfg.MaxHp;
			rDataProp[(int)eRoleAttr.hp_max] 				= cfg.MaxHp;
			rDataProp[(int)eRoleAttr.P_ATK] 				= cfg.Attack;
			rDataProp[(int)eRoleAttr.HIT] 					= cfg.Hit;
			rDataProp[(int)eRoleAttr.M_DEF] 				= cfg.MArmor;
			rDataProp[(int)eRoleAttr.M_ATK] 				= cfg.MAttackStrength;
			rDataProp[(int)eRoleAttr.P_ATK_RATING] 			= cfg.PAttackStrength;
			rDataProp[(int)eRoleAttr.M_HURT_ADD] 			= cfg.MHurtAdd;
			rDataProp[(int)eRoleAttr.P_HURT_ADD] 			= cfg.PHurtAdd;
			rDataProp[(int)eRoleAttr.M_PIERCE_RATING] 		= cfg.MPiercing;
			rDataProp[(int)eRoleAttr.P_PIERCE_RATING] 		= cfg.PPiercing;
			rDataProp[(int)eRoleAttr.HP_RECOVERY] 			= cfg.RecoverHp;
			rDataProp[(int)eRoleAttr.XP_RECOVERY] 			= cfg.RecoverXp;
			rDataProp[(int)eRoleAttr.MOVE_SPEED] 			= (int)cfg.MoveSpeed;
			rDataProp[(int)eRoleAttr.HURT_FLOAT_TIME] 		= cfg.HurtTime;
		}
		else
		{
			Log.error("StoryRoleConfig配置表没有sid为 " + _sid + " 的角色 ");
		}
		
		return rDataProp;
	}

	public static GameObject NewLabel(string text, int fontSize, UnityEngine.Color color)
	{
		// The new object has no parent, so the caller must attach it. The label is centred,
		// outlined and resizes freely to fit its text.
		GameObject go = new GameObject("value");

		UILabel label = go.AddComponent<UILabel>();

		label.text = text;

		label.alignment = NGUIText.Alignment.Center;

		label.effectStyle = UILabel.Effect.Outline;

		label.overflowMethod = UILabel.Overflow.ResizeFreely;

		label.color = color;

		label.fontSize = fontSize;

		return go;
	}

	public static string GetIconPathByGoodsResType (Def.GoodsResType type, string id = "")
	{
		// Item, role and card types look their icon up by id and return an empty string when that
		// config is missing; currency types return fixed paths, and any type not listed, None
		// included, returns an empty string. Ticket and Activity_Ticket share one icon.
		string iconPath = "";
		switch (type)
		{
		case Def.GoodsResType.item:
			var itemCfg = Config.get<ItemConfig> (id);
			if (itemCfg != null)
				iconPath = itemCfg.icon;
			break;
		case Def.GoodsResType.role:
			var roleCfg = Config.get<RoleConfig> (id);
			if (roleCfg != null)
				iconPath = roleCfg.icon;
			break;
		case Def.GoodsResType.ForceCard:
			var cardCfg = Config.get<RoleEquipCardItemCfg> (id);
			if (cardCfg != null)
				iconPath = cardCfg.Icon;
			break;

		case Def.GoodsResType.None:
			break;
		case Def.GoodsResType.money:
			iconPath = "CoinIcon/gold";
			break;
		case Def.GoodsResType.rmb:
			iconPath = "CoinIcon/rmb";
			break;
		case Def.GoodsResType.exp:
			iconPath = "CoinIcon/exp";
			break;
		case Def.GoodsResType.coinSociaty:
			iconPath = "CoinIcon/SociatyCoin";
			break;
		case Def.GoodsResType.coinArena:
			iconPath = "CoinIcon/ArenaCoin";
			break;
		case Def.GoodsResType.GalaxyCoin:
			iconPath = "CoinIcon/GalaxyCoin";
			break;
		case Def.GoodsResType.GalaxyRTPVP:
			iconPath = "CoinIcon/GalaxyRTPVPCoin";
			break;
        case Def.GoodsResType.CoinArenaMore:
            iconPath = "CoinIcon/ArenaMoreCoin";
            break;
		case Def.GoodsResType.coinAthena:
			iconPath = "CoinIcon/GuardAthenaCoin";
			break;
		case Def.GoodsResType.pvePoint:
			iconPath = "CoinIcon/power";
			break;
		case Def.GoodsResType.starSoul:
			iconPath = "CoinIcon/nebula";
			break;
		case Def.GoodsResType.vipExp:
			iconPath = "CoinIcon/vipExp";
			break;
		case Def.GoodsResType.Ticket:
			iconPath = "CoinIcon/ticket";
			break;
		case Def.GoodsResType.Activity_Ticket:
			iconPath = "CoinIcon/ticket";
			break;
		case Def.GoodsResType.AwardTimes:
			iconPath = "CoinIcon/awardTimes";
			break;
		case Def.GoodsResType.HonourWarCoin:
			iconPath = "CoinIcon/HonourWarCoin";
			break;
		case Def.GoodsResType.TeamServerWar:
			iconPath = "CoinIcon/TeamServerWar";
			break;
		case Def.GoodsResType.YarnDice:
			iconPath = "CoinIcon/yarnDice";
			break;
		case Def.GoodsResType.ThreeWorld:
			iconPath = "CoinIcon/threeWorld";
			break;
		case Def.GoodsResType.Relic:
			iconPath = "CoinIcon/Relic";
			break;
		case Def.GoodsResType.Summit:
			iconPath = "CoinIcon/SummitPVPNet";
			break;
		case Def.GoodsResType.RelicExploreCount:
			iconPath = "CoinIcon/RelicExploreCount";
			break;
		case Def.GoodsResType.CrystalFlyTicket:
			iconPath = "CoinIcon/CsflyTicket";
			break;
		}
		return iconPath;
	}
	

	public static string GetIconNameByGoodsResType(Def.GoodsResType type)
	{
        // Returns a sprite name without the folder prefix used by GetIconPathByGoodsResType. The
        // covered set differs: item, role and card types have no case here and return an empty
        // string, while zhaohuan, Spar and several others exist only here.
        string iconName = "";
        switch (type)
        {
            case Def.GoodsResType.None:
                break;
            case Def.GoodsResType.money:
                iconName = "gold";
                break;
            case Def.GoodsResType.rmb:
                iconName = "rmb";
                break;
            case Def.GoodsResType.exp:
                iconName = "exp";
                break;
            case Def.GoodsResType.pvePoint:
                iconName = "power";
                break;
            case Def.GoodsResType.coinSociaty:
                iconName = "SociatyCoin";
                break;
            case Def.GoodsResType.coinArena:
                iconName = "ArenaCoin";
                break;
            case Def.GoodsResType.CoinArenaMore:
                iconName = "ArenaMoreCoin";
                break;
            case Def.GoodsResType.GalaxyCoin:
                iconName = "GalaxyCoin";
                break;
            case Def.GoodsResType.coinAthena:
                iconName = "GuardAthenaCoin";
                break;
            case Def.GoodsResType.HonourWarCoin:
                iconName = "HonourWarCoin";
                break;
            case Def.GoodsResType.TeamServerWar:
                iconName = "TeamServerWar";
                break;
            case Def.GoodsResType.zhaohuan:
                iconName = "nianliqiu";
                break;
            case Def.GoodsResType.GalaxyRTPVP:
                iconName = "GalaxyRTPVPCoin";
                break;
            case Def.GoodsResType.ThreeWorld:
                iconName = "threeWorld";
                break;
            case Def.GoodsResType.Spar:
                iconName = "Spar";
                break;
            case Def.GoodsResType.HappyGashapon:
                iconName = "coin_45";
                break;
            case Def.GoodsResType.CardCoin:
                iconName = "card";
                break;
            case Def.GoodsResType.ScoreCoin:
                iconName = "score";
                break;
            case Def.GoodsResType.Relic:
                iconName = "Relic";
                break;
            case Def.GoodsResType.RelicExploreCount:
                iconName = "RelicExploreCount";
                break;
            case Def.GoodsResType.Summit:
                iconName = "SummitPVPNet";
                break;
            case Def.GoodsResType.SummitSignUp:
                iconName = "SummitSignUp";
                break;
            case Def.GoodsResType.starSoul:
                iconName = "nebula";
                break;
            case Def.GoodsResType.CrystalFlyTicket:
                iconName = "CsflyTicket";
                break;
            case Def.GoodsResType.BuyCoin:
                iconName = "HappyBuy";
                break;
        }
        return iconName;
    }

	//设置按钮状态
	public static void SetButtonState(string _buttonName,string _spriteNormalName,string _spriteSlectedName , int _backDepth,List<FUIButton> _buttonList)
	{
		// The button named _buttonName becomes the selected one, and every other button is reset
		// to normal on each call. Example: _backDepth 5 puts the selected sprite at depth 6 and
		// the rest at 4.
		foreach(var item in _buttonList)
		{
			if(item.name == _buttonName)
			{
				// Skips the update when the button already shows the selected sprite, so repeat
				// calls leave it as is.
				if(!item.normalSprite.Equals(_spriteSlectedName))
				{
					item.normalSprite = _spriteSlectedName;
					item.GetComponent<UISprite>().spriteName = _spriteSlectedName;
					item.GetComponent<UISprite>().depth = (_backDepth + 1);
					// The selected state passes true for the flag that SetBtnGary documents as
					// disabling clicks.
					item.SetBttonDisableState(UIButtonColor.State.Disabled, true);
				}
			}
			else
			{
					item.normalSprite = _spriteNormalName;
					item.GetComponent<UISprite>().spriteName = _spriteNormalName;
					item.GetComponent<UISprite>().depth =  (_backDepth - 1);
					item.SetBttonDisableState(UIButtonColor.State.Normal, false);
			}
		}
	}

	public static float GetExpPercent ()
	{
		// Progress within the current level: (Exp - threshold of Lv-1) / (threshold of Lv -
		// threshold of Lv-1). Example: thresholds 600 and 1000 with Exp 800 give 0.5. At level 1
		// the raw Exp over the first threshold is used. The division is in float, so a zero span
		// gives infinity or NaN rather than an exception.
		int exp = 0;
		long current = 0;
		if((UserInfoModel.inst.Lv - 1) > 0)
		{
			exp = UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv)  - UserInfoModel.inst.GetExpByLv (UserInfoModel.inst.Lv - 1);
			current = UserInfoModel.inst.Exp  - UserInfoModel.inst.GetExpByLv (UserInfoModel.inst.Lv - 1);
		}else
		{
			exp = UserInfoModel.inst.GetExpByLv(UserInfoModel.inst.Lv);
			current = UserInfoModel.inst.Exp;
		}
		return current / (float)exp;
	}
	
	public static string GetRoleMicrocosmIcon (string sid)
	{
		return "MicrocosmIcon/" + sid;
	}

	/// <summary>
	/// 加载物品
	/// </summary>
	/// <param name="inst">物品容器</param>
	/// <param name="item">物品数据</param>
	/// <param name="num">拥有数量</param>
	/// <param name="Scroll">是否在滚动视窗</param>
	/// <param name="eq">装备类型icon(不含装备则传空串)</param>
	[System.Obsolete("This function is obsolete please use CommonItem script")]
	public static void LoadItem (GameObject inst, ItemConfig item, int num = 0, bool Scroll = false, string eq = "", bool isBtn = false, bool Equiped = false)
	{
        // Logs an error on every call but still fills the item. It expects children at icon,
        // icon/piece, icon/lhs, icon/bg, icon/stage, icon/num, icon/Eq and icon/blue.
        Log.error("This function is obsolete please use CommonItem script");
		inst.SetActive (true);
		
		if (item != null)
		{
			inst.transform.Find ("icon").GetComponent<FUITexture> ().load (item.icon);
			// Fragment items show the piece marker, saint stones the lhs marker, and everything
			// else neither.
			if (item.childType == ItemChildType.equipChip)
			{
				inst.transform.Find ("icon/piece").gameObject.SetActive (true);
				inst.transform.Find ("icon/lhs").gameObject.SetActive (false);
			}
			else if (item.childType == ItemChildType.saintStone)
			{
				inst.transform.Find ("icon/piece").gameObject.SetActive (false);
				inst.transform.Find ("icon/lhs").gameObject.SetActive (true);
			}
			else
			{
				inst.transform.Find ("icon/piece").gameObject.SetActive (false);
				inst.transform.Find ("icon/lhs").gameObject.SetActive (false);
			}
		}
		else 
		{
			inst.transform.Find ("icon/piece").gameObject.SetActive (false);
			inst.transform.Find ("icon/lhs").gameObject.SetActive (false);
		}

		// GetItemStage treats a null item as quality 1, so the frame still gets the white sprites.
		ItemSpriteInfo info = GetItemStage (item);

		inst.transform.Find ("icon/bg").GetComponent<UISprite> ().spriteName = info.bg;

		// Colliders and drag or button scripts are added, not looked up, so each call adds new
		// ones. With both Scroll and isBtn set, only one collider is added.
		if (Scroll)
		{
			// The collider takes the bg sprite's size so the touch area matches the visible frame.
			BoxCollider col= inst.transform.Find ("icon/bg").gameObject.AddComponent<BoxCollider> ();
			col.size = (Vector3)inst.transform.Find ("icon/bg").GetComponent<UISprite> ().localSize;
			GameObject circle = inst.transform.Find ("icon/bg").gameObject;
			circle.AddComponent<UIDragScrollView> ();
		}

		if (isBtn)
		{
			if (!Scroll)
			{
				BoxCollider col= inst.transform.Find ("icon/bg").gameObject.AddComponent<BoxCollider> ();
				col.size = (Vector3)inst.transform.Find ("icon/bg").GetComponent<UISprite> ().localSize;
			}
			inst.transform.Find ("icon/bg").gameObject.AddComponent<FUIButton>();
		}

		inst.transform.Find ("icon/stage").GetComponent<UISprite> ().spriteName = info.stage;

		// The count label appears only for positive counts.
		inst.transform.Find ("icon/num").gameObject.SetActive (num > 0);
		if (num > 0)
		{
			inst.transform.Find ("icon/num").GetComponent<UILabel> ().text = num.ToString ();
		}

		if (string.IsNullOrEmpty (eq))
			inst.transform.Find ("icon/Eq").gameObject.SetActive (false);
		else
		{
			inst.transform.Find ("icon/Eq").GetComponent<UISprite> ().spriteName = eq;
			inst.transform.Find ("icon/Eq").gameObject.SetActive (true);
		}
		inst.transform.Find ("icon/blue").gameObject.SetActive(Equiped);
	}

	[System.Obsolete("This function is obsolete please use CommonItem script")]
	public static void LoadSkill (GameObject inst, SkillConfig skill, bool isGray = false)
	{
        // Logs an error on each call; loads the skill icon and shows the "Jue" badge only for kill
        // and super skills.
        Log.error("This function is obsolete please use CommonItem script");
		inst.SetActive (true);

		FUITexture icon = inst.transform.Find ("icon").GetComponent<FUITexture> ();
		icon.load (skill.icon);

		UISprite TypeIcon = Utils.FindObj<UISprite>(inst.transform, "Jue");
		switch(skill.useType)
		{
		case eSkillUseType.KillSkill:
			TypeIcon.spriteName = "new_skill_bi";
			TypeIcon.gameObject.SetActive(true);
			break;
		case eSkillUseType.SuperSkill:
			TypeIcon.spriteName = "new_skill_jue";
			TypeIcon.gameObject.SetActive(true);
			break;
		case eSkillUseType.CooperationSkill:
			TypeIcon.spriteName = "";
			TypeIcon.gameObject.SetActive(false);
			break;
		case eSkillUseType.AtkSkill:
			TypeIcon.spriteName = "";
			TypeIcon.gameObject.SetActive(false);
			break;
		case eSkillUseType.AutoSkill:
			TypeIcon.spriteName = "";
			TypeIcon.gameObject.SetActive(false);
			break;
		}

		// Graying hides the badge even for kill and super skills, and calls SetGray only when the
		// icon is not gray yet.
		if (isGray)
		{
			if (!icon.GetGray ())
				icon.SetGray (true);
			TypeIcon.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// 加载资源
	/// </summary>
	/// <param name="inst">物品容器</param>
	/// <param name="type">资源类型</param>
	/// <param name="num">拥有数量</param>
	/// <param name="isClick">是否可以点击</param>
	/// <param name="Scroll">是否在滚动视窗</param>
	[System.Obsolete("This function is obsolete please use CommonItem script")]
	public static void LoadResouce (GameObject inst, Def.GoodsResType type, int num = 0, bool isClick = false, bool Scroll = false)
	{
        // Logs an error on each call; the icon path comes from the language table key
        // goodsResTypeIcon plus the numeric type, and collider handling matches LoadItem.
        Log.error("This function is obsolete please use CommonItem script");
		inst.SetActive (true);
		
		inst.transform.Find ("icon").GetComponent<FUITexture> ().load (Lang.get("goodsResTypeIcon" + (int)type));
		
		inst.transform.Find ("icon/num").gameObject.SetActive (num > 0);
		if (num > 0)
		{
			inst.transform.Find ("icon/num").GetComponent<UILabel> ().text = num.ToString ();
		}
		
		if (Scroll)
		{
			BoxCollider col= inst.transform.Find ("icon/bg").gameObject.AddComponent<BoxCollider> ();
			col.size = (Vector3)inst.transform.Find ("icon/bg").GetComponent<UISprite> ().localSize;
			GameObject circle = inst.transform.Find ("icon/bg").gameObject;
			circle.AddComponent<UIDragScrollView> ();
		}
		
		if (isClick)
		{
			if (!Scroll)
			{
				BoxCollider col= inst.transform.Find ("icon/bg").gameObject.AddComponent<BoxCollider> ();
				col.size = (Vector3)inst.transform.Find ("icon/bg").GetComponent<UISprite> ().localSize;
			}
			inst.transform.Find ("icon/bg").gameObject.AddComponent<FUIButton>();
		}
	}

	/// <summary>
	/// 加载英雄
	/// </summary>
	/// <param name="inst">英雄容器</param>
	/// <param name="role">英雄数据</param>
	/// <param name="Scroll">是否在滚动视窗</param>
	[System.Obsolete("This function is obsolete please use CommonItem script")]
	public static void LoadRole (GameObject inst, RoleConfig role, bool isClick = false, bool Scroll = false)
	{
        // Logs an error on each call; loads the role's square icon with the same collider handling
        // as LoadItem.
        Log.error("This function is obsolete please use CommonItem script");
		inst.SetActive (true);

		inst.transform.Find ("icon").GetComponent<FUITexture> ().load (role.iconSquare);

		if (Scroll)
		{
			BoxCollider col= inst.transform.Find ("icon/bg").gameObject.AddComponent<BoxCollider> ();
			col.size = (Vector3)inst.transform.Find ("icon/bg").GetComponent<UISprite> ().localSize;
			GameObject circle = inst.transform.Find ("icon/bg").gameObject;
			circle.AddComponent<UIDragScrollView> ();
		}
		
		if (isClick)
		{
			if (!Scroll)
			{
				BoxCollider col= inst.transform.Find ("icon/bg").gameObject.AddComponent<BoxCollider> ();
				col.size = (Vector3)inst.transform.Find ("icon/bg").GetComponent<UISprite> ().localSize;
			}
			inst.transform.Find ("icon/bg").gameObject.AddComponent<FUIButton>();
		}
	}

	/// <summary>
	/// 根据物品信息获取边框剧集
	/// </summary>
	/// <returns>The item stage.</returns>
	/// <param name="itemConfig">Item config.</param>
	public static ItemSpriteInfo GetItemStage (ItemConfig itemConfig)
	{
		// Maps quality 1 to 6 to background, border and frame sprite names, with a null config
		// counted as quality 1. Any other quality logs an error and returns info with its fields
		// unset.
		ItemSpriteInfo info = new ItemSpriteInfo();

		switch (itemConfig == null ? 1 : itemConfig.quality)
		{
		case 1:
			info.bg = "white_bg";
			info.stage = "white_border";
			info.frame = "white_frame";
			break;
		case 2:
			info.bg = "green_bg";
			info.stage = "green_border";
			info.frame = "green_frame";
			break;
		case 3:
			info.bg = "blue_bg";
			info.stage = "blue_border";
			info.frame = "blue_frame";
			break;
		case 4:
			info.bg = "purple_bg";
			info.stage = "purple_border";
			info.frame = "purple_frame";
			break;
		case 5:
			info.bg = "orange_bg";
			info.stage = "orange_border";
			info.frame = "orange_frame";
			break;
		case 6:
			info.bg = "red_bg";
			info.stage = "red_border";
			info.frame = "red_frame";
			break;
		default:
			Log.error("quality is err");
			break;
		}
		return info;
	}

    /// <summary>
    /// 根据奖励列表获取出来的状态组装对应的数据 样式为： 绿色边框
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    public static ItemSpriteInfo GetItemStage(int quality = 1)
    {
        // Same table without a null case or quality 6: values outside 1 to 5 return info with
        // unset fields and no log.
        ItemSpriteInfo info = new ItemSpriteInfo();

        switch (quality)
        {
            case 1:
                info.bg = "white_bg";
                info.stage = "white_border";
                info.frame = "white_frame";
                break;
            case 2:
                info.bg = "green_bg";
                info.stage = "green_border";
                info.frame = "green_frame";
                break;
            case 3:
                info.bg = "blue_bg";
                info.stage = "blue_border";
                info.frame = "blue_frame";
                break;
            case 4:
                info.bg = "purple_bg";
                info.stage = "purple_border";
                info.frame = "purple_frame";
                break;
            case 5:
                info.bg = "orange_bg";
                info.stage = "orange_border";
                info.frame = "orange_frame";
                break;
        }

        return info;
    }
	public static ItemSpriteInfo GetItemStage (string id)
	{
		// An unknown id returns an empty info, without the white default the ItemConfig overload
		// uses; only qualities 1 to 5 are filled.
		ItemConfig itemConfig = GameConfig.get<ItemConfig>(id);
		ItemSpriteInfo info = new ItemSpriteInfo();
		if (itemConfig == null)
			return info;
		switch (itemConfig == null ? 1 : itemConfig.quality)
		{
		case 1:
			info.bg = "white_bg";
			info.stage = "white_border";
			info.frame = "white_frame";
			break;
		case 2:
			info.bg = "green_bg";
			info.stage = "green_border";
			info.frame = "green_frame";
			break;
		case 3:
			info.bg = "blue_bg";
			info.stage = "blue_border";
			info.frame = "blue_frame";
			break;
		case 4:
			info.bg = "purple_bg";
			info.stage = "purple_border";
			info.frame = "purple_frame";
			break;
		case 5:
			info.bg = "orange_bg";
			info.stage = "orange_border";
			info.frame = "orange_frame";
			break;
		}
		return info;
	}

    /// <summary>
    /// 获取英雄阶数的品质框
    /// </summary>
    /// <param name="_stage"></param>
    /// <returns></returns>
    public static string GetRoleStage2SpriteName(int _stage)
    {
        // Maps a role stage to a quality digit: "1" for stage 1 and below, "2" for 2-4, "3" for
        // 5-8, "4" for 9-14, "5" for 15-22 and "6" from 23. Example: stage 10 gives "4".
        // GetStagePlusByQuality uses the same bands.
        string stage = "1"; // 默认白色品质
        
		                if (_stage >= 23)
		                {
                            stage = "6"; // 红色品质
                }
		                else if (_stage >= 15)
		                {
		                    stage = "5"; // 橙色品质
                        }
                        else if (_stage >= 9)
                        {
                            stage = "4"; // 紫色品质
                        }
                        else if (_stage >= 5)
                        {
                            stage = "3"; // 蓝色品质
                        }
                        else if (_stage >= 2)
                        {
                            stage = "2"; // 绿色品质
                        }

        return stage;
    }

	    /// <summary>
    /// 获取英雄锻造阶数的品质框
    /// </summary>
    /// <param name="_stage"></param>
    /// <returns></returns>
    public static string GetArtifactStageSpriteName(int _stage)
    {
        // Artifact stages map one to one onto digits 1 to 5; anything above 5 gives "5" and
        // anything below 2 gives "1".
        string stage = "1"; // 默认白色品质
        
		                if (_stage >= 5)
		                {
                            stage = "5"; // 橙色品质
		                }
                        else if (_stage >= 4)
                        {
                            stage = "4"; // 紫色品质
                        }
                        else if (_stage >= 3)
                        {
                            stage = "3"; // 蓝色品质
                        }
                        else if (_stage >= 2)
                        {
                            stage = "2"; // 绿色品质
                        }
                  else if (_stage >= 1)
                   {
                       stage = "1"; // 白色品质
                   }
        return stage;
    }

    /// <summary>
    /// 根据英雄数据判断品质
    /// </summary>
    /// <param name="role">Role.</param>
    public static string GetRoleStage2SpriteName(RoleData role)
    {
        // A null role falls back to white, "1".
        string stage = "1";
        if (role != null)
        {
            stage = GetRoleStage2SpriteName(role.Stage);
        }
        return stage;
    }
    
	/// <summary>
	/// 获取英雄阶数的品质框
	/// </summary>
	/// <param name="_stage"></param>
	/// <returns></returns>
	public static string GetRoleStage3SpriteName(int _stage)
	{
		// Adds the "-outside" suffix to the quality digit; stage 15 gives "5-outside".
		string stage = "1-outside"; // 默认白色品质
		stage = GetRoleStage2SpriteName (_stage) + "-outside";
		
		return stage;
	}

	/// <summary>
	/// 根据阶星判断 SpriteName
	/// </summary>
	/// <param name="stage">Stage.</param>
	public static string GetRoleStageSpriteName(int stage)
	{
		// Builds "band-step", where step counts from 1 inside the band. Example: stage 11 gives
		// "4-3". There is no red band here: from 15 up the orange step keeps growing, so stage 25
		// gives "5-11". Stages below 1 keep "1-1".
		string spriteName = "1-1"; // 白色品质默认 1-1

		if (stage == 1) 
		{
			spriteName = "1-" + (stage);
		}
		else if (stage >= 2 && stage <= 4)
		{
            spriteName = "2-" + (stage - 1); // 绿色品质
		}
		else if (stage >= 5 && stage <= 8)
		{
            spriteName = "3-" + (stage - 4); // 蓝色品质
		} 
		else if (stage >= 9 && stage <= 14)
		{
            spriteName = "4-" + (stage - 8); // 紫色品质
		}
		else if (stage >= 15)
		{
            spriteName = "5-" + (stage - 14); // 橙色品质
		}
		return spriteName;
	}
	
	/// <summary>
	/// 根据英雄数据判断品质
	/// </summary>
	/// <param name="role">Role.</param>
	public static string GetRoleStageSpriteName(RoleData role)
	{
		// A null role gives "1-1".
		string spriteName = "1-1";
		if (role != null)
		{
			spriteName = GetRoleStageSpriteName(role.Stage);
		}
		return spriteName;
	}

	/// <summary>
	/// 根据英雄信息判断类型 骑法
	/// </summary>
	/// <param name="role">Role.</param>
	public static string GetHeroAttackTypeSpriteName(RoleConfig role)
	{
		// Reads the fifth entry of types: 1 gives "wu", 2 gives "mo", anything else an empty
		// string. types needs at least five entries.
		string spriteName = "";
	
		if (role.types[4] == 1) spriteName = "wu";
		else if (role.types[4] == 2) spriteName = "mo";

		return spriteName;
	}

    /// <summary>
    /// 根据英雄信息判断类型 职位
    /// </summary>
    /// <param name="role">Role.</param>
    public static string GetRolePosSpriteName(RoleConfig role)
    {
        // Same names as the enum overload of GetRolePosSpriteName, read from the config's position
        // type.
        string spriteName = "";
        if (role.RolePosType == DefRole.eRolePosType.Near)
        {
        	spriteName = "tip_front";
        }
        else if (role.RolePosType == DefRole.eRolePosType.Middle)
        {
			spriteName = "tip_middle";
        }
        else if (role.RolePosType == DefRole.eRolePosType.Far)
        {
			spriteName = "tip_back";
        }
        return spriteName;
    }

    /// <summary>
    /// 根据英雄信息判断品质  通过英雄信息 阶级 暂时没用
    /// </summary>
    /// <param name="role">Role.</param>
    public static string GetRoleStageBgSpriteName(string roleSid)
    {
        // Uses the owned role's stage when the player has the role and the config's originalStage
        // otherwise, then reduces it to the band number 1 to 6.
        RoleData data = BagModel.inst.GetRoleDataBySid(roleSid);
        RoleConfig roleCfg = GameConfig.get<RoleConfig> (roleSid);
        int stage = roleCfg.originalStage;
        if (data != null)
            stage = data.Stage;
        stage = GetStagePlusByQuality(stage); 
        return stage.ToString();
    }

    /// <summary>
    /// 根据英雄sid返回角色已经突破的阶数
    /// </summary>
    /// <returns>根据英雄sid返回角色已经突破的阶数.</returns>
    /// <param name="roleSid">Role sid.</param>
    public static int GetRoleStagePlusByRoleSid(string roleSid)
    {
        // Returns how many steps the owned role sits above the start of its band, or 0 when it is
        // not owned. Example: stage 11 is in band 4, which starts at 9, so 2.
        RoleData data = BagModel.inst.GetRoleDataBySid(roleSid);
        int stage = 0;
        if (data != null)
            stage = GetStagePlusByQuality(data.Stage, true);

        return stage;
    }

    /// <summary>
    /// 通过级数判断几阶
    /// </summary>
    /// <param name="quality"></param>
    /// <param name="getPlus"></param>
    /// <returns></returns>
    public static int GetStagePlusByQuality(int quality, bool getPlus=false)
    {
    	// getPlus false returns the band number 1 to 6; getPlus true returns the offset from the
    	// band's first stage. Bands: 1, 2-4, 5-8, 9-14, 15-22, 23 and up. Example: 16 gives 5, or
    	// 1 with getPlus. Values below 1 log an error and return 0.
    	int stage = 0;
    		if (quality == 1)
        	{
            if (!getPlus)
                stage = 1;
            else
                    stage = quality - 1;
    		}
    		else if (quality >= 2 && quality <= 4)
    		{
            if (!getPlus)
                stage = 2; // 绿色品质
            else
                stage = quality - 2;
    		}
    		else if (quality >= 5 && quality <= 8)
    		{
            if (!getPlus)
                    stage = 3; // 蓝色品质
            else
                    stage = quality - 5;
    		} 
    		else if (quality >= 9 && quality <= 14)
    		{
            if (!getPlus)
                stage = 4; // 紫色品质
            else
                stage = quality - 9;
    		}
    		else if (quality >= 15 && quality <= 22)
    		{
            if (!getPlus)
                stage = 5; // 橙色品质
            else
                stage = quality - 15;
        }
        else if (quality >= 23)
    	{
            if (!getPlus)
                stage = 6; // 红色品质
            else
                stage = quality - 23;
    	}
        else
            Log.error("quality is err.", quality, getPlus);

        return stage;
    }

	/// <summary>
	/// Same idea with the narrower guard bands: 1, 2-4, 5-7, 8-10, 11-14, 15 and up. Example: 9
	/// gives band 4, or offset 1 with getPlus.
	/// </summary>
	public static int GetStagePlusByGuardQuality(int quality, bool getPlus=false)
	{
		int stage = 0;
		if (quality == 1)
		{
			if (!getPlus)
				stage = 1;
			else
				stage = quality - 1;
		}
		else if (quality >= 2 && quality <= 4)
		{
			if (!getPlus)
				stage = 2; // 绿色品质
			else
				stage = quality - 2;
		}
		else if (quality >= 5 && quality <= 7)
		{
			if (!getPlus)
				stage = 3; // 蓝色品质
			else
				stage = quality - 5;
		} 
		else if (quality >= 8 && quality <= 10)
		{
			if (!getPlus)
				stage = 4; // 紫色品质
			else
				stage = quality - 8;
		}
		else if (quality >= 11 && quality <= 14)
		{
			if (!getPlus)
				stage = 5; // 橙色品质
			else
				stage = quality - 11;
		}
		else if (quality >= 15)
		{
			if (!getPlus)
				stage = 6; // 红色品质
			else
				stage = quality - 15;
		}
		else
			Log.error("quality is err.");
		
		return stage;
	}
    
	/// <summary>
	/// 显示阶数加成星级  item.Find("stage"); stage  = 1 ~ 5 (Quality 2 ~ 5) 
	/// </summary>
	public static void SetPieceStageShow(Transform item ,int stage, int stagePlus,bool isGray = false)
	{
		// Children are looked up by the names "1" up to the child count, so only numerically named
		// children are hidden.
		for(int i = 1; i <= item.childCount; ++i)
		{
			Transform child = item.Find(i.ToString());
			if(child != null ) child.gameObject.SetActive(false);
		}
		
		// The group named after stagePlus is shown, and its children "1" to stagePlus are tinted.
		// Example: stagePlus 3 and stage 4 show group "3" with three purple sprites. A stage
		// outside 2-6 leaves the sprite names as they were.
		Transform trans = item.Find(stagePlus.ToString());
		
		if(null != trans)
		{
			for(int j = 1; j <= stagePlus; ++j)
			{	
				UISprite plusStage = trans.Find(j.ToString()).GetComponent<UISprite>();
				switch(stage)
				{
				case  2: 
					plusStage.spriteName = "stage_green";
					break;
				case  3: 
					plusStage.spriteName = "stage_blue";
					break;
				case  4:
					plusStage.spriteName = "stage_purple";
					break;
				case  5: 
					plusStage.spriteName = "stage_orange";
					break;
				case  6: 
					plusStage.spriteName = "stage_red";
					break;
				}
				// Gray draws the sprites black; otherwise white restores them.
				if(isGray)
					plusStage.color = Color.black;
				else
					plusStage.color = Color.white;
			}
			trans.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 设置ui的锚点
	/// </summary>
	/// <param name="ui">需要设置的ui</param>
	/// <param name="target">相对于哪个父节点</param>
	/// <param name="execute">是否强制激活 激活后setting中修改的属性不再进行自动更新</param>
	/// <param name="relative">相对父节点的距离比例</param>
	/// <param name="absolute">绝对的像素偏移量</param>
	public static void setAnchor(UIWidget ui, Transform target, UIRect.AnchorUpdate execute, Vector4 relative, Vector4 absolute)
	{
		// relative and absolute are read as left, right, bottom, top from x, y, z, w, with
		// absolute truncated to int. ResetAnchors followed by UpdateAnchors applies the new
		// anchors at once instead of waiting for the next update.
		ui.updateAnchors = execute; 
		ui.leftAnchor.target = target;
		ui.rightAnchor.target = target;
		ui.topAnchor.target = target;
		ui.bottomAnchor.target = target;
		ui.leftAnchor.relative   = relative.x;
		ui.rightAnchor.relative  = relative.y;
		ui.bottomAnchor.relative = relative.z;
		ui.topAnchor.relative    = relative.w;
			
		ui.leftAnchor.absolute 	 = (int)absolute.x;
		ui.rightAnchor.absolute  = (int)absolute.y;
		ui.bottomAnchor.absolute = (int)absolute.z;
		ui.topAnchor.absolute    = (int)absolute.w;
		ui.ResetAnchors();
		ui.UpdateAnchors();
	}

	/// <summary>
	/// 根据sid 查找英雄list中的星级
	/// </summary>
	/// <returns>The M heroes me star.</returns>
	/// <param name="sid">Sid.</param>
	public static int GetRoleStar(string roleSid)
	{
		// 0 when the player does not own the role.
		RoleData data = BagModel.inst.GetRoleDataBySid(roleSid);
		if (data != null)
			return data.Star;
		return 0;
	}

	/// <summary>
	/// 根据英雄信息查找对应的颜色 增加牌组
	/// </summary>
	/// <param name="roleData"></param>
	/// <returns></returns>
	public static Color GetRoleStageTextColor(RoleData roleData)
	{
		// Takes the band from the first part of the "band-step" name, 1 to 5 since that helper has
		// no red band. Band 1 returns white; bands 2 to 5 set r, g and b from fixed 0-255 values.
		string spriteName = GetRoleStageSpriteName (roleData);
		int stage = spriteName.Split ('-')[0].ToInt ();
		Color color = new Color ();
		switch (stage)
		{
		case 1: color = Color.white;
			break;
		case 2: color.r = 117/255f;
				color.g = 231/255f;
				color.b = 72/255f;
			break;
		case 3: color.r = 92/255f; 
				color.g = 219/255f; 
				color.b = 1;
			break;
		case 4: color.r = 1;
				color.g = 131/255f;
				color.b = 251/255f;
			break;
		case 5: color.r = 254/255f;
				color.g = 227/255f;
				color.b = 104/255f;
			break;
		}
		return color;
	}

	/// <summary>
	/// 详情页面的描述颜色系统
	/// </summary>
	/// <param name="c">C.</param>
	public static string ColorToString(UnityEngine.Color c)
	{
		// Packs the 0-1 channels into a 24-bit integer, formats it as hex, pads to 8 digits and
		// keeps the 6 after the first two, giving lowercase RRGGBB. Example: (1, 0.5, 0) packs
		// 255, 127 and 0 into "ff7f00". Alpha is ignored.
		int color = (int)(c.r*255) << 16;
		color += (int)(c.g*255) << 8;
		color += (int)(c.b*255);
		
		return System.Convert.ToString(color,16).PadLeft(8, '0').Substring(2,6);
	}

	/// <summary>
	/// 根据index转换为对应汉字后缀 修改之前调用地方
	/// </summary>
	/// <returns>The convert chinese.</returns>
	/// <param name="index">Index.</param>
	public static string NumConvertChinese(int index)
	{
		// 0 to 30 map to the language keys num_0 to num_30; anything else falls back to num_0.
		string chinese = Lang.get("num_0");
		switch (index) {
		case 0: chinese = Lang.get("num_0");
			break;
		case 1: chinese = Lang.get("num_1");
			break;
		case 2: chinese = Lang.get("num_2");
			break;
		case 3: chinese = Lang.get("num_3");
			break;
		case 4: chinese = Lang.get("num_4");
			break;
		case 5: chinese = Lang.get("num_5");
			break;
		case 6: chinese = Lang.get("num_6");
			break;
		case 7: chinese = Lang.get("num_7");
			break;
		case 8: chinese = Lang.get("num_8");
			break;
		case 9: chinese = Lang.get("num_9");
			break;
		case 10: chinese = Lang.get("num_10");
			break;
		case 11: chinese = Lang.get("num_11");
			break;
		case 12: chinese = Lang.get("num_12");
			break;
		case 13: chinese = Lang.get("num_13");
			break;
		case 14: chinese = Lang.get("num_14");
			break;
		case 15: chinese = Lang.get("num_15");
			break;
		case 16: chinese = Lang.get("num_16");
			break;
		case 17: chinese = Lang.get("num_17");
			break;
		case 18: chinese = Lang.get("num_18");
			break;
		case 19: chinese = Lang.get("num_19");
			break;
		case 20: chinese = Lang.get("num_20");
			break;
		case 21: chinese = Lang.get("num_21");
			break;
		case 22: chinese = Lang.get("num_22");
			break;
		case 23: chinese = Lang.get("num_23");
			break;
		case 24: chinese = Lang.get("num_24");
			break;
		case 25: chinese = Lang.get("num_25");
			break;
		case 26: chinese = Lang.get("num_26");
			break;
		case 27: chinese = Lang.get("num_27");
			break;
		case 28: chinese = Lang.get("num_28");
			break;
		case 29: chinese = Lang.get("num_29");
			break;
		case 30: chinese = Lang.get("num_30");
			break;
		}
		return chinese;
	}

	/// <summary>
	///  战力数字滚动(战力显示的位置)
	/// </summary>
	/// <param name="fightContent">Fight content.</param>
	private static void SetFi(Transform fightContent)
	{
		// One step of the fight-number roll: while the accumulated time is at most 0.1, the drawn
		// number moves one unit toward mFightNum and the redraw schedules the next step; once time
		// passes 0.1, or the two numbers meet, mFightNum is drawn directly and rolling stops.
		// Example: drawing 100 toward 150 advances about ten units and then jumps to 150.
		if (fightContent != null)
		{
			if (mFinghtTime <= 0.1f)
			{
				if (mLastFightNum != mFightNum)
				{
					if (mLastFightNum < mFightNum)
					{
						mLastFightNum += 1;
					}
					else if (mLastFightNum > mFightNum)
					{
						mLastFightNum -= 1;
					}
					SetFightNum(fightContent, mLastFightNum, true);
				}
				else
				{
					SetFightNum(fightContent, mFightNum);
				}
			}
			else
			{
				SetFightNum(fightContent, mFightNum);
			}
		}
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="fightContent">Fight content.</param>
	/// <param name="fightNum">Fight number.</param>
	private static void SetFightNum(Transform fightContent, int fightNum, bool keepRolling = false) 
	{
		// Each call adds 0.01 to the shared roll time, so about ten rolling steps use up the 0.1
		// window.
		mFinghtTime += 0.01f;
		char[] fightNumChar = fightNum.ToString().ToCharArray();
		// Up to nine children named "1" to "9" each show one character of the number as a sprite
		// named after that character; positions past the number's length are hidden.
		for (int i = 0; i < 9; i++)
		{
			UISprite fightNumObj = Utils.FindObj<UISprite>(fightContent, (i + 1).ToString());
			if (null != fightNumObj)
			{
				if (i < fightNumChar.Length)
				{
					fightNumObj.gameObject.SetActive(true);
					char p = fightNumChar[i];
					string num = p.ToString();
					fightNumObj.spriteName = num;
				}
				else
				{
					fightNumObj.gameObject.SetActive(false);
				}
			}
		}
		// A rolling redraw queues another SetFi after 0.01 seconds while the transform still
		// exists; a final redraw records the value shown.
		if (keepRolling)
		{
			SetTimeout.add(0.01f, delegate() 
			{
				if (fightContent != null)
				{
					SetFi(fightContent);
				}
			}, true);
		}
		else
		{
			mLastFightNum = fightNum;
		}
	}

	/// <summary>
	/// 暴击概率计算 暂时定小数点后两位
	/// </summary>
	/// <returns>The count.</returns>
	/// <param name="_value">Value.</param>
	/// <param name="_count">Count.</param>
	public static float PercentileCount(float _value,int _count = 1)
	{
		// Rounds to _count decimal places. Convert.ToInt32 rounds halves to even, so 0.125 with
		// _count 2 becomes 12 and returns about 0.12; the result is a float and can carry small
		// binary error.
		int val = Convert.ToInt32(_value * Math.Pow(10,_count));
		return val * (float)Math.Pow(0.1,_count);
	}

	public static BattleRoleView GetRoleViewByUid(string _uid, int camp = -1, bool AutoSuperScene = true)
	{
		// Story mode takes priority when its manager exists; AutoSuperScene picks CurrentRolesDic,
		// otherwise RolesDic.
		Dictionary<string,BattleRoleView>[] roles = null;
        if (null != StorySceneManager.inst)
        {
            roles = AutoSuperScene ? StorySceneManager.inst.CurrentRolesDic : StorySceneManager.inst.RolesDic;
        }
        else
        {
            roles = AutoSuperScene ? BattleSceneManager.inst.CurrentRolesDic : BattleSceneManager.inst.RolesDic;
        }
			
		BattleRoleView view = null;
		// camp -1 searches every camp and returns the first match; any other camp checks only that
		// index. An unknown uid returns null.
		if (camp == -1)
		{
			for (int i=0; i<roles.Length; i++)
				if (roles[i].TryGetValue(_uid, out view)) break;
		}
		else
			roles[camp].TryGetValue (_uid, out view);
		return view;
	}

	/// <summary>
	///  赋值 脚本
	/// </summary>
	/// <returns>The script.</returns>
	/// <param name="tran">Tran.</param>
	public static T GetScript<T>(Transform tran) where T : MonoBehaviour
	{
		// Returns the T already on the transform, or adds one when there is none.
		if (!tran.GetComponent<T>())
		{
			return tran.gameObject.AddComponent<T>();
		}
		else
		{
			return tran.gameObject.GetComponent<T>();
		}
	}

    /// <summary>
    /// 沙拉索柔 生产速度计算公式
    /// </summary>
    /// <param name="id"></param>
    /// <param name="herolen"></param>
    /// <returns></returns>
    public static int GetSharasojyuProSpeed(string id, int herolen, int fight)
    {
		// The result is base_resource * (0.8 + 0.24 * herolen) * k * 3600, truncated. With t as
		// fight / base_fighting, k equals t up to 1 and above that 1 + 0.25 * (1 - 0.01^(t-1)),
		// which climbs toward 1.25. Example: t 2, herolen 5 and base_resource 1 give k 1.2475 and
		// 1 * 2.0 * 1.2475 * 3600 = 8982. A missing config returns 0.
		SharasojyuConfig sha = GameConfig.get<SharasojyuConfig>(id);
		if (sha == null) return 0;
		float k = 0;
		float t = fight / sha.base_fighting;
		if (t <= 1)
			k = t;
		else
			k = 0.25f * (1 - Mathf.Pow(0.01f, t - 1)) + 1;
		float i = sha.base_resource * (0.8f + 0.24f * herolen) * k * 3600;
			return (int)i;
    }

    public static string GetItemStageColor(int stage)
    {
		// Returns an NGUI color tag for tiers 1 to 5; other values keep the grey of tier 1.
		string colorDesc = "[CFCFCF]";
		switch (stage)
		{
		case 1: colorDesc = "[CFCFCF]";
			break;
		case 2: colorDesc = "[6AE170]";
			break;
		case 3: colorDesc = "[5FBAE8]";
			break;
		case 4: colorDesc = "[B64EDF]";
			break;
		case 5: colorDesc = "[FFAA2B]";
			break;
		}
		return colorDesc;
    }

	/// <summary>
	/// 检查是否是显示 功能类型属性项
	/// </summary>
	/// <returns><c>true</c>, if show prop was ised, <c>false</c> otherwise.</returns>
	/// <param name="_propName">Prop name.</param>
	public static bool IsShowProp (string _propName)
	{
		// Checks the name against the showProp list of the RoleConfig entry "1000", which must
		// exist and be a RoleConfig.
		bool result = false;
		RoleConfig _roleCfg = Config.getConfig("RoleConfig")["1000"] as RoleConfig;
		string[] showProp = _roleCfg.showProp;
		for (int i = 0, len = showProp.Length; i < len; i++)
		{
			if (showProp[i].Equals(_propName))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// 货币类型转换
	/// </summary>
	/// <returns><c>true</c>, if prop name was intted, <c>false</c> otherwise.</returns>
	/// <param name="_propName">Prop name.</param>
	public static Def.GoodsResType IntToGoodsResType (int _type)
	{
		// Converts numeric codes to resource types; codes not listed, such as 9, return item.
		Def.GoodsResType _goodsResType = Def.GoodsResType.item;
		switch (_type)
		{
		case 7:
			_goodsResType = Def.GoodsResType.coinArena;
			break;
		case 8:
			_goodsResType = Def.GoodsResType.coinAthena;
			break;
		case 5:
			_goodsResType = Def.GoodsResType.exp;
			break;
		case 1:
			_goodsResType = Def.GoodsResType.item;
			break;
		case 6:
			_goodsResType = Def.GoodsResType.coinSociaty;
			break;
		case 3:
			_goodsResType = Def.GoodsResType.money;
			break;
		case 11:
			_goodsResType = Def.GoodsResType.pvePoint;
			break;
		case 4:
			_goodsResType = Def.GoodsResType.rmb;
			break;
		case 2:
			_goodsResType = Def.GoodsResType.role;
			break;
		case 10:
			_goodsResType = Def.GoodsResType.starSoul;
			break;
		}
		return _goodsResType;
	}

	/// <summary>
	/// 离线时间
	/// </summary>
	/// <returns>The time.</returns>
	/// <param name="_second">Second.</param>
	public static string QuitTime (long _second)
	{
		// Picks the largest unit of time elapsed since _second: over 30 days gives "1" with
		// time_dayTip4, 1 to 30 days the day count, then hours, then minutes, and under a minute
		// "1" with time_dayTip3, the same key the minute branch uses. Example: 2 hours 40 minutes
		// ago gives "2" with time_dayTip2.
		string result = "1" + Lang.get ("time_dayTip3");

		TimeSpan _t = STime.getNowDateTime () - Utils.UnixTimeToDateTime (_second);

		if (_t.Days > 30)
		{
			result = "1" + Lang.get ("time_dayTip4");
		}
		else if (_t.Days >= 1)
		{
			result = _t.Days.ToString () + Lang.get ("time_dayTip1");
		}
		else if (_t.Hours >= 1)
		{
			result = _t.Hours.ToString () + Lang.get ("time_dayTip2");
		} 
		else
		{
			if (_t.Hours < 1 && _t.Minutes >= 1)
			{
				result = _t.Minutes.ToString() + Lang.get("time_dayTip3");
			}
			else if (_t.Minutes < 1)
			{
				result = "1" + Lang.get("time_dayTip3");
			}
		}
		return result;
	}

	/// <summary>
	/// 垃圾回收
	/// </summary>
	/// <param name="force"></param>
	/// <param name="all"></param>
	public static void GC (bool force = false, bool all = true)
	{
		// Releases the asset cache pool and inactive draw calls on every call; with all set it
		// also starts unloading unused assets and forces a managed collection.
		AssetsCachePool.Release ();
		UIDrawCall.ReleaseInactive ();
		if (all)
		{
			Resources.UnloadUnusedAssets ();
			System.GC.Collect();
		}
	}

	/// <summary>
	/// 关卡进阶描述
	/// </summary>
	/// <returns>The stage desc add value.</returns>
	/// <param name="stage">Stage.</param>
	/// <param name="needColor">Need color.</param>
	public static string GetStageDescAddValue (int stage, bool needColor = true)
	{
		// Stages below 2 give an empty string; otherwise the band name plus the offset inside the
		// band, wrapped in a color tag when needColor is set. Example: stage 7 gives the blue band
		// text plus "+2". There is no red band, so 23 and up stay orange with a growing offset.
		int quality = 0;
		string res = "";

		if (stage == 1)
		{
			return res;
		}
		else if (stage >= 2 && stage <= 4)
		{
			quality = stage - 2;
			res = Lang.get ("reviationheroQuality_2");
			if (quality > 0) res += string.Format ("+{0}", quality);
			if (needColor) { res = string.Format ("[2B7E0E]{0}[-]", res); }
		}
		else if (stage >= 5 && stage <= 8)
		{
			quality = stage - 5;
			res = Lang.get ("reviationheroQuality_3");
			if (quality > 0) res += string.Format ("+{0}", quality);
			if (needColor) { res = string.Format ("[1B84BA]{0}[-]", res); }
		} 
		else if (stage >= 9 && stage <= 14)
		{
			quality = stage - 9;
			res = Lang.get ("reviationheroQuality_4");
			if (quality > 0) res += string.Format ("+{0}", quality);
			if (needColor) { res = string.Format ("[BC1EAB]{0}[-]", res); }
		}
		else if (stage >= 15)
		{
			quality = stage - 15;
			res = Lang.get ("reviationheroQuality_5");
			if (quality > 0) res += string.Format ("+{0}", quality);
			if (needColor) { res = string.Format ("[FEE368]{0}[-]", res); }
		}
		return res;
	}

	/// <summary>
	/// 万剑宗描述
	/// </summary>
	/// <returns>The stage desc add value for cloth.</returns>
	/// <param name="stage">Stage.</param>
	/// <param name="other">Other.</param>
	public static string GetStageDescAddValueForCloth (int stage, string other = "")
	{
		// Like GetStageDescAddValue but prefixes other, has white text for stage 1 and a red band
		// from 23. Example: stage 24 gives the red name plus "+1". Stages below 1 return an empty
		// string.
		string str = "reviationheroQuality";

		if (stage == 1)
			return "[FFFFFF]" + other + Lang.get (str + "_1") + "[-]";
		else if (stage >= 2 && stage <= 4)
		{
			if(stage - 2 > 0)
				return  "[35BE0C]" + other + Lang.get(str + "_2") + "+" + (stage - 2) + "[-]";
			else 
				return "[35BE0C]" + other + Lang.get(str + "_2") + "[-]";
		}
		else if (stage >= 5 && stage <= 8)
		{
			if(stage - 5 > 0)
				return  "[00BFFF]"+ other + Lang.get (str + "_3") + "+" + (stage - 5) + "[-]";
			else 
				return "[00BFFF]"+ other + Lang.get (str + "_3") + "[-]";
		}	
		else if (stage >= 9 && stage <= 14)
		{
			if(stage - 9 > 0)
				return  "[D173F0]" + other + Lang.get(str + "_4") + "+" + (stage - 9) + "[-]";
			else 
				return "[D173F0]" + other + Lang.get(str + "_4") + "[-]";
		}
		else if (stage >= 15 && stage <= 22)
		{
			if(stage - 15 > 0)
				return  "[FFA500]" + other + Lang.get(str + "_5") + "+" + (stage - 15) + "[-]";
			else 
				return "[FFA500]" + other + Lang.get(str + "_5") + "[-]";
		}
		else if (stage >= 23)
		{
			if(stage - 23 > 0)
				return  "[FF3E2F]" + other + Lang.get(str + "_6") + "+" + (stage - 23) + "[-]";
			else 
				return "[FF3E2F]" + other + Lang.get(str + "_6") + "[-]";
		}
		else
			return "";
	}

	/// <summary>
	/// 守护雅典娜描述
	/// </summary>
	/// <returns>The stage desc add value for guard.</returns>
	/// <param name="stage">Stage.</param>
	/// <param name="other">Other.</param>
	public static string GetStageDescAddValueForGuard (int stage, string other = "")
	{
		// Same format with the guard bands GetStagePlusByGuardQuality uses: 1, 2-4, 5-7, 8-10,
		// 11-14, 15 and up. Example: stage 12 gives the orange name plus "+1".
		string str = "reviationheroQuality";
		
		if (stage == 1)
			return "[FFFFFF]" + other + Lang.get (str + "_1") + "[-]";
		else if (stage >= 2 && stage <= 4)
		{
			if(stage - 2 > 0)
				return  "[35BE0C]" + other + Lang.get(str + "_2") + "+" + (stage - 2) + "[-]";
			else 
				return "[35BE0C]" + other + Lang.get(str + "_2") + "[-]";
		}
		else if (stage >= 5 && stage <= 7)
		{
			if(stage - 5 > 0)
				return  "[00BFFF]"+ other + Lang.get (str + "_3") + "+" + (stage - 5) + "[-]";
			else 
				return "[00BFFF]"+ other + Lang.get (str + "_3") + "[-]";
		}	
		else if (stage >= 8 && stage <= 10)
		{
			if(stage - 8 > 0)
				return  "[D173F0]" + other + Lang.get(str + "_4") + "+" + (stage - 8) + "[-]";
			else 
				return "[D173F0]" + other + Lang.get(str + "_4") + "[-]";
		}
		else if (stage >= 11 && stage <= 14)
		{
			if(stage - 11 > 0)
				return  "[FFA500]" + other + Lang.get(str + "_5") + "+" + (stage - 11) + "[-]";
			else 
				return "[FFA500]" + other + Lang.get(str + "_5") + "[-]";
		}
		else if (stage >= 15)
		{
			if(stage - 15 > 0)
				return  "[FF3E2F]" + other + Lang.get(str + "_6") + "+" + (stage - 15) + "[-]";
			else 
				return "[FF3E2F]" + other + Lang.get(str + "_6") + "[-]";
		}
		else
			return "";
	}


	/// <summary>
	/// 不带颜色值的描述转换
	/// </summary>
	/// <returns>The stage desc add value for awaken.</returns>
	/// <param name="stage">Stage.</param>
	public static string GetStageDescAddValueForAwaken (int stage)
	{
		// Plain text without color tags, covering stages 1 to 19 only; 20 and above, and below 1,
		// return an empty string.
		string str = "reviationheroQuality";
		
		if (stage == 1)
			return Lang.get (str + "_1");
		else if (stage >= 2 && stage <= 4)
		{
			if(stage - 2 > 0)
				return  Lang.get(str + "_2") + "+" + (stage - 2) ;
			else 
				return Lang.get(str + "_2");
		}
		else if (stage >= 5 && stage <= 8)
		{
			if(stage - 5 > 0)
				return Lang.get (str + "_3") + "+" + (stage - 5) ;
			else 
				return Lang.get (str + "_3");
		}	
		else if (stage >= 9 && stage <= 14)
		{
			if(stage - 9 > 0)
				return  Lang.get(str + "_4") + "+" + (stage - 9) ;
			else 
				return Lang.get(str + "_4");
		}
		else if (stage >= 15 && stage <= 19)
		{
			if(stage - 15 > 0)
				return  Lang.get(str + "_5") + "+" + (stage - 15);
			else 
				return  Lang.get(str + "_5") ;
		}
		else
			return "";
	}

	/// <summary>
	/// 根据不同的阶级设置show的描述信息
	/// </summary>
	/// <param name="stage">Stage.</param>
	/// <param name="label">Label.</param>
	/// <param name="deepColour">If set to <c>true</c> deep colour.</param>
	public static void SetFUILabelPropByStage(int stage, FUILabel label ,bool deepColour = true)
	{
		// Resets to white with a brown outline before applying the band color, so stages below 1
		// stay white.
		label.color =  UnityEngine.Color.white ;
		label.effectStyle = UILabel.Effect.Outline;
		label.effectColor = new UnityEngine.Color(109/255f,70/255f,34/255f);
		if (stage == 1)
		{
			label.color = DefColor.ROLE_NAME_WHITE;
		}
		else if (stage >= 2 && stage <= 4)
		{
			label.color = DefColor.ROLE_NAME_GREEN;
		}
		else if (stage >= 5 && stage <= 8)
		{
			label.color = DefColor.ROLE_NAME_BLUE;
		}	
		else if (stage >= 9 && stage <= 14)
		{
			label.color = DefColor.ROLE_NAME_PURPLE;
		}
		else if (stage >= 15 && stage <= 22)
		{
			label.color = DefColor.ROLE_NAME_ORANGE;
		}
		else if (stage >= 23)
		{
			label.color = DefColor.ROLE_NAME_RED;
		}
	}

	public static void SetFUILabelPropByStage1(int stage, FUILabel label ,bool deepColour = true)
	{
		// Same bands as SetFUILabelPropByStage, with a near-black outline and literal RGB values
		// instead of DefColor constants.
		label.color =  UnityEngine.Color.white ;
		label.effectStyle = UILabel.Effect.Outline;
		label.effectColor = new UnityEngine.Color(0.0588235f,0.02745098f,0);
		if (stage == 1)
		{
			label.color = new UnityEngine.Color(255/255f,255/255f,255/255f);
		}
		else if (stage >= 2 && stage <= 4)
		{
			label.color = new UnityEngine.Color(0.05882353f,0.8745098f,0.1529412f);
		}
		else if (stage >= 5 && stage <= 8)
		{
			label.color = new UnityEngine.Color(0.1254902f,0.7490196f,0.9803922f);
		}	
		else if (stage >= 9 && stage <= 14)
		{
			label.color = new UnityEngine.Color(0.8196079f,0.4509804f,0.9411765f);;
		}
		else if (stage >= 15 && stage <= 22)
		{
			label.color = new UnityEngine.Color(232/255f,169/255f,0f);
		}
		else if (stage >= 23)
		{
			label.color = new UnityEngine.Color(240/255f,49/255f,49/255f);
		}


	}

	/// <summary>
	/// 装备品质转换
	/// </summary>
	/// <returns>The quality desc add value.</returns>
	/// <param name="quality">Quality.</param>
	public static string GetQualityDescAddValue (int quality)
	{
		// Qualities 1 to 5 give the tagged, localized quality name; anything else an empty string.
		if (quality == 1) {
			return "[7D7D7D]" + Lang.get ("Item_Quality_1") + "[-]";
		} else if (quality == 2) {
			return "[2B7E0E]" + Lang.get ("Item_Quality_2") + "[-]";
		} else if (quality == 3) {
			return "[1B84BA]" + Lang.get ("Item_Quality_3") + "[-]";
		} else if (quality == 4) {
			return "[BC1EAB]" + Lang.get ("Item_Quality_4") + "[-]";
		} else if (quality == 5) {
			return "[FEE368]" + Lang.get ("Item_Quality_5") + "[-]";
		} else
			return "";
	}

	/// <summary>
	/// 遍历 获取 祖父 隔辈父 全部 transform name
	/// </summary>
	/// <returns>The transf parent list string.</returns>
	/// <param name="transf">Transf.</param>
	public static string GetTransfParentListStr (Transform transf)
	{
		// GetComponentsInParent lists the transform itself first and then each parent up to the
		// root, so walking it backwards gives a root-first path. Example: B under A under Root
		// gives "Root/A/B". The trailing slash is trimmed.
		string ret = "";
		Transform[] arr = transf.GetComponentsInParent<Transform> (true);
		for (int i = arr.Length - 1; i >= 0; i--)
		{
			ret += arr [i].gameObject.name + "/";
		}
		if (arr.Length > 0)
			ret = ret.Substring (0, ret.Length - 1);
		return ret; 
	}

	/// <summary>
	/// 获取用户头像
	/// </summary>
	/// <param name="style"></param>
	public static string GetUserIcon(string style)
	{
	    // A style containing "/" is already a path and comes back unchanged. With skins on, a skin
	    // sid uses the IconConfig icon and a role sid the RoleConfig icon, and anything else falls
	    // through to an empty string. With skins off, DataAnalysisBy turns the style into a hero
	    // sid first.
	    if (!string.IsNullOrEmpty(style))
	    {
            if (style.Contains("/")) return style;
      
              RoleSkinModel model = RoleSkinModel.inst;
            if (model.skinSwitch)
            {
                if (model.isSkinSid(style))
                {
                   return GameConfig.get<IconConfig>(style).icon;
                }
                else if (Config.contains<RoleConfig>(style))
                {
                    return Config.get<RoleConfig>(style).icon;
                }
            }
            else
            {
                string heroSid = model.DataAnalysisBy(style);              
               return Config.get<RoleConfig>(heroSid).icon;               
            }
	    }
		return string.Empty;
	}

    /// <summary>
    /// 获取用户头像
    /// </summary>
    /// <param name="style"></param>
    public static string GetUserIconId(string style)
    {
        // Returns the role sid behind a style: the skin's owning role, the style itself when it is
        // a role, or DataAnalysisBy's result when skins are off. Unlike GetUserIcon, a "/" path
        // gets no special case.
        if (!string.IsNullOrEmpty(style))
        {
            RoleSkinModel model = RoleSkinModel.inst;
            if (model.skinSwitch)
            {
                if (RoleSkinModel.inst.isSkinSid(style))
                {
                    return GameConfig.get<RoleSkinConfig>(style).roleSid;
                }
                else if (Config.contains<RoleConfig>(style))
                {
                    return style;
                }
            }
            else
            {
                return model.DataAnalysisBy(style);
            }
        }
        return string.Empty;
    }

	/// <summary>
	/// 设置用户头像
	/// </summary>
	/// <param name="rank"></param>
	/// <param name="icon"></param>
	public static void SetIcon(int rank, FUITexture icon)
	{
		// The rank becomes a style string, and the texture loads only when GetUserIcon returns
		// something.
		string url = GetUserIcon(rank.ToString());
		if(!string.IsNullOrEmpty(url)) icon.load(url);
	}

	/// <summary>
	/// 根据列表中的名字get到边框颜色
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	public static string GetSharaFrameBg (string name)
	{
		// "nebula" and "lock" are special names; other names are item ids whose quality picks the
		// frame, with quality 5 giving frame_yellow and unknown items or qualities giving white.
		if (name == "nebula")
		{
			return "frame_white";
		} 
		else if (name == "lock") return "frame_grey";
		
		ItemConfig item = GameConfig.get<ItemConfig> (name);
		if (item == null) return "frame_white";
		switch (item.quality)
		{
		case 1: 
			return "frame_white";
		case 2:
			return "frame_green";
		case 3:
			return "frame_blue";
		case 4:
			return "frame_purple";
		case 5: 
			return "frame_yellow";
		}
		return "frame_white";
	}

	/// <summary>
	/// 根据stage获取seage String
	/// </summary>
	/// <param name="stage"></param>
	/// <returns></returns>
	public static string getStageStr(int stage)
	{
		// Stage 1 and below give the white name; higher stages give the band name plus "+offset"
		// when the offset is positive. Example: stage 10 gives the purple name plus "+1". 15 and
		// up stay orange.
		string stageStr = "";
		if (stage <= 1) {
			stageStr = Lang.get("Color_white");
			
		} else if (stage >= 2 && stage <= 4) {
			string plusNum = ((stage - 2) > 0 ? "+" + (stage - 2) : "");
			stageStr = Lang.get("Color_green") + plusNum;
			
		} else if (stage >= 5 && stage <= 8) {
			string plusNum = ((stage - 5) > 0 ? "+" + (stage - 5) : "");
			stageStr = Lang.get("Color_blue") + plusNum;
			
		}else if (stage >= 9 && stage <= 14) {
			string plusNum = ((stage - 9) > 0 ? "+" + (stage - 9) : "");
			stageStr = Lang.get("Color_purple") + plusNum;
			
		} else if (stage >= 15) {
			string plusNum = ((stage - 15) > 0 ? "+" + (stage - 15) : "");
			stageStr = Lang.get("Color_orange") + plusNum;
		}
		return stageStr;
	}

	/// <summary>
	/// 根据stage获取seage String
	/// </summary>
	/// <param name="stage"></param>
	/// <returns></returns>
	public static string getStageStrName(int stage)
	{
		// Band names only, without the offset, over the same bands as getStageStr.
		string stageStr = "";
		if (stage <= 1) {
			stageStr = Lang.get("Color_white");
			
		} else if (stage >= 2 && stage <= 4) {
			stageStr = Lang.get("Color_green");
		} else if (stage >= 5 && stage <= 8) {
			stageStr = Lang.get("Color_blue");
		}else if (stage >= 9 && stage <= 14) {
			stageStr = Lang.get("Color_purple");
		} else if (stage >= 15) {
			stageStr = Lang.get("Color_orange");
		}
		return stageStr;
	}

    /// <summary>
    /// 获取当前阶的增加品质跟颜色
    /// </summary>
    /// <param name="stage"></param>
    /// <returns></returns>
    public static string GetCurrentStageAddValue2Color(int stage)
    {
		// Returns only the offset part, "+n" wrapped in the band's color tag, and an empty string
		// when the offset is 0 or the stage is 1 or below. Example: stage 7 returns "+2" in the
		// blue tag.
		string color = ColorToString(new Color(207/255f,207/255f,207/255f));

		if (stage <= 1) {
			return "";
		} else if (stage >= 2 && stage <= 4) {
			color = ColorToString(new Color(106/255f,225/255f,112/255f));
			color = (stage - 2) > 0 ? "[" + color + "]+" + (stage - 2)  + "[-]"  : "";
			return color;
		} else if (stage >= 5 && stage <= 8) {
			color = ColorToString(new Color(95/255f,186/255f,232/255f));
			color = (stage - 5) > 0 ? "[" + color + "]+" + (stage - 5) + "[-]" : "";
			return color;
		}else if (stage >= 9 && stage <= 14) {
			color = ColorToString(new Color(182/255f,78/255f,223/255f));
			color = (stage - 9) > 0 ? "[" + color + "]+" + (stage - 9) + "[-]" : "";
			return color;
		}else if (stage >= 15) {
			color = ColorToString(new Color(255/255f,170/255f,43/255f));
			color = (stage - 15) > 0 ? "[" + color + "]+" + (stage - 15)  + "[-]" : "";
			return color;
		}
		return "";
    }

    /// <summary>
    /// 获取当前场景中的角色列表
    /// </summary>
    /// <returns></returns>
	public static Dictionary<string, BattleRoleView>[] GetCurrentRolesDic ()
    {
        // Whether GameStoryManager has a scene manager decides which manager's current roles come
        // back.
        return null != GameStoryManager.s_instance.m_gameSceneManager ? 
            StorySceneManager.inst.CurrentRolesDic : 
            BattleSceneManager.inst.CurrentRolesDic;
    }

	public static string GetRoleStoneId(string sid)
	{
		// The stone id is the role sid plus 3000; "1005" gives "4005". sid must parse as an int or
		// int.Parse throws.
		return (int.Parse (sid) + 3000).ToString ();
	}

	public static Vector2 GetUIRealSize (GameObject gameObj)
	{
		// Divides the collider's world bounds by the root's scale to get the size in root units;
		// the object needs a BoxCollider.
		Vector2 v2 = new Vector2();
		BoxCollider box = gameObj.GetComponent<BoxCollider> ();
		Transform tran = gameObj.transform.root;
		v2.x = box.bounds.size.x / tran.localScale.x;
		v2.y = box.bounds.size.y / tran.localScale.y;
		return v2;
	}

	/// <summary>
	/// 将目标的位置相对于原点的位置 转换为另一个坐标（在ui下需要偏移） 相对于自身原点
	/// 用途 模拟层 转ui层
	/// </summary>
	/// <returns>The to local position.</returns>
	/// <param name="target">Target.</param>
	/// <param name="local">Local.</param>
	/// <param name="ui">If set to <c>true</c> ui.</param>
	public static Vector3 TargetToLocalPos(Transform target, Transform local, bool ui)
	{
		// Maps local's world position through target's local-to-world matrix, treating it as
		// coordinates in target's space. With ui set, the NGUI root's local position is
		// subtracted.
		Matrix4x4 rol2Local = target.localToWorldMatrix;
		Vector3 ret = rol2Local.MultiplyPoint(local.position);
		if (ui)
			ret -= Main.inst.UI_NGUIRoot.transform.localPosition;
		return ret;
	}

	/// <summary>
	///时间格式转换
	/// </summary>
	/// <returns>The time format.</returns>
	/// <param name="_time">Time.</param>
	public static string OnTimeFormat (string _time)
	{
		// _time is an absolute Unix timestamp in seconds. The elapsed time is formatted as h:m:s
		// by Utils.SecondFormat; when the first field is "00", the result is minutes ago, at least
		// 1.
		string _timeString = "";
		long _newTime = STime.getNowUnixTime ();
		string _min = Utils.SecondFormat (_newTime - Utils.StrToLong (_time), "h:m:s");
		string[] _strs = _min.Split (':');
		if (_strs [0].Equals ("00"))
		{
			_timeString = _strs [1] + Lang.get ("time_minuteAgo");
			if (_strs [1].Equals ("00"))
				_timeString = "1" + Lang.get ("time_minuteAgo");
		}
		else
		{
			// From an hour up, the calendar fields of the two dates are compared and the first
			// level with a non-zero difference is used. Example: 23:30 yesterday against 01:00 now
			// has a day difference of 1 and gives "1" with time_dayAgo.
			DateTime _nowTime = Utils.UnixTimeToDateTime (_newTime);
			DateTime _oldTime = Utils.UnixTimeToDateTime (Utils.StrToLong (_time));

			int _year = _nowTime.Year - _oldTime.Year;
			int _mouth = _nowTime.Month - _oldTime.Month;
			int _day = _nowTime.Day - _oldTime.Day;
			int _hour = _nowTime.Hour - _oldTime.Hour;

			if (_year < 1 && _mouth < 1 && _day < 1 && _hour < 1)
			{
				_timeString = _strs [0] + Lang.get ("time_hourAgo");
			} 
			else if (_year < 1 && _mouth < 1 && _day < 1)
			{
				_timeString = _hour + Lang.get ("time_hourAgo");
			} 
			else if (_year < 1 && _mouth < 1)
			{
				_timeString = _day + Lang.get ("time_dayAgo");
			} 
			else if (_year < 1)
			{
				_timeString = _mouth + Lang.get ("time_monthAgo");
			} 
			else
			{
				_timeString = _year + Lang.get ("time_yearAgo");
			}
		}

		return _timeString;
	}

    /// <summary>
	///时间格式转换
	/// </summary>
	/// <returns>The time format.</returns>
	/// <param name="_time">Time.</param>
	public static string GetTimeFormat(string _time)
    {
        string _timeString = "";

        // 转换下时间数 相对时间
        _time = (STime.getNowUnixTime() - Utils.StrToLong(_time)).ToString ();

        // The line above turns _time into now minus _time, and the formatting below subtracts that
        // from now again, so this variant takes _time as a duration in seconds rather than a
        // timestamp; otherwise it matches OnTimeFormat.
        long _newTime = STime.getNowUnixTime();
        string _min = Utils.SecondFormat(_newTime - Utils.StrToLong(_time), "h:m:s");
        string[] _strs = _min.Split(':');
        if (_strs[0].Equals("00"))
        {
            _timeString = _strs[1] + Lang.get("time_minuteAgo");
            if (_strs[1].Equals("00"))
                _timeString = "1" + Lang.get("time_minuteAgo");
        }
        else
        {
            DateTime _nowTime = Utils.UnixTimeToDateTime(_newTime);
            DateTime _oldTime = Utils.UnixTimeToDateTime(Utils.StrToLong(_time));

            int _year = _nowTime.Year - _oldTime.Year;
            int _mouth = _nowTime.Month - _oldTime.Month;
            int _day = _nowTime.Day - _oldTime.Day;
            int _hour = _nowTime.Hour - _oldTime.Hour;

            if (_year < 1 && _mouth < 1 && _day < 1 && _hour < 1)
            {
                _timeString = _strs[0] + Lang.get("time_hourAgo");
            }
            else if (_year < 1 && _mouth < 1 && _day < 1)
            {
                _timeString = _hour + Lang.get("time_hourAgo");
            }
            else if (_year < 1 && _mouth < 1)
            {
                _timeString = _day + Lang.get("time_dayAgo");
            }
            else if (_year < 1)
            {
                _timeString = _mouth + Lang.get("time_monthAgo");
            }
            else
            {
                _timeString = _year + Lang.get("time_yearAgo");
            }
        }

        return _timeString;
    }

	/// <summary>
	/// 清楚孩子(包括自己)
	/// </summary>
	/// <param name="root"></param>
	public static void TransfClearChilds (Transform root)
	{
		// Deactivates and destroys every descendant, inactive ones included; root itself is
		// skipped and stays.
		Transform[] arr = root.GetComponentsInChildren<Transform> (true);
		for (int i = 0; i < arr.Length; i++)
		{
			if (arr [i] != root)
			{
				arr [i].gameObject.SetActive (false);
				NGUITools.Destroy (arr [i].gameObject);
			}
		}
	}

	public static void SetChildDisable(Transform trans, UIButtonColor.State state)
	{
		// Recurses through all descendants. Disabled tints sprites and textures with DISABLE_BTN
		// and gives labels DISABLE_LABEL with no outline or gradient. Any other state keeps the
		// current colors and only restores label outline and gradient.
		for (int i = 0; i < trans.childCount; i++)
		{
			Transform child = trans.GetChild(i);
			UISprite sprite = child.GetComponent<UISprite>();
			if (sprite)
				sprite.color = (state == UIButtonColor.State.Disabled) ? DefColor.DISABLE_BTN : sprite.color;
			FUILabel label = child.GetComponent<FUILabel>();
			if (label)
			{
				label.effectStyle = (state == UIButtonColor.State.Disabled) ? UILabel.Effect.None : UILabel.Effect.Outline;
				label.applyGradient = (state != UIButtonColor.State.Disabled);
				label.color = (state == UIButtonColor.State.Disabled) ? DefColor.DISABLE_LABEL : label.color;
			}
			FUITexture tex = child.GetComponent<FUITexture>();
			if (tex)
				tex.color = (state == UIButtonColor.State.Disabled) ? DefColor.DISABLE_BTN : tex.color;

			if (child.childCount > 0)
			{
				SetChildDisable(child, state);
			}
		}
	}
    /// <summary>
    /// 根据ID大小为字典排序 必须产入要排的字典类型Dictionary<string， ConfigData> return Dictionary<index， ConfigData>
    /// </summary>
    /// <param name="tempConfi"></param>
    /// <returns></returns>
    public static Dictionary<string, T> DicOrder<T>(Dictionary<string, T> tempConfi)
    {
        // Copies the pairs into a list, sorts it by the keys read as integers and refills a new
        // dictionary in that order. Example: keys "10", "2", "1" go in as 1, 2, 10 rather than in
        // string order.
        List<KeyValuePair<string, object>> getInfoList = new List<KeyValuePair<string, object>>();
        foreach (KeyValuePair<string, T> kvp in tempConfi)
        {
            getInfoList.Add(new KeyValuePair<string, object>(kvp.Key, kvp.Value));
        }
        getInfoList.Sort((x, y) => x.Key.StrToInt() - y.Key.StrToInt());
        Dictionary<string, T> dic = new Dictionary<string, T>();
        foreach (KeyValuePair<string, object> kvp in getInfoList)
        {
            dic.Add(kvp.Key, (T)kvp.Value);
        }
        return dic;
    }

	/// <summary>
	/// 接受tips并显示
	/// </summary>
	/// <returns><c>true</c>, if tips handler was received, <c>false</c> otherwise.</returns>
	/// <param name="msg">Message.</param>
	public static bool receiveTipsHandler(string msg)
	{
		// "ok" returns false and shows nothing. Any other message returns true, and only one with
		// a FeedBackCmdConfig entry shows something: a small tip for tipsType 0, a message box
		// otherwise.
		if (msg.Equals ("ok")) 
		{
			return false;
		}
		Dictionary<string, ConfigData>  feekBackCmds  = Config.getConfig<FeedBackCmdConfig>();
		ConfigData configData= null;
		FeedBackCmdConfig code=null;
		if ( feekBackCmds.TryGetValue(msg, out configData) )
		{
			code = (FeedBackCmdConfig)configData;
			if(code.tipsType == 0)
				GlobalEvent.dispatch(eEventName.SmallTipsShow,code.content,Vector3.zero);
			else
				GlobalEvent.dispatch(eEventName.MessageBoxShow,new MessageBoxInfo(){btns = Lang.get("sure"),content = code.content});
		}
		return true;
	}
    
    /// <summary>
    /// 获取到下次刷新需要的时间
    /// </summary>
    /// <returns>下次刷新剩余时间 s</returns>
    /// <param name="hour">刷新时间 这个时间一定要0到24 否则翻车</param>
    public static int GetNextDaySeconds(int hour = 5)
    {
        // Five o'clock with zero minutes is the default refresh time.
        return GetNextDaySeconds(hour, 0);
    }

    /// <summary>
    /// 获取到下次刷新需要的时间
    /// </summary>
    /// <returns>下次刷新剩余时间 s</returns>
    /// <param name="hour">刷新时间 这个时间一定要0到24 否则翻车</param>
    public static int GetNextDaySeconds(int hour,int minute)
    {
        // Seconds from now to the next occurrence of hour:minute; a time already passed today
        // wraps by 86400. Example: at 06:00 with hour 5, 18000 - 21600 = -3600, plus 86400 gives
        // 82800. At exactly that time the result is 0.
        int time = STime.getNowDateTotalSeconds();
        int diff = hour * 3600 + minute * 60 - time;
        if (diff < 0)
        {
            diff += 86400;
        }
        return diff;
    }

    /// <summary>
    /// 获取内存数据
    /// </summary>
    /// <returns>总内存数MB</returns>
    public static float GetUsedMemory()
    {
        // Passing true lets the runtime collect before measuring; only the managed heap is
        // counted, in megabytes.
        return System.GC.GetTotalMemory(true) / 1024f / 1024f;
    }

	/// <summary>
	/// 获取对应类型. Lv转换到 普通ExpConfig 所需.
	/// </summary>
	/// <returns>The level type.</returns>
	/// <param name="type">Type.</param>
	public static Def.eSceneChildType ConvertLevelType(string type)
	{
		// Compares against the enum names; any other string falls back to small.
		if(type.Equals(Def.eSceneChildType.small.ToString())) {
			return Def.eSceneChildType.small;
		} else if(type.Equals(Def.eSceneChildType.large.ToString())) {
			return Def.eSceneChildType.large;
		} else if(type.Equals(Def.eSceneChildType.boss.ToString())) {
			return Def.eSceneChildType.boss;
		}else {
			return Def.eSceneChildType.small;
		}
	}

	/// <summary>
	/// 隐藏子物体
	/// </summary>
	/// <param name="trans"></param>
	public static void HideChild(Transform trans)
	{
		// Deactivates direct children only; grandchildren keep their own active flag.
		for (int i = 0; i < trans.childCount; i++)
		{
			trans.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 根据list 战斗力按总数排序获得g roleData的list
	/// </summary>
	/// <param name="roleDataList"></param>
	/// <param name="count"></param>
	/// <returns></returns>
	public static List<int> GetStagesByRoleDataListByTopFight(List<RoleData> roleDataList, int count)
	{
		// Sorts a new list by Fighting, highest first, and takes count stages; when count exceeds
		// the list, the strongest role's stage pads the rest. Example: fights 500 and 800 with
		// count 4 give the stages of 800, 500, 800, 800. The caller's list order is untouched, and
		// an empty list with count above 0 throws on index 0.
		var _staLList = new List<int> ();
		roleDataList = roleDataList.OrderByDescending (o => o.Fighting).ToList ();
		for (int i = 0, len = roleDataList.Count; i < count; i++)
		{
			if (i >= len)
				_staLList.Add (roleDataList[0].Stage);
			else
				_staLList.Add (roleDataList[i].Stage);
		}
		return _staLList;
	}

	/// <summary>
	/// 从传入的 英雄list(filter后) 中 权重 取得 strong roleData list
	/// </summary>
	/// <param name="count"> 控制 取得 几个 </param>
	/// <returns></returns>
	public static List<RoleData> GetRolesByRoleDataListByTopFight(List<RoleData> roleDataList, int count)
	{
		// Same selection and padding as GetStagesByRoleDataListByTopFight but returns the roles,
		// so the strongest can appear more than once.
		var _roleDList = new List<RoleData> ();
		roleDataList = roleDataList.OrderByDescending (o => o.Fighting).ToList (); 
		for (int i = 0, len = roleDataList.Count; i < count; i++)
		{
			if (i >= len)
				_roleDList.Add (roleDataList[0]);
			else
				_roleDList.Add (roleDataList[i]);
		}
		return _roleDList;
	}

	/// <summary>
	/// 根据阶数获取对应显示效果 label  lang: "Color_white" , "Color_green" , "Color_blue" , "Color_purple" , "Color_orange"
	/// </summary>
	/// <param name="index"></param>
	/// <param name="account"></param>
	public static void GetRoleColorByQuality(int stage, UILabel label)
	{
		// Same bands as SetFUILabelPropByStage except that orange ends at 19, so stages from 20
		// keep the white reset.
		label.color =  UnityEngine.Color.white ;
		label.effectStyle = UILabel.Effect.Outline;
		label.effectColor = new UnityEngine.Color(109/255f,70/255f,34/255f);
		if (stage == 1)
		{
			label.color = DefColor.ROLE_NAME_WHITE;
		}
		else if (stage >= 2 && stage <= 4)
		{
			label.color = DefColor.ROLE_NAME_GREEN;
		}
		else if (stage >= 5 && stage <= 8)
		{
			label.color = DefColor.ROLE_NAME_BLUE;
		}	
		else if (stage >= 9 && stage <= 14)
		{
			label.color = DefColor.ROLE_NAME_PURPLE;
		}
		else if (stage >= 15 && stage <= 19)
		{
			label.color = DefColor.ROLE_NAME_ORANGE;
		}
	}

	/// <summary>
	/// 判断是否是系统id 是就返回true 
	/// </summary>
	/// <param name="sid"></param>
	/// <returns></returns>
	public static bool CheckIsBasicHead (string sid)
	{
		// True only for the five fixed sids 1000 to 1004, compared as strings.
		if (sid == "1000" || sid == "1001" || sid == "1002" || sid == "1003" || sid == "1004") return true;
		return false;
	}

	/// <summary>
	/// play的通关后领取的奖励
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	public static string GetItemAndResourceName (AwardData data)
	{
		// Currency awards use fixed language keys; heroes, props and stones take the config name
		// from the award's data; force cards append the star count and the character 星. Other
		// award types give an empty string.
		string itemName = "";
		switch (data.mAwardType)
		{
		case 	AwardType.arena_money:
			itemName = Lang.get ("goodsResTypeName7");
			break;
		case	AwardType.arena_some_money:
			itemName = Lang.get ("goodsResTypeName15");
			break;
		case	AwardType.army_money:
			itemName = Lang.get ("goodsResTypeName6");
			break;
		case	AwardType.guard_money:
			itemName = Lang.get ("goodsResTypeName8");
			break;
		case	AwardType.hero:
			itemName = data.m_heroModelInfo.baseData.name;
			break;
		case	AwardType.nebula:
			itemName = Lang.get ("goodsResTypeName10");
			break;
		case	AwardType.prop:
			itemName = data.mItemData.baseData.name;
			break;
		case	AwardType.rmb:
			itemName = Lang.get ("goodsResTypeName4");
			break;
		case	AwardType.role_money:
			itemName = Lang.get ("goodsResTypeName3");
			break;
		case	AwardType.securities:
			itemName = Lang.get ("goodsResTypeName12");
			break;
		case	AwardType.stone:
			itemName = data.mItemData.baseData.name;
			break;
		case AwardType.force_card:
			itemName = data.mCardData.DB.Name + data.mCardData.Star + "星";
			break;
		}
		return itemName;
	}

	/// <summary>
	/// 根据提供的等级 获取出 有等级限制的 宝箱名称
	/// </summary>
	/// <param name="item"></param>
	/// <param name="lv"></param>
	/// <returns></returns>
	public static string GetBoxOfLevelItemName (ItemConfig item, int lv)
	{
		// Appends the first level range that contains lv, with bounds inclusive. Example: ranges
		// [1,30] and [31,60] with lv 45 append "(31-60", the BoxOfLevel text and ")". No ranges,
		// or no match, return the plain name.
		string name = item.name;
		if(item.levelRegion == null || item.levelRegion.Length == 0) return item.name;
		for (int i = 0; i < item.levelRegion.Length; i++)
		{
			if (lv >= item.levelRegion[i][0] && lv <= item.levelRegion[i][1])
			{
				name +=  "(" + item.levelRegion[i][0] + "-" + item.levelRegion[i][1] + Lang.get ("BoxOfLevel") + ")";
				break;
			}
		}
		return name;
	}
	/// <summary>
	/// 2014-8-12
	/// </summary>
	public static string GetFormatLong(long v, string format = null)
	{
		// Values from 10,000,000 up are shortened: either the "N" format with its last three
		// characters removed, or the count of ten-thousands in integer division plus the "wan"
		// text. Example: 12,345,678 gives "12,345,678" under a culture with two decimals and comma
		// groups, or "1234" plus "wan". Smaller values use format.
		string str = string.Empty;
		if(v >= 10000000)
		{
			if(Utils.CheckValueNotShowWan())
			{
				str = v.ToString("N");
				str = str.Remove(str.Length - 3);
			}
			else
				str = (v / 10000) + Lang.get("wan");
		}
		else
			str = v.ToString(format);
		return str;
	}
	/// <summary>
	/// 2014-8-12
	/// </summary>
	public static string GetFormatDouble(double v, string format = null)
	{
		// Same thresholds, but v / 10000 stays a double, so 12,345,678 gives "1234.5678" plus
		// "wan".
		string str = string.Empty;
		if(v >= 10000000)
		{
			if(Utils.CheckValueNotShowWan())
			{
				str = v.ToString("N");
				str = str.Remove(str.Length - 3);
			}
			else
				str = (v / 10000) + Lang.get("wan");
		}
		else
			str = v.ToString(format);
		return str;
	}
	/// <summary>
    /// 更改key 总入口
    /// </summary>
    /// <returns></returns>
	public static List<GetWayInfo> GetOrginInfo(int[] originType, string[] origin, string id = "")
	{
		// Builds one entry per originType code, using origin[i] as the matching config id where a
		// code needs one, with a default icon of ItemGetPathIcon/ plus the code. Each entry
		// carries an open flag and a click callback that checks access again when tapped. A null
		// originType, or a level code whose LevelConfig is missing, returns null for the whole
		// list.
		List<GetWayInfo> GetwayInfoList = new List<GetWayInfo> ();

		if (originType == null) return null;
		string icon = "";
		GetWayInfo getway;
		for (int i = 0; i < originType.Length; ++i)
		{
			string heroIcon = ""; 
			// open is reset for each entry; codes that never assign it, such as 13, 14 and 23 to
			// 31, keep true and rely on their callbacks' own checks.
			bool open = true;
			icon = "ItemGetPathIcon/" + originType [i]; 
			switch (originType [i]) //关卡
			{ 
			case 1: 
				//设置根据传入的cfg获取的数据
				LevelConfig sc = Config.get<LevelConfig> (origin [i]);    //原material   fuben表
				// A missing level aborts the whole method with null, while a missing chapter only
				// skips this entry.
				if(sc == null) return null;
				ChapterConfig chaptercfg = Config.get<ChapterConfig> (sc.chapterId);//原material  表
				if(chaptercfg == null)
				{
					break;
				}
				string title = Lang.get ("chapter", NumConvertChinese (sc.chapterId.StrToInt ()));
				if(chaptercfg != null)
				{
					if(chaptercfg.style.Equals("JY"))
					{
						// JY chapters have ids offset by 10000, which is removed so the title
						// shows the chapter number from 1.
						int tempChartterID = sc.chapterId.StrToInt()-10000;
						title = Lang.get("chapter", NumConvertChinese (tempChartterID));
					}
				}
				//判断是否功能开启
				if(sc != null)
				{
					if(chaptercfg != null)
					{
						if(chaptercfg.style.Equals("JY"))
						{
							open = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.EliteCopy);
						}
						else
						{
							open = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PVE);
						}
					}
					// The entry is open only when the chapter's feature is unlocked and the level
					// itself is open.
					if (!LevelModel.inst.CheckLevelOpen (sc.id) || open == false)
					{
						open = false;
					} else 
						open = true;
				} else 
					open = false;
				getway = new GetWayInfo
				{
					getWayIcon = (sc.icon),
					getWayTitle = (title),
					getWayWord = (sc.name + ""),
					ChapterStyle = GameConfig.get<ChapterConfig> (sc.chapterId).style,
					getWayCompletNum = LevelModel.inst.GetLevelDataByLevelId (origin [i]).Times + "/" + LevelModel.inst.GetLevelDataByLevelId (origin [i]).MaxTimes,
					isOpen = open,
					ID = sc.id,
					getWayClickCallBack = (goToLevelIsScuess)=> {
						if(open)
						{
							LevelModel.inst.ClearExitLevelBack();
							// id is captured so the level view receives this get-path source tag.
							SyncUiEvent ui = new SyncUiEvent(new LevelShowInfo(){ levelId = sc.id, inSrc = id + "_GetWay"}); ;
							// Other views close through the combiner only after the level
							// description event completes, passing "LevelView" to closeAllView.
							ui.Combiner.AddCompletionCall(() => { BaseView.closeAllView("LevelView"); });
							GlobalEvent.dispatch(eEventName.LevelDescShow, ui);
							ui.TryFinish();
						}
						else
						{
							GlobalEvent.dispatch(eEventName.SmallTipsShow, "[" + sc.name + "]" + Lang.get("tips_notOpen"), Vector3.zero);
						}
					},
				};
				GetwayInfoList.Add (getway);
				break;
			case 2://万剑宗
				// The icon comes from a LevelConfig with the same id when one exists; the entry's
				// content is read from ClothTrialConfig.
				if (origin.Length > i)
				{
					var cfg = Config.get<LevelConfig> (origin [i]);
					if (cfg != null)
						icon = cfg.icon;
				}
				ClothTrialConfig cloth = Config.get<ClothTrialConfig>(origin[i]); //原material表
				if(cloth == null) {
					break;
				}
				FunOpenData clothTialData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ClothTrial);
				// The open flag is read now for display, while the callback checks CheckFunOpen
				// again when tapped.
				open = clothTialData.Flag;

				//添加到getWayinfolist
				getway = new GetWayInfo()
				{
					getWayIcon = icon,
					getWayTitle = Lang.get ("StoleFunName"),
					getWayWord = cloth.Name,
					isOpen = open,
					ID = cloth.SID,
					getWayClickCallBack = (goToClothTrial) => { 
						if(goToClothTrial) 
						{
							if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClothTrial)){
								BaseView.closeAllView();
								ClothTrialModel.s_instance.showDiffcultPanel = true;
								GlobalEvent.dispatchAsync(eEventName.ClothTrialShow, cloth.SID);
							} else {
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_openByPlayerLV", clothTialData.FunOpenConfig.userLv.ToString()), Vector3.zero);
							}
						}
					},
				};
				GetwayInfoList.Add (getway);
				break;
			case 3://沙拉索柔
				if (origin.Length > i)
				{
					var cfg = Config.get<LevelConfig> (origin [i]);
					if (cfg != null)
						icon = cfg.icon;
				}
				FunOpenData sharaData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Sharasojyu);
				open = sharaData.Flag;
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = (""),
					getWayWord = (Lang.get("Sharasojyu_FunName")),
					isOpen = open,
					getWayClickCallBack = (b)=>{
						if(b)
						{
							if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sharasojyu)){
								BaseView.closeAllView();
								GlobalEvent.dispatch (eEventName.SharasojyuShow);
							} else {
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_openByPlayerLV", sharaData.FunOpenConfig.userLv.ToString()), Vector3.zero);
							}
						}
					}

				};
				GetwayInfoList.Add(getway);
				break;
			case 4://竞技场
				FunOpenData arenaData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Arena);
				open = arenaData.Flag;
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = (""),
					getWayWord = (Lang.get("ArenaFunName")),
					isOpen = open,
					getWayClickCallBack = (goToArena) => {
						if(goToArena) 
						{
							if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena))
							{
								SyncUiEvent syncUi = new SyncUiEvent();
								BaseView.closeAllView();
								GlobalEvent.dispatch (eEventName.ArenaViewShow,syncUi);
								syncUi.TryFinish();
							} else {
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_openByPlayerLV", arenaData.FunOpenConfig.userLv.ToString()), Vector3.zero);
							}
						}
					}
				};
				GetwayInfoList.Add (getway);
				break;
			case 5://雅典娜
				if (origin.Length > i)
				{
					var cfg = Config.get<LevelConfig> (origin [i]);
					if (cfg != null)
						icon = cfg.icon;
				} else break;
				FunOpenData athenaData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GuardianAthena);
				open = athenaData.Flag;
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle =(""),
					getWayWord = Lang.get("guardAthena_funName"),
					isOpen = open,
					getWayClickCallBack =(soAthena) => {
						if(soAthena) 
						{
							if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuardianAthena))
							{
								BaseView.closeAllView();
								GlobalEvent.dispatch(eEventName.GuardAthenaIn);
							}else {
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_openByPlayerLV", athenaData.FunOpenConfig.userLv.ToString()), Vector3.zero);
							}
						}
					}
				};
				GetwayInfoList.Add (getway);
				break;
			case 6://教会
				FunOpenData bossData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.BossChallenge);
				open = bossData.Flag;
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle =(""),
					getWayWord =(Lang.get("BossFightFunName")),
					isOpen = open,
					getWayClickCallBack =(goToBoss) => {
						if(goToBoss) 
						{
							if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.BossChallenge))
							{
								BaseView.closeAllView();
								SyncUiEvent syncUi = new SyncUiEvent();
								GlobalEvent.dispatch (eEventName.BossFightViewShow,syncUi);
								syncUi.TryFinish();
							}else {
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_openByPlayerLV", bossData.FunOpenConfig.userLv.ToString()), Vector3.zero);
							}
						}
					} 
				}; 
				GetwayInfoList.Add(getway);
				break;
			case 7:
				FunOpenData vipLotteryData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.VipLottery);
				// Open needs both the feature flag and a VIP level at or above seeVipLevel.
				open = vipLotteryData.Flag && !(UserInfoModel.inst.vip < LotteryModel.vipLotteryConfig.seeVipLevel);
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = (""),
					getWayWord = (Lang.get("Lottery_SpecialFunName")),
					isOpen = open,	
					getWayClickCallBack = (goToVipLottery) => {
						
						if(goToVipLottery) 
						{
							if(UserInfoModel.inst.vip >= LotteryModel.vipLotteryConfig.seeVipLevel && FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.VipLottery)) {
								SyncUiEvent syncUi = new SyncUiEvent(3);
								GlobalEvent.dispatch(eEventName.LotteryShow, syncUi);
								GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewClose);
							}else{
								// Shows the level tip when the feature is locked, otherwise the
								// VIP tip.
								if(!vipLotteryData.Flag) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_openByPlayerLV", vipLotteryData.FunOpenConfig.userLv.ToString()), Vector3.zero);
								else if(UserInfoModel.inst.vip < LotteryModel.vipLotteryConfig.seeVipLevel) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_openByPlayerVip", LotteryModel.vipLotteryConfig.seeVipLevel.ToString()));
							}
						}
					} 
				};
				GetwayInfoList.Add(getway);
				break;
			case 8://商店
				// Store codes share SetStroeGetWay; the open flag computed here is stored and
				// reused by the click handler.
				SetStroeGetWay(GetwayInfoList, true, Lang.get("store"), StoreType.Normal, icon);
				break;
			case 9://竞技场
				SetStroeGetWay(GetwayInfoList, FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena), Lang.get("store_arena"), StoreType.Arena, icon);
				break;
			case 10://守护雅典娜
				SetStroeGetWay(GetwayInfoList, FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Trial), Lang.get("store_guard"), StoreType.GuardAthena, icon);
				break;
			case 11://军团商店
				SetStroeGetWay(GetwayInfoList, !string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName), Lang.get("store_army"), StoreType.Sociaty, icon);
				break;
			case 12://神秘商店
				SetStroeGetWay(GetwayInfoList, FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.MysteryShop) && GameStoreModel.inst.SMStoreOpen, Lang.get("store_mistic"), StoreType.Mysic, icon);
				break;
			case 13://普通招唤页面
				getway = new GetWayInfo {
					getWayIcon = icon,
					getWayTitle = "",
					getWayWord = Lang.get("Lottery_coinFunName"),
					isOpen = open,
					getWayClickCallBack = b => {
						if (b) {
							SyncUiEvent syncUi = new SyncUiEvent(1);
							GlobalEvent.dispatch (eEventName.LotteryShow,syncUi);
							GlobalEvent.dispatch (eEventName.CompositeAndEquipmentViewClose);
						}
					}
				};
				GetwayInfoList.Add(getway);
				break;
			case 14://钻石招唤
				getway = new GetWayInfo {
					getWayIcon = icon,
					getWayTitle = "",
					getWayWord = Lang.get("Lottery_rmbFunName"),
					isOpen = open,
					getWayClickCallBack = b => {
						if (b) {
							SyncUiEvent syncUi = new SyncUiEvent(2);
							GlobalEvent.dispatch(eEventName.LotteryShow,syncUi);
							GlobalEvent.dispatch (eEventName.CompositeAndEquipmentViewClose);
						}
					}
				};
				GetwayInfoList.Add(getway);
				break;
			case 15://争霸赛的积分奖励
				FunOpenData arenaAwardData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Arena);
				open = arenaAwardData.Flag;
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = (""),
					getWayWord = (Lang.get("ArenaPointAwardTittle")),
					isOpen = open,
					getWayClickCallBack = (click) => {
						if(click) 
						{
							if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena))
							{
								SyncUiEvent syncUi = new SyncUiEvent(1);
								BaseView.closeAllView();
								GlobalEvent.dispatchAsync (eEventName.ArenaViewShow,syncUi);
								syncUi.TryFinish();
							} else {
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_openByPlayerLV", arenaAwardData.FunOpenConfig.userLv.ToString()), Vector3.zero);
							}
						}
					}
				};
				GetwayInfoList.Add (getway);
				break;
			case 16: //默认
			case 17: //困难
			case 18: //噩梦
				string rocName = "";
				string _mazetype = "";
				// Codes 16, 17 and 18 share one branch and differ only in the name key and the
				// maze type "1", "2" or "3" captured for the callback.
				if (originType [i] == 16){
					rocName = Lang.get ("Maze_type_1");
					_mazetype = "1";
				}
				else if (originType [i] == 17) {
					rocName = Lang.get ("Maze_type_2");
					_mazetype = "2";
				}
				else if (originType [i] == 18) {
					rocName = Lang.get ("Maze_type_3");
					_mazetype = "3";
				}
				FunOpenData data = FunOpenManager.GetInstance ().GetFunOpenData (eFunOpenType.Maze);
				// The maze entry is open only when the feature is unlocked and this type is open
				// today.
				open = data.Flag && MazeModel.s_instance.OnIsThisMazeTypeOpenToday (_mazetype);
				getway = new GetWayInfo ()
				{
					getWayIcon = (icon), 
					getWayTitle = (""),
					getWayWord = (rocName),
					isOpen = open,
					getWayClickCallBack = (goToTreasure) => {
						if (goToTreasure) {
							if (FunOpenManager.GetInstance ().CheckFunOpen (eFunOpenType.Maze)) {
								//检查开启
								if (!MazeModel.s_instance.OnIsThisMazeTypeOpenToday (_mazetype)) {
									//如果这个难度没开启
									MazeTypeConfig cfg = GameConfig.get<MazeTypeConfig>(_mazetype);
									if (cfg != null) {
										GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("Maze_thisMazeNotOpen", cfg.OpenTime), Vector3.zero);
									} else {
										GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("Maze_typeNotOpen"));
									}
								} else {
									BaseView.closeAllView ();
									//如果这个模式开启就进入
									GlobalEvent.dispatchAsync (eEventName.MazeShow);
								}
							} else {
								GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("tips_openByPlayerLV", data.FunOpenConfig.userLv.ToString ()), Vector3.zero);
							}
						}
					} 
				};
				GetwayInfoList.Add(getway); 
				break;
			case 19: //普通关卡
				open = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PVE);
				getway = new GetWayInfo()
				{
					getWayIcon = icon,
					isOpen = open,
					getWayWord = (Lang.get("Level_nomalFunName")),
					getWayClickCallBack = (goToPT) => {
							// This callback ignores its argument and opens normal levels whenever
							// PVE is unlocked.
							if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.PVE)){
								LevelModel.inst.ClearExitLevelBack();
								BaseView.closeAllView();
								LevelShowInfo info = new LevelShowInfo();
								info.style = LevelStyle.PT;
								GlobalEvent.dispatch (eEventName.LevelShow, info);
							}
					} 
				};
				GetwayInfoList.Add(getway); 
				break;
			case 20: //特殊关卡
				// Display uses CheckJYChaper, while the click checks CheckJyChaptersOpen.
				open = LevelModel.inst.CheckJYChaper ();
				getway = new GetWayInfo()
				{
					getWayIcon = icon,
					isOpen = open,
					getWayWord = (Lang.get("Level_speciaFunName")),
					getWayClickCallBack = b => {
						if (b) {
							if (LevelModel.inst.CheckJyChaptersOpen ()) {
								LevelModel.inst.ClearExitLevelBack ();
								BaseView.closeAllView ();
								LevelShowInfo info = new LevelShowInfo ();
								info.style = LevelStyle.JY;
								GlobalEvent.dispatch (eEventName.LevelShow, info);
							} else {
								GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("jychapters_notopen"), Vector3.zero);
							}
						}
					} 
				};
				GetwayInfoList.Add(getway);
				break;
            case 21: 
                //过场战商店
				SetStroeGetWay(GetwayInfoList, FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ArenaMore) && ArenaMoreModel.Inst.IsOpen, Lang.get("arenaMoreStore"), StoreType.StoreArenaMore, icon);
                break;
			case 22:
				// 银河战
				FunOpenData galaxyStoreData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.GalaxyBattle);
				open = galaxyStoreData.Flag;
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = "",
					getWayWord = (Lang.get("tips_countdown_title1")),
					isOpen = open,
					getWayClickCallBack = (goto_history) => {
						if(goto_history) 
						{
							if(FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GalaxyBattle))
							{
								SyncUiEvent syncUi = new SyncUiEvent(CdStoreType.GalaxyBattle);
								GlobalEvent.dispatch (eEventName.CountdownStoreShow,syncUi);
								syncUi.TryFinish();
							}
							else
							{
								GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get("tips_openByPlayerLV",galaxyStoreData.FunOpenConfig.userLv.ToString()),Vector3.zero);
							}
					}
					} 
				};
				GetwayInfoList.Add(getway);
				break;
			case 23: //获取金点
				getway = new GetWayInfo ()
				{
					getWayIcon = (icon), 
					getWayTitle = (""),
					getWayWord = Lang.get ("CoinGetPath_goldPoint"),
					isOpen = open,
					getWayClickCallBack = (goToTreasure) => {
						if (goToTreasure) {
							SyncUiEvent syncUi = new SyncUiEvent();
							GlobalEvent.dispatch (eEventName.GoldPointingShow, syncUi);
							syncUi.TryFinish();
						}
					} 
				};
				GetwayInfoList.Add(getway); 
				break;
			case 24:
				// 荣耀战
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = "",
					getWayWord = (Lang.get("tips_countdown_title2")),
					isOpen = open,
					getWayClickCallBack = (b) => {
						if(b) 
						{
							FunOpenData fundata = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.HonourWar);
							//第一步 判断是否开启
							if (fundata != null && !fundata.Flag)
							{
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunLv", fundata.FunOpenConfig.userLv.ToString()));
							}
							else
							{
								// The store view opens only inside the network callback, after the
								// shop data arrives.
								GameNetBase.getNet<HonourWarNet>().OnGetShopInfo( (o) => {
									//获取商店数据成功
									SyncUiEvent syncUi = new SyncUiEvent(CdStoreType.HonourWar);
									GlobalEvent.dispatch (eEventName.CountdownStoreShow,syncUi );
									syncUi.TryFinish();
								});
                            }
						}
					}
				};
				GetwayInfoList.Add(getway);
				break;
			case 25: 
				//攻城战
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = "",
					getWayWord = (Lang.get("tips_countdown_title3")),
					isOpen = open,
					getWayClickCallBack = (getWay) => {
						if(getWay) 
						{
							if(!GalaxyRTPVPModel.Inst.GalaxyRTPVPOpen)
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
							else
								GameNetBase.getNet<GalaxyRTPVPNet>().GetStoreInfo(() => {
									SyncUiEvent syncUi = new SyncUiEvent(CdStoreType.RTPVP);
									GlobalEvent.dispatch(eEventName.CountdownStoreShow, syncUi);
									syncUi.TryFinish();
								});
						}
					}
				};
				GetwayInfoList.Add(getway);
				break;
			case 26://沙发卡商店
				bool levelAndVip = UserInfoModel.inst.vip >= LotteryModel.vipLotteryConfig.seeVipLevel && FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.VipLottery); 
				SetStroeGetWay(GetwayInfoList, levelAndVip, Lang.get("GameStoreView_tips2"), StoreType.ZhaoHuan, icon);
				break;
			case 27:
				// 六界傲天
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = "",
					getWayWord = (Lang.get("tips_countdown_title4")),
					isOpen = open,
					getWayClickCallBack = (b) => {
						if(b) {
							if(ThreeWorldModel.inst.Open(true)){
								GameNetBase.getNet<ThreeWorldNet>().GetStoreInfo(() => {
									GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.ThreeWorld);
								} );
							}
						}
					}
				};
				GetwayInfoList.Add(getway);
				break;
			case 28:
				// 过三关
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = "",
					getWayWord = (Lang.get("tips_countdown_title5")),
					isOpen = open,
					getWayClickCallBack = (b) =>{
						if (b) {
							if (TeamServerWarModel.Inst.IsVisible())
							{
								GameNetBase.getNet<TeamServerWarNet>().GetStoreInfo(() => {
									GlobalEvent.dispatch (eEventName.CountdownStoreShow, CdStoreType.TeamServerWar);
								} );
							}
						}
					}
				};
				GetwayInfoList.Add (getway);
				break;
			case 29:
				// 剑侠情缘
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = "",
					getWayWord = Lang.get("tips_countdown_title6"),
					isOpen = open,
					getWayClickCallBack = (goRelic) =>
					{
						if (goRelic)
						{
                            if (RelicModel.Inst.IsVisible())
								RelicNet.Inst.ShopGetData(() => GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.Relic));
							else
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
						}
					}
				};
				GetwayInfoList.Add(getway);
				break;
			case 30:
				// 华山论剑
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = "",
					getWayWord = Lang.get("tips_countdown_title7"),
					isOpen = open,
					getWayClickCallBack = (goSummit) =>
					{
						if (goSummit)
						{
                            if (SummitPVPNetModel.Inst.IsVisible())
								SummitPVPNet.Inst.SummitShopGetData(() => GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.SummitPVPNet));
							else
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
						}
					}
				};
				GetwayInfoList.Add(getway);
				break;
			case 31: // 降神卡抽取页
				getway = new GetWayInfo()
				{
					getWayIcon = (icon),
					getWayTitle = "",
					getWayWord = (Lang.get("RoleEquipCard_Tips38")),
					isOpen = open,
					getWayClickCallBack = (b) => {
						if(b) {
							// Requires the user level from FunOpenConfig "94" and at least one
							// owned role with Lv at or above the first value of
							// RoleEquipCardPosConditionCfg "1001".
							if(UserInfoModel.inst.Lv >= GameConfig.get<FunOpenConfig> ("94").userLv){
								RoleEquipCardPosConditionCfg cfg = GameConfig.get<RoleEquipCardPosConditionCfg>("1001");
								foreach (RoleData ro in BagModel.inst.RoleDataList) {
									if (ro.Lv >= cfg.Lv[0]) {
										// The assignment sets DefaultView to the lottery view and
										// also passes that type as the event argument; return
										// stops after the first qualifying role.
										GlobalEvent.dispatch(eEventName.RoleEquipCardShow, RoleEquipCardModel.Inst.DefaultView = typeof(RoleEquipCard.CardLotteryView));

										return;
									}
								}
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips25"));
							}else{
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
							}
						}
					}
				};
				GetwayInfoList.Add (getway);
				break;
			}
		}
		// OrderBy on !isOpen puts open entries first; OrderBy is stable, so each group keeps the
		// order of originType.
		GetwayInfoList = GetwayInfoList.OrderBy (o => !o.isOpen).ToList ();
		return GetwayInfoList;
	}

	private static void SetStroeGetWay(List<GetWayInfo> getWayInfo, bool isOpen, string title, StoreType storeType, string originIcon)
	{
		// isOpen is captured when the entry is built, so the click handler uses that value rather
		// than checking again. Other views close through the combiner with "GameStoreView" once
		// the store show event completes.
		GetWayInfo getway = new GetWayInfo {
			getWayIcon = originIcon,
			getWayTitle = "",
			getWayWord = title,
			isOpen = isOpen,
			getWayClickCallBack = (b) => {
				if (b) {
					if (isOpen) {
						SyncUiEvent syncUi = new SyncUiEvent(storeType);
						syncUi.Combiner.AddCompletionCall(()=>{ BaseView.closeAllView("GameStoreView"); });
						GlobalEvent.dispatch (eEventName.StoreNormalShow, syncUi);
						syncUi.TryFinish();
					}
					else
					{
						GlobalEvent.dispatch (eEventName.SmallTipsShow, "[" + title + "]" + Lang.get("tips_notOpen"), Vector3.zero);
					}
				}
			}
		};
		getWayInfo.Add (getway);
	}

	/// <summary>
	/// 跳转到钻石获取途径界面
	/// </summary>
	/// <param name="showTips">If set to <c>true</c> show tips.</param>
	public static void ShowCoinGetPath (bool showTips = true)
	{
		// The tip is optional; the get-path view is always requested.
		if (showTips) GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("notEnoughGold"));

		GlobalEvent.dispatch(eEventName.CoinGetPathViewShow);
	}

	/// <summary>
	/// 计算当前厂商充值人民币获得的钻石/元宝
	/// </summary>
	/// <returns>钻石/元宝数</returns>
	public static int GetTwRmbToDiamond(int rmb)
	{ 
		// Inland and none editions convert one to one; other editions multiply by rateForDiamond
		// from the config keyed by the edition's int value. Example: a rate of 10 turns 6 into 60.
		int diamond = rmb;
		if (Main.inst.Edition != eEdition.Inland && Main.inst.Edition != eEdition.none)
		{
			CurrencyExchangeRateConfig cerConfig = GameConfig.get<CurrencyExchangeRateConfig>(((int)Main.inst.Edition).ToString());
			diamond = cerConfig.rateForDiamond * rmb;
		}
		return diamond;
	}

    /// <summary>
    /// ceil类别的向上取整
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
	public static int CeilAndFloorToInt(double _value)
	{
	    // Rounds halves up using the floor and the fraction: 2.5 gives 3, 2.4 gives 2, and -2.5
	    // gives -2 because the floor -3 leaves a fraction of 0.5. The value passes through float
	    // first.
	    int floorNumber = Mathf.FloorToInt((float)_value);
        float v = ((float)_value - floorNumber);
        return v >= 0.5f ? ++floorNumber : floorNumber;
	}


	public static List<T> DicToList<T1, T> (Dictionary<T1, T> objsDic)
	{
		// Copies the values in the dictionary's enumeration order; the keys are dropped.
		List<T> objsLis = new List<T> ();
		foreach (T t in objsDic.Values)
		{
			objsLis.Add (t);
		}
		return objsLis;
	}

    /// <summary>
    /// 竞技场id换颜色
    /// </summary>
    /// <param name="color"></param>
    /// <param name="label"></param>
	public static void SetTitleName (string color, FUILabel label)
	{
		// Turns gradient and outline on, then sets a white-to-color gradient and a dark outline
		// for the five known names; any other name keeps the label's previous gradient colors.
		label.applyGradient = true;
		label.effectStyle = UILabel.Effect.Outline;
		switch (color)
		{
		case "green": 	label.gradientTop = new Color (255 / 255f, 255 / 255f, 255 / 255f);
						label.gradientBottom = new Color (0 , 255 / 255f, 0 );
						label.effectColor = new Color (0 , 35 / 255f, 0 );
						break;
			
		case "blue": 	label.gradientTop = new Color (255 / 255f, 255 / 255f, 255 / 255f);
						label.gradientBottom = new Color (138 / 255f, 232 / 255f, 255 / 255f);
						label.effectColor = new Color (0 , 20 / 255f, 30 / 255f);
						break;
		
		case "purple": 	label.gradientTop = new Color (255 / 255f, 255 / 255f, 255 / 255f);
						label.gradientBottom = new Color (236 / 255f, 184 / 255f, 255 / 255f);
						label.effectColor = new Color (32 / 255f, 0 , 35 / 255f);
						break;
		
		case "yellow": 	label.gradientTop = new Color (255 / 255f, 255 / 255f, 255 / 255f);
						label.gradientBottom = new Color (255 / 255f, 241 / 255f, 126 / 255f);
						label.effectColor = new Color (44 / 255f, 24 / 255f, 0 );
						break;
		
		case "red": 	label.gradientTop = new Color (255 / 255f, 255 / 255f, 255 / 255f);
						label.gradientBottom = new Color (255 / 255f, 195 / 255f, 129 / 255f);
						label.effectColor = new Color (36 / 255f, 10 / 255f, 0 );
						break;
		}
	}


	/// <summary>
	/// 获取路径，用于访问当前项目下的截图
	/// </summary>
	/// <returns></returns>
	public static string getScreenShotPath()
	{
		// Android and iPhone use persistentDataPath, the latter with a slash added; the Windows
		// player uses dataPath, and the editor uses dataPath with "Assets" removed. Other
		// platforms get just "share.png".
		string path = "";
		//安卓平台
		if(Application.platform == RuntimePlatform.Android)
		{
			path = Application.persistentDataPath;
		}//iPhone平台
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			path = Application.persistentDataPath + "/";
		}
		else if(Application.platform == RuntimePlatform.WindowsPlayer)
		{
			path = Application.dataPath;
			
		}
		else if(Application.platform == RuntimePlatform.WindowsEditor)
		{
			path = Application.dataPath.Replace("Assets","");			
		}
		return path + "share.png";
	}

	/// <summary>
	/// 保存战斗场景移除时所有被删除监听的对象与事件
	/// </summary>
	/// <param name="list">保存的集合</param>
	public static void AddIgnoreBattleViewEvent(List<IgnoreBattleViewRemoveEventInfo> list)
	{
		// Re-adds each recorded handler to its target, skipping targets that are null or already
		// disposed; it takes the list IgnoreBattleViewEvent returns.
		for (int i = 0; i < list.Count; i++)
		{
			if(list[i].Target != null && !list[i].Target.IsDispose)
				list[i].Target.AddEvent(list[i].EventName, list[i].Handler, false, false);
		}
	}

	/// <summary>
	/// 返回被删除的监听事件，由于战斗场景删除时会让所有active为true的对象移除事件与对象，还原的时候要记录一下
	/// </summary>
	/// <param name="ignoreHandlerList">忽略添加的事件</param>
	/// <returns>返回一个list集合</returns>
	public static List<IgnoreBattleViewRemoveEventInfo> IgnoreBattleViewEvent(HashSet<GameEventHandler> ignoreHandlerList = null)
	{
		// Removes handlers from the battle scene, from each role's bullets and from each role, and
		// returns what it removed so AddIgnoreBattleViewEvent can restore it. Handlers in
		// ignoreHandlerList stay attached.
		List<IgnoreBattleViewRemoveEventInfo> list = new List<IgnoreBattleViewRemoveEventInfo>();
		if (ignoreHandlerList == null) ignoreHandlerList = new HashSet<GameEventHandler>();

		// New delegate instances compare equal to existing ones with the same target and method,
		// so these entries match the scene manager's own handlers, which are kept.
		ignoreHandlerList.Add(new GameEventHandler(BattleSceneManager.inst.onRoleChangeProp));
		ignoreHandlerList.Add(new GameEventHandler(BattleSceneManager.inst.onHitEnemy));
		ignoreHandlerList.Add(new GameEventHandler(BattleSceneManager.inst.onSuperSceneRoleHitEnemy));
		ignoreHandlerList.Add(new GameEventHandler(BattleSceneManager.inst.onAddRoleLog));
		ignoreHandlerList.Add(new GameEventHandler(BattleSceneManager.inst.onGameOver));

		getResultRemoveEvent(BattleSceneManager.inst.Scene, ignoreHandlerList, list);
		for (int i = 0; i < BattleSceneManager.inst.RolesDic.Length; i++)
		{
			foreach (BattleRoleView view in BattleSceneManager.inst.RolesDic[i].Values)
			{
				BattleRole role = view.BattleRole;

				// 处理BattleBulletView对象
				// 因为BattleBulletView对象不在BattleSceneManager.inst.Scene的事件监听列表中，所以要单独处理
				// 之前在BattleRole.dispose时会清空BattleBulletList，这里要自己手动处理不然BattleRoleView对象显示的代理会有问题
				foreach (var bulletView in view.BattleBulletDic.Values)
					bulletView.Dispose();
				// Bullet views are disposed and their dictionary cleared before the roles' events
				// are stripped.
				view.BattleBulletDic.Clear();

				for (int s = 0; s < role.Skill.Bullet.BulletList.Count; s++)
					getResultRemoveEvent(role.Skill.Bullet.BulletList[s], ignoreHandlerList, list);

				// 处理BattleRole对象
				getResultRemoveEvent(role, ignoreHandlerList, list);
			}
		}
		return list;
	}
	
	private static void getResultRemoveEvent(GameEvent target, HashSet<GameEventHandler> ignoreHandlerList, List<IgnoreBattleViewRemoveEventInfo> list)
	{
		// Cutting the trailing dot leaves "BattleSystem", which is compared with assembly names
		// below.
		string battleNamespace = "BattleSystem.".Substring(0, "BattleSystem.".Length - 1);
		
		// Reads the non-public mEventDic field through reflection, so GetField on target's runtime
		// type with NonPublic and Instance flags must find it.
		Dictionary<Enum, List<GameEventHandler>> events = (Dictionary<Enum, List<GameEventHandler>>)target.GetType().GetField("mEventDic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		if (events == null) return;

		foreach (var e in events)
		{
			// DispatchDataUpdate handlers are always left in place.
			if ((BattleDef.eEvent)e.Key == BattleDef.eEvent.DispatchDataUpdate)
				continue;

			// 注意for循环从后往前遍历，因为List是线性存储，先遍历前面的会导致数组元素移动
			for (int i=e.Value.Count-1; i>=0; i--)
			{
				GameEventHandler eh = e.Value[i];
				// Handlers whose method lives in an assembly named BattleSystem are kept; the
				// check uses the assembly name, not the method's namespace.
				Assembly ass = eh.Method.Module.Assembly;
				// 判断事件是否是BattleSystem中注册的，BattleRoleView中注册的都是BattleSystem命名空间下的
				// 事件只有两种可能：（1）BattleRoleView对象的（2）BattleSystem命名空间下的对象
				if (ass.GetName().Name == battleNamespace)
					continue;

				// 受已保存事件集合影响,不做删除操作
				bool isIgnore = false;
				// Linear search with ==, which for delegates compares target and method.
				foreach (var ignoreHandler in ignoreHandlerList)
				{
					if (ignoreHandler == eh)
					{
						isIgnore = true;
						break;
					}
				}
				if (isIgnore)
					continue;

				// 不为空则证明需要保存被删除事件
				if(list != null)
				{
					// With list null the handler is still removed, just not recorded.
					list.Add(new IgnoreBattleViewRemoveEventInfo()
					{
						Target = target,
						EventName = e.Key,
						Handler = eh,
					});
				}
				// Removal happens after recording, so the list holds exactly what was detached.
				target.RemoveEvent(e.Key, eh);
			}
		}
	}

	/// <summary>
	/// 按skincfg加载skin头像
	/// </summary>
	/// <param name="skin">Skin.</param>
	/// <param name="tex">Tex.</param>
	public static void SetSkinIconTex(Skin skin, FUITexture tex, CallBack callBack = null)
	{
        // With skins on, an empty skin sid falls back to the hero's role icon and a set skin sid
        // uses its IconConfig icon; when both are empty nothing loads. With skins off, the hero
        // sid wins and a skin sid is mapped to its role.
        RoleSkinModel model = RoleSkinModel.inst;
	    if (model.skinSwitch)
        {
            if (string.IsNullOrEmpty(skin.SkinSid) && !string.IsNullOrEmpty(skin.HeroSid))
            {
                tex.load (GameConfig.get<RoleConfig>(skin.HeroSid).icon, callBack);
            }
            else if (!string.IsNullOrEmpty(skin.SkinSid))
            {
                tex.load (GameConfig.get<IconConfig>(skin.SkinSid).icon, callBack);
            }
        }
	    else
	    {
	        string sid = skin.HeroSid;
	        if (string.IsNullOrEmpty(sid) && !string.IsNullOrEmpty(skin.SkinSid))
	            sid = GameConfig.get<RoleSkinConfig>(skin.SkinSid).roleSid;
	        tex.load(GameConfig.get<RoleConfig>(sid).icon, callBack);
	    }
	}

	public static void SetSkinIconTex (string str, bool isMy, FUITexture tex, CallBack callBack = null)
	{
		// Empty strings load nothing, and strings containing "/" load as paths. Otherwise, with
		// skins on, skin sids use IconConfig and other sids load the player's own skin path when
		// isMy is set or the role icon when not; with skins off the string goes through
		// DataAnalysisBy.
		if (!string.IsNullOrEmpty (str))
		{
			if (str.Contains("/"))
			{
				tex.load(str, callBack);
			}
	        else
	        {
	            RoleSkinModel model = RoleSkinModel.inst;
	            if (model.skinSwitch)
	            {
	                if (model.isSkinSid(str))
	                {
	                    tex.load(GameConfig.get<IconConfig>(str).icon, callBack);
	                }
	                else
	                {
	                    if (isMy)
	                    {
	                        tex.load(model.GetSkinIconPathBy(str, true), callBack);
	                    }
	                    else
	                    {
				            tex.load(GameConfig.get<RoleConfig>(str).icon, callBack);
	                    }
					}
				}
				else
				{
	                string heroSid = model.DataAnalysisBy(str);
	                tex.load(GameConfig.get<RoleConfig>(heroSid).icon, callBack);
				}
			}
		}
	}

	public static ShowRoleEx SetSkinRoleModel(Skin skin, Transform parent, bool isMy, CallBack<ShowRoleEx> callBack = null)
    {
	    // Chooses a ShowRoleEx factory: with skins on and no skin sid, Create for the player's own
	    // model and CreateBy otherwise, while a skin sid uses CreateSkinRole. With skins off,
	    // CreateBy always runs with the hero sid, or the role behind the skin sid.
	    RoleSkinModel model = RoleSkinModel.inst;
	    if (model.skinSwitch)	
        {
	        if (string.IsNullOrEmpty(skin.SkinSid))
	        {
	            if (isMy)
	            {
                    return ShowRoleEx.Create(GameConfig.get<RoleConfig>(skin.HeroSid), parent, callBack);
	            }
	            else
	            {
                    return ShowRoleEx.CreateBy(GameConfig.get<RoleConfig>(skin.HeroSid), parent, callBack);
	            } 
            }
            else
            {
                return ShowRoleEx.CreateSkinRole(isMy, GameConfig.get<RoleSkinConfig>(skin.SkinSid), parent, callBack);
	        }
	    }
	    else
	    {
	        string sid = skin.HeroSid;
	        if (string.IsNullOrEmpty(sid) && !string.IsNullOrEmpty(skin.SkinSid))
	            sid = GameConfig.get<RoleSkinConfig>(skin.SkinSid).roleSid;
	        return ShowRoleEx.CreateBy(GameConfig.get<RoleConfig>(sid), parent, callBack);
        }
    }

    public static ShowRoleEx SetSkinRoleModel(string str, Transform parent, bool isMy, CallBack<ShowRoleEx> callBack = null)
    {
        // String form of the above: a skin sid uses CreateSkinRole, a role sid Create or CreateBy
        // depending on isMy, and with skins off DataAnalysisBy resolves the role.
        RoleSkinModel model = RoleSkinModel.inst;
        if (model.skinSwitch)
        {
            if (model.isSkinSid(str))
            {
                return ShowRoleEx.CreateSkinRole(isMy, GameConfig.get<RoleSkinConfig>(str), parent, callBack);
            }
            else
            {
                if (isMy)
                {
                    return ShowRoleEx.Create(GameConfig.get<RoleConfig>(str), parent, callBack);
                }
                else
                {
                    return ShowRoleEx.CreateBy(GameConfig.get<RoleConfig>(str), parent, callBack);
    }
            }
        }
        else
        {
            str = model.DataAnalysisBy(str);
            return ShowRoleEx.CreateBy(GameConfig.get<RoleConfig>(str), parent, callBack);
        }
    }

	public static void SetSkinShowTex (string str, bool isMy, bool setOffset, FUITexture tex, CallBack callBack = null, bool setMainTextureNull = true)
	{
		// Empty strings do nothing, and paths load as given without the offset step.
		if (string.IsNullOrEmpty (str)) return;
		string url = string.Empty;
        if (str.Contains("/"))
        {
        	tex.load(str, callBack, setMainTextureNull);
        }
        else
        {
			// roleConfig stays null for skin sids, which routes the later offset to
			// model.SetRoleShowOffset.
			RoleConfig roleConfig = null;
            RoleSkinModel model = RoleSkinModel.inst;			
            if (model.skinSwitch)
            {
                if (model.isSkinSid(str))
                {
                    url = model.GetRoleShowWithSid(str);
                }
                else                
				{
					roleConfig = GameConfig.get<RoleConfig>(str);
                    if (isMy)
                        url = model.GetRoleShowIcon(roleConfig);
                    else
                        url = roleConfig.iconShow;
                }
            }
            else
            {
                if (model.isSkinSidBy(str))
                    roleConfig = GameConfig.get<RoleConfig>(GameConfig.get<RoleSkinConfig>(str).roleSid);
                else 
	                roleConfig = GameConfig.get<RoleConfig>(str);
                url = roleConfig.iconShow;
            }
            // Runs after the load: with setOffset, the texture is made pixel perfect and then
            // offset from the role config or the skin model, before callBack runs.
            CallBack loadCall = () =>
            {
                if (setOffset && null != tex)
                {
                    tex.MakePixelPerfect();
                    if (roleConfig != null)
                        roleConfig.OnMakeTransformPerfect(tex);
                    else
                        model.SetRoleShowOffset(tex, str);
                }
                if (callBack != null) callBack();
            };
			tex.load (url, loadCall, setMainTextureNull);
		}
	}

	public static void SetSpritGary (UISprite sprite, bool isGray)
	{
		// Gray uses DISABLE_BTN, otherwise WHITE.
		sprite.color = isGray ? DefColor.DISABLE_BTN : DefColor.WHITE;
	}

	public static bool PropNameEquals(string customKey, string propName)
	{
		// An exact match wins; otherwise customKey must be a FightPorpNameConfig whose key equals
		// customKey and whose list contains propName.
		if (customKey.Equals(propName))
			return true;
		FightPorpNameConfig cfg = Config.get<FightPorpNameConfig>(customKey);
		return cfg != null && cfg.key == customKey && cfg.IsContained(propName);
	}

	public static void SetAllImageGrey(Transform root, bool isGery)
	{
		// Tints every basic sprite under root, inactive ones included: black for gray, white
		// otherwise.
		Color col = isGery ? Color.black : Color.white;
		UIBasicSprite[] sprs = root.GetComponentsInChildren<UIBasicSprite>(true);
		for (int i = 0; i < sprs.Length; i++)
		{
			sprs[i].color = col;
		}
	}

	/// <summary>
	/// 音乐时间 转 00:00:00格式
	/// </summary>
	/// <returns>The second formatHMS.</returns>
	/// <param name="time">Time.</param>
	public static string TimeSecondsFormatHMS(long time)
	{
		// Over an hour shows hours, minutes and seconds, over a minute minutes and seconds,
		// otherwise seconds alone. Example: 3725 gives 1, 2 and 5. Hours are taken modulo 60.
		if (time > 3600)
			return Lang.get ("YG_time", (int)((time / 60 / 60) % 60), (int)((time / 60) % 60), (int)(time % 60));
		else if (time > 60)
			return Lang.get ("ClimbTower_RankTotalTime", (int)((time / 60) % 60), (int)(time % 60));
		else
			return Lang.get ("Seconds", time);
	}

	public static string ListToStr<T> (List<T> list, string splite, string defaultStr, int fixedNum = -1)
	{
		// A null list counts as empty. entryCount is the larger of list.Count and fixedNum, and
		// missing entries take defaultStr. Example: [1, 2] with ",", default "0" and fixedNum 4
		// gives "1,2,0,0".
		if (list == null)
			list = new List<T>();
		string ret = "";
		int entryCount = Mathf.Max(list.Count, fixedNum);
		for (int i = 0; i < entryCount; i++)
		{
			if (i < list.Count) 
				ret += list[i];
			else 
				ret += defaultStr;
			ret += splite;
		}

		// Removes one character, so the trailing separator is fully dropped only when it is one
		// character long.
		if (entryCount > 0)
			ret = ret.Substring(0, ret.Length-1);
		return ret;
	}

	public static void SetLabelPic(FUILabel label, Transform[] pic, Vector3 offSet = default(Vector3))
	{
		// Places each picture over a space in the label text: the first space of each run is
		// recorded as its distance from the last ']' seen, or from the start when none has come
		// yet. Example: "[ff]a b" records 3 for the space.
		if (label == null || pic == null) return;
		
		string str = label.text;
		
		List<int> posList = new List<int>();
		
		int len = str.Length; //总长度
		int tempPos = 0; //记录上一个]符号位置
		for (int i = 0; i < len; i++)
		{
			if (str[i].Equals(']'))
				tempPos = i;
			
			else if (str[i] == ' ' && (i == 0 || str[i - 1] != ' '))
				posList.Add(i - tempPos);
		}
		BetterList<Vector3> _posList = new BetterList<Vector3>();
		BetterList<int> _charList = new BetterList<int>();
		
		// Primes NGUIText with this label's settings so the position query below measures with its
		// font and size.
		label.UpdateNGUIText();
		float labelHeight = label.height;
		float lableWidth = label.width;
		// NGUIText fills the list with positions for the printed characters; each picture goes to
		// the midpoint of entries pos*2 and pos*2+1 plus offSet. Spaces beyond the number of
		// pictures, or beyond the filled positions, are skipped.
		NGUIText.PrintExactCharacterPositions(str, _posList, _charList);
		
		int pictureCount = pic.Length;
		for (int i = 0; i < posList.Count; i++)
		{
			if (i < pictureCount)
			{
				if (posList[i] * 2 + 1 >= _posList.size)
					continue;
				pic[i].localPosition = (_posList[posList[i] * 2] + _posList[posList[i] * 2 + 1]) / 2 + offSet;			
			}
		}
	}

	/// <summary>
	/// 给名字以及颜色
	/// </summary>
	/// <param name="lab"></param>
	/// <param name="cfg"></param>
	public static void SetSummitDanNameLab (FUILabel lab, SummitDansCfg cfg)
	{
		// Builds top and bottom gradient colors from the first two rows of LabelColor, given as
		// 0-255 RGB with full alpha, and sets the name.
		Color colorTop = new Color (cfg.LabelColor[0][0] / 255f, cfg.LabelColor[0][1] / 255f, cfg.LabelColor[0][2] / 255f, 1),
			colorBottle = new Color (cfg.LabelColor[1][0] / 255f, cfg.LabelColor[1][1] / 255f, cfg.LabelColor[1][2] / 255f, 1);
		lab.gradientTop = colorTop;
		lab.gradientBottom = colorBottle;
		lab.text = cfg.Name;
	}

	/// <summary>
	/// 排序
	/// </summary>
	/// <param name="_list"></param>
	/// <param name="_compare"></param>
	public static void SortListWithElement<T>(List<T> _list, Comparison<T> _compare, int index) 
	{ 
		// Sorts the whole list by calling the range overload from 0 to Count.
		SortListWithElement<T>(_list, _compare, 0, _list.Count,index); 
	} 
	
	//index 维度
	public static void SortListWithElement<T>(List<T> _list, Comparison<T> _compare, int start,int end,int _index) 
	{ 
		// Partition pass: finds the first element whose key, CompareElement of the element with
		// itself, exceeds _index, then swaps every later element with key at most _index in front
		// of it; it repeats on [0, i+1) with _index one lower until _index goes below 0. Example:
		// keys 3, 1, 2, 0 with _index 1 give 1, 0, 2, 3, and the pass with 0 then gives 0, 1, 2,
		// 3.
		int i = 0; 
		int j = 0; 
		// If no key exceeds _index, the loop ends with i and j at end-1, so the scan below has
		// nothing to visit.
		for (int m = start; m < end; m++) 
		{ 
			i = m; 
			j = m; 
			if (CompareElement<T>(_compare, _list[m], _list[m]) > _index) 
			{ 
				break; 
			} 
		} 
		// j starts after i and advances with k on every iteration, so j always equals k and the
		// swap exchanges list[k] with list[i].
		j = j + 1; 
		for (int k = j; k < end; k++) 
		{ 
			if (CompareElement<T>(_compare, _list[k], _list[k]) <= _index) 
			{ 
				T temp = _list[j]; 
				_list[j] = _list[i]; 
				_list[i] = temp; 
				i = i + 1; 
				j = j + 1; 
			} 
			else 
			{ 
				j = j + 1; 
			} 
		} 
		_index = _index - 1; 
		if (_index >= 0) 
		{ 
			GameUtils.SortListWithElement<T>(_list, _compare,0, i + 1,_index); 
		} 
	} 

	/// <summary>
	/// 比较数据中指定index的数据大小
	/// </summary>
	/// <returns>
	/// 0为相等 65535 超出范围 或相差值 
	/// 大于0 前面大于后面 -100、-10、-1 数组置换 
	/// 小于0 前面小于后面 1、10、100 数组置换
	/// </returns>
	/// <param name="_compare">数据类</param>
	/// <param name="x">X 数据</param>
	/// <param name="y">Y 数据</param>
	public static int CompareElement<T>(Comparison<T> _compare, T x, T y) 
	{ 
		// Returns 65535 when no comparer is given or when it reports a negative result, otherwise
		// that result. SortListWithElement passes the same element twice, so the comparer works as
		// a key.
		if (_compare == null) 
		{ 
			return 65535; 
		} 
		if (_compare(x, y) < 0)
		{ 
			return 65535; 
		} 
		return _compare(x, y); 
	} 

	/// <summary>
	/// 检查今天是否在时间范围内
	/// </summary>
	/// <returns><c>true</c>, if date was intd, <c>false</c> otherwise.</returns>
	/// <param name="start">Start.</param>
	/// <param name="end">End.</param>
	public static bool IsInDate (DateTime start, DateTime end)
	{
		// Bounds are exclusive: exactly start or exactly end returns false.
		DateTime t = STime.getNowDateTime(0);
		if (t > start && t < end)
			return true;
		return false;
	}

	public static double GetFourDecimals (double v)
	{
		// Rounds through a four-decimal string, so 1.23456 becomes "1.2346" and is converted back;
		// the decimal separator follows the current culture.
		return v.ToString("f4").ToDouble();
	}

	/// <summary>
	/// 判断重复元素保留重复元素之间间隔
	/// </summary>
	/// <param name="resList">重复次数少的数组</param>
	/// <param name="compList">重复次数多的数组</param>
	/// <returns></returns>
	public static int CheckElementRepeat (List<int> resList , List<int> compList)
	{
		// Returns int.MinValue when no repeat is found.
		int repeatCount = int.MinValue;
		// Finds the last index in resList whose value appears in compList and returns how many
		// entries follow it. Example: [4, 7, 9, 2] with only 7 in compList gives 4 - 1 - 1 = 2.
		for (int i = 0; i < resList.Count; i++) 
		{
			if(compList.Contains(resList[i]))
				repeatCount = i;
		}
		if(repeatCount>=0)
			repeatCount = resList.Count - repeatCount - 1;
		return repeatCount;
	}
}
