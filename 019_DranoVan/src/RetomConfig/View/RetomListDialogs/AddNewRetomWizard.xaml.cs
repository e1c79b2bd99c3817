using System;
using System.Collections.Generic;
using System.Linq;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Find;
using DranoVan.RetomConfig.ViewModel.RetomListDialogs;

namespace DranoVan.RetomConfig.View.RetomListDialogs
{
    /// <summary>
    /// Wizard that adds a device: one found by the search, or one entered by hand; or that
    /// replaces a given device. While it is open the devices found on the network are listed.
    /// </summary>
    public partial class AddNewRetomWizard : BaseWizard
    {
        /// <summary>
        /// Replaces retom with the device chosen in the wizard.
        /// </summary>
        public AddNewRetomWizard(Retom retom)
        {
            ViewModel.WizardType = WizardTypeEnum.ReplaсeRetom;
            ViewModel.IsEditMode = true;
            ViewModel.ReplaceRetom = retom;
            ReplaceRetom = retom;
            Init(false);
        }

        /// <summary>
        /// Adds a device to workingRetoms and infoModel; isManual starts on the page for a device
        /// entered by hand.
        /// </summary>
        public AddNewRetomWizard(bool isManual, IList<Retom> workingRetoms, IInfo infoModel)
        {
            ViewModel.WizardType = isManual ? WizardTypeEnum.AddNewRetomManual : WizardTypeEnum.AddNewRetom;
            ViewModel.WorkingRetoms = workingRetoms;
            ViewModel.InfoBase = infoModel;
            Init(isManual);
        }

        private void Init(bool isManual)
        {
            InitializeComponent();
            SeriesComboBox.ItemsSource = Enum.GetValues(typeof(BaseWizardViewModel.RetomSeriesEnum));

            EventHandler<RetomFindEventArg> found = (sender, e) => Dispatcher.BeginInvoke(new Action(() =>
            {
                if (ViewModel.RetomList.Any(x => x.Type == e.RetomType && x.RetomSN == e.RetomSN))
                    return;
                var retom = new Retom { Type = e.RetomType, RetomSN = e.RetomSN };
                retom.Communication.SetConnectType(e.ConnectType);
                if (e.RetomIP != null)
                    retom.Communication.SetNetworkSettings(e.RetomIP, e.RetomNetMask, e.RetomGateWay);
                ViewModel.RetomList.Add(retom);
            }));
            Loaded += (sender, e) =>
            {
                RetomFind.RetomFindEvent += found;
                ViewModel.IsRetomFindRunning = true;
                RetomFind.StartFind();
                if (isManual)
                    ViewModel.AddRetomManual.Execute(null);
            };
            Closed += (sender, e) =>
            {
                RetomFind.RetomFindEvent -= found;
                RetomFind.StopFind(false);
                ViewModel.IsRetomFindRunning = false;
            };
        }
    }
}
