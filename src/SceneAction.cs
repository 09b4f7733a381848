using UnityEngine;
using System;

/// <summary>
/// 剧情中执行的行为动作，每种都会封装进表格中作为调用方法
/// </summary>
public class SceneAction  //场景动作
{

    /// <summary>
    /// 创建场景
    /// </summary>
    /// <param name="sceneBgName">场景名称</param>
    /// <param name="sceneBgType">场景类型 0:单个场景; 1: 背景; 2: UI背景</param>
    public void CreateScene(string sceneBgName ,int sceneBgType)
    {
        GameStoryManager.s_instance.m_SceneName = sceneBgName;
        // Once the new scene loads, the previous scene is deactivated rather than destroyed, so
        // DestoryScene can turn it back on.
        StorySceneManager.inst.LoadScene(sceneBgName, new CallBack(()=> 
        {
            GameObject preScene = StorySceneManager.inst.GetLoadedScene(SceneManager.s_LastScene);
            if (null != preScene)
            {
                preScene.SetActive(false);
            }
            GlobalEvent.dispatch(eEventName.StoryObjectCreated);
        }));
    }

    /// <summary>
    /// 隐藏或显示战斗UI
    /// </summary>
    public void HideOrShowBattleUI(int isShowBattleUI)
    {
        // 1 shows battle UI and hides the movie bar and chat; any other value does the reverse.
        if (isShowBattleUI==1)
        {
            BattleView battleView = Facade.getModuleView<BattleController, BattleView>();
            if (battleView != null)
            {
                battleView.StorySuperSkillHideUI(false);
            }

            Facade.getModule<StoryChatController>().HideOrShowMovieBar(false);
            GlobalEvent.dispatch(eEventName.StoryChatClose);
        }
        else
        {
            Facade.getModule<StoryChatController>().HideOrShowMovieBar(true);
            GlobalEvent.dispatch(eEventName.StoryChatShow);

            BattleView battleView = Facade.getModuleView<BattleController, BattleView>();
            if (battleView != null)
            {
                battleView.StorySuperSkillHideUI(true);
            }
        }
    }

    /// <summary>
    /// 显示静态图片显示
    /// </summary>
    /// <param name="_textureType"></param>
    /// <param name="finalTexName"></param>
    public void StoryShowTexture(int _textureType, string finalTexName, int showType, float closeDelayTime, float scaleTime, float _n, int _showPositionType)
    {
        GlobalEvent.dispatch(eEventName.StoryShowTextureShow, new object[] { _textureType, finalTexName, showType, closeDelayTime, scaleTime, _n, _showPositionType });
    }

    /// <summary>
    /// 显示偷窥静态图
    /// </summary>
    public void StoryShowStoleTexture(int _textureType, string _stoleSid, string _heroSid, Vector3 _position)
    {
        StoryShowTextureView showTextureView = Facade.getModuleView<StoryShowTextureController, StoryShowTextureView>();
        // If the view is not open, nothing is shown.
        if (null != showTextureView)
        {
            showTextureView.OnInitArgs(new object[] { _textureType, _stoleSid, _heroSid, _position });
        }
    }

    /// <summary>
    /// 请求销毁静态图
    /// </summary>
    public void DestroyStoleTexture(int _textureType, string _stoleSid, string _heroSid)
    {
        StoryShowTextureView showTextureView = Facade.getModuleView<StoryShowTextureController, StoryShowTextureView>();
        if (null == showTextureView)
        {
            // If the view is not open, the request goes out as a show event with three arguments
            // instead.
            GlobalEvent.dispatch(eEventName.StoryShowTextureShow, new object[] { _textureType, _stoleSid, _heroSid });
        }
        else 
        {
            showTextureView.DestroyStole(_stoleSid, _heroSid);
        }
    }

    /// <summary>
    /// 请求关闭静态图显示
    /// </summary>
    public void StoryShowClose()
    {
        GlobalEvent.dispatch(eEventName.StoryShowTextureClose);
    }

    /// <summary>
    /// 背景类型
    /// </summary>
    public enum BackGroundType
    {
        SceneOneSceen = 0,            // 单场景
        SceneBackGround,              // 场景背景
        UIBackGround,                 // UI背景
    }
    /// <summary>
    /// 销毁场景
    /// </summary>
    /// <param name="sceneBgName">场景名称</param>
    public void DestoryScene(string sceneBgName)
    {
        // The earlier scene is restored only when the current scene is the one being removed; it
        // is looked up through BattleSceneManager, which reads the same scene table as
        // StorySceneManager.
        if (sceneBgName.Equals(SceneManager.s_CurrentScene))
        {
            GameObject preScene = BattleSceneManager.inst.GetLoadedScene(SceneManager.s_LastScene);
            if (null != preScene)
            {
                preScene.SetActive(true);
            }
        }
        StorySceneManager.inst.RemoveScene(sceneBgName);
        GameStoryManager.s_instance.m_SceneName = "";
    }
}
