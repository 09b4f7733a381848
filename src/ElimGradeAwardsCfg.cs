/*
 * Config that pairs a grade with its list of award entries.
 */
using System.Collections.Generic;

public class ElimGradeAwardsCfg
{
    public int grade;
    public List<AwardData> awards;
}
