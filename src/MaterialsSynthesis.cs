/*
 * Decides whether a material can be obtained right now, and which composite items it feeds into,
 * as an ASsynthesis node. getThisModelSyn walks the item's originType list alongside origin and
 * returns true at the first source the player can use now. Such a source is either a passed level
 * with enough stamina and attempts left, or an unlocked feature with its own availability check.
 * getNext scans every item that has a composite recipe and wraps each one listing the id as a
 * MaterialsSynthesis. It returns null rather than an empty list when none do.
 */
using System.Collections.Generic;

public class MaterialsSynthesis : ASsynthesis
{
    public MaterialsSynthesis(string id)
    {
        setDate(id);
    }

    public override bool getThisModelSyn()
    {
        ItemConfig itemConfig = GameConfig.get<ItemConfig>(Id);
        // Items with no config or no origin types count as unobtainable.
        if (itemConfig == null || itemConfig.originType == null || itemConfig.originType.Length == 0)
        {
            return false;
        }
        // originType[i] pairs with origin[i]; for type 1, origin[i] is a level id.
        int[] originTypes = itemConfig.originType;
        for (int i = 0; i < originTypes.Length; i++)
        {
            switch (originTypes[i])
            {
                case 1:
                    {
                        // Only passed levels count, and the level's strength cost must not exceed
                        // the player's current PvePoint.
                        if (!LevelModel.inst.OnLevelPass(itemConfig.origin[i]))
                        {
                            break;
                        }
                        LevelConfig levelConfig = GameConfig.get<LevelConfig>(itemConfig.origin[i]);
                        if (levelConfig == null || levelConfig.strength > UserInfoModel.inst.PvePoint)
                        {
                            break;
                        }
                        // Defaults to true, so a level with no chapter config or another style
                        // passes once the checks above hold.
                        bool canFight = true;
                        ChapterConfig chapterConfig = GameConfig.get<ChapterConfig>(levelConfig.chapterId);
                        if (chapterConfig != null)
                        {
                            LevelData levelData = LevelModel.inst.GetLevelDataByLevelId(levelConfig.id);
                            if (chapterConfig.style == "JY")
                            {
                                // A JY level can be fought with attempts or resets left; for
                                // example MaxTimes 3, Times 3 and ResetTimes 1 gives 0 > 0 false
                                // but 1 > 0 true.
                                canFight = levelData.MaxTimes - levelData.Times > 0 || levelData.ResetTimes > 0;
                            }
                            else if (chapterConfig.style == "PT")
                            {
                                // A PT level needs attempts left and has no reset fallback, so
                                // MaxTimes 5 with Times 5 gives false.
                                canFight = levelData.MaxTimes - levelData.Times > 0;
                            }
                        }
                        if (canFight)
                        {
                            return true;
                        }
                        break;
                    }
                case 2:
                    // The cloth trial source needs the feature open and at least one trial
                    // remaining.
                    if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClothTrial, null, null)
                        && ClothTrialModel.s_instance.m_remainTrialCount > 0)
                    {
                        return true;
                    }
                    break;
                case 3:
                    // The Sharasojyu and GuardianAthena sources need only the feature to be open.
                    if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sharasojyu, null, null))
                    {
                        return true;
                    }
                    break;
                case 4:
                    // The arena counts if it is open and either challenges are left over or fewer
                    // than 20 have been used. For example, ChallengeTimes 20 with
                    // LeftchallengeTimes 0 gives false.
                    if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena, null, null)
                        && (ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes > 0 || 20 - ArenaModel.Inst.ArenaInfoData.ChallengeTimes > 0))
                    {
                        return true;
                    }
                    break;
                case 5:
                    if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuardianAthena, null, null))
                    {
                        return true;
                    }
                    break;
            }
        }
        // Unknown source types and failed checks fall through to false.
        return false;
    }

    public override List<ASsynthesis> getNext(string id)
    {
        List<ASsynthesis> nextList = new List<ASsynthesis>();
        foreach (ItemConfig config in HeroRoleModel.inst.getAllHaveCompositeItem())
        {
            if (config.composite == null)
            {
                continue;
            }
            string[] composite = config.composite;
            for (int i = 0; i < composite.Length; i++)
            {
                // An item whose recipe lists the id several times is added once per occurrence.
                if (composite[i] == id)
                {
                    nextList.Add(new MaterialsSynthesis(config.id));
                }
            }
        }
        // Callers get null, not an empty list, when nothing uses this material.
        return nextList.Count > 0 ? nextList : null;
    }
}
