/// <summary>
/// Row mapping an integer level to an integer stage value.
/// </summary>
public class SharasojyuNpcStageConfig : GameConfigData
{
    public int Lv;  //  等级
    public int Stage;   // 阶级
}
