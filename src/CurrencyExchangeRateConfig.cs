/// <summary>
/// Currency row with a float rate, an integer diamond rate and a key code.
/// </summary>
public class CurrencyExchangeRateConfig : GameConfigData
{
    public string id;
    public float rate;
    public int rateForDiamond;
    public string keyCode;
}
