using System.Windows;
using QuaneDor.Info;
using QuaneDor.Info.Find;

namespace DranoVan.RetomConfig.View.RetomListDialogs
{
    /// <summary>
    /// Wizard that gives a network device a new address. "Get new address" asks the finder for a
    /// free address in the device's subnet; finishing sends the new settings to the device.
    /// </summary>
    public partial class ChangeAddressWizard : BaseWizard
    {
        public ChangeAddressWizard(Retom retom)
        {
            ViewModel.WizardType = WizardTypeEnum.ChangeIPAddress;
            ViewModel.SelectedRetom = retom;
            if (retom != null)
            {
                ViewModel.NewIPAddress = retom.Communication.NET_IPAddress;
                ViewModel.NewNetMask = retom.Communication.NET_Netmask;
                ViewModel.NewGWAddress = retom.Communication.NET_IPGateway;
            }
            InitializeComponent();
        }

        private void GetNewIPAddress_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.GetNewIPAddress_Click(sender, e);
        }

        protected override void OnFinish()
        {
            base.OnFinish();
            Retom retom = ViewModel.SelectedRetom;
            if (retom != null && ViewModel.NewIPAddress != null)
                RetomFind.SetIPAddress(retom, ViewModel.NewIPAddress, ViewModel.NewNetMask, ViewModel.NewGWAddress);
        }
    }
}
