/*
 * Starts the Windows Forms application and opens the main form, passing it an XML description of
 * the device as a string.
 */
namespace IECForm
{
    using System;
    using System.Windows.Forms;
    using System.Xml.Linq;

    static class Program
    {
		/// <summary>
		/// Главная точка входа для приложения.
		/// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // Both calls run twice, and the last setting wins, so compatible text rendering
                // ends up on.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(true);
                var xRetom = new XElement("Retom", new XAttribute("Type", "61850"),
                    new XAttribute("SubType", "61"), new XAttribute("SN", "0"),
                    new XAttribute("IP", "10.0.0.110"), new XAttribute("ProgVersion", "1.1.0.1"), new XAttribute("EmbeddedProgVersion", "1.1.0.1"));
                Application.Run(new MainForm(xRetom.ToString()));
            }
            catch (MissingMemberException exc)
            {
                // Only this exception type is caught; its message goes to the console.
                Console.WriteLine("Unable to access the AnotherField field: {0}", exc.Message);
            }
        }

    }
}
