using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 of a string as 32 lower-case hex characters (AESUtils uses them as a 256-bit key).
/// </summary>
public static class MD5Hash
{
    public static string Get(string input)
    {
        byte[] data = MD5.HashData(Encoding.UTF8.GetBytes(input));
        StringBuilder sb = new StringBuilder(32);
        for (int i = 0; i < data.Length; i++)
        {
            sb.Append(data[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
