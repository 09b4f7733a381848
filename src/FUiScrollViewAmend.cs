/*
 * Recycles a small pool of slot objects inside an NGUI UIScrollView, so a long list needs at most
 * perlineCount × lineCount children. reLoad waits one frame, then Initialize sizes the pool,
 * raising Init for each new slot and UpdateItem for reused ones. initData places the slots, names
 * each one by its 1-based item index and sets the preVector and nextVector scroll thresholds. The
 * panel's onClipMove calls OnMove, which ignores movement until mIsInitOver is set. When the
 * content passes a threshold, OnMove advances both thresholds and dragFinish moves slots from one
 * end of the pool to the other by lineCount lines, renaming and refreshing them, while startIndex
 * and endIndex track the covered 1-based range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class FUIScrollViewAmend : GameEventUnity {
    /// <summary>
    /// When true, Initialize yields one frame after creating each new slot, spreading creation over
    /// frames.
    /// </summary>
    public bool IsAsyncLoad = true;

    /// <summary>
    /// Number of slot lines kept alive. For example, 5 lines × 2 per line gives at most 10 slot
    /// objects.
    /// </summary>
    public int lineCount = 1;

    public int perlineCount = 1;

    [System.NonSerialized]
    public System.Collections.Generic.List<UnityEngine.GameObject> nodeList;

    /// <summary>
    /// Number of lines recycled each time a threshold is crossed.
    /// </summary>
    public int Move_Index = 1;
    public int nodeWidth = 100;
    public int nodeHeight = 100;
    /// <summary>
    /// 1-based item indices of the first and last slot. Slot names must stay equal to these indices
    /// because dragFinish finds slots by name.
    /// </summary>
    [System.NonSerialized]
    public int startIndex;
    [System.NonSerialized]
    public int endIndex;
    private int itemAllCount;
    private bool horizontal;

    [System.NonSerialized]
    public UnityEngine.Vector3 preVector;

    [System.NonSerialized]
    public UnityEngine.Vector3 nextVector;

    private UIPanel mPanel;

    private Vector3 initPoint;

    private bool mIsInitOver = false;

    /// <summary>
    /// Extra offset per item, indexed by 0-based item index. It is added to thresholds and to
    /// recycled slot positions, and reLoad resets it to zeros sized to the item count.
    /// </summary>
    public UnityEngine.Vector3[] offestArr; //位移

    /// <summary>
    /// Needs a UIPanel and a UIScrollView on the same object. The axis and start position are read
    /// once here, and initData uses the start position when it computes nextVector.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        this.mPanel = base.gameObject.GetComponent<UIPanel>();
        this.horizontal = base.gameObject.GetComponent<UIScrollView>().movement == UIScrollView.Movement.Horizontal;
        this.initPoint = base.transform.localPosition;

        this.mPanel.onClipMove = this.OnMove;
    }

    public void reLoad(int length) {
        this.reLoad(length, 0);
    }

    /// <summary>
    /// Clearing mIsInitOver first stops OnMove from recycling while the pool is rebuilt. jumpIndex
    /// is the 0-based item to start at.
    /// </summary>
    public void reLoad(int length, int jumpIndex) {
        this.mIsInitOver = false;
        this.offestArr = new Vector3[length];
        this.StartCoroutine(this.delayLoad(length, jumpIndex));
    }

    /// <summary>
    /// Sends UpdateItem again for every non-null slot, using the slot's name as its 1-based index,
    /// so the names must be numeric.
    /// </summary>
    public void Refresh() {
        int allCount = this.nodeList.Count;
        int i = 0;
        while (i < allCount) {
            if (this.nodeList[i] == null) {
                i++;
                continue;
            }
            this.updateItem(this.nodeList[i], int.Parse(this.nodeList[i].name));
            i++;
        }
    }

    private IEnumerator delayLoad(int length, int jumpIndex) {
        yield return 1;
        this.StartCoroutine(this.Initialize(length, jumpIndex));
    }

    /// <summary>
    /// onClipMove is detached while the position is reset, so OnMove does not react to the jump,
    /// and then it is reattached. StopAllCoroutines cancels any pending load. Destroy only takes
    /// effect at the end of the frame, so the children still count in childCount until then.
    /// </summary>
    public void cleanAll() {
        this.mPanel.onClipMove = null;
        this.gameObject.GetComponent<UIScrollView>().ResetPosition();
        this.mPanel.clipOffset = Vector2.zero;
        this.transform.localPosition = Vector3.zero;
        this.StopAllCoroutines();

        foreach (Transform tran in base.transform) {
            Destroy(tran.gameObject);
        }
        this.nodeList?.Clear();

        this.mPanel.onClipMove = this.OnMove;
    }

    /// <summary>
    /// The pool size is min(length, perlineCount × lineCount). For example, length 30 with
    /// lineCount 5 and perlineCount 2 gives 10 slots, while length 4 gives 4 slots.
    /// </summary>
    private IEnumerator Initialize(int length, int _jumpIndex) {
        int createAllCount = this.perlineCount * this.lineCount;
        this.itemAllCount = length;

        if (this.nodeList == null) {
            this.nodeList = new List<GameObject>();
        }

        int showCount;
        if (length > createAllCount) {
            showCount = createAllCount;
        } else {
            showCount = length;
        }

        // Existing slots are reused. Surplus slots are removed from the front, and extra needs are
        // met by appending null placeholders and raising Init. With length 0 no slot is refilled,
        // so mIsInitOver stays false and scrolling is ignored.
        if (this.transform.childCount > 0) { //已实例化对象
            int delta = this.transform.childCount - showCount;
            if (delta > 0) {
                for (int i = 0; i < delta; i++) {
                    // DestroyImmediate is needed here so the next GetChild(0) returns a different
                    // child. A deferred Destroy would hit the same child again.
                    this.nodeList.Remove(this.transform.GetChild(0).gameObject);
                    DestroyImmediate(this.transform.GetChild(0).gameObject);
                }
            } else if (delta < 0) {
                for (int i = 0; i < Mathf.Abs(delta); i++) {
                    this.nodeList.Add(null);
                    initButton(this.nodeList.Count - 1);
                }
            }

            // Converts the 0-based jump index to 1-based, so a jump index of 0 starts at item 1.
            this.startIndex = _jumpIndex + 1;
            this.endIndex = this.startIndex + this.nodeList.Count - 1;
            this.initData();
            for (int i = 0; i < showCount; i++) {
                // Slots are refilled from startIndex, matching the names and positions set by
                // initData.
                updateItem(this.nodeList[i], this.startIndex + i);
                if (i == showCount - 1) {
                    this.mIsInitOver = true;
                }
            }
        } else { //未实例化对象
            // Creates one slot per step and recomputes the range and layout after each, so the
            // slots made so far are placed even when loading spans several frames.
            this.nodeList.Clear();
            for (int i = 0; i < showCount; i++) {
                this.nodeList.Add(null);

                initButton(i);
                this.startIndex = _jumpIndex + 1;
                this.endIndex = this.startIndex + this.nodeList.Count - 1;
                this.initData();
                if (!IsAsyncLoad) {
                    continue;
                }

                yield return 0;
            }
            this.mIsInitOver = true;

            // Raised only on this first-build path and not when existing slots are reused.
            this.DispatchEvent(eFUIScrollViewEvent.InitComplete);
        }

        Vector3 mV;
        mV = new Vector3();
        // Shifts by whole lines along the scroll axis, matching where initData placed the slots.
        if (this.horizontal)
            mV.x = -(_jumpIndex / this.perlineCount) * nodeWidth;
        else
            mV.y = (_jumpIndex / this.perlineCount) * nodeHeight;
        // Example: _jumpIndex 7, perlineCount 2 and nodeHeight 100 give 7 / 2 = 3 whole lines, so
        // a vertical view moves 300 in y.
        this.gameObject.GetComponent<UIScrollView>().MoveRelative(mV);
    }

    public void jumpIndex(int index) {
        this.startIndex = index + 1 - (index % this.perlineCount); //相当于取整
        this.endIndex = this.startIndex + this.nodeList.Count - 1;
        this.initData();

        Vector3 offest = new Vector3();
        // The offset cancels the current position and adds jumpLine lines. If the content has only
        // scrolled its usual way (y ≥ 0 vertically, x ≤ 0 horizontally), it ends at y =
        // jumpLine·nodeHeight + 3 or x = −jumpLine·nodeWidth + 3.
        int jumpLine = (this.startIndex - 1) / this.perlineCount;
        if (this.horizontal)
            offest.x = Mathf.Abs(this.transform.localPosition.x) - jumpLine * this.nodeWidth + 3;
        else
            offest.y = -Mathf.Abs(this.transform.localPosition.y) + jumpLine * this.nodeHeight + 3;
        base.gameObject.GetComponent<UIScrollView>().MoveRelative(offest);
    }

    /// <summary>
    /// Reads every nodeList entry, so all of them must already hold slot objects. Vertically, items
    /// fill a line left to right and lines go downward; horizontally, items fill a column downward
    /// and lines go right.
    /// </summary>
    private void initData() {

        int line = 0, index = 0; //localPosition
        // Example: startIndex 7 with perlineCount 2 places the first slot (7 − 1) / 2 = 3 lines
        // in.
        int offsetLineNum = (this.startIndex - 1) / this.perlineCount; //显示区往前偏移的数量
        int v = 0;
        for (int i = 0; i < this.nodeList.Count; i++) {

            if (this.horizontal) {
                if (index > this.perlineCount - 1) {
                    index = 0;
                    v++;
                }

                this.nodeList[i].transform.localPosition = new Vector3((v + offsetLineNum) * this.nodeWidth,
                    -index * this.nodeHeight, this.nodeList[i].transform.localPosition.z);
            }
            else {
                if (index > this.perlineCount - 1) {
                    index = 0;
                    line++;
                }

                this.nodeList[i].transform.localPosition = new Vector3(index * this.nodeWidth, -(line + offsetLineNum) * this.nodeHeight,
                    this.nodeList[i].transform.localPosition.z);
            }

            this.nodeList[i].name = (this.startIndex + i).ToString();

            index++;
        }
        var clipRegion = this.mPanel.finalClipRegion;
        // Number of lines that fit in the clip region, rounded up. For example, a height of 450
        // with nodeHeight 100 gives 5.
        int showCount; //当前的行数
        if (this.horizontal)
            showCount = Mathf.CeilToInt(clipRegion.z / this.nodeWidth);
        else
            showCount = Mathf.CeilToInt(clipRegion.w / this.nodeHeight);

        // int.MinValue as the back threshold means the backward check in OnMove never fires while
        // the range starts at item 1.
        if (this.horizontal) {
            if (this.startIndex == 1)
                this.preVector = new Vector2(-2147483648, -2147483648);
            else
                this.preVector = new Vector2((this.startIndex - 1) / this.perlineCount * this.nodeWidth, -2147483648);
            // Example: lineCount 10, showCount 5, offsetLineNum 0, nodeWidth 100 and initPoint.x
            // −20 give a forward threshold of 5 × 100 + 20 = 520.
            int count = this.lineCount - showCount + offsetLineNum;
            this.nextVector = new Vector2(count * this.nodeWidth + Mathf.Abs(this.initPoint.x), 0);
        }
        else {
            if (this.startIndex == 1)
                this.preVector = new Vector2(-2147483648, -2147483648);
            else
                this.preVector = new Vector2(-2147483648, (this.startIndex - 1) / this.perlineCount * this.nodeHeight);
            int count = this.lineCount - showCount + offsetLineNum;
            this.nextVector = new Vector2(0, count * this.nodeHeight + Mathf.Abs(this.initPoint.y));
        }
    }

    /// <summary>
    /// Handles at most one crossing per call. Each crossing moves the old threshold into the other
    /// slot and pushes the new one by Move_Index lines plus the summed offestArr entries, so
    /// repeated calls during a fast drag chain crossings one after another.
    /// </summary>
    private void OnMove(UIPanel panel) {
        if (!this.mIsInitOver) {
            return;
        }
        
        Vector3 mTrans = panel.transform.localPosition;

        if (!this.horizontal) {//垂直
            // Vertically, y falling below preVector means the content moved back toward the start.
            if (mTrans.y < this.preVector.y) { //下
                // Nothing lies before item 1, so the thresholds are left unchanged.
                if (this.startIndex <= 1)
                    return;

                //-a
                Vector3 offest = new Vector3();
                // Sums perlineCount × Move_Index offset entries counting down from startIndex − 1,
                // skipping indices outside the array.
                for (int i = 0; i < this.perlineCount * this.Move_Index; i++) 
                {
                    int index = startIndex - i - 1;
                    if (index >= 0 && index < this.offestArr.Length) 
                    {
                        offest.y += this.offestArr[index].y;
                    }
                }

                // The x component shifts too, although vertical mode compares only y.
                this.nextVector = this.preVector;
                this.preVector = new Vector2(this.preVector.x - this.nodeWidth, this.preVector.y - this.Move_Index * this.nodeHeight - offest.y);

                this.dragFinish(1);
            } else if (mTrans.y > this.nextVector.y) { //上
                // The range already ends at the last item, so there is nothing further to bring
                // in.
                if (this.endIndex >= this.itemAllCount)
                    return;

                //+a
                Vector3 offest = new Vector3();
                for (int i = 0; i < this.perlineCount * this.Move_Index; i++) {
                    int index = endIndex + i + 1;
                    if (index >= 0 && index < this.offestArr.Length) {
                        offest.y += this.offestArr[index].y;
                    }
                }

                this.preVector = this.nextVector;
                this.nextVector = new Vector2(this.nextVector.x + this.nodeWidth, this.nextVector.y + this.Move_Index * this.nodeHeight + offest.y);

                this.dragFinish(2);
            }
        } else {
            // x is negated because forward scrolling moves the content to negative x.
            if (-mTrans.x < this.preVector.x) { //右
                if (this.startIndex <= 1)
                    return;

                //-a
                Vector3 offest = new Vector3();
                for (int i = 0; i < this.perlineCount * this.Move_Index; i++) {
                    if ((this.startIndex - i - 1) >= 0 && (this.startIndex - i - 1) < this.offestArr.Length) {
                        offest.x += this.offestArr[(this.startIndex - i - 1)].x;
                    }
                }

                this.nextVector = this.preVector;
                this.preVector = new Vector2(this.preVector.x - this.Move_Index * this.nodeWidth - offest.x, this.preVector.y - this.nodeHeight);

                this.dragFinish(1);
            }
            else if (-mTrans.x > this.nextVector.x) {//左
                if (this.endIndex >= this.itemAllCount)
                    return;

                //+a
                Vector3 offest = new Vector3();
                for (int i = 0; i < this.perlineCount * this.Move_Index; i++) {
                    if ((this.endIndex + i + 1) < this.offestArr.Length) {
                        offest.x += this.offestArr[(this.endIndex + i + 1)].x;
                    }
                }

                this.preVector = this.nextVector;
                this.nextVector = new Vector2(this.nextVector.x + this.Move_Index * this.nodeWidth + offest.x, this.nextVector.y + this.nodeHeight);

                this.dragFinish(2);
            }
        }
    }

    /// <summary>
    /// Moves v = perlineCount × Move_Index slots. Status 1 takes the highest-named slots to just
    /// before startIndex, and status 2 takes the lowest-named slots to just after endIndex, each by
    /// lineCount lines. Every moved slot is renamed and refreshed, then the range shifts by v.
    /// </summary>
    private void dragFinish(int status) {
        int v = this.perlineCount * this.Move_Index;
        if (status == 1) {
            // A vertical grid whose last line is not full has fewer slots there, so v is cut by
            // the missing count. For example, perlineCount 3, lineCount 4 and itemAllCount 14
            // raise mNum from 12 to 15, so v becomes 3·Move_Index − 1.
            if(endIndex == itemAllCount && !(horizontal) && perlineCount>1)
            {
                int mNum = this.perlineCount * this.lineCount;
                while(mNum < itemAllCount)
                {
                    mNum += this.perlineCount;
                }
                v = v - (mNum- itemAllCount);
            }

            for (int i = 0; i < v; i++) {
                // At item 1 the loop stops, shifts the range by only the i slots already moved and
                // returns.
                if ((this.startIndex - i - 1) < 1) {
                    this.endIndex -= i;
                    this.startIndex -= i;
                    return;
                }

                // Finds the slot by name among the direct children, so slots must be parented
                // under this object and named by index.
                string toName = (this.endIndex - i).ToString();
                Transform node = this.transform.Find(toName);
                Vector3 mTrans = node.transform.localPosition;
                Vector3 offest = this.offestArr[(this.startIndex - i - 2)];
                if (!this.horizontal)
                    node.transform.localPosition = new Vector3(mTrans.x, mTrans.y + this.lineCount * this.nodeHeight + offest.y);
                else
                    node.transform.localPosition = new Vector3(mTrans.x - this.lineCount * this.nodeWidth + offest.x, mTrans.y);
                node.name = (this.startIndex - i - 1).ToString();
                this.updateItem(node.gameObject, this.startIndex - i - 1);
            }

            this.startIndex -= v;
            this.endIndex -= v;
        } else if (status == 2) {
            for (int i = 0; i < v; i++) {
                // Past the last item the loop stops and shifts the range by only the i slots
                // already moved.
                if ((this.endIndex + i + 1) > this.itemAllCount) {
                    this.endIndex += i;
                    this.startIndex += i;
                    return;
                }

                string toName = (this.startIndex + i).ToString();
                Transform node = this.transform.Find(toName);
                Vector3 mTrans = node.transform.localPosition;
                Vector3 offest = this.offestArr[(this.endIndex + i)];
                if (!this.horizontal)
                    node.transform.localPosition = new Vector3(mTrans.x, mTrans.y - this.lineCount * this.nodeHeight + offest.y);
                else
                    node.transform.localPosition = new Vector3(mTrans.x + this.lineCount * this.nodeWidth + offest.x, mTrans.y);
                node.name = (this.endIndex + i + 1).ToString();
                this.updateItem(node.gameObject, this.endIndex + i + 1);
            }

            this.startIndex += v;
            this.endIndex += v;
        }
    }

    /// <summary>
    /// Walks the children in hierarchy order, not nodeList order, and takes each slot's index from
    /// its name.
    /// </summary>
    public void updateVisibleItem() {
        for (int i = 0; i < this.transform.childCount; i++) {
            this.updateItem(this.transform.GetChild(i).gameObject, this.transform.GetChild(i).name.ToInt());
        }
    }

    /// <summary>
    /// Sends the 0-based item index, which is the name minus 1, together with the slot object. It
    /// is virtual, so a subclass can fill slots itself.
    /// </summary>
    public virtual void updateItem(GameObject item, int index) {
        DispatchEvent(eFUIScrollViewEvent.UpdateItem, index - 1, item);
    }

    /// <summary>
    /// The Init handler must store a slot object at nodeList[i] and parent it under this object
    /// before initData runs.
    /// </summary>
    public virtual void initButton(int i) {
        DispatchEvent(eFUIScrollViewEvent.Init, i);
    }
}
