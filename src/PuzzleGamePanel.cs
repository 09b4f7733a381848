/*
 * Runs the puzzle board, a grid of cells three columns wide, from PuzzleModel's stage and cell
 * data. Awake places one touch button and one cell widget per slot. The player picks two cells by
 * tapping both or by swiping from one. If the two cells are grid neighbours, Operation sends the
 * move through PuzzleNet.MoveGame; the reply animates the two cells trading places and swaps their
 * entries in cellItemList. BeginGame locks input and plays a gather-then-spread animation, and
 * input is ignored until isBeginAnimFinish is set. A "win" reply leads to the finish effects,
 * after which the panel redraws, restarts or shows FinishWidget depending on the stage.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PuzzleGamePanel : BaseViewWidgets
{
    //拼图列表
    private List<FUIButton> touchList = new List<FUIButton>();
    //坐标点列表
    private List<Vector3> pointList = new List<Vector3>();
    //方块列表
    private List<PuzzleCellItem> cellItemList = new List<PuzzleCellItem>();
    //变成完成状态时，是否播放完成动画
    private bool isMoveToFinish = false;

    //滑动支持
    private bool isMoveOper = true;

    //点击点和滑动结束时左边距
    private float _minPY = 50f;
    //记录原始起始坐标
    private Vector3 originPos;
    //记录选中索引
    private int _pressIndex;

	//游戏节点
	private GameObject GameWidget = null;
	//游戏完成节点
	private GameObject FinishWidget = null;
	//拼图特效节点
	private GameObject PuzzleFXNode = null;
	//拼图完成特效节点
	private GameObject FinishFXNode = null;
	//拼图完成特效节点2
	private GameObject FinishFXNode002 = null;

    //动画点数目
    private int animPointCount = 0;

    //选中列表
    private List<int> selectList = new List<int>();

    /// <summary>
    /// 初始化界面
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Transform rootTransform = gameObject.transform;

		GameWidget = rootTransform.Find("widget/GameWidget").gameObject;
		FinishWidget = rootTransform.Find("widget/FinishWidget").gameObject;
		PuzzleFXNode = rootTransform.Find("widget/PuzzleFXNode").gameObject;
		FinishFXNode = rootTransform.Find("widget/PuzzleFXNode/FinishFXNode").gameObject;
		FinishFXNode002 = rootTransform.Find("widget/PuzzleFXNode/FinishFXNode002").gameObject;

        //初始左上角左边
        Vector3 originPos = new Vector3(-233, 188, 0);
        // Offset is the spacing between slots: 233 between columns and 125 between rows, with rows
        // stepping downward from the top-left slot at (-233, 188).
        Vector2 offset    = new Vector2(233, 125);

        //初始化12个按钮
        for (int i = 0; i < PuzzleModel.inst.maxCellCount; i++) 
        {
            //检测按钮组件并绑定触击事件
            string name = "Touch_" + i;
            // Each button must be named "Touch_" plus its slot number, because the tap and swipe
            // handlers read the slot back by splitting the name at '_'.
            FUIButton clickBtn = GameWidget.transform.Find(name).GetComponent<FUIButton>();
            clickBtn.OnClickCallback = OnTouchClicked;

            //绑定触摸
            if (isMoveOper)
            {
                // Press/release callbacks are bound only when swiping is enabled; tapping via
                // OnClickCallback works either way.
                clickBtn.onPressCallBack = OnPressPoint;
            }


            //保存每个按钮的位置
            pointList.Add(new Vector3(originPos.x + offset.x * getX(i), originPos.y - offset.y * getY(i), 0));

            // The button sits on its slot position; for slot 4, getX gives 1 and getY gives 1, so
            // the position is (-233+233, 188-125) = (0, 63).
            clickBtn.transform.localPosition = pointList[i];

            touchList.Add(clickBtn);


            //检测方块组件并保存
            name = "CellWidget_" + i;
            GameObject cellWidget = GameWidget.transform.Find(name).gameObject;
            cellWidget.transform.localPosition = pointList[i];
            // The cell component is added at runtime. cellItemList is indexed by board slot, not
            // by piece, and ExchangeTwoPoint keeps it that way after every swap.
            PuzzleCellItem itemData = cellWidget.AddComponent<PuzzleCellItem>();
            cellItemList.Add(itemData);
        }
    }
    protected override void Start()
    {
        base.Start();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
	/// <summary>
	/// Hides both finish effects, clears any pending win flag and redraws the board from the
	/// model's current stage.
	/// </summary>
	public void initWidget()
	{
		FinishFXNode.SetActive(false);
		FinishFXNode002.SetActive(false);
        isMoveToFinish = false;
        updateUI();
	}
    //开始游戏
    public void BeginGame()
    {
        // The UI stays locked until CallBeginAnim002 sees every cell finish the spread animation.
        SetUILock(true);
        FinishWidget.SetActive(false);
        BeginAnim001();
    }

    /// <summary>
    /// 更新界面
    /// </summary>
    private void updateUI()
    {
        //开始状态
        if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Begin)
        {
            //拼图是正确的
            for (int i = 0; i < PuzzleModel.inst.maxCellCount; i++)
            {
                //重构个方块数据
                PuzzleCellData cData = new PuzzleCellData();
                // Before play, slot i is shown holding piece i+1, which is the solved layout that
                // PuzzleModel.IsFinish checks for.
                cData.index = i + 1;

                cellItemList[i].initWidget(cData);
            }
        }
        //游戏进行中
        else if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Underway)
        {
            for (int i = 0; i < PuzzleModel.inst.maxCellCount; i++)
            {
                // During play each slot shows the model's cell data for that slot; puzzleCellData
                // needs at least maxCellCount entries.
                cellItemList[i].initWidget(PuzzleModel.inst.puzzleCellData[i]);
            }
        }
        // 游戏完成
        else if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Finish)
        {
            for (int i = 0; i < PuzzleModel.inst.maxCellCount; i++)
            {
                cellItemList[i].initWidget(PuzzleModel.inst.puzzleCellData[i]);
            }
        }

        // Runs for every stage, so the finish widget always matches the stage after a redraw.
        updateFinishUI();
    }

    private void updateFinishUI()
    {
        if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Begin)
        {
            FinishWidget.SetActive(false);
        }
        else if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Underway)
        {
            // Entering directly in the Underway stage marks the intro animation as done, so input
            // is accepted without calling BeginGame.
            isBeginAnimFinish = true;
            FinishWidget.SetActive(false);
        }
        else if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Finish)
        {
            //播放特效动画
            FinishFXNode.SetActive(true);
            FinishWidget.SetActive(true);
        }
    }

    private  int getX(int i)
    {
        // Column of a slot in the three-wide grid; slot 7 is column 1.
        return i % 3;
    }

    private int getY(int i)
    {
        // Row of a slot; slot 7 is row 2. Together with getX this gives the inverse of slot = x +
        // y * 3.
        return i / 3;
    }



    #region 开始动画---begin
    //动画是否播放完毕
    private bool isBeginAnimFinish = false;
    //动画计数器
    private int beginAnimCount = 0;
    /// <summary>
    /// 第一个动画试图往中间聚拢
    /// 把一个动画分解成两段
    /// </summary>
    private void BeginAnim001()
    {
        //动画开始
        isBeginAnimFinish = false;

        // One completion callback arrives per tween, so the counter starts at the cell count and
        // the second phase begins only when it reaches zero.
        beginAnimCount = PuzzleModel.inst.maxCellCount;

        //动画一所有方块移动到桌面右下角
        for (int i = 0; i < PuzzleModel.inst.maxCellCount; i++)
        {
            // Every cell moves to the point (0, 0) over 0.3 seconds; CallBeginAnim001 counts the
            // arrivals.
            iTween.MoveTo(cellItemList[i].gameObject, iTween.Hash("x", 0,
                                                                  "y", 0,
                                                                  "time", 0.3f,
                                                                  "easeType", iTween.EaseType.linear,
                                                                  "f_oncomplete", new CallBack(CallBeginAnim001)));
        } 
    }
    private void CallBeginAnim001()
    {
        //计数器同步
        --beginAnimCount;

        //动画一全部播放完成则播放动画二
        if (beginAnimCount == 0)
        {
            BeginAnim002();
        }
    }
    /// <summary>
    /// 从中间分解到初始状态
    /// </summary>
    private void BeginAnim002()
    {
        //重新排序
        for (int i = 0; i < PuzzleModel.inst.maxCellCount; i++)
        {
            // While the cells are stacked at one point, they are rebound to the model's current
            // data, so the new layout appears as they spread back out.
            cellItemList[i].initWidget(PuzzleModel.inst.puzzleCellData[i]);
        }
        // The counter is reset for the second batch of tweens, which CallBeginAnim002 counts down.
        beginAnimCount = PuzzleModel.inst.maxCellCount;
        for (int i = 0; i < PuzzleModel.inst.maxCellCount; i++)
        {
            //动画二从右下移动到初始状态
            iTween.MoveTo(cellItemList[i].gameObject, iTween.Hash("x", pointList[i].x,
                                                                  "y", pointList[i].y,
                                                                  "time", 0.3f,
                                                                  "easeType", iTween.EaseType.linear,
                                                                  "f_oncomplete", new CallBack(CallBeginAnim002)));
        }
    }

    private void CallBeginAnim002()
    {
        --beginAnimCount;

        if (beginAnimCount == 0)
        {
            // Input is unlocked only after the last cell reaches its slot.
            SetUILock(false);
            isBeginAnimFinish = true;
        }
    }
    #endregion

    #region 事件回调
    /// <summary>
    /// 触摸交互
    /// </summary>
    /// <param name="obj"></param>
    private void OnPressPoint(GameObject obj, bool isPress)
    {
        // Swipes are ignored outside the Underway stage and while the intro animation is still
        // playing.
        if (PuzzleModel.inst.GetStage != PuzzleModel.GameStageType.GST_Underway || !isBeginAnimFinish)
        {
            return;
        }
        Transform gameWidget = obj.transform.parent;
        EliminatePointWidget item = gameWidget.GetComponent<EliminatePointWidget>();
        if (isPress)//按下
        {
            // The press position is kept in screen pixels in the field originPos and compared on
            // release.
            originPos = Input.mousePosition;//获取按下鼠标时的位置
            // The slot comes from the button name; "Touch_5" gives 5.
            _pressIndex = int.Parse(obj.name.Split('_')[1]);
        }
        else//抬起
        {
            Vector3 endPos = Input.mousePosition;//获取抬起位置  比较判断方向
            float moveX = endPos.x - originPos.x;//移动的X距离
            float moveY = endPos.y - originPos.y;//移动的Y距离
            // A release counts as a swipe only when it moved at least 50 pixels on either axis;
            // shorter moves are left to the click handler.
            if (Mathf.Abs(moveX) >= _minPY || Mathf.Abs(moveY) >= _minPY)
            {

                int nearIndex = 0;

                // The dominant axis decides the direction. A left swipe targets the previous
                // column in the same row, but slot 3 swiped left gives 2, which passes the range
                // check and then fails IsBorder, so no move is sent.
                if (Mathf.Abs(moveX) >= Mathf.Abs(moveY) && moveX < 0)
                {
                    nearIndex = getX(_pressIndex) - 1 + getY(_pressIndex) * 3;
                }
                if (Mathf.Abs(moveX) >= Mathf.Abs(moveY) && moveX > 0)
                {
                    nearIndex = getX(_pressIndex) + 1 + getY(_pressIndex) * 3;
                }

                // Screen y grows upward while board rows grow downward, so an upward swipe targets
                // the row above (slot minus three).
                if (Mathf.Abs(moveX) < Mathf.Abs(moveY) && moveY > 0)
                {
                    nearIndex = getX(_pressIndex) + (getY(_pressIndex) - 1) * 3;
                }
                if (Mathf.Abs(moveX) < Mathf.Abs(moveY) && moveY < 0)
                {
                    nearIndex = getX(_pressIndex) + (getY(_pressIndex) + 1) * 3;
                }
                // The range check drops swipes off the top or bottom edge; for example, slot 1
                // swiped up gives -2.
                if (nearIndex >= 0 && nearIndex < PuzzleModel.inst.maxCellCount)
                {
                    ClearSelect();
                    // The swiped-to slot goes first and the pressed slot second; Operation reads
                    // them as selectList[0] and selectList[1].
                    selectList.Add(nearIndex);
                    selectList.Add(_pressIndex);
                    //开始操作
                    Operation();
                    // For non-neighbours, Operation removes only the first entry, so the leftover
                    // pressed slot is cleared here. For neighbours, the server reply clears the
                    // selection.
                    if (!IsBorder(nearIndex, _pressIndex))
                    {
                        ClearSelect();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 触摸事件回调
    /// </summary>
    /// <param name="obj"></param>
    private void OnTouchClicked(GameObject obj)
    {
        if (PuzzleModel.inst.GetStage != PuzzleModel.GameStageType.GST_Underway || !isBeginAnimFinish)
        {
            return;
        }

        //检查点击的碎片，如果是重复点击则取消重复点击
        int i = int.Parse(obj.name.Split('_')[1]);
        bool isAdd = true;

        // Tapping a slot that is already selected removes it and turns off its highlight, instead
        // of adding it twice.
        for (int j = 0; j < selectList.Count; j++)
        {
            if (selectList[j] == i)
            {
                selectList.RemoveAt(j);
                cellItemList[i].SetSelect(false);
                isAdd = false;
                break;
            }
        }

        if (isAdd)
        {
            selectList.Add(i);
            cellItemList[i].SetSelect(true);
        }

        // A second selection triggers Operation. If the two cells are not neighbours, the first
        // pick is dropped and the second stays selected as the new first pick.
        if (selectList.Count == 2)
        {
            Operation();
        }
    }

    /// <summary>
    /// 操说操作
    /// </summary>
    private void Operation()
    {
        int i = selectList[0];
        int j = selectList[1];

        if (IsBorder(i, j))
        {
            // The server receives the piece indices held at the two slots, not the slot numbers.
            // The callback keeps the slot numbers i and j for the animation.
            GameNetBase.getNet<PuzzleNet>().MoveGame(PuzzleModel.inst.puzzleCellData[i].index, PuzzleModel.inst.puzzleCellData[j].index, (ErlArray arr) => 
            { 
                //赋值胜利标志为false
                string status = arr.Value[0].getValueString();

                // Only the status "win" in the first reply element arms the finish effects; any
                // other value clears the flag.
                if (status == "win")
                {
                    isMoveToFinish = true;
                }
                else
                {
                    isMoveToFinish = false;
                }

                //消除选中状态方框
                ClearSelect();
                //互相交换位置
                AddToMove(i, j);
            });
        }
        else
        {
            // For a non-adjacent pair, only the older selection is unhighlighted and removed.
            cellItemList[selectList[0]].SetSelect(false);
            selectList.RemoveAt(0);
        }
    }

    /// <summary>
    /// 清除选中状态
    /// </summary>
    private void ClearSelect()
    {
        // Each selected slot's highlight is turned off before the list is emptied, so no cell
        // keeps a stale highlight.
        for (int j = 0; j < selectList.Count; j++)
        {
            cellItemList[selectList[j]].SetSelect(false);

        }
        selectList.Clear();
    }

    /// <summary>
    /// 检查两个点是否相邻
    /// </summary>
    /// <param name="i"></param>
    /// <param name="j"></param>
    /// <returns></returns>
    private bool IsBorder(int i, int j)
    {
        //获取每个点的横坐标
        int x1 = getX(i);
        // Slots are neighbours when their Manhattan distance is exactly 1. Slots 4 and 5 give
        // |1-2| + |1-1| = 1, so they are neighbours; slots 2 and 3 give 2 + 1 = 3, so they are
        // not.
        int y1 = getY(i);

        int x2 = getX(j);
        int y2 = getY(j);

        //还有绝对值     两个坐标相减的绝对值为1则为相邻
        if (Mathf.Abs(x1 - x2) + Mathf.Abs(y1 - y2) == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 上下之间互相交换
    /// </summary>
    /// <param name="i"></param>
    /// <param name="j"></param>
    private void AddToMove(int i, int j)
    {
        // Two tweens are added to the shared counter, and UpdatePoints runs only when it drains to
        // zero, after every pending tween has finished.
        animPointCount += 2;

        SetUILock(true);
        //获取点击点  点击图标

        GameObject obj1 = cellItemList[i].gameObject;
        GameObject obj2 = cellItemList[j].gameObject;
        // Both targets are read before either tween moves, so each cell heads to the other's
        // starting position.
        Vector3 target = obj1.transform.localPosition;
        iTween.MoveTo(obj2.gameObject, iTween.Hash("x", target.x,
                                              "y", target.y,
                                              "time", 0.15f,
                                              "easeType", iTween.EaseType.linear,
                                              "f_oncomplete", new CallBack(() =>
                                              {
                                                  --animPointCount;
                                                  //动画结束切更新图片
                                                  if (animPointCount == 0)
                                                      UpdatePoints();
                                              })
                                              ));
        
        Vector3 target2 = obj2.transform.localPosition;
        iTween.MoveTo(obj1.gameObject, iTween.Hash("x", target2.x,
                                                   "y", target2.y,
                                                   "time", 0.15f,
                                                   "easeType", iTween.EaseType.linear,
                                                   "f_oncomplete", new CallBack(() =>
                                                   {
                                                       --animPointCount;
                                                       //动画结束切更新图片
                                                       if (animPointCount == 0)
                                                         UpdatePoints();
                                                   })
                                                   ));

        // The list swap happens right away, while the tweens run, so cellItemList[slot] already
        // names the cell heading into that slot.
        ExchangeTwoPoint(i, j);
    }

	private void SetUILock(bool isLock)
	{
		// The lock is keyed by this panel's string plus a fixed suffix, and the same key is used
		// to lock and unlock.
		BaseView.LockUI(this+" puzzle ing",isLock,"",0);
	}
	private void UpdatePoints()
	{
		// Input is unlocked after a 0.05 second delay; a pending win clears its flag and then
		// plays the finish effects.
		DelayRun(0.05f, () =>
			{
				SetUILock(false);

				if (isMoveToFinish)
				{
					isMoveToFinish = false;
                    // 动画效果
                    playFinishFX();
				}
			});
    }

    /// <summary>
    /// 交换碎片
    /// </summary>
    private void ExchangeTwoPoint(int i, int j)
    {
        // Swaps which cell widget each slot refers to; touchList is left alone because the buttons
        // never move.
        PuzzleCellItem temp = cellItemList[i];
        cellItemList[i] = cellItemList[j];
        cellItemList[j] = temp;
    }

    // 完成游戏动画
    private void playFinishFX()
    {
        // In the Underway stage a level was solved but the game is not over, so the second effect
        // plays; otherwise the main finish effect plays.
        if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Underway)
        {
            FinishFXNode002.SetActive(true);
        }
        else
        {
            FinishFXNode.SetActive(true);
        }
        
        // Input stays locked for the one second the effect is shown.
        SetUILock(true);
        DelayRun(1f, () =>
        {
            SetUILock(false);
            if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Begin)
            {
                FinishFXNode.SetActive(false);
                updateUI();
            }
            else if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Underway)
            {
                FinishFXNode002.SetActive(false);
                // Still in Underway means another level follows, so BeginGame replays the intro
                // animation with the model's new cell data.
                BeginGame();
            }
            else if (PuzzleModel.inst.GetStage == PuzzleModel.GameStageType.GST_Finish)
            {
                FinishWidget.SetActive(true);
            }

            // The parent PuzzleView, if it is open, is refreshed after every finish sequence.
            PuzzleView view = Facade.getModuleView<PuzzleController, PuzzleView>();
            if (view != null)
            {
                view.updateUI();
            }            
        });
            
    }

	public void setPuzzleFXNode(bool b)
	{
		// Shows or hides the whole effects node, including both finish effects under it.
		PuzzleFXNode.SetActive(b);
	}
    #endregion
}
