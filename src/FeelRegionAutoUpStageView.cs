/*
 * Previews a one-key stage-up for a region and then confirms it. SetIntitData asks
 * MicrocosmModel.CheckOneKeyStageMax for the resulting data, the total cost and the materials,
 * which it writes into NextData, totalMoney and propdata. It then fills the current and result
 * pieces, two stat columns, the coin label and a material grid. Btnok sends the request and, on
 * reply, passes those stored values to the caller's callback. Because Btnok reads _roleSid and
 * _feelRegionData, SetIntitData must run before the button is pressed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class FeelRegionAutoUpStageView : BaseViewWidgets
{
    Transform mPOne;
    Transform mPTwo;
    UIGrid mGrid;
    Transform mAwardItem;

    FUIButton CloseBtn;
    FUILabel proptext;
    FUILabel nextproptext;
    FUILabel Needcoin;
    FUIButton Okbtn;
    FeelRegionData NextData;

    //缩进主界面的信息
    string _roleSid;
    FeelRegionData _feelRegionData;
    CallBack<FeelRegionData, int, Dictionary<string, ItemData>> _callBack;

    protected override void Awake()
    {
        base.Awake();
        CloseBtn = Utils.FindObj<FUIButton>(transform, "Panel/EvolutionRoot/CanEvolution/close");
        proptext = Utils.FindObj<FUILabel>(transform, "Panel/EvolutionRoot/CanEvolution/prop/prop");
        nextproptext = Utils.FindObj<FUILabel>(transform, "Panel/EvolutionRoot/CanEvolution/prop/nextProp");
        Needcoin = Utils.FindObj<FUILabel>(transform, "Panel/EvolutionRoot/CanEvolution/NeedMoney");
        Okbtn = Utils.FindObj<FUIButton>(transform, "Panel/EvolutionRoot/CanEvolution/btnok");

        mPOne = transform.Find("Panel/EvolutionRoot/CanEvolution/Top/Piece1");
        mPTwo = transform.Find("Panel/EvolutionRoot/CanEvolution/Top/Piece2");
        mGrid = Utils.FindObj<UIGrid>(transform, "Panel/EvolutionRoot/CanEvolution/ItemInfo/Scroll View/Grid");

        // This template transform is instantiated once per material in the grid.
        mAwardItem = ViewInfo.TransfDic["Item"];
    }

    protected override void Start()
    {
        base.Start();
        // Closing by this button or by the mask never invokes _callBack. Only a successful request
        // in Btnok does.
        CloseBtn.OnClickCallback = (GameObject g) => Close();
        Okbtn.OnClickCallback = Btnok;
        UIEventListener.Get(transform.Find("Panel/mask").gameObject).onClick = (GameObject g) => Close();
    }


    void Btnok(GameObject obj)
    {
        // The callback receives the NextData, totalMoney and propdata computed when the view was
        // filled. Nothing is read from the reply message. The view closes only inside the reply
        // handler.
        GameNetBase.getNet<FeelRegionNet>().UpAutoSatgeFeelRegion(ClassStaticEx.ToInt(_roleSid), ClassStaticEx.ToInt(_feelRegionData.baseData.id), (ErlKVMessage msg) =>
        {
            if (_callBack != null) _callBack(NextData, totalMoney, propdata);
            Close();
        });
    }

    /// <summary>
    /// 沁心进阶属性界面
    /// </summary>
    /// <param name="roleSid"></param>
    /// <param name="data"></param>
    /// <param name="callBack"></param>    
    public void SetIntitData(string roleSid, FeelRegionData data, CallBack<FeelRegionData, int, Dictionary<string, ItemData>> callBack)
    {
        _roleSid = roleSid;
        _feelRegionData = data;
        _callBack = callBack;

        // The out arguments fill the fields that Btnok and GetAddProp read later. When the check
        // returns false, no widget is filled.
        if (MicrocosmModel.inst.CheckOneKeyStageMax(_roleSid, _feelRegionData, out propdata, out totalMoney, out NextData))
        {
            // The prefab loads asynchronously. One instance goes under mPOne for the current state
            // and one under mPTwo for the result.
            Loader.getOtherRes("Microcosm/FeelRegion/FeelItem", (GameObject go, CacheInfoData info) =>
            {
                //放入参数
                FeelItem Piece1Item = GetWidgets<FeelItem>(go.transform, mPOne);
                FeelItem Piece2Item = GetWidgets<FeelItem>(go.transform, mPTwo);

                // The result piece shows the maximum evolution level of its new stage, while the
                // current piece shows its present level.
                string newlv = MicrocosmModel.inst.GetFeelEvoMaxLvByStage(NextData.stage.ToString()).ToString();
                Piece1Item.Load(new FeelItemInfo()
                {
                    cfg = _feelRegionData.baseData,
                    star = _feelRegionData.outburstLv,
                    stage = _feelRegionData.stage,
                    lv = MicrocosmModel.inst.GetCurrentFeelEvoLv(_feelRegionData).ToString(),
                    size = 0.95f
                });

                Piece2Item.Load(new FeelItemInfo()
                {
                    cfg = NextData.baseData,
                    star = NextData.outburstLv,
                    stage = NextData.stage,
                    lv = newlv,
                    size = 0.95f
                });
            });

            FeelRegionEvolutionConfig cur_cfg = MicrocosmModel.inst.GetCurrentFeelEvoCfg(_feelRegionData);
            FeelRegionEvolutionConfig next_cfg = MicrocosmModel.inst.GetCurrentFeelEvoCfg(NextData);

            // Both columns iterate over the same array and skip the same hidden stats. Line n of
            // the name column therefore pairs with line n of the next-value column.
            proptext.setText(GetAddProp(cur_cfg, next_cfg, false));
            nextproptext.setText(GetAddProp(cur_cfg, next_cfg, true));

            // The [RRGGBB]…[-] tags colour the text red when Gold is below the cost and brown
            // otherwise. Gold equal to the cost counts as affordable.
            Needcoin.text = (UserInfoModel.inst.Gold < totalMoney) ? string.Format("[9B1212]{0}[-]", Lang.get("MissYarn_Hint_08", totalMoney.ToString())) :
                string.Format("[5F330D]{0}[-]", Lang.get("MissYarn_Hint_08", totalMoney.ToString()));

            // Each item repositions the grid when its own load completes, since loads may finish
            // after this loop.
            foreach (ItemData item in propdata.Values)
            {
                AwardData awardData = new AwardData(item);
                CommonItem commonItem = GetWidgets<CommonItem>(mAwardItem, mGrid.transform);
                ItemUtils.LoadConsumeItem(commonItem, awardData, new GeneralCommonInfo()
                {
                    C_IsClick = true,
                    C_Scroll = true,
                    C_Size = 0.9f
                }, (GameObject obj, CommonInfo info) =>
                {
                    mGrid.repositionNow = true;
                });
            }
            // This repositions the grid at once for items that are already placed.
            mGrid.enabled = true;
            mGrid.repositionNow = true;
        }
    }


    #region 属性文本显示内容获得
    /// <summary>
    /// 获得属性的表现形式
    /// </summary>
    /// <param name="current">Current.</param>
    /// <param name="next">Next.</param>
    string GetAddProp(FeelRegionEvolutionConfig current, FeelRegionEvolutionConfig next, bool isNext)
    {
        // Fixed stats come first, then percent stats. A newline is added only when both parts are
        // non-empty.
        string prop = GetAddProp(current.fixProp, next.fixProp, isNext, false);
        string percentProp = GetAddProp(current.percentProp, next.percentProp, isNext, true);
        if (!string.IsNullOrEmpty(percentProp))
        {
            if (string.IsNullOrEmpty(prop)) prop += percentProp;
            else prop += "\n" + percentProp;
        }

        return prop;
    }

    /// <summary>
    /// 获得属性内容
    /// </summary>
    /// <param name="current"></param>
    /// <param name="next"></param>
    /// <param name="Percent"></param>
    /// <returns></returns>
    string GetAddProp(string[][] current, string[][] next, bool isNext, bool Percent)
    {
        // Each row is [statName, value], and percent values carry a trailing '%'. The current
        // array drives the rows when it has any. Otherwise the next array drives them, as seen in
        // the else branch.
        string str = string.Empty;
        if (current != null && current.Length > 0)
        {
            for (int i = 0; i < current.Length; i++)
            {
                if (!GameUtils.IsShowProp(current[i][0])) continue;      //为死属性__跳过不显示;     
                // The newline is keyed on lines already written, so hidden stats leave no blank line.
                if (str.Length > 0) str += "\n";

                if (isNext)
                {
                    float value = 0;
                    // If no row in next has the same stat name, value stays 0 and the column shows
                    // "+0".
                    for (int j = 0; j < next.Length; j++)
                    {
                        if (current[i][0].Equals(next[j][0]))
                        {
                            //需要先获得当前进阶的被影响后属性__NextData：下一阶真实属性；
                            float PropEvoValue = (float)MicrocosmModel.inst.GetFeelUpStageProp(NextData, next[j][0], Percent);

                            if (Percent)
                            {
                                // Worked example: "5%" gives 0.05. Adding a PropEvoValue of 0.01
                                // gives 0.06, times 100 gives 6, and the text reads "+6%". The
                                // value is rounded after scaling, so to 4 places of the percent
                                // figure.
                                value = Utils.StrToFloat(next[j][1].Split('%')[0]) / 100;              //是百分比属性，除于100；
                                value += PropEvoValue;
                                value *= 100;
                                value = (float)Math.Round(value, 4);
                            }
                            else
                            {
                                value = Utils.StrToFloat(next[j][1]);
                                value += PropEvoValue;
                            }
                            break;
                        }
                    }
                    String valueStr = Percent ? value.ToString() + "%" : value.ToString();
                    str += "+" + valueStr;
                }
                else
                {
                    // The current column adds the stage-up bonus for _feelRegionData to its base
                    // value, while the next column uses NextData.
                    float PropEvoValue = (float)MicrocosmModel.inst.GetFeelUpStageProp(_feelRegionData, current[i][0], Percent);
                    float value = 0;

                    if (Percent)
                    {
                        value = Utils.StrToFloat(current[i][1].Split('%')[0]) / 100;        //是百分比属性，除于100；
                        value += PropEvoValue;
                        value *= 100;
                        value = (float)Math.Round(value, 4);
                    }
                    else
                    {
                        value = Utils.StrToFloat(current[i][1]);
                        value += PropEvoValue;
                    }
                    String valueStr = Percent ? value.ToString() + "%" : value.ToString();
                    str += Lang.get(current[i][0]) + " +" + valueStr;
                }
            }
        }
        else
        {
            // This branch runs when current has no rows, so the next array supplies the stat
            // names.
            if (next != null && next.Length > 0)
            {
                for (int i = 0; i < next.Length; i++)
                {
                    if (!GameUtils.IsShowProp(next[i][0])) continue;      //为死属性__跳过不显示;
                    if (str.Length > 0) str += "\n";

                    if (isNext)
                    {
                        float value = 0;

                        //需要先获得当前进阶的被影响后属性__NextData：下一阶真实属性；
                        float PropEvoValue = (float)MicrocosmModel.inst.GetFeelUpStageProp(NextData, next[i][0], Percent);

                        if (Percent)
                        {
                            // Here the value is rounded while still a fraction and is multiplied
                            // by 100 only when formatted. Rounding therefore keeps 4 places of the
                            // fraction, not of the percent.
                            value = Utils.StrToFloat(next[i][1].Split('%')[0]) / 100;              //是百分比属性，除于100；
                            value += PropEvoValue;
                            value = (float)Math.Round(value, 4);
                        }
                        else
                        {
                            value = Utils.StrToFloat(next[i][1]);
                            value += PropEvoValue;
                        }
                        string valueStr = Percent ? value * 100 + "%" : value.ToString();
                        str += "+" + valueStr;
                    }
                    else
                    {
                        // There is no base value in the current config, so the current column
                        // shows only the stage-up bonus for _feelRegionData.
                        float PropEvoValue = (float)MicrocosmModel.inst.GetFeelUpStageProp(_feelRegionData, next[i][0], Percent);
                        float value = 0;
                        if (Percent) value = (float)Math.Round(PropEvoValue, 4);
                        else value = PropEvoValue;

                        string valueStr = Percent ? value * 100 + "%" : value.ToString();
                        str += Lang.get(next[i][0]) + " +" + valueStr;
                    }
                }
            }
        }
        return str;
    }
    #endregion

    /// <summary>
    /// These start as an empty dictionary and 0, and CheckOneKeyStageMax replaces them through its
    /// out arguments.
    /// </summary>
    Dictionary<string, ItemData> propdata = new Dictionary<string, ItemData>();
    int totalMoney = 0;
}
