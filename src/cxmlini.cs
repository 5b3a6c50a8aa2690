/*
 * Reads and writes string settings in an XML file at the path section/key under its root element.
 * GetSettings and GetAppSettings load the file on every call and fall back to the caller's
 * default. SaveSettings creates the section and key elements when they are missing, sets the key's
 * text and saves the whole file.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace mebatch
{
    /// <summary>
    /// Reads and writes settings in plain XML files, where "section/key" is a path under the
    /// file's root element.
    /// </summary>
    public class cxmlini
    {
        public void GetSettings(string sFile, string sSection, string sKey, string sDefault, ref string sValue)
        {
            // Set before the existence check, so a missing file leaves the default in sValue.
            sValue = sDefault;
            if (!File.Exists(sFile))
                return;
            XmlDocument objXml = new XmlDocument();
            objXml.Load(sFile);
            sValue = LoadDictionary(objXml, sSection, sKey, sDefault);
        }

        public void GetAppSettings(string sFile, string sSection, string sKey, string sDefault, ref string sValue)
        {
            GetSettings(sFile, sSection, sKey, sDefault, ref sValue);
        }

        // The section may carry one attribute test, such as service[@id='3'], and is then
        // created with that attribute.
        public void SaveSettings(string sFile, string sSection, string sKey, string sValue)
        {
            XmlDocument objXml = new XmlDocument();
            objXml.Load(sFile);
            XmlNode objSection = objXml.DocumentElement.SelectSingleNode(sSection);
            if (objSection == null)
            {
                // Groups 1, 3 and 4 give the element name, attribute name and attribute value:
                // service[@id='3'] yields a service element with id="3".
                Match objMatch = Regex.Match(sSection, @"^([^\[]+)(\[@([^=]+)='([^']*)'\])?$");
                XmlElement objNew = objXml.CreateElement(objMatch.Groups[1].Value);
                if (objMatch.Groups[2].Success)
                    objNew.SetAttribute(objMatch.Groups[3].Value, objMatch.Groups[4].Value);
                objSection = objXml.DocumentElement.AppendChild(objNew);
            }
            XmlNode objKey = objSection.SelectSingleNode(sKey);
            if (objKey == null)
                objKey = objSection.AppendChild(objXml.CreateElement(sKey));
            objKey.InnerText = sValue;
            objXml.Save(sFile);
        }

        public string LoadDictionary(XmlDocument objXml, string sSection, string sKey, string sDefault)
        {
            // A document with no root element yields the default, while an existing but empty
            // element yields an empty string rather than the default.
            if (objXml.DocumentElement == null)
                return sDefault;
            XmlNode objNode = objXml.DocumentElement.SelectSingleNode(sSection + "/" + sKey);
            if (objNode == null)
                return sDefault;
            return objNode.InnerText;
        }
    }
}
