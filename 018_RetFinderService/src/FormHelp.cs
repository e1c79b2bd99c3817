using System;
using System.Windows.Forms;

namespace RetFinderService
{
    /// <summary>
    /// Справка по параметрам командной строки (--help, -h)
    /// </summary>
    public partial class FormHelp : Form
    {
        public FormHelp()
        {
            InitializeComponent();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
