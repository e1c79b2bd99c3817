using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using QuaneDor.Info.ViewModel;
using DranoVan.RetomConfig.ViewModel;
using DranoVan.Windows;

namespace DranoVan.RetomConfig.View
{
    /// <summary>
    /// Device configuration dialog. One dialog is kept and shown again: OK and Close only hide
    /// it. Its tabs are the PART_... elements of its resources, each with the view model of its
    /// page working on the dialog's copy of the device configuration.
    /// </summary>
    public partial class RetomConfigView : RetWindow
    {
        /// <summary>
        /// One dialog is shared by all callers; it is created on the first show and then only
        /// hidden.
        /// </summary>
        private static RetomConfigView _instance;

        private readonly RetomConfigViewModel _viewModel;

        public static readonly DependencyProperty SelectedTabProperty =
            DependencyProperty.Register("SelectedTab", typeof(RetomConfigTabContent), typeof(RetomConfigView),
            new PropertyMetadata(RetomConfigTabContent.RetomFinder, OnSelectedTabChanged));

        public RetomConfigView()
        {
            _viewModel = new RetomConfigViewModel();
            // The data context is set before InitializeComponent, so the XAML bindings see the
            // view model from the start.
            DataContext = _viewModel;
            InitializeComponent();

            // Pages are resources created by InitializeComponent, so this must follow it. A key
            // missing from the resources is skipped.
            SetPage("PART_RetomFinderTab", new RetomListViewModel());
            SetPage("PART_RetomGeneralTab", new GeneralViewModel());
            SetPage("PART_RetomAnalogOutputsTab", new AnalogOutputsViewModel());
            SetPage("PART_RetomAnalogInputsTab", new AnalogInputsViewModel());
            SetPage("PART_RetomBinaryInputsTab", new BinaryInputsViewModel());
            SetPage("PART_RetomBinaryOutputsTab", new BinaryOutputsViewModel());
            SetPage("PART_RetomDCOutputsTab", new DCOutputsViewModel());

            _viewModel.Parent = this;
            // When the view model replaces its working copy, every page is pointed at the new copy
            // so none keeps editing the old one.
            _viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "CopyOfInfoModel")
                    foreach (InfoModelViewModel page in Pages)
                        page.InfoModel = _viewModel.CopyOfInfoModel;
            };
            TabControl.SelectionChanged += (sender, e) =>
            {
                var element = TabControl.SelectedItem as FrameworkElement;
                // SelectionChanged also bubbles up from selectors inside the pages. Only a change
                // of the tab control itself selects a tab.
                if (e.OriginalSource == TabControl && element != null && element.Tag is RetomConfigTabContent)
                    _viewModel.SelectedTab = (RetomConfigTabContent)element.Tag;
            };
            Closing += _viewModel.ClosingAction;
        }

        private System.Collections.Generic.IEnumerable<InfoModelViewModel> Pages
        {
            get
            {
                // Only resources whose DataContext is a page view model count, which are those
                // given one by SetPage.
                return Resources.Values.OfType<FrameworkElement>().Select(x => x.DataContext).OfType<InfoModelViewModel>();
            }
        }

        private void SetPage(string key, InfoModelViewModel page)
        {
            var element = Resources[key] as FrameworkElement;
            if (element == null)
                return;
            page.InfoModel = _viewModel.CopyOfInfoModel;
            page.Parent = element;
            element.DataContext = page;
        }

        /// <summary>
        /// Tab shown; set by the view model.
        /// </summary>
        public RetomConfigTabContent SelectedTab
        {
            get { return (RetomConfigTabContent)GetValue(SelectedTabProperty); }
            set { SetValue(SelectedTabProperty, value); }
        }

        private static void OnSelectedTabChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (RetomConfigView)d;
            var tab = (RetomConfigTabContent)e.NewValue;
            // Tags are flags: the first tab sharing any bit with the requested value is shown. A
            // value matching no tab leaves the selection as it was.
            var element = view.TabControl.Items.OfType<FrameworkElement>().FirstOrDefault(x => x.Tag is RetomConfigTabContent && ((RetomConfigTabContent)x.Tag & tab) > 0);
            if (element != null)
                view.TabControl.SelectedItem = element;
        }

        /// <summary>
        /// Whether the last showing changed the configuration.
        /// </summary>
        public bool IsDataChanged { get; set; }

        /// <summary>
        /// The configuration applied by the last OK.
        /// </summary>
        public XElement XMLConfig { get; set; }

        /// <summary>
        /// Shows the configuration dialog over owner at selectedTab. True when the configuration
        /// was changed.
        /// </summary>
        public static bool ShowRetomConfigDialog(Window owner, RetomConfigTabContent selectedTab, bool isReadOnly, bool isAdvancedMode = false, bool manualMode = false)
        {
            if (_instance == null)
                _instance = new RetomConfigView();
            RetomConfigView view = _instance;
            // The owner is used only when it is loaded and is not the dialog itself; otherwise the
            // dialog is centred on the screen.
            if (owner != null && owner != view && owner.IsLoaded)
                view.Owner = owner;
            else
                view.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Reset before each showing, so the result tells only about this one.
            view.IsDataChanged = false;
            // The data and tab are loaded before ShowDialog, which blocks until the dialog is
            // hidden.
            view._viewModel.LoadData(isReadOnly, selectedTab, isAdvancedMode, manualMode);
            view.ShowDialog();
            return view.IsDataChanged;
        }
    }
}
