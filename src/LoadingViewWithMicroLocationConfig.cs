/*
 * Holds a sid and a float array of hero placement values for loading views.
 */
using UnityEngine;

public class LoadingViewWithMicroLocationConfig : GameConfigData
{
    public string Sid;
    /// <summary>
    /// 值里第1、2个数值为，默认UI时，英雄的位置，英雄半身为100,第3、4个数值为模糊英雄UI时，英雄的位置大小
    /// </summary>
    public float[] Location;
}
