
/// <summary>
/// Monthly sign-in hero row; ChangeId stores the given sid as id unchanged.
/// </summary>
class SignInMonthHeroConfig : GameConfigData,IVariableCfg
{
    /// <summary>
    /// 月表示第几月[1-12]
    /// </summary>
    public string id;
    public string heroId;
    public int star;

    public void ChangeId(string sid)
    {
        this.id = sid;
    }
}
