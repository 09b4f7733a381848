/*
 * Shows one chapter of replayable stories at a time: name, description, backdrop, role image and a
 * scrolling list of story levels. OnShow builds the chapter map for the scene type and keeps its
 * key order in mChapterIds. Then it loads the requested chapter. The scroll view calls back by
 * index to create or refill items from the current chapter's list. The left and right buttons step
 * through mChapterIds. The list's scroll y is saved under the user id plus "_StoryRePlay" when a
 * level is entered, and restored once when the list next finishes loading. The close button
 * deletes that key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 剧情重播的View
/// </summary>
public class StoryRePlayView : BaseView
{
    private Transform mContent;
    private Transform mLevelItemPre;

    private FUITexture mRoleIcon;//role头像
    private FUITexture mChapterIcon;//背景图
    private FUILabel mChaperName;
    private FUILabel mChaperDesc;
    private FUIScrollView mFuiScrollView;
    private UIScrollView mScrollView;

    private FUIButton mLeftBtn;
    private FUIButton mRightBtn;
    private FUIButton mClose;

    /// <summary>
    /// Chapter ids in the order the mChapers dictionary enumerates them; the arrow buttons move by
    /// index in this list.
    /// </summary>
    private List<string> mChapterIds;
    private Dictionary<string, List<StoryRePlayInfo>> mChapers;
    private string mCurrentChaper;
    private Def.eSceneType mSceneType;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mLevelItemPre = mContent.Find("Item");
        mLevelItemPre.gameObject.SetActive(false);
        mRoleIcon = find<FUITexture>(mContent, "StoryChaper/Panel/RoleIcon");
        mChapterIcon = find<FUITexture>(mContent, "StoryChaper/ChapterIcon");
        mChaperName = find<FUILabel>(mContent, "StoryChaper/Panel1/Info/Name");
        mChaperDesc = find<FUILabel>(mContent, "StoryChaper/Panel1/Info/Scroll/Desc");
        mClose = find<FUIButton>(mContent, "Close");
        mLeftBtn = find<FUIButton>(mContent, "btns/Left");
        mRightBtn = find<FUIButton>(mContent, "btns/Right");
        mLeftBtn.gameObject.SetActive(false);
        mRightBtn.gameObject.SetActive(false);
        mFuiScrollView = find<FUIScrollView>(mContent, "StoryLevel/Scroll");
        mScrollView = find<UIScrollView>(mContent, "StoryLevel/Scroll");

    }

    protected override void Start()
    {
        base.Start();
        mClose.OnClickCallback = delegate(GameObject g)
        {
            // Closing discards the saved scroll position and returns to the level view for the
            // levelId the view was opened with.
            PlayerPrefs.DeleteKey(UserInfoModel.inst.Uid + "_StoryRePlay");
            StoryRePlay sp = StoryRePlayModel.Inst.CurrenStoryRePlay;

            SyncUiEvent e = new SyncUiEvent(new LevelShowInfo(){levelId = sp.levelId});
            CloseAndDispatchFullView(e);
            e.TryFinish();
        };

        mLeftBtn.OnClickCallback = delegate(GameObject g)
        {
           
            string cid = GetChangeChapter(true);
            if (!string.IsNullOrEmpty(cid))
            {
                
                // The spring target is reset to the top so the new chapter's list does not spring
                // back to the old offset.
                mScrollView.GetComponent<SpringPanel>().target.y = 0;
                LoadChapter(cid);
            }
        };

        mRightBtn.OnClickCallback = delegate(GameObject g)
        {
           
            string cid = GetChangeChapter(false);
            if (!string.IsNullOrEmpty(cid))
            {
                
                mScrollView.GetComponent<SpringPanel>().target.y = 0;
                LoadChapter(cid);
            }
        };
        
        mFuiScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);   //初始化滑动列表的回调
        mFuiScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView); //更新滑动列表的回调
        mFuiScrollView.AddEvent(eFUIScrollViewEvent.InitComplete,CompleteFuiScrollView); //加载完成的回调
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the three handlers added in Start.
        mFuiScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        mFuiScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        mFuiScrollView.RemoveEvent(eFUIScrollViewEvent.InitComplete, CompleteFuiScrollView);
    }
    
    protected override void OnShow()
    {
        base.OnShow();
        if (ShowArgs.Length > 0)
        {
            
            StoryRePlay sp = ShowArgs[0] as StoryRePlay;
            mChapers = StoryRePlayModel.Inst.GetStoryLevels(sp.type);
            mChapterIds = new List<string>();
            foreach (string cid in mChapers.Keys)
            {
                mChapterIds.Add(cid);
            }
            // The record is stored on the model so the controller can reopen this chapter after a
            // replay and the close button knows the level to return to.
            StoryRePlayModel.Inst.CurrenStoryRePlay = sp;
            mSceneType = sp.type;
            LoadChapter(sp.chaperId);
        }
    }

    public void LoadChapter(string chapterId)
    {
        ChapterConfig chapter = GameConfig.get<ChapterConfig>(chapterId);
        mCurrentChaper = chapterId;
        // Header fields are filled before the chapter is checked against mChapers; if it has no
        // stories, the recursive call below overwrites them with an earlier chapter's.
        mChaperName.setText(chapter.name);
        mChaperDesc.setText(chapter.desc);

        if (!string.IsNullOrEmpty(chapter.StoryChapterBg))
        {
            mChapterIcon.load(chapter.StoryChapterBg);
        }

        if (!string.IsNullOrEmpty(chapter.StoryShowRole) && GameConfig.contains<RoleConfig>(chapter.StoryShowRole))
        {
            RoleConfig rc = GameConfig.get<RoleConfig>(chapter.StoryShowRole);
            mRoleIcon.load(rc.iconShow);
        }

        // A chapter without replayable stories falls back through GetBeforeChapter until one with
        // stories is found. If there is none, it stops and leaves the list as it was.
        if (!mChapers.ContainsKey(chapter.id))
        {
            ChapterConfig before = null;
            before = LevelModel.inst.GetBeforeChapter(chapter.id);
            if (before != null)
                LoadChapter(before.id);
            return;
        }
        else
        {
            EnableChangeChapter();
            mFuiScrollView.cleanAll();
            // The list is cleared and rebuilt with one slot per story in the chapter; items are
            // created through InitFuiScrollView.
            mFuiScrollView.reLoad(mChapers[chapter.id].Count);
        }
      
    }

    void InitFuiScrollView(params object[] args)
    {
        // Indices past the chapter's story count are ignored; each valid index gets a clone of the
        // hidden template, stored in nodeList at that index.
        int idx = (int)args[0];
        if (idx < mChapers[mCurrentChaper].Count)
        {
            GameObject g = NGUITools.AddChild(mFuiScrollView.gameObject, mLevelItemPre.gameObject);
            LoadLevel(g, mChapers[mCurrentChaper][idx]);
            mFuiScrollView.nodeList[idx] = g;
        }
    }

    void UpdateFuiScrollView(params object[] args)
    {
        int idx = (int)args[0];
        if (idx < mChapers[mCurrentChaper].Count)
        {
            // On update the scroll view passes an existing item in args[1], which is refilled
            // rather than recreated.
            GameObject g = (GameObject)args[1];
            StoryRePlayInfo info = mChapers[mCurrentChaper][idx];
            LoadLevel(g, info);
        }
    }

    void CompleteFuiScrollView(params object[] args)
    {
        if (PlayerPrefs.HasKey(UserInfoModel.inst.Uid + "_StoryRePlay"))
        {
            float posY = PlayerPrefs.GetFloat(UserInfoModel.inst.Uid + "_StoryRePlay");
            SpringPanel.Begin(mScrollView.gameObject, new Vector3(0, posY), 8f);
            // The key is deleted after use, so the position is restored only on the first load
            // after returning from a replay.
            PlayerPrefs.DeleteKey(UserInfoModel.inst.Uid + "_StoryRePlay");
        }
    }

    void LoadLevel(GameObject g, StoryRePlayInfo info)
    {
        g.SetActive(true);
        FUITexture tx = g.GetComponent<FUITexture>();
        FUIButton btn = g.GetComponent<FUIButton>(); 
        Transform NoPass = g.transform.Find("NoPass");
        FUILabel Name = find<FUILabel>(g, "Name");

        tx.load(info.Level.icon);
        Name.setText(info.Story.StoryTitle);
        // Only passed levels get normal colours and a replay action; others are greyed and show a
        // tip when clicked.
        bool pass = LevelModel.inst.CheckLevelPass(info.Level.id);
        NoPass.gameObject.SetActive(!pass);
        btn.SetBttonDisableState(pass ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled);
        tx.color = pass ? DefColor.WHITE : DefColor.DISABLE_BTN;
        if (pass)
        {
            btn.OnClickCallback = delegate(GameObject go)
            {
                // A StoryState preference of 1 blocks replay with a logged error and no request.
                if (PlayerPrefs.GetInt("StoryState") == 1)
                {
                    Log.error("哈狗请开启剧情！！！！！");
                    return;
                }
                GameNetBase.getNet<StoryRePlayNet>().EnterScene(info.Level.id, delegate(ErlArray erlList)
                {
                    // The state is set before loading starts so the controller's OnEnterBattle
                    // sees IsRePlay and starts this story.
                    StoryRePlayModel.Inst.CurrentStory = info;
                    StoryRePlayModel.Inst.IsRePlay = true;
                    //进入战斗成功后再关界面，优先级别为最低
                    SceneLoadingModel.inst.OnSetLoadingCallBack(delegate()
                    {
                        // Runs once loading completes: it saves the list's scroll y for
                        // CompleteFuiScrollView, then closes the main UI and this view.
                        PlayerPrefs.SetFloat(UserInfoModel.inst.Uid + "_StoryRePlay",mScrollView.transform.localPosition.y);
                        SyncUiEvent action = new SyncUiEvent();
                        GlobalEvent.dispatch(eEventName.MainUIClose, action);
                        GlobalEvent.dispatch(eEventName.StoryRePlayClose, action);
                        action.TryFinish();
                    });
                    SceneLoadingController.dispatch(eEventName.SceneLoading, info.Level, erlList);
                });
            };
        }
        else
            btn.OnClickCallback = delegate(GameObject go)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_no"));
            };
    }

    public string GetChangeChapter(bool left)
    {
        // Returns "" when no move is possible. For example, with ids [c1, c2, c3] and c3 current,
        // left gives c2 and right gives "".
        int idx = mChapterIds.IndexOf(mCurrentChaper);
        if (idx != -1)
        {

            if (left)
            {
                if (idx > 0)
                    return mChapterIds[idx - 1];
                Log.l("已经到头了");
            }
            else
            {
                //右箭头的逻辑判断是否能到下一章。
                if (idx < mChapterIds.Count - 1)
                {
                    string cid = mChapterIds[idx + 1];

                    string result = string.Empty;
                    // Moving right also needs the next chapter to be usable; otherwise the reason
                    // text from LevelModel is shown as a tip.
                    ChapterData nextChapter = LevelModel.inst.GetUsableNextChapter(cid, out result);
                   
                    if (nextChapter != null)
                        return cid;
            
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, result);
                    return string.Empty;
                }

                Log.l("已经到尾了");
            }

        }
        return string.Empty;
    }

    public void EnableChangeChapter()
    {
        int idx = mChapterIds.IndexOf(mCurrentChaper);
        if (idx != -1)
        {
            // Left is hidden on the first chapter and right on the last; right is greyed, but
            // still shown, when the next chapter is not usable.
            mLeftBtn.gameObject.SetActive(idx != 0);
            mRightBtn.gameObject.SetActive(idx != mChapterIds.Count - 1);
            
            if (idx + 1 < mChapterIds.Count)
            {
                string cid = mChapterIds[idx + 1];
               
                ChapterData nextChapter = LevelModel.inst.GetUsableNextChapter(cid);
              
                if (nextChapter != null)
                {
                    mRightBtn.SetBttonDisableState(UIButtonColor.State.Normal);
                    mRightBtn.GetComponent<UISprite>().color = DefColor.WHITE;
                }
                else
                {
                    mRightBtn.SetBttonDisableState(UIButtonColor.State.Disabled);
                    mRightBtn.GetComponent<UISprite>().color = DefColor.DISABLE_BTN;
                }
            }
        }
    }
}
