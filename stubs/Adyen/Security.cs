// Stand-in for the Adyen library's message security: the credentials, and the encryption that
// PosPaymentLocalApi and the terminal stand-in share (AES-GCM under a PBKDF2 key from the password).
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Adyen.EcommLibrary.Security
{
    public class EncryptionCredentialDetails
    {
        public int AdyenCryptoVersion { get; set; }
        public string KeyIdentifier { get; set; }
        public string Password { get; set; }
        public int KeyVersion { get; set; }
    }

    public static class NexoCrypto
    {
        private const int TagSize = 16;

        /// <summary>
        /// The Adyen library encrypts with AES-CBC plus a separate HMAC-SHA256 sent as Hmac in the
        /// SecurityTrailer; this stub uses AES-GCM and sends no Hmac.
        /// </summary>
        public static string Encrypt(string message, EncryptionCredentialDetails credentials)
        {
            byte[] nonce = RandomNumberGenerator.GetBytes(AesGcm.NonceByteSizes.MaxSize);
            byte[] plain = Encoding.UTF8.GetBytes(message);
            byte[] blob = new byte[plain.Length + TagSize];
            using (var aes = new AesGcm(Key(credentials), TagSize))
            {
                aes.Encrypt(nonce, plain, blob.AsSpan(0, plain.Length), blob.AsSpan(plain.Length));
            }
            return JsonSerializer.Serialize(new
            {
                NexoBlob = Convert.ToBase64String(blob),
                SecurityTrailer = new { credentials.AdyenCryptoVersion, credentials.KeyIdentifier, credentials.KeyVersion, Nonce = Convert.ToBase64String(nonce) }
            });
        }

        public static string Decrypt(string envelope, EncryptionCredentialDetails credentials)
        {
            JsonElement root = JsonDocument.Parse(envelope).RootElement;
            byte[] blob = root.GetProperty("NexoBlob").GetBytesFromBase64();
            byte[] nonce = root.GetProperty("SecurityTrailer").GetProperty("Nonce").GetBytesFromBase64();
            byte[] plain = new byte[blob.Length - TagSize];
            using (var aes = new AesGcm(Key(credentials), TagSize))
            {
                aes.Decrypt(nonce, blob.AsSpan(0, plain.Length), blob.AsSpan(plain.Length), plain);
            }
            return Encoding.UTF8.GetString(plain);
        }

        private static byte[] Key(EncryptionCredentialDetails credentials)
        {
            byte[] salt = Encoding.UTF8.GetBytes(credentials.KeyIdentifier + ":" + credentials.KeyVersion);
            return Rfc2898DeriveBytes.Pbkdf2(credentials.Password, salt, 10000, HashAlgorithmName.SHA256, 32);
        }
    }
}
