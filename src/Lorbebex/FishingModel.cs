/*
 * Award tier data used by the fishing parser and views: a score threshold with its items, and a
 * rank range with its items.
 */
using System.Collections.Generic;

namespace Lorbebex
{
    public class SFAwardData
    {
        public int score;//积分数量
        public List<AwardData> datas;
    }

    /// <summary>
    /// 排行内容
    /// </summary>
    public class FWAwardRankData
    {
        public int rankmin;
        public int rankmax;
        public List<AwardData> giveItems;
        /// <summary>
        /// Defaults leave rankmin and rankmax at 0 and giveItems empty but not null.
        /// </summary>
        public FWAwardRankData()
        {
            rankmin = 0;
            rankmax = 0;
            giveItems = new List<AwardData>();
        }
    }
}
