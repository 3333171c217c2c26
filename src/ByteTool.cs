/*
 * Writes primitive values into a byte array at a cursor and reads them back. Each Push or Pull
 * method returns the position just past the bytes it handled, so calls can be chained. Values go
 * through BitConverter, so byte order is that of the running machine and both ends must share it.
 * Byte arrays and strings are framed as a 4-byte Int32 length followed by the data. CombinData
 * builds a whole message from a string of type codes, sizing the buffer in a first pass and
 * filling it in a second.
 */
using System;
using System.Text;
using UnityEngine;

public class ByteTool
{
    /// <summary>
    /// Copies size bytes with no bounds checks of its own, so an out-of-range index throws from the
    /// array access; returns dp + size, the next write position.
    /// </summary>
    public static int CopyTo(byte[] dst, int dp, byte[] src, int sp, int size)
    {
        for (int a = 0; a < size; a++)
        {
            dst[a + dp] = src[a + sp];
        }

        return (dp + size);
    }


    public static int PushInt32ToByteArr(byte[] arr, int pos, int val)
    {
        byte[] val_arr = BitConverter.GetBytes(val);
        // GetBytes yields 4 bytes for an int, so this returns pos + 4; the other Push methods
        // follow the same pattern with 4 or 8 bytes.
        return (CopyTo(arr, pos, val_arr, 0, val_arr.Length));
    }


    /// <summary>
    /// Reads 4 bytes at pos, and BitConverter throws if fewer than 4 remain; the fixed 4 added to
    /// pos matches what the Push counterpart wrote.
    /// </summary>
    public static int PullInt32FromByteArr(byte[] arr, int pos, out int val)
    {
        val = BitConverter.ToInt32(arr, pos);
        return (pos + 4);
    }


    public static int PushInt64ToByteArr(byte[] arr, int pos, long val)
    {
        byte[] val_arr = BitConverter.GetBytes(val);
        return (CopyTo(arr, pos, val_arr, 0, val_arr.Length));
    }


    public static int PullInt64FromByteArr(byte[] arr, int pos, out long val)
    {
        val = BitConverter.ToInt64(arr, pos);
        return (pos + 8);
    }


    public static int PushUInt32ToByteArr(byte[] arr, int pos, uint val)
    {
        byte[] val_arr = BitConverter.GetBytes(val);
        return (CopyTo(arr, pos, val_arr, 0, val_arr.Length));
    }


    public static int PullUInt32FromByteArr(byte[] arr, int pos, out uint val)
    {
        val = BitConverter.ToUInt32(arr, pos);
        return (pos + 4);
    }


    public static int PushUInt64ToByteArr(byte[] arr, int pos, ulong val)
    {
        byte[] val_arr = BitConverter.GetBytes(val);
        return (CopyTo(arr, pos, val_arr, 0, val_arr.Length));
    }


    public static int PullUInt64FromByteArr(byte[] arr, int pos, out ulong val)
    {
        val = BitConverter.ToUInt64(arr, pos);
        return (pos + 8);
    }


    public static int PushFloatToByteArr(byte[] arr, int pos, float val)
    {
        byte[] val_arr = BitConverter.GetBytes(val);
        return (CopyTo(arr, pos, val_arr, 0, val_arr.Length));
    }


    public static int PullFloatFromByteArr(byte[] arr, int pos, out float val)
    {
        val = BitConverter.ToSingle(arr, pos);
        return (pos + 4);
    }


    public static int PushDoubleToByteArr(byte[] arr, int pos, double val)
    {
        byte[] val_arr = BitConverter.GetBytes(val);
        return (CopyTo(arr, pos, val_arr, 0, val_arr.Length));
    }


    public static int PullDoubleFromByteArr(byte[] arr, int pos, out double val)
    {
        val = BitConverter.ToDouble(arr, pos);
        return (pos + 8);
    }
        

    /// <summary>
    /// Writes len as a 4-byte prefix and then the first len bytes of vals, using 4 + len bytes;
    /// example: len 3 at pos 10 fills bytes 10 to 16 and returns 17.
    /// </summary>
    public static int PushBytesToByteArr(byte[] arr, int pos, byte[] vals, int len)
    {
        pos = PushInt32ToByteArr(arr, pos, len);
        return (CopyTo(arr, pos, vals, 0, len));
    }


