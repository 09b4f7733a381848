/*
 * Appends big-endian shorts, ints and length-prefixed UTF-8 strings to a growing byte list and
 * reads them back through a separate cursor. Writes always go to the end, whatever Position is.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BattleSystem
{
	/// <summary>Big-endian byte buffer for battle commands; strings are a short byte length then UTF-8.</summary>
	public class ByteBuffer
	{
		private readonly List<byte> mData;
		private int mPos;

		public ByteBuffer() { mData = new List<byte>(); }
		public ByteBuffer(byte[] data) { mData = new List<byte>(data ?? new byte[0]); }

		public int Length { get { return mData.Count; } }
		public int Position { get { return mPos; } set { mPos = value; } }

		/// <summary>
		/// Keeps only the low 16 bits of v.
		/// </summary>
		public void writeShort(int v) { mData.Add((byte)(v >> 8)); mData.Add((byte)v); }
		public void writeInt(int v) { mData.Add((byte)(v >> 24)); mData.Add((byte)(v >> 16)); mData.Add((byte)(v >> 8)); mData.Add((byte)v); }
		public void writeString(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s ?? "");
			writeShort(b.Length);
			mData.AddRange(b);
		}

		public short readShort()
		{
			// Sign-extends, so bytes FF FF read as -1.
			short v = (short)((mData[mPos] << 8) | mData[mPos + 1]);
			mPos += 2;
			return v;
		}
		public int readInt()
		{
			int v = (mData[mPos] << 24) | (mData[mPos + 1] << 16) | (mData[mPos + 2] << 8) | mData[mPos + 3];
			mPos += 4;
			return v;
		}
		public string readString()
		{
			// The ushort cast reads the prefix as 0 to 65535, so lengths above 32767 do not come
			// out negative.
			int len = (ushort)readShort();
			string s = Encoding.UTF8.GetString(mData.GetRange(mPos, len).ToArray());
			mPos += len;
			return s;
		}

		public byte[] toArray() { return mData.ToArray(); }
	}
}
