/*
 * Runs a single TCP client connection that sends queued requests and matches replies to them by a
 * type string. Update, called each frame on the main thread, writes at most one queued message or
 * starts one asynchronous read, then handles at most one complete reply and checks timeouts. The
 * read callback runs off the main thread: it gathers bytes in rcList, cuts them into whole
 * messages by their length prefixes and hands them over through resQueue under a lock. A reply
 * completes the oldest pending request of the same type, by event or callback, and a request
 * unanswered for deftimeout seconds is completed with null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public class TCPSendNode
{
    public byte[] mData;

    public bool useEvent;
    public Action<byte[]> callback;


    /// <summary>
    /// time is the moment of queuing, so the timeout counts from SendMsg, not from the actual
    /// write.
    /// </summary>
    public TCPSendNode(string type, byte[] dat, float time)
    {
        mData = dat;
        mType = type;
        rcTime = time;
    }


    public string mType { get; private set; }
    public float rcTime { get; private set; }


    public void Clear()
    {
        mData = null;
        callback = null;
    }
}


/// <summary>
/// TCP客户端管理，用于TCP通讯。
/// 
/// 继承自MonoBehaviour
/// </summary>
public class TCPManager : MonoBehaviour
{
    TcpClient mClient;
    NetworkStream rwStream;

    Queue<TCPSendNode> sendQueue;      // 等待发送的数据
    List<TCPSendNode> handleList;      // 等待获取返回的数据

    Queue<byte[]> resQueue;            // 读取到的数据（每项一条完整消息）
    List<byte> rcList = new List<byte>();   // 已读取但还不成一条完整消息的数据

    byte[] bufData;
    const int BUF_SIZE = 128;          // buf大小

    bool bInit = false;
    bool isReading = false;

    float deftimeout = 10;            // 默认超时时间10s


    public static TCPManager Instance { get; private set; }


    #region Init
    void Awake()
    {
        Instance = this;

        sendQueue = new Queue<TCPSendNode>();
        handleList = new List<TCPSendNode>();
        resQueue = new Queue<byte[]>();
    }


    void OnDestroy()
    {
        Instance = null;

        if(rwStream != null)
        {
            rwStream.Close();
        }

        if (mClient != null)
        {
            mClient.Close();
        }
    }
    #endregion


    #region Public Method
    public void ConnectToServer(string ip, int port)
    {
        // bInit guards against a second connection; it is set only after the constructor connects,
        // so a failed attempt can be retried.
        if (bInit)
        {
            Debug.LogWarning("请不要重复创建TCP连接。");
            return;
        }

        try
        {
            // This TcpClient constructor connects synchronously, so the main thread waits until
            // the connection succeeds or fails.
            mClient = new TcpClient(ip, port);
            rwStream = mClient.GetStream();
            Debug.Log("TCP连接成功。");

            bInit = true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("TCP创建错误：" + e);
        }
    }


    public void CloseClient()
    {
        rwStream.Close();
        mClient.Close();
        rcList.Clear();

        bInit = false;
        Debug.Log("关闭TCP连接。");
    }


    void Update()
    {
        if (mClient == null)
        {
            return;
        }

        // Writing takes priority: while messages are queued no new read is started, and only one
        // message is written per frame.
        if (rwStream.CanWrite && sendQueue.Count > 0)
        {
            try
            {
                TCPSendNode node = sendQueue.Dequeue();

                if (node.useEvent || node.callback != null)
                {
                    handleList.Add(node);       // 写入失败时也等待，超时后通知
                }

                rwStream.Write(node.mData, 0, node.mData.Length);
                // Dropping the payload after the write leaves only the type, time and notification
                // target in the pending node.
                node.mData = null;
            }
            catch (Exception e)
            {
                Debug.LogWarning("TCP写入错误：" + e);
            }
        }
        else if (rwStream.CanRead && rwStream.DataAvailable && !isReading)
        {
            // isReading prevents a second BeginRead before ReceiveAsyncCB has finished with
            // bufData; a fresh buffer is made for each read.
            bufData = new byte[BUF_SIZE];
            isReading = true;

            rwStream.BeginRead(bufData, 0, bufData.Length, ReceiveAsyncCB, null);
        }

        // Only one reply is handled per frame, so a burst of replies is spread over several
        // frames.
        if (resQueue.Count > 0)
        {
            byte[] data;
            lock (resQueue) data = resQueue.Dequeue();

            byte[] typeData;
            int pos = ByteTool.PullBytesFromByteArr(data, 0, out typeData);
            string type = Encoding.UTF8.GetString(typeData);

            // A reply whose type matches no pending request is discarded after its type is read.
            TCPSendNode sNode = GetAndRemoveSendNode(type);

            if (sNode != null)
            {
                byte[] content;
                ByteTool.PullBytesFromByteArr(data, pos, out content);

                if(sNode.useEvent)
                {
                    EventManager.TriggerEvent(type, null, content);
                }
                else if(sNode.callback != null)
                {
                    sNode.callback(content);
                }

                sNode.Clear();
            }
        }

        CheckTimeOut();
    }


    /// <summary>
    /// Example: with deftimeout 10, a request queued at Time.time 3 times out at the first check
    /// where Time.time is 13 or later; the notification then carries null, so handlers must accept
    /// a null payload.
    /// </summary>
    void CheckTimeOut()
    {
        int listCount = handleList.Count;
        TCPSendNode sNode = null;

        for (int a = 0; a < listCount; a++)
        {
            sNode = handleList[a];

            if(Time.time - sNode.rcTime >= deftimeout)  // 当等待时间超过了超时时间即认定为超时
            {
                // 超时，不再等待
                handleList.RemoveAt(a); --listCount; --a;

                // After RemoveAt, both a and listCount step back so the element shifted into slot
                // a is not skipped.
                if (sNode.useEvent)
                {
                    EventManager.TriggerEvent(sNode.mType, null, null);
                }
                else if (sNode.callback != null)
                {
                    sNode.callback(null);
                }

                sNode.Clear();
            }
        }
    }
    #endregion


    #region Private Method
    /// <summary>
    /// Runs on a thread-pool thread when BeginRead completes. It drains everything currently
    /// available with blocking Reads into rcList, then moves each complete message into resQueue
    /// and leaves a partial one for the next read. Any exception is only logged, and isReading is
    /// cleared in every case so Update can start another read.
    /// </summary>
    private void ReceiveAsyncCB(IAsyncResult ar)
    {
        try
        {
            List<byte> list = rcList;

            int readCount = rwStream.EndRead(ar);
            AddArrToList(bufData, list, readCount);

            while (rwStream.DataAvailable)
            {
                readCount = rwStream.Read(bufData, 0, BUF_SIZE);
                AddArrToList(bufData, list, readCount);
            }

            // 逐条取出完整的消息，不完整的留待下次读取
            int msgLen;
            while ((msgLen = GetMsgLength(list)) > 0)
            {
                lock (resQueue) resQueue.Enqueue(list.GetRange(0, msgLen).ToArray());
                list.RemoveRange(0, msgLen);
            }
            bufData = null;
        }
        catch (Exception e)
        {
            Debug.LogWarning("TCP读取错误：" + e);
        }

        isReading = false;
    }


    // 一条消息：类型（长度+数据）、内容（长度+数据）、结束符，同ByteTool.CombinData("sb")；不完整时返回0
    int GetMsgLength(List<byte> ls)
    {
        int pos = 0;

        for (int a = 0; a < 2; a++)
        {
            if (ls.Count < pos + 4)
            {
                return (0);
            }

            // Each of the two fields is a 4-byte length plus that many bytes, so pos skips the
            // type and then the content. Example: type length 2 and content length 3 give pos 13,
            // and 14 bytes are needed with the terminator, so a 14-byte list returns 14 and a
            // 13-byte list returns 0.
            pos += 4 + BitConverter.ToInt32(ls.GetRange(pos, 4).ToArray(), 0);
        }

        return (ls.Count > pos) ? (pos + 1) : (0);
    }


    void AddArrToList(byte[] src, List<byte> dst, int count)
    {
        if (count <= 0)
        {
            return;
        }

        // A short read copies only count bytes; a full read adds the whole buffer, which then
        // holds exactly count bytes.
        if (count < BUF_SIZE)
        {
            ArrCpyToList(dst, src, count);
        }
        else
        {
            dst.AddRange(src);
        }
    }


    void ArrCpyToList(List<byte> ls, byte[] arr, int size)
    {
        for (int a = 0; a < size; a++)
        {
            ls.Add(arr[a]);
        }
    }


    /// <summary>
    /// Queues a request whose reply goes to cb; with a null cb the request is not tracked, and any
    /// reply to it is dropped.
    /// </summary>
    public void SendMsg(string sdType, byte[] sendData, Action<byte[]> cb)
    {
        TCPSendNode node = new TCPSendNode(sdType, sendData, Time.time);
        node.callback = cb;
        sendQueue.Enqueue(node);
    }


    /// <summary>
    /// With useEvent, the reply or timeout is raised as an event named sdType; without it, the
    /// request is sent untracked.
    /// </summary>
    public void SendMsg(string sdType, byte[] sendData, bool useEvent = false)
    {
        TCPSendNode node = new TCPSendNode(sdType, sendData, Time.time);
        node.useEvent = useEvent;
        sendQueue.Enqueue(node);
    }


    /// <summary>
    /// Returns the earliest pending node of that type, so replies of one type complete requests in
    /// the order they were written.
    /// </summary>
    TCPSendNode GetAndRemoveSendNode(string type)
    {
        int listCount = handleList.Count;
        TCPSendNode node = null;

        for(int a = 0; a < listCount; a++)
        {
            node = handleList[a];
            
            if(node.mType == type)
            {
                handleList.RemoveAt(a);
                return node;
            }
        }

        return null;
    }
    #endregion
}
