/*
 * Encrypts and decrypts text files with Triple DES, and persists the generated key and IV to a
 * Temp folder under the project's Resources/DataContainer so they can be read back later. Key and
 * IV come from one lazily created provider shared by both properties. Save writes that pair,
 * LoadKey and LoadIV read a pair back, and the encrypt and decrypt methods use whatever key and IV
 * the caller passes.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
/// <summary>
/// 데이터 암호화 및 보안
/// </summary>
public static class B1DataSecurity
{
    /// <summary>
    /// Created on first access to Key or IV and kept until Reset, so both properties return a
    /// matching pair from the same instance.
    /// </summary>
    private static TripleDESCryptoServiceProvider tDESalg;

    /// <summary>
    /// Dropping the provider makes the next Key or IV access generate a fresh random pair, so a
    /// Save after Reset writes a pair unrelated to files encrypted earlier.
    /// </summary>
    public static void Reset()
    {
        tDESalg = null;
    }

    public static void Save()
    {
        String path = Directory.GetCurrentDirectory()
            + @"\Assets\Resources\DataContainer";

        String dir = B1StringHelper.StrBuilder.Append(path).Append(@"\Temp").ToString();
        // Every file in Temp is deleted first so that only one .tpp and one .tpm remain, which is
        // what LoadKey and LoadIV require; the Temp directory must already exist, or
        // Directory.GetFiles throws.
        String[] files = Directory.GetFiles(dir);
        foreach (String file in files)
        {
            // 삭제 파일.
            File.Delete(file);
        }

        //WriteKey파일
        var tpp = B1StringHelper.StrBuilder.Append(dir).Append(@"\")
            .Append(Encoding.Unicode.GetString(Key)).Append(".tpp").ToString();
        // The file name is the key bytes reinterpreted as UTF-16 text, and the file body is the
        // raw key bytes.
        FileStream i = new FileStream(tpp, FileMode.Create, FileAccess.Write);
        i.Write(Key, 0, Key.Length);
        i.Close();

        //WriteIV파일
        var tpm = B1StringHelper.StrBuilder.Append(dir).Append(@"\")
            .Append(Encoding.Unicode.GetString(IV)).Append(".tpm").ToString();
        FileStream j = new FileStream(tpm, FileMode.Create, FileAccess.Write);
        j.Write(IV, 0, IV.Length);
        j.Close();
    }

    public static byte[] LoadKey()
    {
        String path = Directory.GetCurrentDirectory()
                + @"\Assets\Resources\DataContainer";
        String dir = B1StringHelper.StrBuilder.Append(path).Append(@"\Temp")
            .ToString();
        String[] files = Directory.GetFiles(dir, "*.tpp");
        // Zero .tpp files, or more than one, give null rather than a choice between them.
        if (files != null && files.Length == 1)
        {
            //ReadKey 파일읽기
            FileStream i = new FileStream(files[0], FileMode.Open, FileAccess.Read);
            // 24 bytes matches the default Triple DES key size of 192 bits; if the file holds
            // fewer bytes, the remaining ones stay zero because the count returned by Read is not
            // checked.
            byte[] binaryKey = new byte[24];
            i.Read(binaryKey, 0, binaryKey.Length);
            i.Close();

            return binaryKey;
        }
        return null;
    }

    public static byte[] LoadIV()
    {
        String path = Directory.GetCurrentDirectory()
               + @"\Assets\Resources\DataContainer";
        String dir = B1StringHelper.StrBuilder.Append(path).Append(@"\Temp")
            .ToString();
        String[] files = Directory.GetFiles(dir, "*.tpm");
        if (files != null && files.Length == 1)
        {
            //ReadIV 파일읽기
            FileStream i = new FileStream(files[0], FileMode.Open, FileAccess.Read);
            // Triple DES works on 64-bit blocks, so the IV is 8 bytes.
            byte[] binaryKey = new byte[8];
            i.Read(binaryKey, 0, binaryKey.Length);
            i.Close();

            return binaryKey;
        }
        return null;
    }

    public static byte[] Key
    {
        get
        {
            if (tDESalg == null)
            {
                // The default constructor generates a random key and IV, which stay fixed for this
                // instance.
                tDESalg = new TripleDESCryptoServiceProvider();
            }
            return tDESalg.Key;
        }
    }

    public static byte[] IV
    {
        get
        {
            if (tDESalg == null)
            {
                tDESalg = new TripleDESCryptoServiceProvider();
            }
            return tDESalg.IV;
        }
    }

    /// <summary>
    /// Key is expected to be a valid Triple DES key of 16 or 24 bytes and IV 8 bytes; otherwise
    /// CreateEncryptor throws a CryptographicException, which is logged rather than rethrown, while
    /// other exceptions such as IOException propagate.
    /// </summary>
    public static void EncryptTextToFile(String Data, String FileName, byte[] Key, byte[] IV)
    {
        try
        {
            // Create or overwrite the specified file.
            FileStream fStream = File.Open(FileName, FileMode.Create);

            // Create a CryptoStream using the FileStream 
            // and the passed key and initialization vector (IV).
            CryptoStream cStream = new CryptoStream(fStream,
                new TripleDESCryptoServiceProvider().CreateEncryptor(Key, IV),
                CryptoStreamMode.Write);

            // Create a StreamWriter using the CryptoStream.
            StreamWriter sWriter = new StreamWriter(cStream);

            // Write the data to the file, then close it.
            sWriter.WriteLine(Data);
            // Closing the writer first flushes the text into the CryptoStream, and closing the
            // CryptoStream then writes the final padded block; the reverse order would leave the
            // file without its last block.
            sWriter.Close();
            cStream.Close();
            fStream.Close();
        }
        catch (CryptographicException e)
        {
            Debug.LogError("A Cryptographic error occurred: " + e.Message);
        }
        catch (UnauthorizedAccessException e)
        {
            Debug.LogError("A file access error occurred: " + e.Message);
        }
    }

    /// <summary>
    /// Returns the decrypted text, including the newline that EncryptTextToFile's WriteLine
    /// appended, or null when a cryptographic or access error is caught; a missing file or another
    /// IO error is not caught and propagates.
    /// </summary>
    public static String DecryptTextFromFile(String FileName, byte[] Key, byte[] IV)
    {
        try
        {
            // Open the specified file.
            FileStream fStream = File.Open(FileName, FileMode.Open);

            // Create a CryptoStream using the FileStream 
            // and the passed key and initialization vector (IV).
            CryptoStream cStream = new CryptoStream(fStream,
                new TripleDESCryptoServiceProvider().CreateDecryptor(Key, IV),
                CryptoStreamMode.Read);

            // Create a StreamReader using the CryptoStream.
            StreamReader sReader = new StreamReader(cStream);

            // Read the data from the file into a buffer, then close it.
            String val = sReader.ReadToEnd();
            sReader.Close();
            cStream.Close();
            fStream.Close();

            return val;
        }
        catch (CryptographicException e)
        {
            Debug.LogError("A Cryptographic error occurred: " + e.Message);
            return null;
        }
        catch (UnauthorizedAccessException e)
        {
            Debug.LogError("A file access error occurred: " + e.Message);
            return null;
        }
    }
}
