/*
 * Turns a GUID's 16 bytes into 22 characters of URL-safe Base64 and back, so Encode and Decode
 * round-trip any GUID.
 */
using System;

/// <summary>
/// Used to convert GUIDs into 22-character strings.
/// </summary>
public static class ShortGuid
{
    /// <summary>
    /// Creates a new GUID and returns the encoded version of it
    /// </summary>
    public static string NewGuid()
    {
        return Encode(Guid.NewGuid());
    }

    /// <summary>
    /// Encodes the given GUID string into a new 22-length web safe string
    /// </summary>
    /// <param name="guidText">Guid to encode, as a string</param>
    public static string Encode(string guidText)
    {
        Guid guid = new Guid(guidText);
        return Encode(guid);
    }

    /// <summary>
    /// Encodes the given GUID string into a new 22-length web safe string
    /// </summary>
    /// <param name="guid">Guid to encode</param>
    public static string Encode(Guid guid)
    {
        // Base64 of 16 bytes is 24 characters, and the last two are always '=' padding, so cutting
        // to 22 loses no data. The '/' and '+' swaps keep the text safe in URLs and file names.
        string encoded = Convert.ToBase64String(guid.ToByteArray());
        encoded = encoded.Replace("/", "_");
        encoded = encoded.Replace("+", "-");
        return encoded.Substring(0, 22);
    }

    /// <summary>
    /// Decodes the given 22-length web safe string into a guid
    /// </summary>
    /// <param name="encoded">string to decode</param>
    public static Guid Decode(string encoded)
    {
        encoded = encoded.Replace("_", "/");
        encoded = encoded.Replace("-", "+");
        // Puts back the dropped padding. Input of any other length makes FromBase64String or the
        // Guid constructor throw.
        byte[] buffer = Convert.FromBase64String(encoded + "==");
        return new Guid(buffer);
    }
}
