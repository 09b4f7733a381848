/*
 * Runs a timed hero reveal. On Start it hides its two effect children and tells the lottery view
 * to hide the hero and the camera. After 0.3 seconds it hides the down effect and shows the child
 * whose name equals the id given to SetData.
 */
using UnityEngine;
public class LotterHeroEffect : MonoBehaviour
{
    GameObject mShowup;
    GameObject mDown;
    GameObject mContent;
    float delayTime;
    string mID;


    protected void Awake()
    {
        mShowup = transform.Find("showup_cheng").gameObject;
        mDown = transform.Find("jiguang_down").gameObject;
    }

    void Start()
    {
        mShowup.SetActive(false);
        mDown.SetActive(false);

        //隐藏抽卡按钮层
        Facade.getModuleView<LotteryController, LotteryView>().ShowHero(mID,false);
        Facade.getModuleView<LotteryController, LotteryView>().ShowCamera(false);

        SetTimeout.add(0.3f, new CallBack(() =>
        {
            mDown.SetActive(false);

            mContent = transform.Find(mID).gameObject;
            mContent.SetActive(true);
        }), true);
    }

    /// <summary>
    /// Must be called before Start runs, because Start and its delayed callback both use mID to
    /// find the child.
    /// </summary>
    public void SetData(float v,string sid)
    {
        delayTime = v;
        mID = sid;
    }
}
