/*
 * Start: mebatch.exe DATABASE SERVICE_ID_OR_RECORD_FILE
 * DATABASE is the batch database (root mebatch_db), created empty where it is missing. A second
 * argument that names a file opens the record window with it; otherwise it is a service id and
 * opens the Database Properties dialog for that service.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace mebatch
{
	public class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("usage: mebatch.exe DATABASE SERVICE_ID_OR_RECORD_FILE");
				return;
			}
			mglobal.ME_BATCH = Path.GetFullPath(args[0]);
			if (!File.Exists(mglobal.ME_BATCH))
				File.WriteAllText(mglobal.ME_BATCH, "<mebatch_db />");

			if (File.Exists(args[1]))
			{
				frmRecord objRecord = new frmRecord();
				if (args[1].ToLower().EndsWith(".xml"))
				{
					// One XML record, its type told by its root element.
					XmlDocument objXml = new XmlDocument();
					objXml.Load(args[1]);
					objRecord._recordType = "sru";
					objRecord._record = objXml.DocumentElement.OuterXml;
					objRecord.txt_MARC.Text = objRecord._record;
					switch (objXml.DocumentElement.LocalName)
					{
						case "record": objRecord._xmlType = mglobal.XMLTYPES.marc21xml; break;
						case "mods": objRecord._xmlType = mglobal.XMLTYPES.mods3; break;
						case "dc": objRecord._xmlType = mglobal.XMLTYPES.dc; break;
					}
					objRecord.text_changed = false;
				}
				else
				{
					// MARC text: text_changed stays set, so download builds the record through the engine.
					objRecord.txt_MARC.Text = File.ReadAllText(args[1]);
				}
				Application.Run(objRecord);
			}
			else
			{
				frmProperties objProperties = new frmProperties();
				objProperties._id = args[1];
				XmlDocument objDb = new XmlDocument();
				objDb.Load(mglobal.ME_BATCH);
				if (objDb.SelectSingleNode("mebatch_db/service[@id='" + args[1] + "']") != null)
					objProperties.LoadRecord(args[1]);
				Application.Run(objProperties);
			}
		}
	}
}
