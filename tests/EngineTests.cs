using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace mebatch.Tests
{
    // The mengine60 stand-in, as frmRecord and WriteXMLRecord call it, checked against ISO 2709.
    public class EngineTests
    {
        readonly string dir = Helpers.NewDir();

        // Checks one record against the format's rules and returns its fields as "TAG data".
        static List<string> Fields(byte[] rec)
        {
            string leader = Encoding.ASCII.GetString(rec, 0, 24);
            int baseAddress = int.Parse(leader.Substring(12, 5));
            Assert.Equal(rec.Length, int.Parse(leader.Substring(0, 5)));
            Assert.Equal(0, (baseAddress - 25) % 12);
            Assert.Equal(0x1E, rec[baseAddress - 1]);
            Assert.Equal(0x1D, rec[rec.Length - 1]);
            List<string> fields = new List<string> { "LDR " + leader.Substring(5, 7) + "#####" + leader.Substring(17) };
            int next = 0;
            for (int d = 24; d < baseAddress - 1; d += 12)
            {
                string entry = Encoding.ASCII.GetString(rec, d, 12);
                int length = int.Parse(entry.Substring(3, 4)), start = int.Parse(entry.Substring(7, 5));
                Assert.Equal(next, start);
                Assert.Equal(0x1E, rec[baseAddress + start + length - 1]);
                fields.Add(entry.Substring(0, 3) + " " + Encoding.UTF8.GetString(rec, baseAddress + start, length - 1));
                next = start + length;
            }
            Assert.Equal(rec.Length - 1, baseAddress + next);
            return fields;
        }

        static List<byte[]> Records(byte[] file)
        {
            List<byte[]> records = new List<byte[]>();
            for (int start = 0, end; start < file.Length; start = end + 1)
            {
                end = System.Array.IndexOf(file, (byte)0x1D, start);
                records.Add(file.Skip(start).Take(end - start + 1).ToArray());
            }
            return records;
        }

        string Run(string text, bool xml, out int result)
        {
            string source = Path.Combine(dir, "in"), dest = Path.Combine(dir, "out");
            File.WriteAllText(source, text, new UTF8Encoding(false));
            int count;
            mengine60.mengine60 engine = new mengine60.mengine60();
            result = xml ? engine.ReadMARCXMLtoMARC(ref source, ref dest, out count) : engine.ReadMnemonic(ref source, ref dest, out count);
            return dest;
        }

        [Fact]
        public void MnemonicTextBecomesIso2709Records()
        {
            int result;
            string dest = Run("=LDR  00000nam\\\\2200000\\a\\4500\r\n=001  123\r\n=008  920219s1993\\\\\\\\caua\r\n" +
                "=245  1\\$aCafé {dollar}5 /$cby X.\r\n\r\n=LDR  00000nam  2200000 a 4500\n=500  \\\\$aSecond\n", false, out result);
            List<byte[]> records = Records(File.ReadAllBytes(dest));
            Assert.Equal(2, result);
            Assert.Equal(new[] { "LDR nam  22##### a 4500", "001 123", "008 920219s1993    caua", "245 1 \x1F" + "aCafé $5 /\x1F" + "cby X." }, Fields(records[0]));
            Assert.Equal(new[] { "LDR nam  22##### a 4500", "500   \x1F" + "aSecond" }, Fields(records[1]));

            Run("no record here\n", false, out result);
            Assert.Equal(0, result);
        }

        [Fact]
        public void MarcXmlGivesTheSameBytesAsTheSameRecordInText()
        {
            int result;
            byte[] fromText = File.ReadAllBytes(Run("=LDR  00000nam  2200000 a 4500\n=001  123\n=245  10$aCafé /$cby X.\n", false, out result));
            byte[] fromXml = File.ReadAllBytes(Run("<marc:collection xmlns:marc=\"http://www.loc.gov/MARC21/slim\"><marc:record>" +
                "<marc:leader>00000nam  2200000 a 4500</marc:leader><marc:controlfield tag=\"001\">123</marc:controlfield>" +
                "<marc:datafield tag=\"245\" ind1=\"1\" ind2=\"0\"><marc:subfield code=\"a\">Café /</marc:subfield>" +
                "<marc:subfield code=\"c\">by X.</marc:subfield></marc:datafield></marc:record></marc:collection>", true, out result));
            Assert.Equal(1, result);
            Assert.Equal(fromText, fromXml);
            Assert.Equal(3, Fields(fromXml).Count);
        }
    }
}
