/// <summary>
/// Eleven talent tier states; Normal is value 0, so unset fields read as Normal.
/// </summary>
public enum TalentTierState
{
    Normal,
    NeedRoleLv,
    NeedRoleQuality,
    NeedRoleStar,
    NeedStoleLv,
    NeedMicrocosm,
    SuperstratumLv,
    MaxLv,
    NeedRole,
    NeedItem,
    NeedMoney
}
