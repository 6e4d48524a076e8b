/*
 * Converts strings to and from Base64 text of Rijndael ciphertext made with the static Key and IV.
 * The public Encrypt and Decrypt handle UTF-8 and Base64 and call private byte-array overloads,
 * which build a transform and pass it to Trans. Every level catches and logs exceptions, so
 * callers get null instead of an exception.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class FixKeyEncryptor
{
  private static byte[] Key = new byte[32];
  private static byte[] IV = new byte[16];

  public static string Encrypt(string unencrypted)
  {
    string base64String = null;
    try
    {
      // If the inner Encrypt fails it returns null, ToBase64String then throws, and the catch
      // below turns that into a null result.
      base64String = Convert.ToBase64String(FixKeyEncryptor.Encrypt(Encoding.UTF8.GetBytes(unencrypted)));
    }
    catch (Exception ex)
    {
      Logger.LogException(ex);
    }
    return base64String;
  }

  private static byte[] Encrypt(byte[] buffer)
  {
    try
    {
      using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
        return FixKeyEncryptor.Trans(buffer, rijndaelManaged.CreateEncryptor(FixKeyEncryptor.Key, FixKeyEncryptor.IV));
    }
    catch (Exception ex)
    {
      Logger.LogException(ex);
    }
    return null;
  }

  public static string Decrypt(string encrypted)
  {
    string decrypted = null;
    try
    {
      byte[] buffer = Convert.FromBase64String(encrypted);
      byte[] bytes = FixKeyEncryptor.Decrypt(buffer);
      decrypted = Encoding.UTF8.GetString(bytes);
    }
    catch (Exception ex)
    {
      Logger.LogException(ex);
    }
    return decrypted;
  }

  private static byte[] Decrypt(byte[] buffer)
  {
    try
    {
      using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
        return FixKeyEncryptor.Trans(buffer, rijndaelManaged.CreateDecryptor(FixKeyEncryptor.Key, FixKeyEncryptor.IV));
    }
    catch (Exception ex)
    {
      Logger.LogException(ex);
    }
    return null;
  }

  private static byte[] Trans(byte[] buffer, ICryptoTransform transform)
  {
    using (MemoryStream destination = new MemoryStream())
    {
      // Disposing the CryptoStream before ToArray flushes the final padded block into destination;
      // MemoryStream.ToArray still works after the stream is closed.
      using (CryptoStream cryptoStream = new CryptoStream(destination, transform, CryptoStreamMode.Write))
        cryptoStream.Write(buffer, 0, buffer.Length);
      return destination.ToArray();
    }
  }
}
