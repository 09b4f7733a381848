/*
 * Drives one sliding block on the Klotski board: it sizes the block from its config, lets the
 * player drag it along one axis, then snaps it to a grid cell and reports the move. Board
 * occupancy is shared through KlotskiModel.CurMapData.mapStateData, indexed [x, y], where 1 marks
 * a filled cell and each cell spans 100 local units. A press computes the free range from that
 * grid. While pressed, Update moves the block with the pointer. Release snaps the block, rewrites
 * the grid, counts the step, checks for a win and sends the move to the server, whose reply may
 * restore two cells and end the game.
 */
#region using

using UnityEngine;
using System;

#endregion

public class KlotskiFightItemView : BaseViewWidgets
{
    #region 变量

    private Transform mTran;
    private FUITexture mIcon;
    private FUIButton mBtn;

    /// <summary>
    /// Set by the button press callback; while it is true, Update tracks the pointer every frame.
    /// </summary>
    private bool mIsPress = false;
    /// <summary>
    /// Multiplier from pointer pixels to block units; at 1.0 the block follows the pointer one to
    /// one.
    /// </summary>
    private float mDeltaMove = 1.0f;
    private KlotskiModel mModel;
    private KlotskiItemData mDada;

    private Vector2 mLastPos;
    /// <summary>
    /// Lower and upper bounds of the block's origin on its moving axis, in local units, computed on
    /// press by SetCanMovePos and used to clamp every drag frame.
    /// </summary>
    private float mCanMoveMin;
    private float mCanMoveMax;

    /// <summary>
    /// Grid value at the block's origin cell before the move, read on release so the "newday" reply
    /// can write it back.
    /// </summary>
    private int mLastPosState;
    private int mLastCurPosState;
    #endregion

    #region 重写
    protected override void Awake()
    {
        base.Awake();
        mTran = transform;
        mIcon = transform.Find("icon").GetComponent<FUITexture>();
        mBtn = mIcon.GetComponent<FUIButton>();
        mModel = KlotskiModel.inst;
    }
    protected override void Start()
    {
        base.Start();
        mBtn.onPressCallBack = OnBtnPress;
    }
    protected override void Update()
    {
        base.Update();
        Move();
    }
    #endregion

