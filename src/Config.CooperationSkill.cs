/*
 * Config row for a cooperation skill, with an id, name, integer point value and list of role ids.
 */
using System.Xml.Serialization;

public class CooperationSkillConfig : GameConfigData
{
    public string       id;
    public string       name;
    public int          cooperationPoint;
    public string[]     roles;
}
