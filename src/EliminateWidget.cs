/*
 * Runs a 5×5 match-three board. It builds point widgets from model data, and swaps two adjacent
 * points picked by click or drag, but only in the callback of the server exchange request. It
 * clears runs of three or more with effects, then lets the remaining points fall and new points
 * drop in. PointWidgets and model.points are both indexed [x][y], and AddPoint, ExchangeTwoPoint
 * and MovePoint keep them in step. Every tween raises animPointCount and locks the UI, and the
 * completion that brings the counter back to zero calls UpdatePoints, so CheckThree runs again and
 * cascades repeat until no match remains. CheckThree also sets soundType, which PlayEffect then
 * plays.
 */
using System.Collections.Generic;
using UnityEngine;
using Lorbebex;

public class EliminateWidget : BaseViewWidgets
{
    /// <summary>
    /// Indexed [x][y] with 5 columns of 5; each cell holds the widget currently at that coordinate,
    /// mirroring model.points.
    /// </summary>
    public EliminatePointWidget[][] PointWidgets; // 消除点控件二位数组

    private EliminateModel model;

    private UIScrollView scrollView;        //滑动控件

    /// <summary>
    /// Number of point tweens in flight; each completion decrements it, and the one that reaches
    /// zero runs the next match check.
    /// </summary>
    public int animPointCount;      // 动画点数量

	
	/// <summary>
	/// Set by the first click; cleared when the same point is clicked again, when a swap is
	/// requested, or when a drag succeeds.
	/// </summary>
	public EliminatePointWidget choosePoint;    // 被选中的点

    /// <summary>
    /// Mouse position on press; on release it is overwritten by its converted world position.
    /// </summary>
    private Vector3 originPos; // 点开始位置
    /// <summary>
    /// Grid coordinate of the pressed point, stored in x and y.
    /// </summary>
    private Vector3 originPoint; // 元点位置信息
    /// <summary>
    /// Both limits are compared against the squared drag length, so a drag counts only when its
    /// length is above 120 and below 1000.
    /// </summary>
    private const int minIterval = 120; //拉力间隔
    private const int maxIterval = 1000; //拉力最大间隔
    private Transform HaiHuangEffect; // 海皇点击特效
    private Transform HaDisEffect; // 哈迪斯点击特效

    /// <summary>
    /// 0不播放，1点交换音效，2升级，6-8 点点击音效
    /// </summary>
    private int soundType;

    protected override void Awake()
    {
        base.Awake();

        model = EliminateModel.inst;

        animPointCount = 0;
        scrollView = find<UIScrollView>(transform, "Content/Checkerboard");
        HaiHuangEffect = transform.Find("Effect/HaiHuang");
        HaDisEffect = transform.Find("Effect/HaDiSi");



        // Both grids are 5×5, and the rest of the class assumes that size through literal 5s and
        // 0–4 loop bounds.
        PointWidgets = new EliminatePointWidget[5][];
        for (int i = 0; i < PointWidgets.Length; i++)
        {
            PointWidgets[i] = new EliminatePointWidget[5];
        }
    }

