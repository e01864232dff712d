/*
 * Encrypts and decrypts text with AES, taking the key and IV as Base64 strings and passing
 * ciphertext around as Base64. Encryption writes the text through a StreamWriter into a
 * CryptoStream over a MemoryStream, and decryption reverses this with a StreamReader. The Utf8
 * pair has the same body as the plain pair, so all four use StreamWriter's default UTF-8, and
 * either decrypt method reads output from either encrypt method. The Aes.Create defaults apply:
 * CBC mode with PKCS7 padding.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Convert = System.Convert;

namespace System.Windows.Xaml.Authorize
{
    public class MyEncrypt
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncryptTextToMemory(string Data, string Key, string IV)
        {
            var aes = Aes.Create();
            var ciphertext = Array.Empty<byte>();
            using (var msEncrypt = new MemoryStream())
            {
                // The key must decode to 16, 24 or 32 bytes and the IV to 16, or creating the
                // encryptor throws. Disposing the writer and then the CryptoStream at the end of
                // this block flushes the final padded block into msEncrypt.
                using (var csEncrypt = new CryptoStream(msEncrypt, aes.CreateEncryptor(Convert.FromBase64String(Key), Convert.FromBase64String(IV)), CryptoStreamMode.Write))
                using (var swEncrypt = new StreamWriter(csEncrypt))
                    swEncrypt.Write(Data);
                // ToArray runs only after that flush. For example, "hello" is 5 bytes, PKCS7 pads
                // it to 16, and Base64 turns those 16 bytes into 24 characters. An empty string
                // still yields one 16-byte block.
                ciphertext = msEncrypt.ToArray();
            }
            return Convert.ToBase64String(ciphertext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecryptTextFromMemory(string stringData, string Key, string IV)
        {
            var aes = Aes.Create();
            var plaintext = "";
            // Input that is not valid Base64 throws FormatException here. A wrong key or IV, or
            // damaged ciphertext, usually shows up as a CryptographicException from the padding
            // check during ReadToEnd.
            var cipherText = Convert.FromBase64String(stringData);
            using MemoryStream msDecrypt = new(cipherText);
            using CryptoStream csDecrypt = new(msDecrypt, aes.CreateDecryptor(Convert.FromBase64String(Key), Convert.FromBase64String(IV)), CryptoStreamMode.Read);
            using StreamReader srDecrypt = new(csDecrypt);
            plaintext = srDecrypt.ReadToEnd();

            return plaintext;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncryptTextToMemoryUtf8(string Data, string Key, string IV)
        {
            var aes = Aes.Create();
            var ciphertext = Array.Empty<byte>();
            using (var msEncrypt = new MemoryStream())
            {
                // Identical to the non-Utf8 encryptor, so both produce the same ciphertext for the
                // same inputs.
                using (var csEncrypt = new CryptoStream(msEncrypt, aes.CreateEncryptor(Convert.FromBase64String(Key), Convert.FromBase64String(IV)), CryptoStreamMode.Write))
                using (var swEncrypt = new StreamWriter(csEncrypt))
                    swEncrypt.Write(Data);
                ciphertext = msEncrypt.ToArray();
            }
            return Convert.ToBase64String(ciphertext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecryptTextFromMemoryUtf8(string stringData, string Key, string IV)
        {
            var aes = Aes.Create();
            var plaintext = "";
            var cipherText = Convert.FromBase64String(stringData);
            using MemoryStream msDecrypt = new(cipherText);
            using CryptoStream csDecrypt = new(msDecrypt, aes.CreateDecryptor(Convert.FromBase64String(Key), Convert.FromBase64String(IV)), CryptoStreamMode.Read);
            using StreamReader srDecrypt = new(csDecrypt);
            plaintext = srDecrypt.ReadToEnd();

            return plaintext;
        }
    }
}
