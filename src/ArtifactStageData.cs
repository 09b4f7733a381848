/// <summary>
/// Strength artifact stage data.
/// </summary>
public class ArtifactStageData
{
    /// <summary>
    /// The stage config key, which is also this stage's key in ArtifactModel.artifactStageDatas.
    /// </summary>
    public string sid;
    public ArtifactStageConfig baseData;
    /// <summary>
    /// Cached result of the open check.
    /// </summary>
    private bool enabel = false;

    /// <summary>
    /// Once true, the getter returns the cache without checking again. While false, it asks the
    /// model on every read, looking this stage up by sid. UpdataArtifactInfo assigns it through the
    /// setter to refresh the cache.
    /// </summary>
    public bool Enabel
    {
        get {
            if (enabel)
                return enabel;
            ArtifactStageData stageData = null;
            ArtifactModel.inst.artifactStageDatas.TryGetValue(sid, out stageData);
            enabel = ArtifactModel.inst.CheckStageDataEnabel(stageData);
            return enabel;
        }
        set => enabel = value;
    }

    /// <summary>
    /// Starts with a level-0 placeholder for each artifactIds entry. UpdataArtifactInfo swaps owned
    /// artifacts in by sid.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, ArtifactData> artifactDatas = new System.Collections.Generic.Dictionary<string, ArtifactData>();

    public ArtifactStageData(string id)
    {
        sid = id;
        baseData = GameConfig.get<ArtifactStageConfig>(id);
        artifactDatas.Clear();
        for (int i = 0; i < baseData.artifactIds.Length; i++)
        {
            artifactDatas.Add(baseData.artifactIds[i], new ArtifactData(baseData.artifactIds[i]));
        }
    }

    /// <summary>
    /// The sum of all artifact levels in the stage, which CheckStageDataEnabel compares with other
    /// stages' requirements. Example: levels 10 and 15 give 25.
    /// </summary>
    public int progress
    {
        get
        {
            int ret = 0;
            foreach (var val in artifactDatas)
            {
                ret = ret + val.Value.level;
            }
            return ret;
        }
    }
}
