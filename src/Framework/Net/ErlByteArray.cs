using System.Text;

/// <summary>
/// Binary (BINARY_EXT). Its content is a battle ByteBuffer (battle commands, packed battle logs).
/// </summary>
public class ErlByteArray : ErlType
{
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
