using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RetBase.NotifyPropertyChanged
{
    /// <summary>
    /// Базовый класс объектов, сообщающих об изменении свойств
    /// </summary>
    public abstract class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
