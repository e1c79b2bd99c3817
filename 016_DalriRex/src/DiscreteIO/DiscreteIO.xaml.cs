/*
 * Hosts a tile or table view of discrete inputs or outputs, and passes its three dependency
 * properties on to a DiscreteIOViewModel created for each control. Each property's change callback
 * writes the new value straight into the view model, and the XAML reaches that view model through
 * LayoutRoot's DataContext.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DalriRex.DiscreteIO.ViewModel;
using DranoVan.Windows.Base;

namespace DalriRex.DiscreteIO
{
    /// <summary>
    /// Панель дискретных входов или выходов: плитками (кнопки) или таблицей.
    /// Данные и команды - в DiscreteIOViewModel.
    /// </summary>
    public partial class DiscreteIO : UserControl
    {
        /// <summary>
        /// Вид представления
        /// </summary>
        public enum PresentationEnum
        {
            Tile,
            Table,
        }

        private DiscreteIOViewModel _viewModel;

        public DiscreteIO()
        {
            // The view model is created before InitializeComponent, so property callbacks that
            // fire while the XAML sets attributes already have a target.
            _viewModel = new DiscreteIOViewModel(this);
            _viewModel.Parent = this;
            InitializeComponent();
            // DataContext is set on LayoutRoot rather than on the control itself. Bindings that a
            // parent places on this control therefore still resolve against the outer data
            // context.
            LayoutRoot.DataContext = _viewModel;
        }

        /// <summary>
        /// Дискретные входы (DigitalInputInfo) или выходы (DigitalOutputInfo)
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable<object>), typeof(DiscreteIO), new FrameworkPropertyMetadata(null, (d, e) => ((DiscreteIO)d)._viewModel.VirtualItems = (IEnumerable<object>)e.NewValue));

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// For the same reason, the Input default reaches the view model only if the property is
        /// set explicitly.
        /// </summary>
        public static readonly DependencyProperty DiscreteIOTypeProperty = DependencyProperty.Register("DiscreteIOType",
            typeof(DiscreteIOTypeEnum), typeof(DiscreteIO), new FrameworkPropertyMetadata(DiscreteIOTypeEnum.Input, (d, e) => ((DiscreteIO)d)._viewModel.DiscreteIOType = (DiscreteIOTypeEnum)e.NewValue));

        public DiscreteIOTypeEnum DiscreteIOType
        {
            get { return (DiscreteIOTypeEnum)GetValue(DiscreteIOTypeProperty); }
            set { SetValue(DiscreteIOTypeProperty, value); }
        }

        /// <summary>
        /// Представление; модель и панель обновляют друг друга только при различии значений
        /// </summary>
        public static readonly DependencyProperty PresentationProperty = DependencyProperty.Register("Presentation",
            typeof(PresentationEnum), typeof(DiscreteIO), new FrameworkPropertyMetadata(PresentationEnum.Tile, (d, e) => ((DiscreteIO)d)._viewModel.Presentation = (PresentationEnum)e.NewValue));

        public PresentationEnum Presentation
        {
            get { return (PresentationEnum)GetValue(PresentationProperty); }
            set { SetValue(PresentationProperty, value); }
        }
    }
}
