/*
 * Presents one retom's analog outputs for a channel status view, split into current sources,
 * voltage sources and auxiliary DC channels. Setting Retom re-raises all three lists, and each
 * list is read from the retom when the view asks for it.
 */
namespace DranoVan.StatusBar.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;
    using QuaneDor.Info;
    using QuaneDor.Info.Base;
    using DranoVan.Windows.Base;

    /// <summary>
    /// Модель предстовления состояния каналов ретома
    /// </summary>
    public class RetomChanelsStatusViewModel : ViewModelBase
    {
        /// <summary>
        /// Ретом
        /// </summary>
        private Retom _retom;
        #region Свойства

        /// <summary>
        /// Ретом
        /// </summary>
        /// <value>Ретом</value>
        public Retom Retom
        {
            get
            {
                return _retom;
            }

            set
            {
                // Raises only when a different instance is assigned, and notifies the three
                // channel lists before Retom itself.
                if (_retom != value)
                {
                    _retom = value;
                    RaisePropertyChanged("ChanelsGR1");
                    RaisePropertyChanged("ChanelsGR2");
                    RaisePropertyChanged("ChanelsGRAuxDC");
                    RaisePropertyChanged("Retom");
                }
            }
        }

        /// <summary>
        /// Получаем коллекцию каналов
        /// </summary>
        /// <value>Коллекция каналов</value>
        public IEnumerable<AnalogOutputInfo> ChanelsGR1
        {
            get
            {
                // Without a retom, each list is null rather than empty.
                if (_retom == null)
                {
                    return null;
                }

                // Where is deferred, so the filter runs over RetomAnalogOutputChanels each time
                // the result is enumerated and shows the channels present at that moment.
                return _retom.RetomAnalogOutputChanels.Where(chanel => chanel.SourceType == SourceTypeEnum.Current);
            }
        }

        /// <summary>
        /// Получаем коллекцию каналов 
        /// </summary>
        /// <value>Коллекция каналов</value>
        public IEnumerable<AnalogOutputInfo> ChanelsGR2
        {
            get
            {
                if (_retom == null)
                {
                    return null;
                }

                // Same filter as ChanelsGR1 but for voltage sources; channels of any other source
                // type appear in neither list.
                return _retom.RetomAnalogOutputChanels.Where(chanel => chanel.SourceType == SourceTypeEnum.Voltage);
            }
        }

        /// <summary>
        /// Получаем коллекцию дополнительных каналов
        /// </summary>
        /// <value>Коллекция дополнительных каналов</value>
        public IEnumerable<AnalogOutputInfo> ChanelsGRAuxDC
        {
            get
            {
                if (_retom == null)
                {
                    return null;
                }

                // Returned as the retom provides it, without filtering.
                return _retom.RetomAuxDCChanels;
            }
        }
        #endregion
    }
}
