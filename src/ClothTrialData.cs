/*
 * Per-row data kept on a difficulty row so RefreshQO can rebuild its sweep button; Open checks the
 * pass record against diff-1 and limitLv.
 */
using UnityEngine;

public class ClothTrialData : MonoBehaviour
{
    public int limitLv;
    public int diff;
    public int needVip;
    public string chapterId;
    public string[] diffData;
    public int needLevel;
    public bool Open()
    {
        return ClothTrialModel.s_instance.GetDiffPass(chapterId, diff-1, limitLv);
    }
}
