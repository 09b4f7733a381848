//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// One temple row, which turns its numeric type into Def.eFeteType and then into a sprite name. It
/// implements IVariableCfg, so ChangeId can replace its id.
/// </summary>
public class FeteTempleConfig : GameConfigData, IVariableCfg
{    
    ///~3 唯一标识	
	public string id;
    
    ///~42 雕像ID(老神殿)	
	public string[] statueIds;
    
    ///~42 雕像ID(新神殿)	
	public string[] reStatueIds;
    
    ///~42 神殿开放坐标	
	public Vector3[] posArr;
    
    ///~42 神殿对象的大小	
	public Vector3[] sizeArr;

    ///~3 神殿类型	
	public int type;

    ///~9 神殿名称	
	public string name;

    ///~7 类型显示文字	
	public string typeName;

    ///~7 类型显示文字	
	public string typeName2;

    ///~7 描述文字	
	public string des;

    ///~111 图标	
	public string icon;

    ///~3 等级限制	
	public int limitLv;
    
    ///~183 背景图配置	
	public string[] roleArr;
    
    ///~183 背景图角色的对应坐标点	
	public Vector3[] pointPosArr;

    ///~3 组件索引	
	public int index;

    /// <summary>
    /// A plain cast with no range check, so a type with no matching enum member passes through as
    /// an unnamed value rather than failing.
    /// </summary>
    public Def.eFeteType FeteType
    {
        get
        {
            return (Def.eFeteType)type;
        }
    }

    public string typeIcon
    {
        get
        {
            // The default case leaves this initial value untouched. Any FeteType not listed,
            // including such unnamed values, returns it as the sprite name.
            string icon = "";
            // Each enum member maps to one fixed sprite name, so adding a temple type needs a new
            // case here.
            switch (FeteType)
            {
                case Def.eFeteType.All:
                    icon = "quan";
                    break;
                case Def.eFeteType.Far:
                    icon = "tip_back";
                    break;
                case Def.eFeteType.Magic:
                    icon = "mo1";
                    break;
                case Def.eFeteType.Middle:
                    icon = "tip_middle";
                    break;
                case Def.eFeteType.Near:
                    icon = "tip_front";
                    break;
                case Def.eFeteType.Physics:
                    icon = "wu1";
                    break;
                default:
                    break;
            }
            return icon;
        }
    }

    /// <summary>
    /// Replaces only id. Type, positions and every other field keep their current values.
    /// </summary>
    public void ChangeId(string sid)
    {
        id = sid;
    }
}
