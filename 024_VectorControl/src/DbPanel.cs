using System.Windows.Forms;

namespace VectorControl
{
    /// <summary>
    /// DbPanel - панель с двойной буферизацией
    /// </summary>
    public class DbPanel : Panel
    {
        public DbPanel()
        {
            // Double buffering keeps the diagram from flickering when it is repainted.
            DoubleBuffered = true;
        }
    }
}
