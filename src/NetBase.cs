/*
 * TCP client base on a raw Socket that frames each message with a 7-byte header made of a 16-bit
 * command, a one-byte package index and a 32-bit body length. Connect starts an asynchronous
 * connect, and the connect callback starts a receive loop that reads a header, then its body,
 * hands the complete message to the overridable dataHandler and starts over. The framing state
 * lives in private fields that resetData restores before each connection and after each message.
 * Subclasses hook in through dataHandler, ConnectTimeout and the virtual Send and Disconnect.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class NetBase : GameEvent
{
    protected const ushort PACKAGE_HEAD_LENGTH = 7;
    protected Socket socket;
    protected int port = 0;
    protected string address = "";

    public bool Connected
    {
        get
        {
            return socket != null && socket.Connected;
        }
    }

    public void Connect(string address, int port, int wait = -1)
    {
        if (socket != null)
        {
            Disconnect();
        }
        resetData();
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket.BeginConnect(address, port, connectCallback, null);
        this.port = port;
        this.address = address;
        // With a positive wait, a one-shot timer fires after wait milliseconds and calls
        // ConnectTimeout only if this same socket is still current and unconnected, so a socket
        // from a later Connect is not touched.
        if (wait > 0)
        {
            Socket connecting = socket;
            new Timer((callback) => { if (connecting == socket && !connecting.Connected) ConnectTimeout(); }, this, wait, 0);
        }
    }

    protected virtual void ConnectTimeout()
    {
        Disconnect();
    }
    /// <summary>
    /// 断线重连
    /// </summary>
    /// <param name="wait">重连超时时间</param>
    public bool Reconnect(ushort wait)
    {
        // Port and address are set only by Connect, so Reconnect returns false until Connect has
        // been called once.
        if (port != 0 && address != "")
        {
            if (Connected)
            {
                Disconnect();
            }
            this.Connect(address, port, wait);
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual void Disconnect()
    {
        try
        {
            if (socket.Connected)
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Disconnect(false);
            }
            socket.Close();
        }
        catch (Exception e)
        {
            Log.error(e.Message, e.StackTrace);
        }
    }

    public virtual void Send(byte[] content, short cmd)
    {
        // Example: 10 bytes of content give a 17-byte buffer with cmd in bytes 0-1, the index in
        // byte 2, the length 10 in bytes 3-6 and the body from byte 7 on; BitConverter uses the
        // machine's byte order.
        byte[] buffer = new byte[content.Length + PACKAGE_HEAD_LENGTH];
        BitConverter.GetBytes(cmd).CopyTo(buffer, 0);
        buffer[2] = mPackageIndex;
        BitConverter.GetBytes(content.Length).CopyTo(buffer, 3);
        content.CopyTo(buffer, PACKAGE_HEAD_LENGTH);
        socket.Send(buffer);
    }

    public virtual void Send(short cmd)
    {
        byte[] buffer = new byte[PACKAGE_HEAD_LENGTH];
        BitConverter.GetBytes(cmd).CopyTo(buffer, 0);
        buffer[2] = mPackageIndex;
        BitConverter.GetBytes(0).CopyTo(buffer, 3);
        socket.Send(buffer);
    }

    protected virtual void connectCallback(IAsyncResult rst)
    {
        if (socket.Connected)
        {
            receive();
            socket.EndConnect(rst);
        }
        else
        {
        }
    }

    byte mPackageIndex = 0;

    byte[] mData = null;
    int mReadLength = 0;
    int mLength = PACKAGE_HEAD_LENGTH;
    short mCmd = 0;
    byte mIndex = 0;
    bool mIsReadHead = false;

    void receive()
    {
        if (mData == null) mData = new byte[mLength];

        // Reads into mData from mReadLength and asks only for the bytes still missing, so a short
        // read continues where the last one stopped.
        socket.BeginReceive(mData, mReadLength, mLength - mReadLength, SocketFlags.None, receiveCallback, null);
    }

    void receiveCallback(IAsyncResult ar)
    {
        if (!socket.Connected) return;
        int readLength = 0;
        try
        {
            readLength = socket.EndReceive(ar);
        }
        catch (Exception)
        {
            Log.error("接收消息异常");
            Disconnect();
            return;
        }
        mReadLength += readLength;
        // Zero bytes read means the peer closed the connection.
        if (readLength == 0)
        {
            Disconnect();
        }
        else if (mReadLength < mLength)
        {
            receive();
        }
        else
        {
            if (!mIsReadHead)
            {
                mCmd = BitConverter.ToInt16(mData, 0);
                mIndex = mData[2];
                // The header's length field becomes the next read size, so the following receive
                // reads exactly the body.
                mLength = BitConverter.ToInt32(mData, 3);
                if (mLength < 0)
                {
                    Log.error("接收消息长度异常", mLength);
                    Disconnect();
                    return;
                }
                mIsReadHead = true;
                mData = null;
                mReadLength = 0;
                // A zero-length body has no bytes to wait for, so dataHandler is called at once
                // with null data and the next header is read.
                if (mLength == 0)
                {
                    dataHandler(mData, mCmd);
                    resetData();
                }
                receive();
            }
            else
            {
                dataHandler(mData, mCmd);
                resetData();
                receive();
            }
        }
    }

    void resetData()
    {
        mIsReadHead = false;
        mLength = PACKAGE_HEAD_LENGTH;
        mData = null;
        mReadLength = 0;
        mCmd = 0;
        mIndex = 0;
    }

    protected virtual void dataHandler(byte[] data, short cmd)
    {

    }

    void encrypt(byte[] bytes, byte key)
    {
        for (ushort i = 0; i < bytes.Length; i++)
        {
            bytes[i] = (byte)(bytes[i] ^ key);
        }
    }
}
