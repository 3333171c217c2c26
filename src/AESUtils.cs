/*
 * Encrypts and decrypts strings with Rijndael (AES) using the library defaults, CBC with PKCS7
 * padding, a fixed IV, and keys taken from device identity, with ciphertext passed around as
 * Base64. Encrypt always uses the hash of Unity's device unique identifier. Decrypt first prefers
 * a deviceID stored in a saved DeviceKey file. If decryption throws, Decrypt retries with keys
 * hashed from the Android telephony device ID, then the Android ID, then the wlan0 MAC address.
 */
using System;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;

public class AESUtils
{
    static string key = null;
    /// <summary>
    /// Fixed 16-byte IV shared by every encryption and decryption; changing it makes all existing
    /// ciphertext unreadable.
    /// </summary>
    static byte[] vertor = new byte[] { 18, 52, 86, 120, 144, 171, 205, 239, 18, 52, 86, 120, 144, 171, 205, 239 };

    /// <summary>
    /// With isLoad true, uses deviceID from Save/User/DeviceKey.unity3d when that file exists and
    /// Load2 succeeds; in every other case it hashes SystemInfo.deviceUniqueIdentifier. Either way
    /// the result is also stored in the static key field.
    /// </summary>
    static string GetKey(bool isLoad)
    {
        if (isLoad)
        {
            string devicePath = Paths.savePath + "Save/User/DeviceKey.unity3d";
            if (File.Exists(devicePath))
            {
                DeviceKey myKey;
                if (SaveOrLoad.Load2<DeviceKey>(devicePath, false, out myKey, initClient.GetInstance().GetZipEncryptCode(), initClient.GetInstance().GetZipEncryptCode()))
                {
                    key = myKey.deviceID;
                    return key;
                }
            }
        }
        key = MD5Hash.Get(SystemInfo.deviceUniqueIdentifier);
        return key;
    }

    /// <summary>
    /// 加密字符串
    /// </summary>
    /// <param name="input">需要加密的字符串</param>
    /// <returns></returns>
    public static string Encrypt(string input)
    {
        // Decrypt's first attempt uses this same key only when no saved DeviceKey loads or its
        // deviceID equals this hash; its fallback keys come from other identifiers.
        return Encrypt(input, GetKey(false));
    }

    public static string Encrypt(string input, string key)
    {
        // Null is treated as empty, which still yields one full 16-byte padded block.
        if (input == null)
            input = string.Empty;
        //分组加密算法
        SymmetricAlgorithm des = Rijndael.Create();
        byte[] inputByteArray = Encoding.UTF8.GetBytes(input);//得到需要加密的字节数组	
        //设置密钥及密钥向量
        des.Key = Encoding.UTF8.GetBytes(key);
        des.IV = vertor;
        byte[] cipherBytes = null;
        using (MemoryStream ms = new MemoryStream())
        {
            using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
            {
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                // Read after FlushFinalBlock, because that call writes the padded last block.
                cipherBytes = ms.ToArray();//得到加密后的字节数组
                cs.Close();
                ms.Close();
            }
        }
        return Convert.ToBase64String(cipherBytes);
    }

    /// <summary> 
    /// 解密字符串
    /// </summary> 
    /// <param name="input">加密字符串</param> 
    public static string Decrypt(string input)
    {
        return Decrypt(input, GetKey(true));
    }

