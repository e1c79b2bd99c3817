/*
 * Supplies a relay output settings screen with the virtual digital outputs from Info.RetomInfo, a
 * grouped view of them and a fixed list of trigger choices. The trigger list is built once in the
 * constructor, while GroupItems regroups the collection's default view on every read.
 */
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using System.Collections.Generic;
using System.Windows.Data;
using DranoVan.Windows.Base;

namespace DalriRex.DiscreteIO.ViewModel
{
    class RelayOutputsSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Taken once in the constructor. Items reads through it on every access, so the list shown
        /// is whatever VirtualDigitalOutputs holds at that moment.
        /// </summary>
        private Info _retomInfo;
        private CollectionView _collectionView;
        private IList<DigitalOutputTriggerEnum> _triggersList;

        #region Constructors
        public RelayOutputsSettingsViewModel()
        {

            // The same four choices that TriggerEnumConverter offers: None, SwitchOff, SwitchOn,
            // and the two combined by bitwise OR.
            _triggersList = new List<DigitalOutputTriggerEnum>(new DigitalOutputTriggerEnum[]{
                DigitalOutputTriggerEnum.None, 
                DigitalOutputTriggerEnum.SwitchOff,
                DigitalOutputTriggerEnum.SwitchOn,
                DigitalOutputTriggerEnum.SwitchOff | DigitalOutputTriggerEnum.SwitchOn
            });

            _retomInfo = Info.RetomInfo;
        }
        #endregion

        public IList<DigitalOutputInfo> Items
        {
            get
            {
                return _retomInfo.VirtualDigitalOutputs;
            }
        }

        public CollectionView GroupItems
        {
            get
            {
                int IoCount = 0;
                object refItem = null;
                foreach(object item in Items)
                {
                    object curItem = null;
                    if(item is DigitalInputInfo)
                    {
                        curItem = ((DigitalInputInfo)item).Parent;
                    }
                    else if (item is DigitalOutputInfo)
                    {
                        curItem = ((DigitalOutputInfo)item).Parent;
                    }

                    if( curItem is VirtualDigitalInputInfo)
                    {
                        if (refItem != null && curItem == refItem)
                        {
                            continue;
                        }
                        if(refItem == null)
                        {
                            refItem = (VirtualDigitalInputInfo)curItem;
                        }
                        else
                        {
                            IoCount++;
                            break;
                        }
                    }
                    else if (curItem is VirtualDigitalOutputInfo)
                    {
                        if (curItem != refItem)
                        {
                            if(refItem == null)
                            {
                                refItem = (VirtualDigitalOutputInfo)curItem;
                            }
                            else
                            {
                                IoCount++;
                                break;
                            }
                        }
                    }
                }

                // Works on the shared default view of Items, so the grouping also applies to any
                // other binding of that view. Descriptions are cleared and re-added on each read,
                // so repeated reads do not stack groupings. Groups are keyed on the Parent object
                // itself, giving one group per distinct parent.
                _collectionView = (CollectionView)CollectionViewSource.GetDefaultView(Items);
                _collectionView.GroupDescriptions.Clear();
                _collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Parent"));

                return _collectionView;
            }
        }

        public IList<DigitalOutputTriggerEnum> TriggersList
        {
            get
            {
                return _triggersList;
            }
        }
    }
}
