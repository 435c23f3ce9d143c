/*
 * Encrypts and decrypts strings with Rijndael in CBC mode. The key is derived from a password and
 * a salt held in the pork and bbq fields. Seal turns UTF-8 text into Base64 ciphertext, and Unseal
 * reverses that. Both return "" instead of throwing on any error. The subclasses only swap the
 * password and salt in their constructors, so text sealed by one variant unseals only with that
 * same variant.
 */
namespace PritaVan.Common
{
 using System;
 using System.Text;

 /// <summary>
 /// The base class carries the derivation settings and the cipher code. Subclasses differ only in
 /// their password and salt.
 /// </summary>
 public class Salami
 {
  /// <summary>
  /// Wraps the salt field bbq.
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
  /// Wraps the password field pork.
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
  /// These base defaults apply only when Salami itself is constructed. Each subclass constructor
  /// overwrites both fields.
  /// </summary>
  protected string pork = "<LICENSE_PASSWORD>";
  protected string bbq  = "<LICENSE_SALT>";

  /* These can be the same in all */
  private string cornedBeef = "SHA1";
  /// <summary>
  /// Iteration count for PasswordDeriveBytes, using the SHA1 hash named in cornedBeef.
  /// </summary>
  private int    porkRinds = 2;
  /// <summary>
  /// Used as the initialisation vector through its ASCII bytes. Its 16 characters give the 16 bytes
  /// that Rijndael's default 128-bit block needs.
  /// </summary>
  private string hogsHead = "@1B2d3D4g5H6g7H8";
  /// <summary>
  /// Key size in bits. GetBytes(128 / 8) asks for a 16-byte key.
  /// </summary>
  private int    porkGirth = 128; 

  public Salami()
  {
  }
  
  /// <summary>
  /// Derives the key, encrypts through a CryptoStream into memory and Base64-encodes the result.
  /// </summary>
  public string Seal(string plainText)
  {
   string stRetVal = "";
   try
   {
    // Spaces are removed from the fields themselves, so the change persists for later calls on
    // this instance.
    bbq = bbq.Replace(" ","");
    pork = pork.Replace(" ","");
    byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(hogsHead);
       byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(bbq.Replace(" ",""));
       byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
       // Seal and Unseal must derive the key with the same password, salt, hash and iteration
       // count, or decryption fails.
       System.Security.Cryptography.PasswordDeriveBytes password 
        = new System.Security.Cryptography.PasswordDeriveBytes(pork, saltValueBytes, cornedBeef, porkRinds);
       byte[] keyBytes = password.GetBytes(porkGirth / 8);
       // Only the mode is set, so the other settings, including padding and block size, are
       // RijndaelManaged defaults.
       System.Security.Cryptography.RijndaelManaged symmetricKey = new System.Security.Cryptography.RijndaelManaged();
       symmetricKey.Mode = System.Security.Cryptography.CipherMode.CBC;
       System.Security.Cryptography.ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
       
       System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
       System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, encryptor, System.Security.Cryptography.CryptoStreamMode.Write);

       cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
       // Writes the final padded block. Without it the last partial block would be missing from
       // the output.
       cryptoStream.FlushFinalBlock();
       byte[] cipherTextBytes = memoryStream.ToArray();
       memoryStream.Close();
       cryptoStream.Close();
       stRetVal = Convert.ToBase64String(cipherTextBytes);
   }
   catch {}
   return stRetVal;
  } 

  /// <summary>
  /// Mirrors Seal: it decodes Base64, derives the same key and decrypts through a read-mode
  /// CryptoStream.
  /// </summary>
  public string Unseal(string cipherText)
  {
   string stRetVal = "";
   try
   {
       bbq = bbq.Replace(" ","");
       pork = pork.Replace(" ","");
    byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(hogsHead);
    byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(bbq);
    // Input that is not valid Base64 throws here and ends as "".
    byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
    System.Security.Cryptography.PasswordDeriveBytes password 
     = new System.Security.Cryptography.PasswordDeriveBytes(pork, saltValueBytes, cornedBeef, porkRinds);
    byte[] keyBytes = password.GetBytes(porkGirth / 8);
    System.Security.Cryptography.RijndaelManaged symmetricKey = new System.Security.Cryptography.RijndaelManaged();
    symmetricKey.Mode = System.Security.Cryptography.CipherMode.CBC;
    System.Security.Cryptography.ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(cipherTextBytes);
    System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
    
    // The plain text is never longer than the ciphertext, so a buffer of the ciphertext's length
    // is large enough.
    byte[] plainTextBytes = new byte[cipherTextBytes.Length];

    int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
    memoryStream.Close();
    cryptoStream.Close();
    // Only decryptedByteCount bytes are decoded, so the unused tail of the buffer is excluded.
    stRetVal = System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
   }
   catch {}
   return stRetVal;
  }
 }

 /// <summary>
 /// The key variant selected by LK type 1.
 /// </summary>
 public class SalamiWhs : Salami
 {
  public SalamiWhs()
  {
   pork  = "<LICENSE_PASSWORD_WHS>";
   bbq = "<LICENSE_SALT_WHS>";
  }
 }

 /// <summary>
 /// The key variant selected by LK type 2.
 /// </summary>
 public class SalamiSbs : Salami
 {
  public SalamiSbs()
  {
   pork  = "<LICENSE_PASSWORD_SBS>";
   bbq = "<LICENSE_SALT_SBS>";
  }
 }

 /// <summary>
 /// The key variant selected by LK type 3, and for any other type.
 /// </summary>
 public class SalamiWks : Salami
 {
  public SalamiWks()
  {
   pork  = "<LICENSE_PASSWORD_WKS>";
   bbq = "<LICENSE_SALT_WKS>";
  }
 }
}
