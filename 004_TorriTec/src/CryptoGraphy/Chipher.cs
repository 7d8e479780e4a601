/*
 * Turns strings into Base64 TripleDES ciphertext and back using a shared, settable key, and tests
 * whether a string decrypts under that key. Encrypt encodes the text as UTF-8, encrypts it in ECB
 * mode with PKCS7 padding and Base64-encodes the result, and Decrypt reverses those steps. Both
 * return an empty string for null or empty input and on any exception, which they log. IsEncrypted
 * builds on this by treating an empty Decrypt result as not encrypted.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using TorriTec.Logger;

namespace TorriTec.CryptoGraphy
{
    public static class Chipher
    {
        /// <summary>
        /// Read on every Encrypt and Decrypt call, and its UTF-8 bytes become the TripleDES key, so
        /// changing it stops earlier ciphertext from decrypting under the new value.
        /// </summary>
        public static string chipherkey { get; set; } = "PLACEHOLDER-KEY1";



        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public static string Encrypt(string text)
        {

            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    var toEncryptArray = UTF8Encoding.UTF8.GetBytes(text);

                    TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

                    // TripleDES accepts only 16- or 24-byte keys, so a key of any other UTF-8
                    // length throws here, and the catch turns that into an empty result.
                    des.Key = UTF8Encoding.UTF8.GetBytes(chipherkey);
                    des.Mode = CipherMode.ECB;
                    des.Padding = PaddingMode.PKCS7;

                    ICryptoTransform cTransform = des.CreateEncryptor();
                    var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                    des.Clear();

                    var sonuc = Convert.ToBase64String(resultArray, 0, resultArray.Length);

                    return sonuc;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("SIP şifre oluşturucu hata verdi " + ex.ToString());
                return string.Empty;

            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public static string Decrypt(string text)
        {

            try
            {
                if (!string.IsNullOrEmpty(text))
                {

                    // Input that is not valid Base64 throws here and ends in the catch, which
                    // returns an empty string.
                    byte[] toEncryptArray = Convert.FromBase64String(text);


                    TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

                    des.Key = UTF8Encoding.UTF8.GetBytes(chipherkey);
                    des.Mode = CipherMode.ECB;
                    des.Padding = PaddingMode.PKCS7;

                    ICryptoTransform cTransform = des.CreateDecryptor();
                    // With a wrong key or corrupted data, the PKCS7 padding check here normally
                    // fails and throws.
                    var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                    des.Clear();

                    var sonuc = ASCIIEncoding.UTF8.GetString(resultArray);

                    return sonuc;

                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("SIP şifre çözücü hata verdi " + ex.ToString());
                return string.Empty;

            }
        }


        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        public static bool IsEncrypted(string text)
        {

            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    return false;
                }
                else
                {
                    var encrytext = Decrypt(text);

                    // Decrypt reports failure only as an empty string, so a value that decrypts to
                    // empty text also counts as not encrypted.
                    if (string.IsNullOrEmpty(encrytext))
                        return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Log4Net.log4galtezo.Error("SIP şifre çözücü hata verdi -IsEncrypted " + ex.ToString());

                return false;
            }
        }
    }
}
