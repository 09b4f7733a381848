/// <summary>
/// One discount stage: a purchase-count threshold and a discount that reads back as the stored
/// value divided by 100.
/// </summary>
public class NumStageData
{
    public int times;
    private float _discount;

    //折扣
    public float discount
    {
        get { return _discount / 100f; }
        set { _discount = value; }
    }
}