    protected override void Start()
    {
        base.Start();
        AddEventListenerTarget(GlobalEvent.inst, eEventName.EliminateHidePointEffect, OnReceiveCloseEffect, false, false);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.EliminateRevertPointEffect, OnReceiveRevertEffect, false, false);
    }
    /// <summary>
    /// Nesting counter for hide requests: each hide event adds one and each revert subtracts one,
    /// and effects show again only when it falls to zero or below. Example: two hides then one
    /// revert leave it at 1, so the points stay hidden.
    /// </summary>
    private int count = 0;
    private void OnReceiveCloseEffect(params object[] args)
    {
        count++;
        HideAllPointEffect();
    }
    private void OnReceiveRevertEffect(params object[] args)
    {
        count--;
        if(count > 0) { return; }
        ShowAllPointEffect();
    }
    /// <summary>
    /// 设置控件控制状态
    /// </summary>
    /// <param name="isLock"></param>
    public void SetUILock(bool isLock)
    {
        // Locking and unlocking use the same key, built from this widget's string form plus a
        // fixed suffix.
        BaseView.LockUI(this + " eliminate ing", isLock);
    }

    /// <summary>
    /// 初始化点
    /// </summary>
    /// <param name="nowPoints">点数据</param>
    public void InitPoints(ElimPoint[][] nowPoints)
    {
        // One handle per point is created here and finished inside AddPoint's load callback; the
        // completion call registered first then runs the initial match check through
        // UpdatePoints(false), which waits 0.05 seconds.
        AsyncCombiner asyncCombiner = new AsyncCombiner();
        asyncCombiner.AddCompletionCall(() => { UpdatePoints(false); });
        for (int i = 0; i < nowPoints.Length; i++)
        {
            for (int j = 0; j < nowPoints[i].Length; j++)
            {
                AddPoint(nowPoints[i][j],false, asyncCombiner.CreateAsyncHandle());
            }
        }
    }

    /// <summary>
    /// 添加新的点
    /// </summary>
    /// <param name="curPoint"></param>
    void AddPoint(ElimPoint curPoint, bool isEffect = false, AsyncCombiner.AsyncHandle asyncHandler = null)
    {
        // An empty sprite name marks an unknown type; the point is then skipped with an error log,
        // without finishing its handle.
        string spriteStr = model.GetSpriteNameByType(curPoint.type);
        if (string.IsNullOrEmpty(spriteStr))
        {
            Log.error("点类型错误");
            return;
        }

        GetWidgets<EliminatePointWidget>("Eliminate/Point", (point) =>
        {
            point.InitView(curPoint, OnclickPoint, OnPressPoint);

            // Registers the widget and its data at the point's coordinate in both grids,
            // overwriting whatever was there.
            PointWidgets[curPoint.x][curPoint.y] = point;
            model.points[curPoint.x][curPoint.y] = curPoint;
            

            // Dropped points start at row 5, just past the last row 4, and fall to their own
            // coordinate after AddToMove's 0.2 second delay.
            if (isEffect)
            {
                point.transform.localPosition = model.GetPosByCoord(curPoint.x, 5f);
                AddToMove(point, new UnityEngine.Vector2(curPoint.x, curPoint.y), true);
            }
            else
            {
                point.transform.localPosition = model.GetPosByCoord(curPoint.x, curPoint.y);
            }
            // Finished before the effect setup below, so the combiner can complete as soon as
            // every point is placed.
            if (asyncHandler != null) asyncHandler.Finish();
			
			// Attaches a ShaderQueue to every child of the point's Effect node, targets it at the
			// parent view's close widget with an offset of 100, and applies it right away.
			Transform eff = point.transform.Find("Effect");
            for (int i = 0; i < eff.childCount; i++)
            {
                ShaderQueue shaderQueue = eff.GetChild(i).gameObject.AddComponent<ShaderQueue>();
                shaderQueue.Target = ((EliminateView)ParentView).close.GetComponent<UIWidget>();
                shaderQueue.Offset = 100;
                shaderQueue.IsAll = true;
                shaderQueue.UpdateQueue();
            }
        }, scrollView.transform);
    }

    /// <summary>
    /// 此款宝石被选中
    /// </summary>
    /// <param name="obj"></param>
    void OnclickPoint(GameObject obj)
    {
        // Clicks act only while steps remain; otherwise a tip and the buy hint are shown.
        if (model.curStep > 0)
        {
            // The clicked object is a child of the point widget, so the widget is read from its
            // parent.
            Transform temp = obj.transform.parent;
            EliminatePointWidget clickPoint = temp.GetComponent<EliminatePointWidget>();

            if (choosePoint == null)
            {
                clickPoint.SetActive(true);
                choosePoint = clickPoint;
            }
            else
            {
                // Clicking the selected point again deselects it.
                if (clickPoint.elimPoint.x == choosePoint.elimPoint.x && clickPoint.elimPoint.y == choosePoint.elimPoint.y)
                {
                    choosePoint.SetActive(false);
                    choosePoint = null;
                }
                else
                {
                    // Adjacency means a distance of exactly 1 on one axis and 0 on the other, so
                    // diagonal neighbours fail. Example: (2,3) and (3,3) give 1 and 0 and request
                    // a swap; (2,3) and (3,4) give 1 and 1 and show a tip.
                    int valueX = Mathf.Abs(clickPoint.elimPoint.x - choosePoint.elimPoint.x);
                    int valueY = Mathf.Abs(clickPoint.elimPoint.y - choosePoint.elimPoint.y);

                    if ((valueX == 1 && valueY == 0) || (valueY == 1 && valueX == 0)) //上下左右相邻
                    {
                        if (choosePoint != null && clickPoint != null)
                        {
                            // The selection is cleared right after the request, whether or not the
                            // server exchange later succeeds.
                            SetExchangePoint(choosePoint, clickPoint);

                            choosePoint.SetActive(false);
                            choosePoint = null;
                        }
                        else
                            Log.error("点错误");
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("elim_can_not_choose"));
                    }
                }
            }
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("elim_time_not_enough"));
            ((EliminateView)ParentView).ShowBuyHintWdiget();
        }
    }

    /// <summary>
    /// A press records the start position and coordinate. A release converts both positions through
    /// the UI camera and turns the drag into a neighbouring coordinate, swapping only when that
    /// neighbour lies on the board.
    /// </summary>
    private void OnPressPoint(GameObject obj, bool isPress)
    {
        
        Transform temp = obj.transform.parent;
        EliminatePointWidget clickPoint = temp.GetComponent<EliminatePointWidget>();
        if (isPress)
        {
            originPos = Input.mousePosition;
            originPoint = new Vector3(clickPoint.elimPoint.x, clickPoint.elimPoint.y);
        }
        else
        {
            Vector3 pos = Input.mousePosition;
            GameObject point = GameObject.Find("UI Root/Camera");
            UnityEngine.Camera cam = point.GetComponent<UnityEngine.Camera>();
            originPos = cam.ViewportToWorldPoint(originPos);
            pos = cam.ViewportToWorldPoint(pos);

            float x = pos.x - originPos.x;
            float y = pos.y - originPos.y;
            Vector3 result = new Vector3(-1,-1);
            float magnitude = x * x + y * y;
            // Squared lengths avoid a square root: with limits of 120 and 1000, the drag must
            // satisfy 14400 < dx²+dy² < 1000000.
            if (magnitude > minIterval * minIterval && magnitude < maxIterval * maxIterval)//转换到世界坐标系中的距离
            {
                // The slope picks the axis: above 2 is vertical, below 0.5 is horizontal, and
                // anything between counts as diagonal and is ignored. Example: dx=50, dy=200 gives
                // 4, a vertical drag upward. When dx is 0, the float division yields infinity,
                // which also counts as vertical.
                float proportion = Mathf.Abs(y / x);
                if (proportion > 2)
                {
                    if (y > 0)
                    {
                        // Edge checks keep the target within 0–4; dragging up from y=4 leaves
                        // result at (-1,-1), and nothing happens.
                        if (originPoint.y + 1 < 5f)
                        {
                            result.x = originPoint.x;
                            result.y = originPoint.y + 1;
                        }
                    }
                    else
                    {
                        if (originPoint.y - 1 > -1)
                        {
                            result.x = originPoint.x;
                            result.y = originPoint.y - 1;
                        }
                    }
                }
                else if(proportion < 0.5f)
                {
                    if (x > 0)
                    {
                        if (originPoint.x + 1 < 5f)
                        {
                            result.x = originPoint.x + 1;
                            result.y = originPoint.y;
                        }
                    }
                    else
                    {
                        if (originPoint.x - 1 > -1)
                        {
                            result.x = originPoint.x - 1;
                            result.y = originPoint.y;
                        }
                    }
                }
            }
            // result.x stays -1 when the drag was too short, too long, diagonal or off the edge.
            if(result.x != -1)
            {
                OnDragSuc(result);
            }
        }
    }

    private void OnDragSuc(Vector3 result)
    {
        // A successful drag overrides any click selection before the swap is requested.
        if (choosePoint != null)
        {
            choosePoint.SetActive(false);
            choosePoint = null;
        }
        // Either lookup returns null for a coordinate outside the board.
        EliminatePointWidget origin = GetPointWidgetByCoord(originPoint.x, originPoint.y);
        EliminatePointWidget end = GetPointWidgetByCoord(result.x, result.y);
        if (origin != null && end != null)
            SetExchangePoint(origin, end);
        else
            Log.error("点错误");
    }
    /// <summary>
    /// 设置点交换
    /// </summary>
    /// <returns></returns>
    public void SetExchangePoint(EliminatePointWidget x, EliminatePointWidget y)
    {
		// CheckCanMove(true) gates the request; the swap animation and sound run only in the
		// callback of the server exchange.
		if(model.CheckCanMove(true))
		{
			GameNetBase.getNet<EliminateNet>().EliminateExchange(x.elimPoint, y.elimPoint, () =>
			{
                // Type 1 plays the swap sound; CheckThree overwrites soundType before the clear
                // effects play.
                soundType = 1;
                ExchangPointAnim(x, y);
                PlaySound();
            });
		}
		else
		{
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("elim_time_not_enough"));
		}
    }

    /// <summary>
    /// 点交换动画
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void ExchangPointAnim(EliminatePointWidget x, EliminatePointWidget y)
    {
        // Two tweens start, so the counter rises by 2, and whichever finishes last triggers the
        // match check.
        animPointCount += 2;
        SetUILock(true);
        // y moves to x's cell and x to y's cell over 0.15 seconds; both target positions are read
        // before ExchangeTwoPoint swaps the coordinates.
        Vector3 xPos = model.GetPosByCoord(x.elimPoint.x, x.elimPoint.y);
        iTween.MoveTo(y.gameObject, iTween.Hash("x", xPos.x, "y", xPos.y, "time", 0.15f, "easeType", iTween.EaseType.linear, 
            "f_oncomplete", (CallBack)(() =>
            {
                // ExchangeTwoPoint runs in this completion only, so the grids and coordinates are
                // swapped once per exchange, before the step displays refresh.
                ExchangeTwoPoint(x, y);
                ((EliminateView)ParentView).RefreshLeftStep();
                ((EliminateView)ParentView).RefreshHaveStep();
                // Resetting destination to (-1,-1) marks the widget as not moving, so a later
                // AddToMove to any real cell starts a tween.
                x.destination = new Vector2(-1, -1);
            
                if (--animPointCount == 0)
                   UpdatePoints(true);
            })
        ));
        Vector3 yPos = model.GetPosByCoord(y.elimPoint.x, y.elimPoint.y);
        iTween.MoveTo(x.gameObject, iTween.Hash("x", yPos.x, "y", yPos.y, "time", 0.15f, "easeType", iTween.EaseType.linear,
            "f_oncomplete", (CallBack)(() =>
            {
                
                y.destination = new Vector2(-1, -1);
                if (--animPointCount == 0)
                    UpdatePoints(true);
            })
        ));
    }

    /// <summary>
    /// 添加点移动
    /// </summary>
    /// <param name="x"></param>
    /// <param name="destination"></param>
    public void AddToMove(EliminatePointWidget x, Vector2 destination, bool isEffcet = false)
    {
        animPointCount++;
        SetUILock(true);
        // A widget already heading to this destination gets no second tween.
        if (x.destination != destination)
        {
            x.destination = destination;
            Vector3 pos = model.GetPosByCoord(destination.x, destination.y);
            // Newly dropped points wait 0.2 seconds before falling, while gravity moves start at
            // once; both use a 0.5 second ease-in cubic tween.
            if (isEffcet)
            {
                DelayRun(0.2f, () =>
                {
                    iTween.MoveTo(x.gameObject, iTween.Hash("x", pos.x, "y", pos.y, "time", 0.5f, "easeType", iTween.EaseType.easeInCubic,
                        "f_oncomplete", (CallBack)(() => { OnMoveComplete(x); if (--animPointCount == 0) UpdatePoints(true); })
                    ));
                });
            }
            else
            {
                iTween.MoveTo(x.gameObject, iTween.Hash("x", pos.x, "y", pos.y, "time", 0.5f, "easeType", iTween.EaseType.easeInCubic,
                    "f_oncomplete", (CallBack)(() => { OnMoveComplete(x); if (--animPointCount == 0) UpdatePoints(true); })
                ));
            }
        }
    }

    /// <summary>
    /// 点移动结束
    /// </summary>
    /// <param name="x"></param>
    public void OnMoveComplete(EliminatePointWidget x)
    {
        // MovePoint reads the destination field, so it must run before destination is reset here.
        MovePoint(x, new Vector2(x.destination.x, x.destination.y));
        x.destination = new Vector2(-1, -1);
    }

    /// <summary>
    /// 更新点，确认最终棋盘结构
    /// </summary>
    public void UpdatePoints(bool isDelay)
    {
        // True runs the check at once, as tween completions do; false waits 0.05 seconds, as
        // InitPoints does.
        if (isDelay)
        {
            UpdatePointsoperation();
        }
        else
        {
            DelayRun(0.05f, () => {
                UpdatePointsoperation();
            });
        }

    }

    private void UpdatePointsoperation()
    {
        // With matches, the UI stays locked and a clear starts; with none, the step displays
        // refresh and the lock is released 0.05 seconds later.
        List<EliminatePointWidget> waitElim = CheckThree();
        if (waitElim.Count > 0)
        {//刷新棋盘
            SetUILock(true);
            ClearRefresh(waitElim);
        }
        else
        {//没有可消除
            ((EliminateView)ParentView).RefreshLeftStep();
            ((EliminateView)ParentView).RefreshHaveStep();

            DelayRun(0.05f, () => {
                SetUILock(false);
            });
        }
    }

    /// <summary>
    /// 消除刷新棋盘
    /// </summary>
    /// <param name="waitElim"></param>
    public void ClearRefresh(List<EliminatePointWidget> waitElim)
    {
        // The server receives the list to remove and returns the new points; the board changes
        // only after its reply and after PlayEffect's wait.
        GameNetBase.getNet<EliminateNet>().EliminateClearRefresh(waitElim, (List<ElimPoint> newPoints) =>
        {
            int count;
            PlayEffect(waitElim, () =>
            {
                for (int i = 0; i < waitElim.Count; i++)
                {
                    DestroyImmediate(waitElim[i].gameObject);
                }
                // 刷新新添加的点
                for (int i = 0; i < 5; i++)
                {
                    // For each column x, count tallies removed cells scanned upward from y=0, and
                    // each surviving point falls by the number removed below it. Example: with y=1
                    // and y=2 removed, the point at y=3 moves to y=1 and the one at y=4 to y=2.
                    count = 0;
                    for (int j = 0; j < 5; j++)
                    {
                        EliminatePointWidget tmpWidget = PointWidgets[i][j];
                        if (waitElim.Contains(tmpWidget))
                        {
                            count++;
                        }
                        else
                        {
                            if (count > 0)
                                AddToMove(tmpWidget, new Vector2(tmpWidget.elimPoint.x, tmpWidget.elimPoint.y - count));
                        }
                    }
                }

                // New points drop in from above; each one adds to animPointCount, so the match
                // check reruns once every fall ends, which drives cascades.
                for (int i = 0; i < newPoints.Count; i++)
                {
                    AddPoint(newPoints[i], true);
                }

                ((EliminateView)ParentView).RefreshCurGrade();
                ((EliminateView)ParentView).RefreshRank();
            });
        });
    }
 
    // 根据行间距设置点击特效坐标
    private int[] ROW_EFFECT_INTERVAL = new int[] { -186, -82, 18, 120, 218 };
    // 根据列间距设置点击特效坐标
    private int[] LINE_EFFECT_INTERVAL = new int[] { -201, -100, 0, 103, 203 };

    /// <summary>
    /// 特效动画
    /// </summary>
    public void PlayEffect(List<EliminatePointWidget> waitElim, CallBack call)
    {
        // Type 6 shows its own effect and is passed to the parent view; types 7 and 8 collect
        // distinct y rows and x columns for the sweep effects; every other type shows the plain
        // disappear effect.
        List<EliminatePointWidget> yadianna = new List<EliminatePointWidget>();
        List<int> rowHadis = new List<int>();
        List<int> lineHadis = new List<int>();
        // Wait before the callback: 0.3 seconds by default, at least 0.6 with any row or column
        // sweep, and at least 1.2 with any type-6 point.
        float waitTime = 0.3f;

        for (int i = 0; i < waitElim.Count; i++)
        {
            switch (waitElim[i].elimPoint.type)
            {
                case 6:
                    waitElim[i].ShowYaDianNaEffect();
                    yadianna.Add(waitElim[i]);
                    break;
                case 7:
                    if(!lineHadis.Contains(waitElim[i].elimPoint.y))
                    {
                        lineHadis.Add(waitElim[i].elimPoint.y);
                    }
                    break;
                case 8:
                    if(!rowHadis.Contains(waitElim[i].elimPoint.x))
                    {
                        rowHadis.Add(waitElim[i].elimPoint.x);
                    }
                    break;
                default:
                    waitElim[i].ShowDisappearEffect();
                    break;
            }
        }

        for (int i = 0; i < lineHadis.Count; i++)
        {
            GameObject tempObj = null;
            // Reuses the i-th existing effect child and clones child 0 only when there are fewer
            // children than sweeps, so the pool grows as needed.
            if(i < HaiHuangEffect.childCount) tempObj = HaiHuangEffect.GetChild(i).gameObject;
            if (tempObj == null)
            {
                tempObj = NGUITools.AddChild(HaiHuangEffect.gameObject, HaiHuangEffect.GetChild(0).gameObject);
                tempObj.name = i.ToString();
                tempObj.transform.localScale = new Vector3(1.6f, 1.3f);
            }
            // Each HaiHuang effect keeps its x and is placed vertically by the row's y index into
            // ROW_EFFECT_INTERVAL.
            tempObj.transform.localPosition = new Vector3(tempObj.transform.localPosition.x, ROW_EFFECT_INTERVAL[lineHadis[i]]);
            // Toggling off then on restarts the effect even if it was already active.
            tempObj.SetActive(false);
            tempObj.SetActive(true);
            if (waitTime < 0.6f) waitTime = 0.6f;
        }
        
        for (int i = 0; i < rowHadis.Count; i++)
        {
            GameObject tempObj = null;
            if (i < HaDisEffect.childCount) tempObj = HaDisEffect.GetChild(i).gameObject;
            if (tempObj == null)
            {
                tempObj = NGUITools.AddChild(HaDisEffect.gameObject, HaDisEffect.GetChild(0).gameObject);
                tempObj.name = i.ToString();
                tempObj.transform.localPosition = new Vector3(0, 125);
            }
            // Each HaDis effect keeps its y and is placed horizontally by the column's x index
            // into LINE_EFFECT_INTERVAL.
            tempObj.transform.localPosition = new Vector3(LINE_EFFECT_INTERVAL[rowHadis[i]], tempObj.transform.localPosition.y);
            tempObj.SetActive(false);
            tempObj.SetActive(true);
			if (waitTime < 0.6f) waitTime  = 0.6f;
        }

        ((EliminateView)ParentView).ShowYaDianNaEffect(yadianna);
        if (yadianna.Count > 0 && waitTime < 1.2f) waitTime = 1.2f;  // 雅典娜特效持续时间
        // Plays whatever soundType CheckThree set for this clear.
        PlaySound();
        DelayRun(waitTime, () =>
        {
            if (call != null) call();
        });
    }

    /// <summary>
    /// 隐藏所有点，让特效可以显示在上面
    /// </summary>
    public void HideAllPointEffect()
    {
        for (int i = 0; i < PointWidgets.Length; i++)
        {
            for (int j = 0; j < PointWidgets[i].Length; j++)
            {
                // Empty cells are skipped, so this can run before the board is filled.
                if (PointWidgets[i][j] != null)
                    PointWidgets[i][j].CloseEffect();
            }
        }
    }

    /// <summary>
    /// 隐藏特效后，让点都恢复层级
    /// </summary>
    public void ShowAllPointEffect()
    {
        for (int i = 0; i < PointWidgets.Length; i++)
        {
            for (int j = 0; j < PointWidgets[i].Length; j++)
            {
                if (PointWidgets[i][j] != null)
                    PointWidgets[i][j].RevertEffect();
            }
        }
    }

    public void PlaySound()
    {
        // Nothing plays when the sound volume of channel 0 is zero.
        if (Audio.getSoundVolume(0) == 0) return;
        switch (soundType)
        {
            case 0:
                break;
            case 1: // point change
                Audio.PlaySound("Aiakos_autoAttack3_01", Def.AudioSoundType.UI.GetHashCode(), null);
                break;
            case 2://combo
                Audio.PlaySound("EffectUI/common_lever_up", Def.AudioSoundType.UI.GetHashCode(), null);
                break;
            case 6:
                Audio.PlaySound("Aphrodite_autoAttack2_01", Def.AudioSoundType.UI.GetHashCode(), null);
                break;
            case 7:
                Audio.PlaySound("Valentine_autoAttack2_01", Def.AudioSoundType.UI.GetHashCode(), null);
                break;
            case 8:
                Audio.PlaySound("Phlegyas_autoAttack1_01", Def.AudioSoundType.UI.GetHashCode(), null);
                break;
            default:
                Log.error("type error");
                break;
        }
    }

    // 根据坐标找到对应的点控件
    public EliminatePointWidget GetPointWidgetByCoord(float x, float y)
    {
        // Coordinates are truncated to int before the model's bounds check.
        int left = (int) x, bottom = (int) y;
        if (model.CheckCoord(left, bottom))
        {
            return PointWidgets[left][bottom];
        }
        else
            return null;
    }

    public void ExchangeTwoPoint(EliminatePointWidget x, EliminatePointWidget y)
    {
        // Swaps the widget cells first, then the coordinates stored on each point, then the model
        // cells; the model swap exchanges the same two cells because the two coordinates just
        // traded places.
        EliminatePointWidget tempPoint = PointWidgets[x.elimPoint.x][x.elimPoint.y];
        PointWidgets[x.elimPoint.x][x.elimPoint.y] = PointWidgets[y.elimPoint.x][y.elimPoint.y];
        PointWidgets[y.elimPoint.x][y.elimPoint.y] = tempPoint;

        int tmpInt = x.elimPoint.x;
        x.elimPoint.x = y.elimPoint.x;
        y.elimPoint.x = tmpInt;

        tmpInt = x.elimPoint.y;
        x.elimPoint.y = y.elimPoint.y;
        y.elimPoint.y = tmpInt;

        ElimPoint tempPoint2 = model.points[x.elimPoint.x][x.elimPoint.y];
		model.points[x.elimPoint.x][x.elimPoint.y] = model.points[y.elimPoint.x][y.elimPoint.y];
		model.points[y.elimPoint.x][y.elimPoint.y] = tempPoint2;
    }

    public void MovePoint(EliminatePointWidget x, Vector2 distination)
    {
        // The target cell comes from the widget's destination field; the cell it left is not
        // cleared here.
        int left = (int) x.destination.x, bottom = (int) x.destination.y;

        x.elimPoint.x = left;
        x.elimPoint.y = bottom;

        PointWidgets[left][bottom] = x;
		model.points[left][bottom] = x.elimPoint;
    }

    /// <summary>
    /// Every cell must hold a widget, since each elimPoint is read without a null check.
    /// </summary>
    public List<EliminatePointWidget> CheckThree()
    {
        int combo = 0;
        List<EliminatePointWidget> waitElim = new List<EliminatePointWidget>();
        // 横向查找
        for (int i = 1; i <= 3; i++)
        {
            // i runs from 1 to 3, so i-1 and i+1 stay within 0–4; overlapping triples cover longer
            // runs, and Contains keeps each widget once. Example: types A A A A B along a row give
            // triples at i=1 and i=2, adding four widgets.
            for (int j = 0; j <= 4; j++)
            {
                var one = PointWidgets[i - 1][j];
                var middle = PointWidgets[i][j];
                var another = PointWidgets[i + 1][j];
                if (one.elimPoint.type == middle.elimPoint.type && middle.elimPoint.type == another.elimPoint.type)
                {
                    if (!waitElim.Contains(one)) waitElim.Add(one);
                    if (!waitElim.Contains(middle)) waitElim.Add(middle);
                    if (!waitElim.Contains(another)) waitElim.Add(another);
                    // A matched type above 5 is recorded, and the last one found wins.
                    if (middle.elimPoint.type > 5) combo = middle.elimPoint.type;
                }
            }
        }

        //纵向查找
        for (int i = 0; i <= 4; i++)
        {
            for (int j = 1; j <= 3; j++)
            {
                var one = PointWidgets[i][j + 1];
                var middle = PointWidgets[i][j];
                var another = PointWidgets[i][j - 1];
                if (one.elimPoint.type == middle.elimPoint.type && middle.elimPoint.type == another.elimPoint.type)
                {
                    if (!waitElim.Contains(one)) waitElim.Add(one);
                    if (!waitElim.Contains(middle)) waitElim.Add(middle);
                    if (!waitElim.Contains(another)) waitElim.Add(another);
                    if (middle.elimPoint.type > 5) combo = middle.elimPoint.type;
                }
            }
        }

        // 可消除点里没有特殊点时，为三连加分音效
        if (combo < 6 && waitElim.Count > 0) combo = 2;
        // soundType becomes the special type, 2 for plain matches, or 0 when nothing matched.
        soundType = combo;

        // 特殊点，海皇、哈迪斯消除同行列点
        for (int i = 0; i < waitElim.Count; i++)
        {
            // Count is reread on each pass, so special points pulled in by a sweep are expanded
            // too, chaining sweeps. Type 7 adds the whole row at its y, and type 8 adds the whole
            // column at its x.
            if(waitElim[i].elimPoint.type== 6)
            {
                
            }
            else if (waitElim[i].elimPoint.type == 7)
            {
                for (int j = 0; j < 5; j++)
                {
                    var widget = PointWidgets[j][waitElim[i].elimPoint.y];
                    if (!waitElim.Contains(widget)) waitElim.Add(widget);
                }
            }
            else if (waitElim[i].elimPoint.type == 8)
            {
                for (int j = 0; j < 5; j++)
                {
                    var widget = PointWidgets[waitElim[i].elimPoint.x][j];
                    if (!waitElim.Contains(widget)) waitElim.Add(widget);
                }
            }
        }
        return waitElim;
    }
}
