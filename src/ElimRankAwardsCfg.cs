/*
 * Config that gives the award data for ranks between rankRangeMin and rankRangeMax.
 */
using System.Collections.Generic;

public class ElimRankAwardsCfg
{
    public int rankRangeMin;
    public int rankRangeMax;
    public List<AwardData> datas;
}
