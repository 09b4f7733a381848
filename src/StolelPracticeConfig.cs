
/// <summary>
/// 陪练时间和时间暂停时间设定
/// LineID : 103
/// </summary>
public class StolelPracticeConfig : GameConfigData
{
    /// <summary>
    /// ID
    /// Line:104
    /// </summary>
    public string id;
    /// <summary>
    /// 陪练时间数值
    /// Line:105
    /// </summary>
    public int runTime;
    /// <summary>
    /// 数值暂停的分段设置，记为数组，每一个数组里有两个数值，第一个是达到数值，第二个是暂停时间
    /// Line:106
    /// </summary>
    public int[][] pauseArr;
    /// <summary>
    /// 说话时间
    /// Line:107
    /// </summary>
    public int sayTime;
    /// <summary>
    /// 说话文本
    /// Line:108
    /// </summary>
    public string[] talkArr;
    /// <summary>
    /// 扣血对应百分比，猜的参数
    /// Line:109
    /// </summary>
    public float costHp;
    /// <summary>
    /// 掉多少点血
    /// Line:110
    /// </summary>
    public int downCount;
    /// <summary>
    /// 屏幕效果受击出现时间
    /// Line:111
    /// </summary>
    public float effectTime;
    /// <summary>
    /// 屏幕效果受击画面持续时间
    /// Line:112
    /// </summary>
    public float effectCloseTime;
    /// <summary>
    /// 技能音效
    /// Line:113
    /// </summary>
    public string skillAudioPath;
    /// <summary>
    /// 背景音效
    /// Line:114
    /// </summary>
    public string bgAudioPath;
    /// <summary>
    /// 点击音效
    /// Line:115
    /// </summary>
    public string clickAudioPath;
    /// <summary>
    /// 生成物件的最大个数
    /// Line:116
    /// </summary>
    public int maxPointCount;
    /// <summary>
    /// 判定节点消失时间
    /// Line:117
    /// </summary>
    public float comboCloseTime;
    /// <summary>
    /// 判定节点缩小时时间，猜的参数
    /// Line:118
    /// </summary>
    public float clickCoefficient;
    /// <summary>
    /// 无操作时，随机改变节点的可能性
    /// Line:119
    /// </summary>
    public float idleChangeTime;
    /// <summary>
    /// 节点打开特效路径
    /// Line:120
    /// </summary>
    public string effectPointPath;
}
