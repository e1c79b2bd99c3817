using System.Windows;

namespace DiagramsOscilograms
{
    /// <summary>
    /// Структура для перемещения по Dispather.invoke
    /// </summary>
    public class TransSignalStructure:DependencyObject
    {
 
    }
}