    #region 方法
    public void SetData(KlotskiItemData data)
    {
        mDada = data;
        InitItem();
    }
    private void InitItem()
    {
        if (mDada.con.directionType == KlotskiDirType.horizontal)
        {
            // The length grows by 100 units per cell the block covers, along its moving axis only.
            mIcon.width = 100 * mDada.con.len + 4;
        }
        else if (mDada.con.directionType == KlotskiDirType.vertically)
        {
            mIcon.height = 100 * mDada.con.len + 4;
        }

        mIcon.load(mDada.con.icon);
        SetItemPos();
    }
    private void SetItemPos()
    {
        // Grid coordinates become local position at 100 units per cell, e.g. cell (2, 3) sits at
        // (200, 300).
        mTran.localPosition = new Vector3(mDada.xPos * 100, mDada.yPos * 100, 0);
    }
    /// <summary>
    /// Runs every frame from Update. It moves the block by the pointer's change since the last
    /// frame on the block's axis, then stores the current pointer for the next frame.
    /// </summary>
    void Move()
    {
        if (!mIsPress)
            return;
        // Once the model's IsTwelve flag is set, the press is cleared and a message box is shown;
        // its confirm button raises KlotskiGameOver with 2, which closes the fight view.
        if(mModel.IsTwelve)
        {
            mIsPress = false;
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = Lang.get("sure"),
                content = Lang.get("Klotski_overDayTips"),
                callback = (t, b) =>
                {
                    GlobalEvent.dispatch(eEventName.KlotskiGameOver, 2);
                }
            });
        }
        // The pointer is read in screen pixels, so the change in position is used instead of the
        // absolute position.
        Vector2 curPos = Input.mousePosition;
        Vector3 itemPos;
        if (mDada.con.directionType == KlotskiDirType.horizontal)
        {
            itemPos = new Vector3(mTran.localPosition.x + (curPos.x - mLastPos.x) * mDeltaMove, mTran.localPosition.y);
            SetItemPos(itemPos, true, curPos.x - mLastPos.x);
        }
        else if (mDada.con.directionType == KlotskiDirType.vertically)
        {
            itemPos = new Vector3(mTran.localPosition.x, mTran.localPosition.y + (curPos.y - mLastPos.y) * mDeltaMove);
            SetItemPos(itemPos, false, curPos.y - mLastPos.y);             
        }

        mLastPos = curPos;
    }
    /// <summary>
    /// Clamps only the coordinate on the block's axis into [mCanMoveMin, mCanMoveMax]. For example,
    /// a horizontal block at x = 450 with a max of 400 returns x = 400.
    /// </summary>
    Vector3 GetItemPos(Vector3 pos)
    {
        if (mDada.con.directionType == KlotskiDirType.horizontal)
        {
            if (pos.x < mCanMoveMin)
                pos.x = mCanMoveMin;

            if (pos.x > mCanMoveMax)
                pos.x = mCanMoveMax;              
        }
        else if (mDada.con.directionType == KlotskiDirType.vertically)
        {
            if (pos.y < mCanMoveMin)
                pos.y = mCanMoveMin;

            if (pos.y > mCanMoveMax)
                pos.y = mCanMoveMax;
        }

        return pos; 
    }
    /// <summary>
    /// Applies a drag step after clamping, so the block stops at the nearest blocking piece or at
    /// the board edge instead of passing through.
    /// </summary>
    void SetItemPos(Vector3 pos, bool isHorizontal, float delta)
    {
        pos = GetItemPos(pos);
        int index = (int)(pos.x / 100 + 0.5f);
        int index2 = (int)(pos.y / 100 + 0.5f);

        if (isHorizontal)
        {
            if (pos.x >= mCanMoveMin && pos.x <= mCanMoveMax)
                mTran.localPosition = pos;
        }
        else
        {
            if (pos.y >= mCanMoveMin && pos.y <= mCanMoveMax)
                mTran.localPosition = pos;
        }  
    }
    /// <summary>
    /// Moves the block's cells in the shared grid. It first clears the cells of the old origin
    /// (mDada.xPos/yPos), then fills len cells from the new origin. It must run before mDada's
    /// position is updated, because the clearing loop reads the old position.
    /// </summary>
    private void SetItemStateData(int x, int y)
    {
        if (mDada.con.directionType == KlotskiDirType.horizontal)
        {
            for (int i = 0; i < mDada.con.len; i++)
                mModel.CurMapData.mapStateData[mDada.xPos + i, mDada.yPos] = 0;

            for (int i = 0; i < mDada.con.len; i++)
                mModel.CurMapData.mapStateData[x + i, mDada.yPos] = 1;
        }
        else if (mDada.con.directionType == KlotskiDirType.vertically)
        {
            for (int i = 0; i < mDada.con.len; i++)
                mModel.CurMapData.mapStateData[mDada.xPos, mDada.yPos + i] = 0;

            for (int i = 0; i < mDada.con.len; i++)
                mModel.CurMapData.mapStateData[mDada.xPos, y + i] = 1;         
        }
        
    }
    /// <summary>
    /// Snaps to the nearest cell by rounding, e.g. x = 249 gives 2.99 and cell 2, while x = 251
    /// gives 3.01 and cell 3. It then updates the grid and the item's stored position.
    /// </summary>
    private void SetItemFinalPos()
    {
        Vector3 pos = GetItemPos(mTran.localPosition);
        int index = (int)(pos.x / 100 + 0.5f);
        int index2 = (int)(pos.y / 100 + 0.5f);
        // The grid value at the new origin cell is kept before it is written, so a rejected move
        // can write it back.
        mLastCurPosState = mModel.CurMapData.mapStateData[index, index2];

        mTran.localPosition = new Vector3(index * 100, index2 * 100, 0);
        SetItemStateData(index, index2);
        mDada.xPos = index;
        mDada.yPos = index2;
    }
    /// <summary>
    /// Scans the grid from the block's current cell to find how far it can slide. The block's own
    /// cells are never tested: the backward scan starts one cell before the origin and the forward
    /// scan tests the cell just past the block's end.
    /// </summary>
    private void SetCanMovePos()
    {
        int index = mDada.xPos;
        int index2 = mDada.yPos;

        if (mDada.con.directionType == KlotskiDirType.horizontal)
        {
            mCanMoveMin = 0;
            mCanMoveMax = (mModel.CurMapData.con.mapSize[0] - mDada.con.len) * 100;

            // Walks backward until the first filled cell; the minimum becomes the cell right after
            // it. For example, a filled cell at 0 gives a minimum of 100.
            for (int i = index - 1; i >= 0; i--)
            {
                if (mModel.CurMapData.mapStateData[i, index2] == 1)
                {
                    mCanMoveMin = (i + 1) * 100;
                    break;
                }
            }

            // Example: mapSize[0] = 6, len = 2, xPos = 1. The default max is (6 - 2) * 100 = 400.
            // If cell 3 is filled, the first check (i = 1) hits it and the max becomes 100, so the
            // block cannot move right.
            for (int i = mDada.xPos; i < mModel.CurMapData.con.mapSize[0] - mDada.con.len; i++)
            {
                if (mModel.CurMapData.mapStateData[i + mDada.con.len, index2] == 1)
                {
                    mCanMoveMax = i * 100;
                    break;
                }
            }
        }
        else if (mDada.con.directionType == KlotskiDirType.vertically)
        {
            mCanMoveMin = 0;
            mCanMoveMax = (mModel.CurMapData.con.mapSize[1] - mDada.con.len) * 100;

            for (int i = index2 - 1; i >= 0; i--)
            {
                if (mModel.CurMapData.mapStateData[index, i] == 1)
                {
                    mCanMoveMin = (i + 1) * 100;
                    break;
                }
            }

            for (int i = mDada.yPos; i < mModel.CurMapData.con.mapSize[1] - mDada.con.len; i++)
            {
                if (mModel.CurMapData.mapStateData[index, i + mDada.con.len] == 1)
                {
                    mCanMoveMax = i * 100;
                    break;
                }
            }
        }
    }
    #endregion

    #region FUI Button
    void OnBtnClick(GameObject go)
    { }
    /// <summary>
    /// A press (b true) fixes the drag range and the starting pointer. A release snaps the block
    /// and, only if its cell changed, counts a step and runs the follow-up checks.
    /// </summary>
    void OnBtnPress(GameObject go, bool b)
    { 
        mIsPress = b;

        if(b)
        {
            SetCanMovePos();
            mLastPos = Input.mousePosition;
        }
        else
        {
            int curX = mDada.xPos;
            int curY = mDada.yPos;

            mLastPosState = mModel.CurMapData.mapStateData[curX, curY];                
            SetItemFinalPos();

            // CheckWin runs before the pass-tip and move checks because it sets IsOver
            // synchronously. A winning move therefore neither shows the one-key-pass tip nor sends
            // a plain move.
            if (curX != mDada.xPos || curY != mDada.yPos)
            {
                mModel.CurAllSteps++;
                mModel.CurSteps++;
                // Setting CurSteps raises KlotskiStepsChange through the model's setter, which
                // refreshes the step label in the fight view.
                mModel.LastSteps = mModel.CurSteps;

                CheckWin();

                CheckOneKeyPassShow();

                SendMove(curX, curY);               
            }       
        }
    }
    /// <summary>
    /// Only a block whose posType is target can win. The test compares just the column of its last
    /// cell (xPos + len - 1) with exitPos[0], e.g. len 2 and exitPos[0] = 5 win at xPos = 4.
    /// </summary>
    void CheckWin()
    {
        if (mDada.con.posType == KlotskiPosType.target)
        {
            if (mDada.xPos + mDada.con.len - 1 == mModel.CurMapData.con.exitPos[0])
            {
                mModel.CurMapData.IsOver = true;
                mModel.LastSteps = mModel.CurSteps;
                // A "klotski_warning" reply raises KlotskiGameOver with 0, which opens the warning
                // panel. Any other reply raises it with 1, which opens the win view.
                GameNetBase.getNet<KlotskiNet>().OnKlotskiWin(mModel.CurMapData.id, KlotskiCtrlType.win, mDada.id,
                    new int[] { mDada.xPos, mDada.yPos }, (str) =>
                    {
                        if(str.Equals("klotski_warning"))
                        {
                            Log.l("警告");
                            GlobalEvent.dispatch(eEventName.KlotskiGameOver, 0);
                        }
                        else
                        {
                            Log.l("胜利");
                            GlobalEvent.dispatch(eEventName.KlotskiGameOver, 1);
                        }

                    });
            }
        }
    }
    /// <summary>
    /// Fires only when CurSteps equals passSteps exactly, so it raises the tip once as the count
    /// passes that value.
    /// </summary>
    void CheckOneKeyPassShow()
    {
        if(!mModel.CurMapData.IsOver && mModel.CurMapData.con.passSteps == mModel.CurSteps)
        {
            GlobalEvent.dispatch(eEventName.KlotskiOneKeyPassTip);
        }
    }
    /// <summary>
    /// x and y are the block's origin before the move. The lambda reads mDada when the reply
    /// arrives, which by then holds the new origin.
    /// </summary>
    void SendMove(int x, int y)
    {
        if(!mModel.CurMapData.IsOver)
        {
            GameNetBase.getNet<KlotskiNet>().OnKlotskiMove(mModel.CurMapData.id, KlotskiCtrlType.move, mDada.id, 
                                                        new int[] { mDada.xPos, mDada.yPos }, (str) => 
                                                        {
                                                            // On "newday", the old origin cell and the new
                                                            // origin cell are set back to the values saved on
                                                            // release and in SetItemFinalPos before the
                                                            // game-over box is shown.
                                                            if(str.Equals("newday"))
                                                            {
                                                                mModel.CurMapData.mapStateData[x, y] = mLastPosState;
                                                                mModel.CurMapData.mapStateData[mDada.xPos, mDada.yPos] = mLastCurPosState; 
                                                                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                                                                {
                                                                    btns = Lang.get("sure"),
                                                                    content = Lang.get("Klotski_overDayTips"),
                                                                    callback = (t, b) =>
                                                                    {
                                                                        GlobalEvent.dispatch(eEventName.KlotskiGameOver, 2);
                                                                    }
                                                                });
                                                            }
                                                            else if(str.Equals("game_over"))
                                                            {
                                                                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                                                                {
                                                                    btns = Lang.get("sure"),
                                                                    content = Lang.get("Klotski_gameOverTips"),
                                                                    callback = (t, b) =>
                                                                    {
                                                                        GlobalEvent.dispatch(eEventName.KlotskiGameOver, 2);
                                                                    }
                                                                });
                                                            }    
                                                        });
        }
    }
    #endregion
}
