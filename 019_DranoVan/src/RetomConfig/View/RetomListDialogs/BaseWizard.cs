using System.Windows;
using Xceed.Wpf.Toolkit;
using QuaneDor.Info;
using DranoVan.RetomConfig.ViewModel.RetomListDialogs;
using DranoVan.Windows;

namespace DranoVan.RetomConfig.View.RetomListDialogs
{
    /// <summary>
    /// Base of the device wizards: makes the BaseWizardViewModel, sets it as DataContext and
    /// Parent, and returns the chosen device from ShowDialog. Finishing the "Wizard" element
    /// runs the view model's FinishWizard command.
    /// </summary>
    public class BaseWizard : RetWindow
    {
        public enum WizardTypeEnum
        {
            ReplaсeRetom,
            AddNewRetom,
            AddNewRetomManual,
            ChangeIPAddress,
            Assocciate
        }

        internal BaseWizardViewModel ViewModel { get; private set; }

        /// <summary>
        /// Working device that the chosen one replaces, or null.
        /// </summary>
        public Retom ReplaceRetom { get; set; }

        protected BaseWizard()
        {
            ViewModel = new BaseWizardViewModel();
            ViewModel.Parent = this;
            DataContext = ViewModel;
            Loaded += (sender, e) =>
            {
                var wizard = FindName("Wizard") as Wizard;
                if (wizard != null)
                    wizard.Finish += (o, args) => OnFinish();
            };
        }

        /// <summary>
        /// The wizard was finished: the view model applies the choice.
        /// </summary>
        protected virtual void OnFinish()
        {
            ViewModel.FinishWizard.Execute(ViewModel.AddAsNewRadioButton);
        }

        /// <summary>
        /// Shows the wizard; the device chosen, or null when it was cancelled.
        /// </summary>
        public new Retom ShowDialog()
        {
            return base.ShowDialog() == true ? ViewModel.SelectedRetom : null;
        }
    }
}
