/*
 * Shows story images and hero portrait cards as a UI view. OnInitArgs reads a type code in args[0]
 * and takes one of three paths. A story image is loaded into a positioned child texture, animated
 * by TweenScaleTex and closed by a timer. A portrait card is cloned from a hidden template, moved
 * from a battle-camera position onto the UI camera and stored in the StoryShowTextureModel
 * dictionary. The third path removes such a card. isShowing and isShowSameTime are shared between
 * the show calls and the close timers, so a show that overlaps another keeps the view open one
 * timer longer.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryShowTextureView : BaseView
{
    /// <summary>
    /// Hidden template that each portrait card is cloned from; Awake replaces any assigned value
    /// with the child found by name.
    /// </summary>
    public GameObject m_stoleCardPrefab;

    /// <summary>
    /// Active parent of the cloned portrait cards, also resolved by child name in Awake.
    /// </summary>
    public GameObject m_stoleRoot;

    /// <summary>
    /// Values match the integer in args[2] that TweenScaleTex casts; ShowUp has no case in its
    /// switch, so the image keeps its loaded size until the close timer runs.
    /// </summary>
    public enum StoryTexTweenType
    {
        ShowUp = 0,             ///直接显示图片
        ScaleIn = 1,            ///小变大后消失
        ScaleOut = 2,           ///大变小后消失
        MoveHorizontal = 3,     ///图片左移，横屏用
        MoveVertical = 4,       ///图片下移，竖屏用
        ScaleOutAndShake = 5,   ///大变小后消失,并震动（预警类预警时用，图片包含警示灯）
    }

    /// <summary>
    /// Member names double as child object names: InitStoryTexture calls ToString on the cast value
    /// and finds the child with that name, so renaming a member needs the child renamed too.
    /// </summary>
    public enum TextureShowPositionType
    {
        Center = 0,
        Top,
        TopRight,
        Right,
        DownRight,
        Down,
        DownLeft,
        Left,
        TopLeft,
    }

    /// <summary>
    /// Kept so OnValueChange, which iTween calls by name with only a float, knows which axis to
    /// move.
    /// </summary>
    private StoryTexTweenType scaleType;

    private FUITexture m_Texture;
    private Transform m_Transform;

    /// <summary>
    /// Set by TweenScaleTex and cleared only by a close timer that actually closes the view.
    /// </summary>
    private bool isShowing = false; //判断当前是否在显示

    private bool isShowSameTime = false; //连续显示图片时使用

    /// <summary>
    /// The template is deactivated so it never shows itself, while each clone is activated in
    /// InitStoleTexture.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        m_stoleRoot = m_Transform.Find("stoleRoot").gameObject;
        m_stoleRoot.SetActive(true);
        m_stoleCardPrefab = m_Transform.Find("stoleCardPrefab").gameObject;
        m_stoleCardPrefab.SetActive(false);
    }

    /// <summary>
    /// 这里args是变长的，有多种情况的：
     /// 1.剧情图片。
     /// args:0~type,1~name,2~scaleType,3~closeDelayTime,4~scaleTime,5~n,6~showPositionType(0~是中间,1~上,2~右上,3~右,4~右下,5~下,6~左下,7~左,8~左上)
    /// 2.英雄头像。~args:0~type,1~stoleSid,~2heroSid,3~position
    /// 3.扣除英雄头像。args:0~type,1~stoleSid,2~heroSid
    /// </summary>
    /// <param name="args"></param>
    public void OnInitArgs(params object[] args)
    {
        // Each branch reads a fixed number of args: seven for type 0, four for type 1 and three
        // for type 2. For type 1, args[3] must be a boxed Vector3 because it is unboxed directly.
        // Any other type code does nothing.
        if (Utils.ObjToInt(args[0]) == 0)
        {
            InitStoryTexture(args[1] as string, Utils.ObjToInt(args[2]), Utils.ObjToFloat(args[3]), Utils.ObjToFloat(args[4]), Utils.ObjToFloat(args[5]), Utils.ObjToInt(args[6]));  //显示剧情图片
        }
        else if (Utils.ObjToInt(args[0]) == 1)
        {
            InitStoleTexture(args[1] as string, args[2] as string,(Vector3)args[3]);    //显示英雄头像
        }
        else if (Utils.ObjToInt(args[0]) == 2)
        {
            DestroyStole(args[1] as string, args[2] as string);    //扣除英雄头像
        }
    }

    /// <summary>
    /// 剧情图片
    /// </summary>
    /// <param name="_name"></param>
    /// <param name="_showType"></param>
    /// <param name="closeDelayTime"></param>
    /// <param name="scaleTime"></param>
    /// <param name="_showPositionType"></param>
    private void InitStoryTexture(string _name, int _showType, float closeDelayTime, float scaleTime, float _n, int _showPositionType = (int)TextureShowPositionType.Center)
    {
        //加到剧情播放管理对象
        GameStoryManager.s_instance.OnAddGameStoryObjectInfo(gameObject, closeDelayTime, true);
        // The flag is not cleared here; the close timer that skips closing clears it so a later
        // timer can close.
        if (isShowing)
            //如果正在执行旧的，则新的会无法改变图片等外观效果，此时记录此需求，于延迟关闭时重新做逻辑
            isShowSameTime = true;
        // Every child is hidden first, stoleRoot with its portrait cards included, so only the
        // texture picked below is visible.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(false);
        }
        TextureShowPositionType _showPositionType1 = (TextureShowPositionType)_showPositionType;
        // Example: _showPositionType 3 casts to Right, so the child named Right becomes m_Texture
        // for this show, for TweenScaleTex and for OnValueChange.
        m_Texture = this.transform.Find(_showPositionType1.ToString()).GetComponent<FUITexture>();
        m_Texture.gameObject.SetActive(true);
        //加载图片
        Log.l(new object[] { "load story tex:" + _name, closeDelayTime });
        m_Texture.load("StoryFinalTex/" + _name);
        m_Texture.MakePixelPerfect();
        //开始执行动作
        TweenScaleTex(_showType, closeDelayTime, scaleTime, _n);

        // The chat mask stays up for the same closeDelayTime that the close timer in TweenScaleTex
        // waits.
        Facade.getModuleView<StoryChatController, StoryChatView>().ShowMask(true);

        // The mask is hidden after closeDelayTime even if the view was destroyed first, since the
        // chat view is fetched again.
        SetTimeout.add(closeDelayTime, delegate()
        {
            StoryChatView _chatView = Facade.getModuleView<StoryChatController, StoryChatView>();
            if (_chatView != null)
            {
                _chatView.ShowMask(false);
            }
        }, true, true);


    }

    /// <summary>
    /// 英雄头像
    /// </summary>
    /// <param name="_stoleSid"></param>
    /// <param name="_heroSid"></param>
    /// <param name="_position"></param>
    private void InitStoleTexture(string _stoleSid, string _heroSid, Vector3 _position)
    {
        // This path starts no close timer of its own, so the flag is consumed by the pending story
        // close timer, which then skips its close.
        if (isShowing)
            //如果正在执行旧的，则新的会无法改变图片等外观效果，此时记录此需求，于延迟关闭时重新做逻辑
            isShowSameTime = true;
        GameObject _stoleCard = NGUITools.AddChild(m_stoleRoot, m_stoleCardPrefab);
        _stoleCard.name = _heroSid;
        _stoleCard.SetActive(true);
        FUITexture _texture = _stoleCard.transform.Find("root/Texture").GetComponent<FUITexture>();
        // The icon path comes from the StoleConfig entry for the hero id. Sizing runs in the load
        // callback, where the one stole id matched below is drawn at double scale after
        // MakePixelPerfect.
        _texture.load(GameConfig.get<StoleConfig>(_heroSid).icon, delegate()
        {
            _texture.MakePixelPerfect();
            if (_stoleSid == "5006")
            {
                _texture.transform.localScale = Vector3.one * 2;
            }
        });
        _stoleCard.transform.position = _position;
        // The converted position replaces the world position set just above.
        Vector3 _finalPisition = _stoleCard.transform.position;
        // The given position is in battle-scene space, so the battle main camera is used when
        // there is one, and Camera.main otherwise.
        Camera _camera = (BattleSceneManager.inst.MainCamera != null ? BattleSceneManager.inst.MainCamera.GetComponent<Camera>() : Camera.main);
        // Example: a world point at the screen centre gives viewport x and y of 0.5, and the UI
        // camera maps that back to the UI centre; the viewport z is a camera distance, which is
        // why z is zeroed afterwards.
        _finalPisition = _camera.WorldToViewportPoint(_finalPisition); //世界坐标转换成视口坐标
        _finalPisition = UICamera.currentCamera.ViewportToWorldPoint(_finalPisition); //视口坐标转换世界坐标--UICamera
        _finalPisition.z = 0f; //需要重新设置z轴，否则我这个预制体会迷之钻到地下去
        _stoleCard.transform.position = _finalPisition;
        // Keys join the two ids, so "1"+"23" and "12"+"3" collide; on a duplicate key the older card
        // is destroyed and the new card takes its place.
        if (!StoryShowTextureModel.s_instance.m_stoleCardDic.ContainsKey(_stoleSid + _heroSid))
        {
            StoryShowTextureModel.s_instance.m_stoleCardDic.Add(_stoleSid + _heroSid, _stoleCard);
        }
        else
        {
            Destroy(StoryShowTextureModel.s_instance.m_stoleCardDic[_stoleSid + _heroSid]);
            StoryShowTextureModel.s_instance.m_stoleCardDic[_stoleSid + _heroSid] = _stoleCard;
        }
    }

    /// <summary>
    /// Uses the same joined key as InitStoleTexture and does nothing when no entry exists; the
    /// entry is removed before the object is destroyed, so the dictionary never holds a destroyed
    /// card.
    /// </summary>
    public void DestroyStole(string _stoleSid, string _heroSid)
    {
        GameObject _stoleCard = null;
        if (StoryShowTextureModel.s_instance.m_stoleCardDic.TryGetValue(_stoleSid + _heroSid, out _stoleCard))
        {
            StoryShowTextureModel.s_instance.m_stoleCardDic.Remove(_stoleSid + _heroSid);
            Destroy(_stoleCard);
        }
    }

    private void TweenScaleTex(int scaleType, float closeDelayTime, float scaleTime = 3f, float _n = 1f)
    {
        // Whatever the tween type, the view is marked as showing and a close timer is scheduled at
        // the end.
        isShowing = true;
        this.scaleType = (StoryTexTweenType)scaleType;
        Log.l(new object[] { "show the scaleType:" + scaleType.ToString(), "closeDelayTime:" + closeDelayTime, "scaleTime", scaleTime });

        float targetValue = 0f;
        UIRoot _root = NGUITools.FindInParents<UIRoot>(m_Texture.transform.parent);

        switch (this.scaleType)
        {
            // ScaleIn and ScaleOut both stretch the texture to the screen, anchor it to the parent
            // and tween its scale to one over scaleTime; they differ only in the start scale, 2
            // here and 0.2 below.
            case StoryTexTweenType.ScaleIn:   //小变大
                m_Texture.keepAspectRatio = UIWidget.AspectRatioSource.Free;

                m_Texture.width = Screen.width;
                m_Texture.height = Screen.height;
                m_Texture.pivot = UIWidget.Pivot.Center;

                m_Texture.SetAnchor(transform.parent.gameObject, 0, 0, 0, 0);
                m_Texture.transform.localScale = Vector3.one * 2;
                iTween.ScaleTo(m_Texture.gameObject, Vector3.one, scaleTime);
                break;
            case StoryTexTweenType.ScaleOut:    //大变小
                m_Texture.keepAspectRatio = UIWidget.AspectRatioSource.Free;

                m_Texture.width = Screen.width;
                m_Texture.height = Screen.height;
                m_Texture.pivot = UIWidget.Pivot.Center;

                m_Texture.SetAnchor(transform.parent.gameObject, 0, 0, 0, 0);
                m_Texture.transform.localScale = Vector3.one * 0.2f;
                iTween.ScaleTo(m_Texture.gameObject, Vector3.one, scaleTime);
                break;
            case StoryTexTweenType.MoveHorizontal:
                Transform _toTransform = null;
                m_Texture.SetAnchor(_toTransform);
                m_Texture.pivot = UIWidget.Pivot.Left;
                m_Texture.MakePixelPerfect();
                m_Texture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                m_Texture.SetDimensions(Screen.width, _root.manualHeight);
                // _finalWidth is the screen width in UI units. Example: a 1920x1080 screen with
                // manualHeight 720 gives 1920 * (720 / 1080) = 1280, so the target x is 1280 left
                // of the current x.
                int _finalWidth = (int)(Screen.width * ((float)_root.manualHeight / Screen.height)); //有效区域的宽
                targetValue = m_Texture.transform.localPosition.x - _finalWidth;
                // The slide runs only when the texture is wider than the visible width; a running
                // iTween is stopped first so that two tweens never drive the same position.
                if (m_Texture.width > _finalWidth)
                {
                    if (m_Texture.GetComponent<iTween>() != null)
                    {
                        iTween.Stop(m_Texture.gameObject);
                    }
                    // ValueTo moves nothing by itself; each frame it calls OnValueChange on this
                    // object with the interpolated x.
                    iTween.ValueTo(m_Texture.gameObject, iTween.Hash("from", m_Texture.transform.localPosition.x, "to", targetValue, "time", scaleTime, "onupdatetarget", gameObject, "onupdate", "OnValueChange"));
                }
                else
                {
                    Log.error(new object[] { "finalTex.width < finalWidth", m_Texture.width, _finalWidth });
                }
                break;
            case StoryTexTweenType.MoveVertical:
                Transform _toTransform1 = null;
                m_Texture.SetAnchor(_toTransform1);
                m_Texture.pivot = UIWidget.Pivot.Bottom;
                m_Texture.MakePixelPerfect();
                m_Texture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                m_Texture.SetDimensions((int)(Screen.width * ((float)_root.manualHeight / Screen.height)), Screen.height);
                // Example: a texture height of 1500 with manualHeight 720 puts the target 780
                // below the current y, so the bottom-pivoted image scrolls across its hidden part.
                targetValue = m_Texture.transform.localPosition.y - (m_Texture.height - _root.manualHeight);
                if (m_Texture.height > _root.manualHeight)
                {
                    if (m_Texture.GetComponent<iTween>() != null)
                    {
                        iTween.Stop(m_Texture.gameObject);
                    }
                    iTween.ValueTo(m_Texture.gameObject, iTween.Hash("from", m_Texture.transform.localPosition.y, "to", targetValue, "time", scaleTime, "onupdatetarget", gameObject, "onupdate", "OnValueChange"));
                }
                else
                {
                    Log.l(new object[] { "finalTex.height < root.manualHeight", m_Texture.height, _root.manualHeight });
                }
                break;
            // This case keeps the current size and anchors. It scales to _n over scaleTime and
            // loops a position tween toward (0, 5, 0), so the image keeps moving until the view
            // closes.
            case StoryTexTweenType.ScaleOutAndShake:
                //大变小略大
                TweenScale _tweenScale = TweenScale.Begin(m_Texture.gameObject, scaleTime, Vector3.one * _n);
                _tweenScale.duration = scaleTime;
                //不断上下晃动
                TweenPosition _tweenPosition = TweenPosition.Begin(m_Texture.gameObject, scaleTime, new Vector3(0, 5, 0));
                _tweenPosition.style = UITweener.Style.Loop;
                break;
        }
        //结束动作
        SetTimeout.add(closeDelayTime, delegate()
        {
            // The close is skipped when another show overlapped this one, and the flag is cleared.
            if (!isShowSameTime)
            {
                Log.l(new object[] { "no show................................." });
                isShowing = false;
                isShowSameTime = false;
                close<StoryShowTextureView>();
            }
            else
            {
                isShowSameTime = false;
            }
        }, true, true);
    }

    void OnValueChange(float value)
    {
        // Only the two move types change the position; ShowUp and ScaleOutAndShake have no case
        // and fall through untouched.
        switch (scaleType)
        {
            case StoryTexTweenType.ScaleIn:
                break;
            case StoryTexTweenType.ScaleOut:
                break;
            case StoryTexTweenType.MoveHorizontal:
                m_Texture.transform.localPosition = new Vector3(value, m_Texture.transform.localPosition.y, m_Texture.transform.localPosition.z);
                break;
            case StoryTexTweenType.MoveVertical:
                m_Texture.transform.localPosition = new Vector3(m_Texture.transform.localPosition.x, value, m_Texture.transform.localPosition.z);
                break;
        }
    }

    protected override void OnDestroy()
    {
        // Every card entry in the shared model is cleared, so DestroyStole finds no keys left from
        // this view.
        StoryShowTextureModel.s_instance.m_stoleCardDic.Clear();
        base.OnDestroy();
    }
}
