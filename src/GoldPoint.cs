/// <summary>
/// One result entry; cost and get are kept as strings and strike is the crit multiplier.
/// </summary>
public class GoldPoint
{
    public string cost;//点现消耗
    public string get;//点现 获得
    public int strike;//暴击几倍
    public int doubleCount;//双加点
}
