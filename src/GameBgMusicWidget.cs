/*
 * Lets the player choose the main-screen background music from the GameBgMusicConfig entries.
 * Start copies the configs into mData and registers Init and UpdateItem handlers on the scroll
 * view, whose nodes are built or rebound by index through InitOneItem. Clicking a row highlights
 * it, clears the previous highlight and previews that track at once. Sure writes the chosen id to
 * PlayerPrefs and GameSetModel, calls MainUIController.PlayMainBgMusic and closes RootView.
 * OnDestroy calls PlayMainBgMusic as well, whether or not Sure was pressed.
 */
using UnityEngine;

public class GameBgMusicWidget : BaseViewWidgets
{
    private bool mIsChoose = false;
    private Transform mContent;
    private FUIButton mSureBtn;
    private FUILabel mSureLabel;
    private FUILabel mMainLabel;
    private FUIScrollView mScroll;
    private GameObject mItem;
    private GameBgMusicConfig[] mData;
    /// <summary>
    /// Holds a config id as a string, not a list position; it is compared with data.id and
    /// converted with ToInt on confirm.
    /// </summary>
    private string mSelectIndex;
    /// <summary>
    /// Row currently drawn as selected, so the next selection can undo its highlight.
    /// </summary>
    private GameObject mLastSelectItem;
    /// <summary>
    /// Colours are given as 0-255 channels divided by 255, e.g. 100/255 is about 0.39.
    /// </summary>
    private Color chooseColor = new Color(100 / 255.0f, 49 / 255.0f, 5 / 255.0f);
    private Color noChooseColor = new Color(162 / 255.0f, 100 / 255.0f, 46 / 255.0f);
    protected override void Awake()
    {
        base.Awake();

        mContent = transform.Find("Content");
        mSureBtn = mContent.Find("sureBtn").GetComponent<FUIButton>();
        mSureLabel = mSureBtn.transform.Find("Label").GetComponent<FUILabel>();
        mMainLabel = mContent.Find("btns/main/Label").GetComponent<FUILabel>();
        mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mItem = mContent.Find("item").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mSureBtn.OnClickCallback = OnSureClick;
        mSureLabel.setText(Lang.get("gameBgMusic_sure"));
        mMainLabel.setText(Lang.get("gameBgMusic_set"));

        int count = GameConfig.getCount<GameBgMusicConfig>();
        mData = new GameBgMusicConfig[count];
        // mData follows the order in which the config's Values enumerate, and a scroll index is a
        // position in this array.
        GameConfig.getConfig<GameBgMusicConfig>().Values.CopyTo(mData, 0);
        // The saved music id is turned into a string so it can be compared with the config ids.
        mSelectIndex = GameSetModel.inst.mCurMainBgMusic.ToString();

        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        // reLoad runs after both handlers are registered, so the item callbacks it triggers are
        // received.
        mScroll.reLoad(count);
    }


    private void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject item = InitOneItem(index, mData[index]);
        // The new node is stored in nodeList at its index so the scroll view can hand it back in
        // UpdateItem.
        mScroll.nodeList[index] = item;
    }

    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject item = (GameObject)args[1];
        InitOneItem(index, mData[index], item);
    }

    private GameObject InitOneItem(int index, GameBgMusicConfig data, GameObject obj = null)
    {
        // A fresh row is cloned from the mItem template only when no existing node is passed in.
        if (obj == null)
            obj = NGUITools.AddChild(mScroll.gameObject, mItem);

        obj.SetActive(true);
        Transform root = obj.transform;
        root.Find("desc").GetComponent<FUILabel>().setText(data.name);
        GameObject mNormalBtnActive = root.Find("btn/check").gameObject;
        FUILabel desc = root.Find("desc").GetComponent<FUILabel>();
        GameObject effect = root.Find("effect").gameObject;
        GameObject selectImage = root.Find("Choose").gameObject;
        // A rebound node runs through one branch or the other, so any highlight left from its
        // previous row is overwritten.
        if (mSelectIndex == data.id)
        {
            mNormalBtnActive.SetActive(true);
            selectImage.SetActive(true);
            desc.color = chooseColor;
            SetEffectShow(true, effect);
            mLastSelectItem = obj;
        }
        else
        {
            mNormalBtnActive.SetActive(false);
            selectImage.SetActive(false);
            desc.color = noChooseColor;
            SetEffectShow(false, effect);
        }

        // The handler is reassigned on each bind, capturing this row's data and node, so a reused
        // node previews its current row's track.
        root.Find("btn").GetComponent<FUIButton>().OnClickCallback = (GameObject go) =>
        {
            mSelectIndex = data.id;
            SetSelectState(obj);
            // Playback is only a preview; nothing is saved until Sure.
            Audio.PlayMusic(data.path, 0);
        };

        return obj;
    }

    private void SetSelectState(GameObject obj)
    {
        // Re-clicking the highlighted row skips the reset and just reapplies the highlight.
        if (mLastSelectItem != null && mLastSelectItem != obj)
        {
            mLastSelectItem.transform.Find("btn/check").gameObject.SetActive(false);
            mLastSelectItem.transform.Find("Choose").gameObject.SetActive(false);
            mLastSelectItem.transform.Find("desc").GetComponent<FUILabel>().color=noChooseColor;
            SetEffectShow(false, mLastSelectItem.transform.Find("effect").gameObject);
        }
        obj.transform.Find("btn/check").gameObject.SetActive(true);
        obj.transform.Find("Choose").gameObject.SetActive(true);
        obj.transform.Find("desc").GetComponent<FUILabel>().color = chooseColor;
        SetEffectShow(true,obj.transform.Find("effect").gameObject);
        mLastSelectItem = obj;
    }

    private void SetEffectShow(bool isshow, GameObject effect)
    {
        if (isshow)
        {
            effect.SetActive(true);
        }
        else
            effect.SetActive(false);
    }
    private void OnSureClick(GameObject go)
    {
        // The id is stored as an int under "GameMainMusic" and mirrored in GameSetModel before the
        // main music is replayed.
        PlayerPrefs.SetInt("GameMainMusic", mSelectIndex.ToInt());
        GameSetModel.inst.mCurMainBgMusic = mSelectIndex.ToInt();
        MainUIController.PlayMainBgMusic();
        RootView.Close();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MainUIController.PlayMainBgMusic();
    }
}
