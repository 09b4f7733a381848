/*
 * Debug panel that starts a test battle from a comma-separated list of role sids. The list is
 * typed in, or drawn at random from the bag's roles. Each start path saves the typed text to
 * PlayerPrefs under "FightTestView" and ends in StartBattle. StartBattle sends both sides through
 * FightTestNet and loads the battle scene when the reply arrives.
 */
using UnityEngine;
using System;

public class FightTestView : BaseView
{
    FUIButton mPlay;
    FUIButton mClose;
    FUIButton mRandom;
    FUIButton mRandomEnemy;

    UIInput mSidInput;
    FUILabel mSidLabel;

    Transform mTransform;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mPlay = mTransform.Find("Content/Play").GetComponent<FUIButton>();
        mRandomEnemy = mTransform.Find("Content/RandomEnemy").GetComponent<FUIButton>();
        mClose = mTransform.Find("Content/Close").GetComponent<FUIButton>();
        mSidInput = mTransform.Find("Content/content").GetComponent<UIInput>();
        mSidLabel = mTransform.Find("Content/content/sidLabel").GetComponent<FUILabel>();
        mRandom = find<FUIButton>(mTransform, "Content/Random");
    }

    protected override void Start()
    {
        base.Start();

        // Restores the last saved sid list. The label takes the model's sids only when they are
        // set, so it keeps its scene text otherwise.
        mSidInput.value = PlayerPrefs.GetString("FightTestView", "");
        if(!string.IsNullOrEmpty(FightTestModel.s_instance.m_sids))
            mSidLabel.text = FightTestModel.s_instance.m_sids;

        mClose.OnClickCallback = (go) => Close();
        mPlay.OnClickCallback = OnPlay;
        mRandom.OnClickCallback = OnRandom;
        mRandomEnemy.OnClickCallback = OnRandomEnemy;
    }

    public void OnRandom(GameObject go)
    {

        // The label text is read as a team size. Only 1 to 5 draws random roles; any other value
        // leaves testsids empty.
        int max = mSidLabel.text.ToInt();

        string testsids = string.Empty;

        if (max > 0 && max < 6)
        {
            int len = BagModel.inst.RoleDataList.Count;
            for (int i = 0; i < max; ++i)
            {
                if (max < len)
                {
                    RandomRole(ref testsids, len);
                }
            }
            // The list is saved with its trailing comma, which is then cut off for the battle. For
            // example, "12,7," becomes "12,7".
            PlayerPrefs.SetString("FightTestView", testsids);
            if (testsids.Length > 0)
                testsids = testsids.Substring(0, testsids.Length - 1);
        }

        StartBattle(testsids, testsids);
    }

    /// <summary>
    /// Appends one random, not yet chosen role sid plus a comma, drawing again on a repeat.
    /// Prefixing "," makes the test match whole entries: with sids "12,3," and id "2", ",12,3,"
    /// does not contain ",2,".
    /// </summary>
    public void RandomRole(ref string sids, int max)
    {
        int a = UnityEngine.Random.Range(0, max);
        string id = BagModel.inst.RoleDataList[a].Sid;
        if (("," + sids).Contains("," + id + ","))
        {
            RandomRole(ref sids, max);
        }
        else
        {
            sids += id + ",";
        }
    }

    public void OnRandomEnemy(GameObject go)
    {

        PlayerPrefs.SetString("FightTestView", mSidInput.value);

        string[] sids = mSidInput.value.Split(',');

        string enemy = string.Empty;
        int len = BagModel.inst.RoleDataList.Count;

        // Draws one distinct enemy for each entered sid, capped at the bag size.
        for (int i = 0; i < sids.Length && i < len; ++i)
        {
            RandomRole(ref enemy, len);
        }
        // One more enemy is drawn from the bag while an unused role remains, giving one more enemy
        // than the input lists.
        if (sids.Length < len)
            RandomRole(ref enemy, len);

        StartBattle(mSidInput.value, enemy);
    }

    public void OnPlay(GameObject go)
    {

        PlayerPrefs.SetString("FightTestView", mSidInput.value);

        StartBattle(mSidInput.value, mSidInput.value);
    }

    void StartBattle(string my,string enemy)
    {
        if (string.IsNullOrEmpty(my))
        {
            Log.error("请输入");
            return;
        }

        FightTestNet net = GameNetBase.getNet<FightTestNet>();
        if (net != null)
        {
            int type = -1;
            // A leading 'Z' selects the diff test type and is stripped from the player's side
            // only. Otherwise the type stays -1.
            if (my[0] == 'Z')
            {
                my = my.Substring(1);
                type = (int)eTestType.diff;
            }
            // On reply, the test flag is raised before every view is closed and the battle scene
            // loads with the returned data.
            net.OnPlay(my, enemy, type, (data) =>
            {
                FightTestModel.IsTest = true;
                BaseView.closeAllView();
                SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>("30000"), data);
            });
        }
    }
}
