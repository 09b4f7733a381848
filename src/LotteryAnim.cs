/// <summary>
/// 超级抽奖动画
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Animates a ring of 12 cells. A tween sweeps a highlight several laps and stops on the first
/// result. Update then reveals each remaining result every mDeltaTime seconds, marking cells hit
/// more than once with a count and a stronger color, and the callback runs after the last reveal.
/// </summary>
public class LotteryAnim : MonoBehaviour {
    //存放12个Transform，代表格子
    public List<Transform> points;
    /// <summary>
    /// Result ids are cell numbers 1 to 12, used as points[id - 1] and as the child names
    /// "1".."12".
    /// </summary>
    const int MAXPOINT = 12;
    //循环
    int circleCount = 5;
    //进度
    int progress = 0;
    //运动物体
    GameObject move;
    //动作完成回调
    CallBack call;

    //保存当前结果ID列表
    List<int> mResultList = new List<int>();
    //保存当前结果物品获得数量，如：10001:1
    Dictionary<int, int> mResultDic = new Dictionary<int, int>();
    //动作播放标志
    bool mIsStart = false;
    //当前结果位置指针
    int mCurIndex = 0;
    //计时器
    float mTime = 0f;
    //时间间隔
    float mDeltaTime = 0.2f;

    /// <summary>
    /// mColor1 is the reset color, mColor2 marks a cell hit twice, and mColor3 marks a cell hit
    /// three or more times.
    /// </summary>
    Color mColor1 = new Color(1f, 1f, 0.6f);
    Color mColor2 = new Color(1f, 0.8f, 0.2f);
    Color mColor3 = new Color(1f, 0.6f, 0f);

    void Awake() {
        points = new List<Transform>();
        // The children named "1" to "12" fill points in order, so points[i] is cell i + 1.
        for (int i = 1; i <= MAXPOINT; i++) {
            points.Add(transform.Find(i.ToString()));
        }
    }

    void Start() {
        move = transform.Find("move").gameObject;
    }

    void Update() {
        if (mIsStart) {
            mTime += Time.deltaTime;
            // Each time the accumulated time reaches the interval, SetItemAnim reveals one result
            // and resets mTime to zero.
            if (mTime >= mDeltaTime)
                SetItemAnim();
        }
    }

    /// <summary>
    /// 开始转动
    /// </summary>
    /// <param name="ids">物品id列表</param>
    /// <param name="overBack">回调</param>
    /// <param name="skipAnim">是否跳过动画，直接显示结果</param>
    public void StartLottery(List<int> ids, CallBack overBack, bool skipAnim = false) {
        // ids is sorted in place, so the caller's list ends up sorted too. At least one id is
        // needed, because the first entry is read below.
        mResultList = ids;

        mResultList.Sort();
        mResultList = GetRandList(mResultList);
        mResultDic.Clear();
        call = overBack;
        string str = "";
        for (int i = 0; i < ids.Count; i++)
            str += " " + ids[i];
        Log.l("奖励id为", str);
        // The tween runs five full laps past the target so it stops on the first result: with
        // mResultList[0] = 3, toindex = 3 + 12 * 5 = 63, and 63 % 12 = 3.
        int toindex = mResultList[0] + MAXPOINT * circleCount;
        DisableAllLight();
        mCurIndex = 0;
        mIsStart = false;
        mTime = 0f;
        Log.l("index", mResultList[0]);
        // When animating, the tween itself shows the first result, so its cell is pre-counted once
        // here and OnComplete skips it. In skip mode every result goes through SetItemAnim.
        if (!skipAnim)
            mResultDic.Add(mResultList[0] - 1, 1);
        Move(toindex, skipAnim);
    }

    List<int> GetRandList(List<int> list) {
        int len = list.Count;
        // This rotates the list rather than shuffling it: with four entries and randfrom = 2 the
        // output is list[2], list[3], list[0], list[1]. An empty list gives an empty result.
        int randfrom = Random.Range(0, len);
        List<int> rand = new List<int>();
        int index = 0;
        for (int i = 0; i < len; i++) {
            index = (randfrom + i) % len;
            rand.Add(list[index]);
        }
        return rand;
    }

    void Move(int to, bool skip) {
        if (skip) {
            DisableAllLight();
            // mCurIndex ends equal to the count, so the end branch of SetItemAnim is not reached
            // and call runs once, just below.
            for (int i = 0; i < mResultList.Count; i++) {
                SetItemAnim();
            }
            call();
        } else {
            Hashtable ht = new Hashtable();
            ht.Add("from", 1);
            ht.Add("to", to);
            ht.Add("time", 4f);
            ht.Add("onupdate", "OnUpdateTween");
            ht.Add("f_oncomplete", new CallBack(OnComplete));
            ht.Add("onupdatetarget", gameObject);
            ht.Add("easeType", iTween.EaseType.easeOutQuad);
            iTween.ValueTo(move, ht);
        }
    }

    void SetItemAnim() {
        // Once past the last result, the timed reveal stops and the callback fires.
        if (mCurIndex > mResultList.Count - 1) {
            mIsStart = false;
            if (call != null) {
                call();
            }
        } else {
            mTime = 0f;
            int index = mResultList[mCurIndex] - 1;
            Log.l("index", index + 1);
            points[index].Find("light").gameObject.SetActive(true);
            if (mResultDic.ContainsKey(index))
                mResultDic[index]++;
            else
                mResultDic.Add(index, 1);

            // A second hit shows "x2" with mColor2, and a third shows "x3" with mColor3.
            if (mResultDic[index] > 1) {
                points[index].Find("num").GetComponent<FUILabel>().setText("x" + mResultDic[index]);
                if (mResultDic[index] > 2)
                    points[index].Find("light/selected").GetComponent<UISprite>().color = mColor3;
                else
                    points[index].Find("light/selected").GetComponent<UISprite>().color = mColor2;
            }
            mCurIndex++;
        }

    }

    void OnUpdateTween(int value) {
        int temp = value;
        // Wraps the tween value onto cells 1 to 12: 13 gives 1, 24 gives 12 because a remainder of
        // 0 maps to 12, and values up to 12 pass through unchanged.
        if (value > MAXPOINT) {
            temp = (value % MAXPOINT == 0 ? MAXPOINT : (value % MAXPOINT));
        }
        DisableAllLight();
        transform.Find(temp + "/light").gameObject.SetActive(true);
    }

    void OnComplete() {
        // The timed reveal continues from the second result, because the first is already on
        // screen.
        mIsStart = true;
        mCurIndex++;
    }

    IEnumerator WaitCall() {
        yield return new WaitForSeconds(0.4f);
        if (this != null && call != null) {
            call();
        }
    }

    void DisableAllLight() {
        for (int i = 0; i < points.Count; i++) {
            points[i].Find("light").gameObject.SetActive(false);
            points[i].Find("light/selected").GetComponent<UISprite>().color = mColor1;
            points[i].Find("num").GetComponent<FUILabel>().setText("");
        }
    }
}
