/*
 * Keeps achievement progress in step with game events. The constructor ties the controller to its
 * view and model, then subscribes one handler per global event. Most handlers first check that the
 * achievement feature is open, then either add to a counter in the shared `AchievementModel.inst`
 * or ask it to rebuild a derived total. `UpLvSendSDK` is reached both from `OnPveFightWin` and
 * directly from the `OpenAchievement` event. On the qq platforms it looks up a per-type config and
 * opens the SDK achievement view when a threshold is crossed. It also advances
 * `fbCustomsClearanceCount` on the model.
 */
using UnityEngine;

///成就系统控制器
public class AchievementController : BaseController {
    public AchievementController() : base(typeof(AchievementView), eEventName.AchieveViewShow,eEventName.AchieveViewClose) {
        SetModel<AchievementModel>();
        GlobalEvent.add(eEventName.AchievePveFightWin, OnPveFightWin);
        GlobalEvent.add(eEventName.AchieveAthenaPass, OnAthenaPass);
        GlobalEvent.add(eEventName.AchieveArenaWin, OnArenaWin);
        GlobalEvent.add(eEventName.AchieveGalaxyWin, OnGalaxyWin);       
        GlobalEvent.add(eEventName.AchieveArenaMoreWin, OnArenaMoreWin);
        GlobalEvent.add(eEventName.AchieveBossKill, OnBossKill);
        GlobalEvent.add(eEventName.AchieveArtifactLv, OnArtifactLvChange);
        GlobalEvent.add(eEventName.AchieveFeteGod, OnFeteGodChange);
        GlobalEvent.add(eEventName.AchieveRoleUpStar, OnRoleUpStar);
        GlobalEvent.add(eEventName.AchieveGetRole, OnGetRole);
        GlobalEvent.add(eEventName.AchieveStoleUpStar, StoleUpStar);
        GlobalEvent.add(eEventName.AchieveRoleAwaken, RoleAwaken);
        GlobalEvent.add(eEventName.AchieveComplete, OnOneAchieveComp);
        // This event calls `UpLvSendSDK` directly, so its first argument must already be an
        // `AchievementType` value.
        GlobalEvent.add(eEventName.OpenAchievement, UpLvSendSDK);

       
    }
    private void OnPveFightWin(params object[] args)
    {
        // With fewer than four arguments only the PVE star totals are rebuilt. Otherwise the
        // arguments are a root type string, a count, a level id and a star count.
        if (args == null || args.Length < 4)
        {
            if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent))
                AchievementModel.inst.InitPveStar();
            return;
        }
        string roottype = (string)args[0];
        int count = (int)args[1];
        string levelid = (string)args[2];
        int star = (int)args[3];
        // The first argument is replaced inside the caller's array before forwarding. The SDK
        // mapping sends JY as `fb_pass`, while the counter mapping below uses `fb_pass2` for JY.
        if (roottype.Equals("PT")) 
            args[0] = AchievementType.fb_pass1;
        if (roottype.Equals("JY"))
            args[0] = AchievementType.fb_pass;
        if (roottype.Equals("EM"))
            args[0] = AchievementType.fb_pass30;
        // SDK reporting runs before the feature-open check, so it happens even when achievements
        // are still locked.
        UpLvSendSDK(args);
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        if (roottype.Equals("PT"))
            AchievementModel.inst.AddAchievementCount(AchievementType.fb_pass1, count);
        if (roottype.Equals("JY"))
            AchievementModel.inst.AddAchievementCount(AchievementType.fb_pass2, count);
        if (roottype.Equals("EM"))
            AchievementModel.inst.AddAchievementCount(AchievementType.fb_pass30, count);

        LevelData levelChange = LevelModel.inst.GetLevelDataByLevelId(levelid);
        // Only a run earning the level's full `MaxStar` adds to the per-level tally. For example,
        // 3 stars of a maximum 3 counts, but 2 of 3 does not.
        if (levelChange != null && star == levelChange.MaxStar && star > 0)
        {
            AchievementModel.inst.AddPassLevelCount(levelid, count);
        }
        // Star totals are rebuilt after every win with four arguments, whatever the root type.
        AchievementModel.inst.InitPveStar();
    }

    private void OnAthenaPass(params object[] args)
    {
        // Simple counters like this one ignore their arguments and add exactly 1 per event.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        AchievementModel.inst.AddAchievementCount(AchievementType.guard_complete, 1);
    }

    private void OnArenaWin(params object[] args)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        AchievementModel.inst.AddAchievementCount(AchievementType.arena_win, 1);
    }

    private void OnGalaxyWin(params object[] args)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        AchievementModel.inst.AddAchievementCount(AchievementType.astrogeddon_win, 1);
    }
    private void OnArenaMoreWin(params object[] args)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        AchievementModel.inst.AddAchievementCount(AchievementType.arena_some_win, 1);
    }

    private void OnBossKill(params object[] args)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        AchievementModel.inst.AddAchievementCount(AchievementType.boss, 1);
    }

    private void OnArtifactLvChange(params object[] args)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        // Progress-style achievements are recomputed from current game state rather than
        // incremented, so repeated events do no harm.
        AchievementModel.inst.InitArtifactLv();
    }

    private void OnFeteGodChange(params object[] args)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        AchievementModel.inst.InitStatueCount();
    }

    private void OnRoleUpStar(params object[] args) {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        // Gaining a star and gaining a role both rebuild the same star-role dictionary.
        AchievementModel.inst.InitStarRoleDic();
    }

    private void OnGetRole(params object[] args) {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        AchievementModel.inst.InitStarRoleDic();
    }

    private void RoleAwaken(params object[] args)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        AchievementModel.inst.InitRoleAwaken();
    }

    private void StoleUpStar(params object[] args)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent)) return;
        AchievementModel.inst.InitStoleStar();
    }

    /// <summary>
    /// A completed achievement bumps the meta counter for its root category. This handler skips the
    /// feature-open check, and any other category or argument count does nothing.
    /// </summary>
    private void OnOneAchieveComp(params object[] args) {
        if (args != null && args.Length == 1) {
            AcheiveRootType acheiveRootType = (AcheiveRootType)args[0];
            if (acheiveRootType == AcheiveRootType.adventure)
                AchievementModel.inst.AddAchievementCount(AchievementType.achievement1, 1);
            else if (acheiveRootType == AcheiveRootType.developed)
                AchievementModel.inst.AddAchievementCount(AchievementType.achievement2, 1);
            else if (acheiveRootType == AcheiveRootType.active)
                AchievementModel.inst.AddAchievementCount(AchievementType.achievement3, 1);
        }
    }


    private void UpLvSendSDK(params object[] args)
    {
        // SDK reporting is limited to the qq and qqgj platforms.
        if (Main.inst.Plantform != ePlantform.qq && Main.inst.Plantform != ePlantform.qqgj) return;
        if (args.Length == 0)
            return;
        AchievementType achievementType = (AchievementType)args[0];
        // The config is keyed by the enum's integer value as text; for example, value 5 looks up
        // "5". A type with no config entry returns early.
        SendachievementToSdkConfig sendachievementToSdkConfig = Config.get<SendachievementToSdkConfig>(((int)achievementType).ToString());
        if (sendachievementToSdkConfig == null)
            return;
        string sdkId = null;
        int olevel,newlevel;
        int newCount,lastCount,currentCount;
        switch (achievementType)
        {
            // An id is chosen only when the new level equals a configured value and the old level
            // is exactly one below it. For example, with vale ["10","20"], going from 9 to 10
            // picks `sdkid[0]`, while a jump from 8 to 10 picks nothing.
            case AchievementType.role_level:
                olevel = (int)args[1];
                newlevel = (int)args[2];
                for (int i = 0; i < sendachievementToSdkConfig.vale.Length; i++)
                {
                    if (ClassStaticEx.ToInt(sendachievementToSdkConfig.vale[i]) == newlevel 
                        && ClassStaticEx.ToInt(sendachievementToSdkConfig.vale[i]) - 1 == olevel)
                        sdkId = sendachievementToSdkConfig.sdkid[i];
                }
                break;
            // The second argument itself is the SDK id. The config's `sdkid` list is not read,
            // though the config entry must still exist.
            case AchievementType.hero_star:
                sdkId = args[1].ToString();
                break;
            case AchievementType.hero_up_star:
                // This type always reports the first configured id.
                sdkId = sendachievementToSdkConfig.sdkid[0]; 
                break;
            case AchievementType.hero_liking_up:
                sdkId = sendachievementToSdkConfig.sdkid[0]; 
                break;
            // A threshold fires when the stored count is below it and the new total reaches it.
            // For example, a stored count of 8 plus 3 gives 11, which crosses "10". If several
            // thresholds are crossed at once, the last index wins.
            case AchievementType.fb_pass1:
                newCount = (int)args[1];
                currentCount = AchievementModel.inst.fbCustomsClearanceCount + newCount;
                for (int i = 0; i < sendachievementToSdkConfig.vale.Length; i++)
                {
                    if (AchievementModel.inst.fbCustomsClearanceCount < ClassStaticEx.ToInt(sendachievementToSdkConfig.vale[i]) 
                     && currentCount >= ClassStaticEx.ToInt(sendachievementToSdkConfig.vale[i]))
                        sdkId = sendachievementToSdkConfig.sdkid[i]; 
                }
                // The stored count is updated only after the comparison, so the next call measures
                // from the new baseline.
                AchievementModel.inst.fbCustomsClearanceCount += newCount;
                break;
            // `currentCount` is the new total power minus `args[1]`. For example, 1200 − 300 gives
            // 900, so a "1000" threshold fires because 900 < 1000 ≤ 1200.
            case AchievementType.fighting:
                lastCount = (int)args[1];
                newCount = BagModel.inst.GetAllFighing();
                currentCount = newCount - lastCount;
                Log.l("战斗力chaneg:" + lastCount + "new:" + newCount + "last:" + currentCount);
                for (int i = 0; i < sendachievementToSdkConfig.vale.Length; i++)
                {
                    if (currentCount < ClassStaticEx.ToInt(sendachievementToSdkConfig.vale[i]) && newCount >= ClassStaticEx.ToInt(sendachievementToSdkConfig.vale[i]))
                        sdkId = sendachievementToSdkConfig.sdkid[i];
                }
                break;
        }
        // When no threshold was crossed, or the type has no case above, nothing is sent.
        if (sdkId!=null)
        {
            SDKHandler.inst.OpenAchievementView(sdkId);
        }

      }
}
