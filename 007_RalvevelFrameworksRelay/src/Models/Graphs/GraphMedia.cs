/*
 * Supplies graph brushes from a fixed eight-colour palette that repeats as the index grows.
 */
using System.Windows.Media;

namespace Ralvevel.Frameworks.Relay.Models.Graphs
{
    public static class GraphMedia
    {
        private static Brush[] _Brushes = new Brush[]
            {
                new SolidColorBrush(Colors.Blue),
                new SolidColorBrush(Colors.Red),
                new SolidColorBrush(Colors.Green),
                new SolidColorBrush(Colors.Orange),
                new SolidColorBrush(Colors.Cyan),
                new SolidColorBrush(Colors.Brown),
                new SolidColorBrush(Colors.Violet),
                new SolidColorBrush(Colors.YellowGreen)
            };

        public static Brush GetBrush(int index)
        {
            // The remainder wraps large indexes, so 9 gives the second brush, red. A negative
            // index gives a negative remainder (-1 % 8 is -1) and throws IndexOutOfRangeException.
            return _Brushes[index % _Brushes.Length];
        }
    }
}
