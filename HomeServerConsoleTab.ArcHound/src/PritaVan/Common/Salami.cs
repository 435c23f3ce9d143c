/*
 * Turns text into base64 ciphertext and back with Rijndael in CBC mode, using a key derived from a
 * passphrase and a salt held in fields. Seal and Unseal share the passphrase, salt, hash name,
 * iteration count, IV text and key size, so text sealed by one instance is read back by any
 * instance holding the same values. Subclasses change only pork and bbq, in their constructors.
 * Both methods catch every exception and return an empty string instead.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

//
// Encrypts and decrypts data with a fixed salt and initialization vector
// using Rijndael symmetric cipher.
//
namespace PritaVan.Common
{
    public class Salami
    {
        public Salami()
        {
        }

        /// <summary>
        /// Exposes bbq to subclasses; changing it changes the salt and therefore the key that both
        /// Seal and Unseal derive.
        /// </summary>
        protected string BBQ
        {
            get
            {
                return bbq;
            }
            set
            {
                bbq = value;
            }
        }
        /// <summary>
        /// Exposes pork to subclasses; changing it changes the passphrase from which both methods
        /// derive the key.
        /// </summary>
        protected string PORK
        {
            get
            {
                return pork;
            }
            set
            {
                pork = value;
            }
        }
        /// <summary>
        /// Subclass constructors overwrite these two initial values. Both fields lose their spaces
        /// the first time Seal or Unseal runs.
        /// </summary>
        protected string pork = "<LICENSE_PASSWORD>";
        protected string bbq = "<LICENSE_SALT>";
        /// <summary>
        /// Hash algorithm name handed to PasswordDeriveBytes when the key is derived.
        /// </summary>
        private string cornedBeef = "SHA1";
        /// <summary>
        /// Iteration count for the key derivation; Seal and Unseal must agree on it or the keys
        /// differ.
        /// </summary>
        private int porkRinds = 2;
        /// <summary>
        /// IV text, read as ASCII; its 16 characters give the 16 bytes that match Rijndael's
        /// default 128-bit block.
        /// </summary>
        private string hogsHead = "@1B2d3D4g5H6g7H8";
        /// <summary>
        /// Key size in bits; 128 / 8 asks the derivation for 16 bytes. Values of 192 or 256 give 24
        /// or 32 bytes, which Rijndael also accepts; other sizes make CreateEncryptor throw, so
        /// Seal returns an empty string.
        /// </summary>
        private int porkGirth = 128;

        /// <summary>
        /// Encodes the text as UTF-8, derives the key, encrypts through a CryptoStream into memory,
        /// and returns the bytes as base64. With the default PKCS7 padding, 5 plaintext bytes pad
        /// to 16 bytes, giving 24 base64 characters. Exactly 16 bytes gain a whole extra block,
        /// giving 32 bytes and 44 characters. An empty plaintext still yields 24 characters, so an
        /// empty return always means failure.
        /// </summary>
        public string Seal(string plainText)
        {
            string retVal = "";

            try
            {
                //
                // Convert strings defining encryption key characteristics into byte
                // arrays. Let us assume that strings only contain ASCII codes.
                // If strings include Unicode characters, use Unicode, UTF7, or UTF8
                // encoding.
                //

                bbq = bbq.Replace(" ", "");
                // The stripped values are stored back into the fields, so later calls on this
                // instance reuse them. Unseal strips spaces the same way, so a key derived from a
                // passphrase that contained spaces still matches between the two methods.
                pork = pork.Replace(" ", "");
                byte[] initVectorBytes = Encoding.ASCII.GetBytes(hogsHead);
                byte[] saltValueBytes = Encoding.ASCII.GetBytes(bbq.Replace(" ", ""));

                // Convert our plaintext into a byte array.
                // Let us assume that plaintext contains UTF8-encoded characters.
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

                //
                // First, we must create a password, from which the key will be derived.
                // This password will be generated from the specified passphrase and 
                // salt value. The password will be created using the specified hash 
                // algorithm. Password creation can be done in several iterations.
                // 
                PasswordDeriveBytes password = new PasswordDeriveBytes(pork, saltValueBytes, cornedBeef, porkRinds);

                //
                // Use the password to generate pseudo-random bytes for the encryption
                // key. Specify the size of the key in bytes (instead of bits).
                //
                byte[] keyBytes = password.GetBytes(porkGirth / 8);

                //
                // Create uninitialized Rijndael encryption object.
                //
                RijndaelManaged symmetricKey = new RijndaelManaged();

                //
                // It is reasonable to set encryption mode to Cipher Block Chaining
                // (CBC). Use default options for other symmetric key parameters.
                //
                symmetricKey.Mode = CipherMode.CBC;

                //
                // Generate encryptor from the existing key bytes and initialization 
                // vector. Key size will be defined based on the number of the key 
                // bytes.
                //
                ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

                //
                // Define memory stream which will be used to hold encrypted data.
                //
                MemoryStream memoryStream = new MemoryStream();

                //
                // Define cryptographic stream (always use Write mode for encryption).
                //
                CryptoStream cryptoStream = new CryptoStream(memoryStream,
                                                             encryptor,
                                                             CryptoStreamMode.Write);
                //
                // Start encrypting.
                //
                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

                //
                // Finish encrypting.
                //
                cryptoStream.FlushFinalBlock();

                //
                // Convert our encrypted data from a memory stream into a byte array.
                //
                byte[] cipherTextBytes = memoryStream.ToArray();

                //
                // Close both streams.
                //
                memoryStream.Close();
                // The ciphertext was already copied out by ToArray, so closing the memory stream
                // first loses nothing.
                cryptoStream.Close();

                //
                // Convert encrypted data into a base64-encoded string.
                //
                retVal = Convert.ToBase64String(cipherTextBytes);
            }
            catch
            {
                // A null plaintext, or a key size the cipher rejects, lands here.
                retVal = "";
            }

            // Return encrypted string.
            return retVal;
        }

        //
        // Decrypts a base64-formatted ciphertext using Rijndael encryption algorithm.
        // Returns an empty string if decryption fails.
        //
        public string Unseal(string cipherText)
        {
            // Reverses Seal: decodes the base64, derives the same key and IV from the shared
            // fields, decrypts into a buffer, and decodes the bytes as UTF-8.
            string retVal = "";

            try
            {
                //
                // Convert strings into byte arrays.
                // Let us assume that strings only contain ASCII codes.
                // If strings include Unicode characters, use Unicode or UTF8
                // encoding.
                //
                bbq = bbq.Replace(" ", "");
                pork = pork.Replace(" ", "");
                byte[] initVectorBytes = Encoding.ASCII.GetBytes(hogsHead);
                // Salt comes from bbq just after it was stripped, so it matches the salt bytes
                // Seal uses.
                byte[] saltValueBytes = Encoding.ASCII.GetBytes(bbq);

                //
                // Convert our ciphertext into a byte array.
                //
                byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

                //
                // First, we must create a password, from which the key will be 
                // derived. This password will be generated from the specified 
                // passphrase and salt value. The password will be created using
                // the specified hash algorithm. Password creation can be done in
                // several iterations.
                // 
                PasswordDeriveBytes password = new PasswordDeriveBytes(pork, saltValueBytes, cornedBeef, porkRinds);

                //
                // Use the password to generate pseudo-random bytes for the encryption
                // key. Specify the size of the key in bytes (instead of bits).
                //
                byte[] keyBytes = password.GetBytes(porkGirth / 8);

                //
                // Create uninitialized Rijndael encryption object.
                //
                RijndaelManaged symmetricKey = new RijndaelManaged();

                //
                // It is reasonable to set encryption mode to Cipher Block Chaining
                // (CBC). Use default options for other symmetric key parameters.
                //
                symmetricKey.Mode = CipherMode.CBC;

                //
                // Generate decryptor from the existing key bytes and initialization 
                // vector. Key size will be defined based on the number of the key 
                // bytes.
                //
                ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

                //
                // Define memory stream which will be used to hold encrypted data.
                //
                MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

                //
                // Define cryptographic stream (always use Read mode for decryption).
                //
                CryptoStream cryptoStream = new CryptoStream(memoryStream,
                                                              decryptor,
                                                              CryptoStreamMode.Read);
                // Since at this point we don't know what the size of decrypted data
                // will be, allocate the buffer long enough to hold ciphertext;
                // plaintext is never longer than ciphertext.
                byte[] plainTextBytes = new byte[cipherTextBytes.Length];

                //
                // Start decrypting.
                //
                // A read may return only part of the data, so read until the stream is done.
                int decryptedByteCount = 0, nRead;
                // Read returns 0 once the stream ends, and padding has been removed by then. For a
                // 32-byte ciphertext made from 16 plaintext bytes, the loop ends with
                // decryptedByteCount at 16. The count cannot run past the buffer, because each
                // read asks only for the space that remains.
                while ((nRead = cryptoStream.Read(plainTextBytes,
                                                  decryptedByteCount,
                                                  plainTextBytes.Length - decryptedByteCount)) > 0)
                    decryptedByteCount += nRead;
                //
                // Close both streams.
                //
                memoryStream.Close();
                // The decrypted bytes are already in plainTextBytes, so closing both streams here
                // loses nothing.
                cryptoStream.Close();

                //
                // Convert decrypted data into a string. 
                // Let us assume that the original plaintext string was UTF8-encoded.
                //
                retVal = Encoding.UTF8.GetString(plainTextBytes,
                                                  0,
                                                  decryptedByteCount);
            }
            catch
            {
                // Malformed base64, a different passphrase or salt, or corrupt ciphertext can
                // throw and end here. Because an empty plaintext also unseals to an empty string,
                // callers cannot tell that case from a failure.
                retVal = "";
            }

            // Return decrypted string.   
            return retVal;
        }
    }
}
