/// <summary>
/// Regression row holding grouped id tables for exp, resources, materials and roles, four
/// preferential id lists, and one gift id.
/// </summary>
public class RegressionConfig : GameConfigData
{
    public string Id;
    public string[][] ExpIds;
    public string[][] ResourceIds;
    public string[][] MaterialIds;
    public string[][] RoleIds;
    public string[] ArenaPreferentialIds;
    public string[] AthenaPreferentialIds;
    public string[] MaterialPreferentialIds;
    public string[] SignInPreferentialIds;
    public string RegressionGiftId;
}
