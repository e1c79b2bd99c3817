/*
 * Keeps one string across runs as the root element of an XML file beside the executable.
 */
using System.Windows.Forms;

namespace DiagramsOscilograms
{
	class LastFileX
	{
		private static string filename = Application.StartupPath + "\\LastFile";

		public static void SaveLastDir(string SaveDir)
		{
			System.Xml.Linq.XDocument d = new System.Xml.Linq.XDocument(
				new System.Xml.Linq.XDeclaration("1.0", "utf-8", "yes"),
				new System.Xml.Linq.XElement("name", SaveDir));
			d.Save(filename);
		}

		public static string LoadLastFile()
		{
			try
			{
				System.Xml.Linq.XDocument d = System.Xml.Linq.XDocument.Load(filename);
				return System.Convert.ToString(d.Root.Value);
			}
			catch
			{
				// Any load failure, such as a missing file, returns an empty string.
				return "";
			}
		}
	}
}
