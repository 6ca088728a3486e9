/*
 * String and float helpers for XML serialization and reading, cleanup of currency and percent
 * text, decimal truncation, symmetric encryption to Base64, and email format checking. The methods
 * are independent. Encrypt and Decrypt only round-trip when given the same key. IsValidEmail
 * relies on DomainMapper to convert the domain to ASCII before the format match.
 */
namespace NorvaTia
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Security.Cryptography;
    using System.Text.RegularExpressions;
    using System.IO;

    using UnityEngine;

    public static class V_Extension
    {
        // Extensão para retornar uma string serializada a partir de um objeto
        public static string XmlSerialize<T>(this T obj) where T : class, new()
        {
            // A null object yields this literal text instead of XML or an exception.
            if (obj == null) return "null object";

            System.Xml.Serialization.XmlSerializer xSerial = new System.Xml.Serialization.XmlSerializer(typeof(T));
            StringWriter writer = new StringWriter();
            xSerial.Serialize(writer, obj);
            writer.Close();

            // The text is read after Close because StringWriter keeps its buffer, so ToString
            // still returns the whole document.
            return writer.ToString();
        }

        // Extensão para retornar um objeto de tipo T a partir de um xml
        public static T XmlDeserialize<T>(this string xml) where T : class, new()
        {
            if (xml == null) return null;
            System.Xml.Serialization.XmlSerializer xSerial = new System.Xml.Serialization.XmlSerializer(typeof(T));
            StringReader reader = new StringReader(xml);
            try
            {
                T instance = (T)xSerial.Deserialize(reader);
                reader.Close();
                return instance;
            }
            catch (Exception e)
            {
                // Malformed or mismatched XML is logged and becomes a null result instead of
                // propagating.
                Debug.Log(e);
            }

            return null;
        }

        public static string FromCurrencyString(this string texto)
        {
            // Handles Brazilian-style amounts: thousands dots are dropped and the decimal comma
            // becomes a dot, e.g. "$1.234,56" → "1,234,56" is not produced; it goes "1.234,56" →
            // "1234,56" → "1234.56".
            texto = texto.Replace("$", string.Empty);
            texto = texto.Replace(".", string.Empty);
            texto = texto.Replace(",", ".");

            return texto;
        }

        public static string FromCurrencyStringToInt(this string texto)
        {
            // Text without "$" is returned unchanged. With it, all separators go and the last two
            // characters (the cents) are cut: "$1.234,56" → "123456" → "1234". A result of two or
            // fewer characters is kept whole, e.g. "$0,5" → "05".
            if (texto.Contains("$"))
            {
                texto = texto.Replace("$", string.Empty);
                texto = texto.Replace(",", string.Empty);
                texto = texto.Replace(".", string.Empty);
                if ((texto.Length - 2) > 0)
                    texto = texto.Substring(0, texto.Length - 2);
            }

            return texto;
        }

        public static string FromPercentString(this string texto)
        {
            texto = texto.Replace("%", string.Empty);

            return texto;
        }

        public static float ClearFloat(this float value, int casas = 1)
        {
            // Truncates toward zero to casas decimals by scaling, casting to int and scaling back:
            // 3.789 with casas 1 → 37.89 → 37 → 3.7, and -3.789 → -3.7.
            return value = (((int)(value * Mathf.Pow(10, casas))) / Mathf.Pow(10, casas));
        }

        public static string[] ReadXmlString(this string myXml)
        {
            // Returns the inner text of each direct child of the root element, in document order.
            // Null or empty input gives null, and malformed XML makes LoadXml throw.
            if (string.IsNullOrEmpty(myXml)) return null;
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(myXml);

            string[] arrayReturn = new string[doc.DocumentElement.ChildNodes.Count];
            for (int it = 0; it < arrayReturn.Length; it++)
            {
                arrayReturn[it] = doc.DocumentElement.ChildNodes[it].InnerText;
            }
            return arrayReturn;
        }

        public static string Encrypt(this string toEncrypt, string key = null)
        {
            // The key's UTF-8 bytes are used as-is, so they must be 16, 24 or 32 bytes long or
            // setting Key throws. A null or empty key falls back to the built-in default. ECB mode
            // uses no IV, so none is stored with the Base64 output.
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(string.IsNullOrEmpty(key) ? "REPLACE_ME_WITH_A_32_BYTE_KEY_00" : key);
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
            var rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            var cTransform = rDel.CreateEncryptor();
            var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string Decrypt(this string toDecrypt, string key = null)
        {
            // This must use the same key as Encrypt. Input that is not valid Base64 makes
            // FromBase64String throw.
            byte[] keyArray = UTF8Encoding.UTF8.GetBytes(string.IsNullOrEmpty(key) ? "REPLACE_ME_WITH_A_32_BYTE_KEY_00" : key);
            byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);
            var rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            var cTransform = rDel.CreateDecryptor();
            var resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return UTF8Encoding.UTF8.GetString(resultArray);
        }


        public static bool IsValidEmail(this string strIn)
        {
            bool invalid = false;
            if (string.IsNullOrEmpty(strIn))
                return false;

            // Use IdnMapping class to convert Unicode domain names.
            try
            {
                // Only the part after the first "@" is matched, and DomainMapper rewrites it to
                // its ASCII (xn--) form. An invalid domain makes GetAscii throw, which counts as
                // an invalid email.
                strIn = Regex.Replace(strIn, @"(@)(.+)$", DomainMapper);
            }
            catch
            {
                return false;
            }

            if (invalid)
                return false;

            // Return true if strIn is in valid e-mail format.
            try
            {
                // The local part is either a quoted string or text that starts with an
                // alphanumeric, has no consecutive dots and ends in an alphanumeric. The domain is
                // either a bracketed dotted quad or dot-separated labels ending in a label of 2 to
                // 24 characters. The match ignores case.
                return Regex.IsMatch(strIn,
                      @"^(?(\"")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                      @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                      RegexOptions.IgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Replacement callback for IsValidEmail. Group 1 is the "@" and group 2 is everything
        /// after it, so the result is "@" followed by the converted domain.
        /// </summary>
        private static string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            IdnMapping idn = new IdnMapping();

            string domainName = match.Groups[2].Value;
            domainName = idn.GetAscii(domainName);

            return match.Groups[1].Value + domainName;
        }
    }
}
