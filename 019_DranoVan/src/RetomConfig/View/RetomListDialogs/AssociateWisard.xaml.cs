using QuaneDor.Info;
using QuaneDor.Info.Find;

namespace DranoVan.RetomConfig.View.RetomListDialogs
{
    /// <summary>
    /// Wizard that associates a network device with this computer; finishing sends the
    /// association to the device.
    /// </summary>
    public partial class AssociateWisard : BaseWizard
    {
        public AssociateWisard(Retom retom)
        {
            ViewModel.WizardType = WizardTypeEnum.Assocciate;
            ViewModel.SelectedRetom = retom;
            InitializeComponent();
        }

        protected override void OnFinish()
        {
            base.OnFinish();
            if (ViewModel.SelectedRetom != null)
                RetomFind.SetAssocciation(ViewModel.SelectedRetom);
        }
    }
}
