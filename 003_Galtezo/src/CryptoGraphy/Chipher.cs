using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Galtezo.Logger;

namespace Galtezo.CryptoGraphy;

/// <summary>
/// Triple DES round trip: Encrypt returns Base64 text that Decrypt reverses with the same
/// chipherkey. Both return string.Empty on null, empty or failing input, so callers cannot tell a
/// failure from empty input.
/// </summary>
public static class Chipher
{
	/// <summary>
	/// The key bytes are the UTF-8 encoding of this string. Triple DES accepts only 16- or 24-byte
	/// keys, so any other length throws, is caught, and yields string.Empty. Changing the key makes
	/// earlier ciphertexts decrypt to string.Empty.
	/// </summary>
	public static string chipherkey { get; set; } = "PLACEHOLDER-KEY1";
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	[System.Security.SecurityCritical]
	public static string Encrypt(string text) 
	{ 
		try
		{
            // Null and empty input return string.Empty without creating a provider.
            if (!string.IsNullOrEmpty(text))
            {
                // Encode text into byte array using UTF-8 code page
                byte[] textBytes = UTF8Encoding.UTF8.GetBytes(text);

                // Create a new Triple DES cryptography instance specifying a key and operating mode
                TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider
                {
                    Key = Encoding.UTF8.GetBytes(chipherkey),
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7
                };

                // Create encryptor and use it to encrypt byte array
                byte[] encodedBytes = provider.CreateEncryptor().TransformFinalBlock(textBytes, 0, textBytes.Length);

                // Release provider resources
                provider.Clear();

                // Encode resulted byte array using Base64 encoding and return it
                return Convert.ToBase64String(encodedBytes, 0, encodedBytes.Length);
            }
            // Return string.Empty for the invalid input
            return string.Empty;
        }
		catch (Exception ex)
		{
			// The full exception text, including the stack trace, is logged before returning
			// string.Empty.
			Log4Net.log4galtezo.Error("SIP şifre oluşturucu hata verdi " + ex.ToString());
			return string.Empty;
		}
    }
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	[System.Security.SecurityCritical]
	public static string Decrypt(string text) 
	{
		try
		{

            // Invalid Base64 throws FormatException. Input that is not a multiple of the 8-byte
            // block, or that fails the PKCS7 check, throws CryptographicException. The catch below
            // handles both.
            if (!string.IsNullOrEmpty(text))
            {
                // Decode encrypted text from Base64-encoded string into byte array
                byte[] encodedBytes = Convert.FromBase64String(text);

                // Create a new Triple DES cryptography instance specifying a key and operating mode
                TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider
                {
                    Key = Encoding.UTF8.GetBytes(chipherkey),
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7
                };

                // Create decryptor and use it to decrypt byte array
                byte[] decodedBytes = provider.CreateDecryptor().TransformFinalBlock(encodedBytes, 0, encodedBytes.Length);

                // Release provider resources
                provider.Clear();

                // Decode resulted byte array using UTF-8 encoding and return it
                return UTF8Encoding.UTF8.GetString(decodedBytes);
            }
            // Return string.Empty for the invalid input
            return string.Empty;
        }
		catch (Exception ex)
		{
			Log4Net.log4galtezo.Error("SIP şifre çözücü hata verdi " + ex.ToString());
			return string.Empty;
		}
	}
	/// <summary>
	/// Returns true only when the text decrypts to a non-empty string. For example, "abcd" decodes
	/// to 3 bytes, which is not a multiple of 8, so it counts as not encrypted.
	/// </summary>
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	[System.Security.SecurityCritical]
    public static bool IsEncrypted(string text)
    {
		try
		{
            // try to decrypt the string
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(Decrypt(text)))// when the  string is empty
            {
                // the conversion is not valid
                return false;
            }
            else
            {
                // the encrypted text was valid
                return true;
            }
        }
		catch (Exception ex)
		{
			Log4Net.log4galtezo.Error("SIP şifre çözücü hata verdi -IsEncrypted " + ex.ToString());
			return false;
		}
    }
}
