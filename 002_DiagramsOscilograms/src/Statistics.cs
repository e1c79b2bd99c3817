using System.Windows.Forms;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Окно статистики осциллографа
    /// </summary>
    public class Statistics : Form
    {
    }
}
