using System.Collections.ObjectModel;
using System.Windows.Threading;
using QuaneDor.Info;

namespace DranoVan.RetomConfig.ViewModel
{
    /// <summary>
    /// Provides a read only view of a collection of virtual analog outputs
    /// </summary>
    public static class AsyncDataProvider
    {
        /// <summary>
        /// The delay in milliseconds is passed through but does not change the result.
        /// </summary>
        const int _DefaultDelayTime = 100;

        /// <summary>
        /// Return a read only observable collection
        /// </summary>
        /// <returns></returns>
        public static ReadOnlyObservableCollection<VirtualAnalogOutputInfo> GetItems()
        {
            return GetItems(_DefaultDelayTime, null);
        }

        public static ReadOnlyObservableCollection<VirtualAnalogOutputInfo> GetItems(object param)
        {
            return GetItems(_DefaultDelayTime, param);
        }

        /// <summary>
        /// Return a read only observable collection over the given collection
        /// </summary>
        /// <returns></returns>
        public static ReadOnlyObservableCollection<VirtualAnalogOutputInfo> GetItems(int delayTime, object param)
        {
            ObservableCollection<VirtualAnalogOutputInfo> OsaAlarmsCollection = null;
            // Only an observable collection of virtual analog outputs is wrapped; any other
            // argument gives an empty read-only view.
            if (param != null && param is ObservableCollection<VirtualAnalogOutputInfo>)
                OsaAlarmsCollection = param as ObservableCollection<VirtualAnalogOutputInfo>;

            // The read-only view wraps the given collection itself, so later changes to it show
            // through the view.
            return new ReadOnlyObservableCollection<VirtualAnalogOutputInfo>(OsaAlarmsCollection ?? new ObservableCollection<VirtualAnalogOutputInfo>());
        }
    }
}
