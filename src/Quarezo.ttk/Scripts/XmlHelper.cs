/*
 * Writes XML text to disk and reads it back, exposing a static Busy flag while a write is in
 * progress. CreateXML is the public entry point, and its results come back as message strings that
 * are also logged. The two LoadXML variants read a whole file and differ only in failure style:
 * one throws IOException on a missing file and the other returns false.
 */
namespace NorvaTia
{
    using UnityEngine;
    using System.IO;
    using System;

    public class XmlHelper : MonoBehaviour
    {
        /// <summary>
        /// True only while CreateXmlLocal is running. Every exit path of that method sets it back
        /// to false.
        /// </summary>
        public static bool Busy { get; private set; }

        private static string CreateXmlLocal(string fileLocation, string fileName, string data)
        {
            Busy = true;
            try
            {
                if (!System.IO.Directory.Exists(fileLocation))
                {
                    System.IO.Directory.CreateDirectory(fileLocation);
                }

                // Create a new file     
                StreamWriter sw;
                // The path is a plain concatenation, so fileLocation must end with a directory
                // separator, e.g. "Saves/" + "a.xml".
                FileInfo t = new FileInfo(fileLocation + fileName);
                // An existing file is removed before writing. If it cannot be deleted, the error
                // text is returned and nothing is written.
                if (t.Exists)
                {
                    try
                    {
                        t.Delete();
                    }
                    catch (IOException e)
                    {
                        Busy = false;
                        return "Erro ao tentar deletar o arquivo: " + e.Message;
                    }
                }

                sw = t.CreateText();
                try
                {
                    // Write xml data
                    sw.Write(data);
                }
                finally
                {
                    // Close the file
                    sw.Close();
                }

                Busy = false;
                Debug.Log("Xml Created at " + t.Directory + "\\" + fileName);
                // Success and failure both return a string, so callers tell them apart by its
                // content.
                return "Xml Created at " + t.Directory + "\\" + fileName;
            }
            catch (Exception e)
            {
                Busy = false;
                Debug.Log("Error: " + e.Message);
                return e.Message;
            }

        }

        public static string CreateXML(string fileLocation, string fileName, string data)
        {
            return CreateXmlLocal(fileLocation, fileName, data);
        }

        private static string LoadXML(string fileLocation)
        {
            FileInfo t = new FileInfo(fileLocation);
            // A missing file raises IOException rather than returning empty text.
            if (!t.Exists)
            {
                Busy = false;
                throw new IOException("Arquivo não encontrado");
            }

            StreamReader sr = File.OpenText(fileLocation);
            string result = sr.ReadToEnd();
            sr.Close();

            Debug.Log("Xml Loaded from " + fileLocation);
            return result;
        }
        /// <summary>
        /// Does the same read as the overload above, but reports a missing file by returning false
        /// and leaves data unchanged in that case.
        /// </summary>
        private static bool LoadXML(string fileLocation, ref string data)
        {
            FileInfo t = new FileInfo(fileLocation);
            if (!t.Exists)
            {
                Busy = false;
                return false;
            }

            StreamReader sr = File.OpenText(fileLocation);
            string result = sr.ReadToEnd();
            sr.Close();
            data = result;
            Debug.Log("Xml Loaded from " + fileLocation);
            return true;
        }
    }
}
