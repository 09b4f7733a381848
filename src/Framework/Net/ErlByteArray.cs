using System.Text;

/// <summary>
/// Binary (BINARY_EXT). Its content is a battle ByteBuffer (battle commands, packed battle logs).
/// </summary>
public class ErlByteArray : ErlType
{
    readonly BattleSystem.ByteBuffer mValue;

    /// <summary>A reader of the content from its start, each time it is asked for: a stored battle log (a replay's
    /// commands) reads whole again when the replay is played again.</summary>
    public BattleSystem.ByteBuffer Value { get { return new BattleSystem.ByteBuffer(getBytes()); } }

    public ErlByteArray(BattleSystem.ByteBuffer value)
    {
        mValue = value;
    }

    public ErlByteArray(byte[] bytes)
    {
        mValue = new BattleSystem.ByteBuffer(bytes ?? new byte[0]);
    }

    public byte[] getBytes()
    {
        return mValue == null ? new byte[0] : mValue.toArray();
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
