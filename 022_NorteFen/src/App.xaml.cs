using System.Windows;

namespace NorteFen
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