    /// <summary>
    /// Reverses PushBytesToByteArr. On a negative length, or a length running past the end of arr,
    /// it logs an error, sets vals to null and returns 0, so callers chaining the position must
    /// check vals rather than the returned position alone.
    /// </summary>
    public static int PullBytesFromByteArr(byte[] arr, int pos, out byte[] vals)
    {
        int len;
        pos = PullInt32FromByteArr(arr, pos, out len);

        if(len < 0)
        {
            Debug.LogError("错误：读取长度异常，值为：" + len);
            vals = null;
            return (0);
        }

        if(pos + len > arr.Length)
        {
            Debug.LogError("错误：需要提取数据范围超出最大值！当前位置：" + pos + 
                " 需求提取值：" + len + " 实际最大值：" + arr.Length);
            vals = null;
            return (0);
        }

        vals = new byte[len];
        CopyTo(vals, 0, arr, pos, len);
        return (pos + len);
    }


    public static void ReplaceChar(byte[] arr, char val, char to)
    {
        // Convert.ToByte throws OverflowException for characters above 255, so only single-byte
        // characters can be swapped.
        byte bVal = Convert.ToByte(val);
        byte bTo = Convert.ToByte(to);

        int len = arr.Length;
        for(int a = 0; a < len; a++)
        {
            if (arr[a] == bVal)
            {
                arr[a] = bTo;
            }
        }
    }


    /// <summary>
    /// Logs each byte in decimal followed by an underscore, e.g. {1, 2} gives "1_2_  len=2".
    /// </summary>
    public static void PrintByteValue(byte[] dat)
    {
        string line = string.Empty;
        foreach(byte b in dat)
        {
            line += b + "_";
        }

        Debug.Log(line + "  len=" + dat.Length);
    }


    /// <summary>
    /// picture holds one code per argument: 'i' int, '4' uint, '8' ulong, 'b' byte[], 's' string
    /// sent as UTF-8 bytes. The cast for each code must match the argument's boxed type or an
    /// InvalidCastException is thrown, and any other code takes no space and writes nothing.
    /// Returns null when picture is null or its length differs from the argument count.
    /// </summary>
    public static byte[] CombinData(string picture, params object[] datas)
    {
        if(picture == null)
        {
            return (null);
        }

        if(picture.Length != datas.Length)
        {
            return (null);
        }

        int pLen = picture.Length;
        int size = 0;

        for(int a = 0; a < pLen; a++)
        {
            char choose = picture[a];

            if(choose == 'i')
            {
                size += 4;
            }
            else if (choose == '4')
            {
                size += 4;
            }
            else if (choose == '8')
            {
                size += 8;
            }
            else if(choose == 'b')
            {
                // 额外的四字节表示数组长度
                size += ((byte[])datas[a]).Length + 4;
            }
            else if(choose == 's')
            {
                // 额外的四字节表示数组长度
                byte[] bArr = UTF8Encoding.UTF8.GetBytes((string)datas[a]);
                size += bArr.Length + 4;
                // Replaces the string with its encoded bytes in datas so the second pass can treat
                // 's' like 'b'; this changes the caller's array when one is passed directly as the
                // params argument.
                datas[a] = bArr;
            }
        }

        // 最后一位表示结束符
        byte[] res = new byte[size + 1];
        // Example: picture "sb" with a 2-byte string and a 3-byte array gives size (4+2)+(4+3) =
        // 13 and a 14-byte result whose last byte is the 0 terminator.
        int pos = 0;
        for(int a = 0; a < pLen; a++)
        {
            char choose = picture[a];

            if(choose == 'i')
            {
                pos = PushInt32ToByteArr(res, pos, (int)datas[a]);
            }
            else if (choose == '4')
            {
                pos = PushUInt32ToByteArr(res, pos, (uint)datas[a]);
            }
            else if (choose == '8')
            {
                pos = PushUInt64ToByteArr(res, pos, (ulong)datas[a]);
            }
            else if (choose == 'b' || choose == 's')
            {
                byte[] tArr = (byte[])datas[a];
                pos = PushBytesToByteArr(res, pos, tArr, tArr.Length);
            }
        }

        // A new byte array is already zeroed, so this only makes the terminator explicit; after
        // the loop pos equals size.
        res[size] = 0;
        return (res);
    }
}
