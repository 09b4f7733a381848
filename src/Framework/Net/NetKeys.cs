/// <summary> Route constants named by the battle requests (same values as NetCmd.SCENE_ENTER / SCENE_GAMEOVER). </summary>
public static class GameNetKey
{
    public const string SGAME_DUPLICATE_FIGHT = "/sgame/duplicate/fight";
    public const string SGAME_FIGHT_RESULT = "/sgame/fight/result";
}

/// <summary> Route constants named by UserInfoNet (same value as NetCmd.USER_INFO_GETINFO_DATA). </summary>
public static class MsgCmd
{
    public const string UserInfoData = "/sgame/role/get_user_info";
}
