/*
 * Plays the reward presentation after a chapter's final level. Awake turns off emission on every
 * particle system under EffectRoot. InitPassFinalLevelView loads the first award icon of each
 * chapter level into Tex0, Tex1, and so on, and tweens each one to the origin. After 0.6 s the
 * particles are enabled and played. After a further 0.2 s, the combined-skill view opens under
 * this view's parent with the chapter's skill id. An empty currentFightChapterId shows nothing.
 */
using UnityEngine;

public class JiBanPassFinalLevelView:BaseViewWidgets
{
    private Transform rewardTexRoot;
    private Transform effectRoot;

    protected override void Awake()
    {
        base.Awake();
        rewardTexRoot = Utils.FindObj<Transform>(transform,"rewardTexRoot");
        effectRoot = Utils.FindObj<Transform>(transform, "EffectRoot");
        foreach (var particle in effectRoot.GetComponentsInChildren<ParticleSystem>())
        {
            particle.enableEmission = false;
        }
    }

    public void InitPassFinalLevelView()
    {
        var chapterId = Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightChapterId;
        if (!string.IsNullOrEmpty(chapterId))
        {
            var chapterInfo = GameConfig.get<ChapterConfig>(chapterId);
            var extInfo = GameConfig.get<ChapterConfigExtend>(chapterInfo.extId);
            string skillId = extInfo.skillId;
            int index = 0;
            foreach (var levelId in extInfo.levelIds)
            {
                var levelInfo = GameConfig.get<LevelConfig>(levelId);
                var awardId = levelInfo.awards[0];
                // Slot names follow level order, so rewardTexRoot needs a Tex child for every
                // level of the chapter.
                var tex = rewardTexRoot.Find("Tex" + index).GetComponent<FUITexture>();
                index++;
                var icon = GameConfig.get<ItemConfig>(awardId).icon;
                tex.load(icon);
                iTween.MoveTo(tex.gameObject,Vector3.zero,0.5f);
            }
            DelayShowEffect(skillId);
        }
    }

    private void DelayShowEffect(string skillId)
    {
        SetTimeout.add(0.6f, delegate()
        {
            foreach (var particle in effectRoot.GetComponentsInChildren<ParticleSystem>())
            {
                particle.enableEmission = true;
                particle.Play(true);
            }
            SetTimeout.add(0.2f, delegate()
            {
                var view = this.GetWidgets<JiBanCombineSkillView>(ViewInfo.TransfDic["combineSkillView"],
                transform.parent);
                view.InitCombineSkillView(skillId, this);
            },true,true);
           
        },true,true);
    }
}
