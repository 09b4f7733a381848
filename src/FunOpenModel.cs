/*
 * Holds on/off switches for features, keyed by GMFunEnum names. The constructor switches every
 * enum member on, and server data then overrides single keys through InitGMFun (a list) or Resolve
 * (one pushed pair). CheckGMFun reads a switch, treats unknown keys as on, and can show a tip when
 * a feature is off.
 */
using System;
using System.Collections.Generic;
using Lorbebex;
public class FunOpenModel : BaseModel
{

  public static FunOpenModel inst { get { return Facade.getModuleModel<FunOpenController, FunOpenModel>(); } }

  private Dictionary<string, bool> GMFunOpenDic = new Dictionary<string, bool>();

  public FunOpenModel()
  {
    foreach (GMFunEnum fun in Enum.GetValues(typeof(GMFunEnum)))
    {
      SetGMFun(fun.ToString(), true);
    }
  }

  /// <summary>
  /// 初始化gm工具的开关功能
  /// </summary>
  /// <param name="erl"></param>
  public void InitGMFun(ErlArray erl)
  {
    for (int i = 0; i < erl.Value.Length; i++)
    {
      // Each element is cast to an ErlArray that holds a [key, flag] pair.
      ErlArray ea = (ErlArray)erl.Value[i];
      Resolve(ea);
    }
  }
  /// <summary>
  /// 服务器推送开关指令
  /// </summary>
  /// <param name="ea"></param>
  public void Resolve(ErlArray ea)
  {
    if (ea == null)
    {
      Log.l("解析服务器推送格式有问题");
      return;
    }
    string type = ea.Value[0].getValueString();
    // A flag of "0" means the feature is on; any other value switches it off.
    bool b = ea.Value[1].getValueString().Equals("0");
    SetGMFun(type, b);
  }

  /// <summary>
  /// Inserts or overwrites, so a repeated key keeps its last value.
  /// </summary>
  public void SetGMFun(string key, bool b)
  {
    if (GMFunOpenDic.ContainsKey(key))
    {
      GMFunOpenDic[key] = b;
    }
    else
    {
      GMFunOpenDic.Add(key, b);
    }
  }

  /// <summary>
  /// 查看功能是否开启
  /// </summary>
  /// <param name="fun"></param>
  /// <returns></returns>
  public bool CheckGMFun(GMFunEnum fun, bool disMsg = true)
  {
    bool b = true;
    if (GMFunOpenDic.ContainsKey(fun.ToString()))
    {
      b = GMFunOpenDic[fun.ToString()];
      if (!b)
      {
        Log.warning("GM工具控制功能关闭");
        if (disMsg) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openFunNotOpen"));
      }
    }
    return b;
  }
}