    public static string Decrypt(string input, string key1)
    {
        bool errorKey = false;
        int keyIndex = 0;
        byte[] decryptBytes;
        string key = key1;
        do
        {
            errorKey = false;
            // Attempt 0 keeps key1, and attempts 1 to 3 swap in a fallback key. These lookups run
            // outside the try, so an exception they raise leaves Decrypt instead of moving on to
            // the next key.
            if (keyIndex == 1)
            {
                key = DeviceIDMD5Key();
            }
            else if (keyIndex == 2)
            {
                key = AndroidIDMD5Key();
            }
            else if (keyIndex == 3)
            {
                key = MacAddressMD5Key();
            }

            // Malformed Base64 throws to the caller rather than causing a retry. The buffer is as
            // long as the ciphertext, which is never shorter than the plaintext.
            byte[] cryptBytes = Convert.FromBase64String(input);
            decryptBytes = new byte[cryptBytes.Length];
            try
            {
                SymmetricAlgorithm des = Rijndael.Create();
                des.Key = Encoding.UTF8.GetBytes(key);
                des.IV = vertor;

                using (MemoryStream ms = new MemoryStream(cryptBytes))
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        // With throwOnEndOfStream false, a short read returns without error and
                        // leaves the tail of the buffer zero.
                        cs.ReadAtLeast(decryptBytes, decryptBytes.Length, false);
                        cs.Close();
                        ms.Close();
                    }

                }
            }
            catch (Exception e)
            {
                errorKey = true;
                Debug.LogWarning("DecryptException=" + e.ToString());
                keyIndex++;
                // After the fourth failure the loop ends, and whatever the last buffer holds is
                // decoded and returned.
                if (keyIndex == 4)
                {
                    errorKey = false;
                }
            }
            finally
            { }
        } while (errorKey);

        // Strips the zeros left in the oversized buffer. For example, a 5-byte text decrypts from
        // 16 bytes, which leaves 11 zeros to remove. NUL characters inside the original text are
        // removed as well.
        return Encoding.UTF8.GetString(decryptBytes).Replace("\0", String.Empty);
    }

    /// <summary>
    /// An exception from getDeviceId or a null result becomes an empty string before the two
    /// hashing steps.
    /// </summary>
    static string DeviceIDMD5Key()
    {
        string uniqueId = string.Empty;
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass context = new AndroidJavaClass("android.content.Context");
        string TELEPHONY_SERVICE = context.GetStatic<string>("TELEPHONY_SERVICE");
        AndroidJavaObject phoneManager = currentActivity.Call<AndroidJavaObject>("getSystemService", TELEPHONY_SERVICE);
        bool error = false;
        try
        {
            uniqueId = phoneManager.Call<string>("getDeviceId");
        }
        catch (System.Exception)
        {
            error = true;
        }
        if (uniqueId == null)
        {
            uniqueId = string.Empty;
        }
        return MD5Hash.Get(getMd5Hash(uniqueId));
    }

    /// <summary>
    /// Only a null ANDROID_ID is mapped to empty; exceptions here are not caught.
    /// </summary>
    static string AndroidIDMD5Key()
    {
        string id = string.Empty;

        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        string ANDROID_ID = secure.GetStatic<string>("ANDROID_ID");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        id = secure.CallStatic<string>("getString", contentResolver, ANDROID_ID);

        if (id == null)
        {
            id = string.Empty;
        }
        return MD5Hash.Get(getMd5Hash(id));
    }

    /// <summary>
    /// Strips colons, so aa:bb:cc:dd:ee:ff becomes aabbccddeeff; if reading fails, the preset
    /// string is hashed instead.
    /// </summary>
    static string MacAddressMD5Key()
    {
        string result = string.Empty;
        string id = "00000000000000000000000000000000";
        try
        {
            StreamReader sr = new StreamReader("/sys/class/net/wlan0/address");

            id = sr.ReadLine();
            sr.Close();
        }
        catch (System.Exception)
        {
        }
        result = id.Replace(":", String.Empty);
        return MD5Hash.Get(getMd5Hash(result));
    }

    /// <summary>
    /// Returns lowercase hex, two characters per digest byte, so 32 characters; empty input returns
    /// empty without hashing.
    /// </summary>
    static string getMd5Hash(string input)
    {
        if (input == string.Empty)
        {
            return string.Empty;
        }
        MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
        byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input));
        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            sBuilder.Append(data[i].ToString("x2"));
        }
        return sBuilder.ToString();
    }

}
