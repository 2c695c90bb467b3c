using System;
using System.IO;
using System.Resources;

/// <summary>
/// Writes a copy of a ResX file with every value passed through a string cipher.
/// </summary>
public class ResxTranslator
{
    public readonly ITextCipher translator = null;

    public ResxTranslator(ITextCipher translator)
    {
        this.translator = translator;
    }

    public void TranslateResxFile(string inFile, string outFile)
    {
        if (inFile == null || !(File.Exists(inFile)) || String.Compare(inFile, outFile, true) == 0) return;

        using (ResXResourceReader resources = new ResXResourceReader(inFile))
        {
            using (ResXResourceWriter output = new ResXResourceWriter(outFile))
            {
                foreach (System.Collections.DictionaryEntry r in resources)
                {
                    output.AddResource(r.Key.ToString(), translator.Encrypt(r.Value.ToString()));
                }
                output.Close();
                resources.Close();
            }
        }
    }
}

/// <summary>
/// Interface of a string cipher used for encrypted resource strings.
/// </summary>
public interface ITextCipher
{
    string Decrypt(string str);

    string Encrypt(string str);
}
