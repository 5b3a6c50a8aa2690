/*
 * Stand-in for the mengine60 MARC engine library, which can't be had here. It holds only the two
 * members the record window and mglobal.WriteXMLRecord call, and does their work for real: MARC
 * text (mnemonic) and MARCXML in, ISO 2709 records out, lengths counted in UTF-8 bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace mengine60
{
    public class mengine60
    {
        const char FIELD_END = '\x1E';
        const char SUBFIELD = '\x1F';
        const byte RECORD_END = 0x1D;

        /// <summary>
        /// Reads MARC text from sSource (lines "=TAG  data", records split by blank lines) and
        /// writes ISO 2709 records to sDest; returns the number of records written.
        /// </summary>
        public int ReadMnemonic(ref string sSource, ref string sDest, out int iCount)
        {
            List<byte[]> records = new List<byte[]>();
            string sLeader = null;
            List<string[]> fields = new List<string[]>();
            foreach (string sRaw in File.ReadAllLines(sSource, Encoding.UTF8))
            {
                string sLine = sRaw.TrimEnd('\r');
                if (sLine.Trim().Length == 0)
                {
                    if (sLeader != null || fields.Count > 0)
                        records.Add(BuildRecord(sLeader, fields));
                    sLeader = null;
                    fields = new List<string[]>();
                    continue;
                }
                if (!sLine.StartsWith("=") || sLine.Length < 4)
                    continue;
                string sTag = sLine.Substring(1, 3);
                string sData = sLine.Length > 6 ? sLine.Substring(6) : "";
                if (sTag == "LDR")
                    sLeader = sData.Replace('\\', ' ');
                else if (string.CompareOrdinal(sTag, "010") < 0)
                    fields.Add(new string[] { sTag, sData.Replace('\\', ' ') });
                else
                {
                    // Two indicators, where \ is a blank, then subfields opened by $.
                    string sInd = sData.PadRight(2).Substring(0, 2).Replace('\\', ' ');
                    string sSub = sData.Length > 2 ? sData.Substring(2) : "";
                    fields.Add(new string[] { sTag, sInd + sSub.Replace('$', SUBFIELD).Replace("{dollar}", "$") });
                }
            }
            if (sLeader != null || fields.Count > 0)
                records.Add(BuildRecord(sLeader, fields));
            return WriteRecords(sDest, records, out iCount);
        }

        /// <summary>
        /// Reads the marc:record elements of a MARCXML file and writes them to sDest as ISO 2709
        /// records; returns the number of records written.
        /// </summary>
        public int ReadMARCXMLtoMARC(ref string sSource, ref string sDest, out int iCount)
        {
            XmlDocument objXml = new XmlDocument();
            objXml.Load(sSource);
            XmlNamespaceManager ns = new XmlNamespaceManager(objXml.NameTable);
            ns.AddNamespace("marc", "http://www.loc.gov/MARC21/slim");
            List<byte[]> records = new List<byte[]>();
            foreach (XmlNode objRecord in objXml.SelectNodes("//marc:record", ns))
            {
                XmlNode objLeader = objRecord.SelectSingleNode("marc:leader", ns);
                List<string[]> fields = new List<string[]>();
                foreach (XmlElement objField in objRecord.SelectNodes("marc:controlfield|marc:datafield", ns))
                {
                    if (objField.LocalName == "controlfield")
                    {
                        fields.Add(new string[] { objField.GetAttribute("tag"), objField.InnerText });
                        continue;
                    }
                    StringBuilder sb = new StringBuilder();
                    sb.Append(objField.GetAttribute("ind1").PadRight(1).Substring(0, 1));
                    sb.Append(objField.GetAttribute("ind2").PadRight(1).Substring(0, 1));
                    foreach (XmlElement objSub in objField.SelectNodes("marc:subfield", ns))
                        sb.Append(SUBFIELD).Append(objSub.GetAttribute("code")).Append(objSub.InnerText);
                    fields.Add(new string[] { objField.GetAttribute("tag"), sb.ToString() });
                }
                records.Add(BuildRecord(objLeader == null ? null : objLeader.InnerText, fields));
            }
            return WriteRecords(sDest, records, out iCount);
        }

        private static int WriteRecords(string sDest, List<byte[]> records, out int iCount)
        {
            using (FileStream fs = new FileStream(sDest, FileMode.Create))
                foreach (byte[] rec in records)
                    fs.Write(rec, 0, rec.Length);
            iCount = records.Count;
            return iCount;
        }

        // Leader, directory of 12-byte entries (tag, length, start), then the fields, each ended by
        // FIELD_END, and RECORD_END; the leader's record length and base address are recomputed.
        private static byte[] BuildRecord(string sLeader, List<string[]> fields)
        {
            Encoding utf8 = new UTF8Encoding(false);
            StringBuilder directory = new StringBuilder();
            MemoryStream data = new MemoryStream();
            foreach (string[] field in fields)
            {
                byte[] bytes = utf8.GetBytes(field[1] + FIELD_END);
                directory.Append(field[0].PadLeft(3, '0').Substring(0, 3));
                directory.Append(bytes.Length.ToString("D4")).Append(data.Length.ToString("D5"));
                data.Write(bytes, 0, bytes.Length);
            }
            directory.Append(FIELD_END);
            int iBase = 24 + directory.Length;
            int iLength = iBase + (int)data.Length + 1;
            string sLead = (sLeader ?? "").PadRight(24).Substring(0, 24);
            sLead = iLength.ToString("D5") + sLead.Substring(5, 7) + iBase.ToString("D5") + sLead.Substring(17);

            MemoryStream rec = new MemoryStream();
            byte[] head = Encoding.ASCII.GetBytes(sLead + directory.ToString());
            rec.Write(head, 0, head.Length);
            data.WriteTo(rec);
            rec.WriteByte(RECORD_END);
            return rec.ToArray();
        }
    }
}
