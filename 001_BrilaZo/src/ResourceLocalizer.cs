using System;
using System.Globalization;
using System.Resources;
using System.Text.RegularExpressions;

/// <summary>
/// Class for localizing strings.
/// </summary>
public class ResourceLocalizer
{
    private readonly ResourceManager resources = null;
    private CultureInfo culture = null;
    private readonly ITextCipher decrypter = null;

    public ResourceLocalizer(ResourceManager resources)
         : this(resources, CultureInfo.CurrentUICulture) { }

    public ResourceLocalizer(ResourceManager resources, CultureInfo culture)
         : this(resources, culture, null) { }

    public ResourceLocalizer(ResourceManager resources, CultureInfo culture, ITextCipher decrypter)
    {
        this.resources = resources;
        this.culture = (culture != null) ? culture : CultureInfo.CurrentUICulture;
        this.decrypter = decrypter;
    }

    public CultureInfo GetCulture()
    {
        return culture;
    }

    public void SetCulture(CultureInfo value)
    {
        culture = (value != null) ? value : CultureInfo.CurrentUICulture;
    }

    public ITextCipher GetTranslator()
    {
        return decrypter;
    }

    public string GetString(string key)
    {
        string result = null;
        if (resources != null)
        {
            result = resources.GetString(key, this.culture);
            if (decrypter != null && result != null) result = decrypter.Decrypt(result);
            if (result != null) result = Regex.Unescape(result);
        }

        if (result == null) return key;
        return result;
    }
}

/// <summary>
/// Implementation of ITextCipher which encrypts and decrypts strings with a symmetric cipher
/// </summary>
public class RijndaelStringCipher : ITextCipher, IDisposable
{
    private System.Security.Cryptography.ICryptoTransform encryptTransformer;
    private System.Security.Cryptography.ICryptoTransform decryptTransformer;
    private bool disposed;

    public RijndaelStringCipher(string password, string salt, string initVector)
    {
        using (System.Security.Cryptography.RijndaelManaged rjndl = new System.Security.Cryptography.RijndaelManaged())
        {
            // get a byte-array of the salt for PasswordDeriveBytes (which "derives" a key from the password and salt)
            byte[] saltBytes = System.Text.Encoding.UTF8.GetBytes(salt);
            if (initVector == null || initVector.Length == 0) throw new ArgumentException();
            // make sure we have an IV of the correct length (16)
            if (initVector.Length < 16) initVector = initVector.PadRight(16);
            else if (initVector.Length > 16) initVector = initVector.Substring(0, 16);
            // get a byte-array for the IV, which is passed to the encryption/decryption method
            byte[] iv = System.Text.Encoding.UTF8.GetBytes(initVector);

            // the settings for this cipher
            rjndl.Mode = System.Security.Cryptography.CipherMode.CBC;

            // get the derived key
            System.Security.Cryptography.PasswordDeriveBytes pdb =
                new System.Security.Cryptography.PasswordDeriveBytes(password, saltBytes, "SHA1", 2);
            byte[] key = pdb.GetBytes(32);

            // set up the needed encryptors and decryptors
            encryptTransformer = rjndl.CreateEncryptor(key, iv);
            decryptTransformer = rjndl.CreateDecryptor(key, iv);
        }
    }

    string ITextCipher.Encrypt(string str)
    {
        return EncryptText(str);
    }

    /// <summary>
    /// Returns a Base64-encoded, encrypted string from str.
    /// </summary>
    public string EncryptText(string str)
    {
        // get a byte-array from str....
        byte[] utf8str = System.Text.Encoding.UTF8.GetBytes(str);

        // ... and throw it into a memstream...
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
        {
            // ... to be written by a cryptostream...
            using (System.Security.Cryptography.CryptoStream cs =
                new System.Security.Cryptography.CryptoStream(ms, encryptTransformer, System.Security.Cryptography.CryptoStreamMode.Write))
            {
                // ... and finally read out into an output array for conversion to string.
                cs.Write(utf8str, 0, utf8str.Length);
                cs.FlushFinalBlock();
                byte[] encrypted = ms.ToArray();
                return Convert.ToBase64String(encrypted);
            }
        }
    }

    string ITextCipher.Decrypt(string str)
    {
        return DecryptText(str);
    }

    /// <summary>
    /// Returns a utf8 string, decrypted from the given Base64-encoded string.
    /// </summary>
    public string DecryptText(string str)
    {
        // get a byte-array from the Base64-encoded string
        byte[] encrypted = Convert.FromBase64String(str);

        // ... and throw it into a memory stream...
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(encrypted))
        {
            // ... to be read by the cryptostream...
            using (System.Security.Cryptography.CryptoStream cs =
                new System.Security.Cryptography.CryptoStream(ms, decryptTransformer, System.Security.Cryptography.CryptoStreamMode.Read))
            {
                // ... and finally read out into an output array for conversion to string.
                byte[] plain = new byte[encrypted.Length];
                int decryptedBytes = cs.Read(plain, 0, plain.Length);
                return System.Text.Encoding.UTF8.GetString(plain, 0, decryptedBytes);
            }
        }
    }

    public void Dispose()
    {
        if (!disposed)
        {
            if (encryptTransformer != null) encryptTransformer.Dispose();
            encryptTransformer = null;
            if (decryptTransformer != null) decryptTransformer.Dispose();
            decryptTransformer = null;
            disposed = true;
        }
    }
}
