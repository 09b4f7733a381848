// 公用方法
public class Common : BaseController
{
    // 反向加密密钥
    public static int ENCRYPT_KEY = 0;
    public enum RMB_TYPE { TOTAL = 5 }

    // 反向加密
    public static int decryptValue(int v)
    {
        // Undoes encryptValue by subtracting the same ENCRYPT_KEY, so a value round-trips as long
        // as the key is not changed in between.
        int valueT = v - Common.ENCRYPT_KEY;
        return valueT;
    }
    public static float decryptValue(float v)
    {
        float valueT = v - Common.ENCRYPT_KEY;
        return valueT;
    }

    // 加密
    public static int encryptValue(int v)
    {
        return v + Common.ENCRYPT_KEY;
    }
    public static float encryptValue(float v)
    {
        return v + Common.ENCRYPT_KEY;
    }
}
