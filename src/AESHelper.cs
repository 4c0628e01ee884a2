using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES (ECB, PKCS7) for the web event page's token: the key string's UTF-8 bytes, zero-padded to a
/// valid AES key size (16, 24 or 32; longer keys cut at 32); the cipher text is Base64, escaped for
/// the URL query it travels in.
/// </summary>
public class AESHelper
{
    public static string AesEncrypt(string str, string key)
    {
        using (Aes aes = CreateAes(key))
        {
            byte[] data = Encoding.UTF8.GetBytes(str);
            byte[] result = aes.EncryptEcb(data, PaddingMode.PKCS7);
            return Uri.EscapeDataString(Convert.ToBase64String(result));
        }
    }

    /// <summary>Accepts the token escaped or already unescaped.</summary>
    public static string AesDecrypt(string str, string key)
    {
        using (Aes aes = CreateAes(key))
        {
            byte[] data = Convert.FromBase64String(Uri.UnescapeDataString(str));
            byte[] result = aes.DecryptEcb(data, PaddingMode.PKCS7);
            return Encoding.UTF8.GetString(result);
        }
    }

    private static Aes CreateAes(string key)
    {
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        int size = keyBytes.Length <= 16 ? 16 : keyBytes.Length <= 24 ? 24 : 32;
        byte[] aesKey = new byte[size];
        Array.Copy(keyBytes, aesKey, Math.Min(keyBytes.Length, size));
        Aes aes = Aes.Create();
        aes.Key = aesKey;
        return aes;
    }
}
