/*
 * Starts the Windows Forms application with visual styles and runs the main form, passing it an
 * empty string.
 */
using System;
using System.Windows.Forms;

namespace DiagramsOscilograms
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new f_MainForm(""));
        }
    }
}
