/*
 * Popup showing one team member: InitData writes the player's name, power, VIP level, level and
 * avatar, then fills a 3-by-2 grid of hero cells from the player's Roles array, while Start wires
 * the close button.
 */
using UnityEngine;

public class TeamLobbyPeekPlayerRolesView : BaseViewWidgets
{
    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();
        find<FUIButton>("Content/Close").OnClickCallback = go => Close();
    }
    public void InitData(TeamServerWarPlayerData data)
    {
        find<FUILabel>("Content/Player/Name").text = data.Name;
        find<FUILabel>("Content/Player/FightValue").text = data.FightValue.ToString();
        find<FUILabel>("Content/Player/VipBtn/Label").text = data.VipLv.ToString();
        find<FUILabel>("Content/Player/UserIcon/lv").text = data.Lv.ToString();
        find<FUITexture>("Content/Player/UserIcon/icon").load(GameUtils.GetUserIcon(data.Icon));
        // Roles must be at least 3 by 2 with every cell set, because each cell's Sid is read
        // directly; each call creates a fresh CommonHeroItem for every grid slot.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                Transform item = find<Transform>("Content/Roles/Items/" + i + "/Roles/" + j);
                CommonHeroItem role = GetWidgets<CommonHeroItem>(ViewInfo.DicGet("Hero"), item);
                HeroItemInfo info = new HeroItemInfo(data.Roles[i, j]);
                info.IsClick = false;
                info.IsPos = true;
                info.ShowLv = true;
                info.ShowStage = true;
                info.ShowStar = true;
                info.HeroSid = data.Roles[i, j].Sid;
                // The skin comes from the local RoleSkinModel, looked up by hero Sid, not from the
                // peeked player's data.
                info.SkinSid = RoleSkinModel.inst.GetMySkinSidBy(data.Roles[i, j].Sid);
                role.OnRefresh(info);
            }
        }
    }
}
