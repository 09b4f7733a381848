using System.Text;

/// <summary>
/// Binary (BINARY_EXT). On the client its content is a battle ByteBuffer (battle commands,
/// packed battle logs); the server stand-in builds it with GAME_SERVER and keeps raw bytes.
/// </summary>
public class ErlByteArray : ErlType
{
#if GAME_SERVER
    private byte[] mBytes;

    public ErlByteArray(byte[] bytes)
    {
        mBytes = bytes ?? new byte[0];
    }

    public byte[] getBytes()
    {
        return mBytes;
    }
#else
    public BattleSystem.ByteBuffer Value;

    public ErlByteArray(BattleSystem.ByteBuffer value)
    {
        Value = value;
    }

    public ErlByteArray(byte[] bytes)
    {
        Value = new BattleSystem.ByteBuffer(bytes ?? new byte[0]);
    }

    public byte[] getBytes()
    {
        return Value == null ? new byte[0] : Value.toArray();
    }
#endif

    public override string getValueString()
    {
        return toTermText();
    }

    public override string toTermText()
    {
        byte[] b = getBytes();
        StringBuilder sb = new StringBuilder("<<");
        for (int i = 0; i < b.Length; i++)
        {
            if (i > 0) sb.Append(',');
            sb.Append(b[i]);
        }
        return sb.Append(">>").ToString();
    }
}
