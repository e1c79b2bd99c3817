using System;
using System.Drawing;
using System.Windows.Forms;
using DiagramsOscilograms.Properties;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Главное окно программы: содержит элемент осциллографа OSC_Form.
    /// </summary>
    public partial class f_MainForm : Form
    {
        /// <summary>
        /// ip - адрес устройства, с которого по FTP скачиваются файлы потоков
        /// </summary>
        public f_MainForm(string ip)
        {
            InitializeComponent();
            OSC.SetIp(ip);
        }

        private void f_MainForm_Load(object sender, EventArgs e)
        {
            var settings = Settings.Default;
            if (settings.w_size.Width > 0 && settings.w_size.Height > 0)
            {
                Location = settings.w_location;
                Size = settings.w_size;
            }
        }

        private void f_MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            var settings = Settings.Default;
            settings.w_location = new Point(Location.X, Location.Y);
            settings.w_size = new Size(Width, Height);
            settings.Save();
        }
    }
}
