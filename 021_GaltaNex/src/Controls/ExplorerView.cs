/*
 * A ListView that shows program items grouped and sorted by program type, can narrow them to one
 * type, and passes activation on to a bound command. Data comes in through the control's own
 * ItemsSource dependency property, which keeps the full list. Its change callback copies that list
 * into the base ListView's ItemsSource, filters it when ProgrammTypeSelector is not All, and adds
 * grouping and sorting to the full list's default collection view. Changing ProgrammTypeSelector,
 * either directly or through ProgrammType_SelectionChanged, filters the full list again. Enter
 * runs RunCommand on the selected item, which hands it to Command, and losing focus clears the
 * selection.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RetBase.Programms;
using System.Windows.Input;
using DranoVan.Windows.Base;

namespace GaltaNex.Controls
{
    public class ExplorerView : ListView
    {
        public enum PresentationEnum
        {
            BigIcons,
            MediumIcons,
            SmallIcons,
            List,
            Table,
            Tile
        }

        /// <summary>
        /// Устанавливает внешний вид окна.
        /// </summary>
        public static readonly DependencyProperty PresentationProperty = DependencyProperty.Register("Presentation",
                                                                                                     typeof (PresentationEnum),
                                                                                                     typeof (ExplorerView),
                                                                                                     new PropertyMetadata
                                                                                                         (PresentationEnum.
                                                                                                              Tile));

        /// <summary>
        /// Default is Tile; nothing in this class reads the value, so any effect on the look
        /// depends on the control's style.
        /// </summary>
        [Description("Показывать кнопки со стрелками")]
        public PresentationEnum Presentation
        {
            // The cast is valid because the property is registered with type PresentationEnum.
            get { return (PresentationEnum) GetValue(PresentationProperty); }
            set { SetValue(PresentationProperty, value); }
        }

        /// <summary>
        /// Устанавливает размер иконок
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize",
                                                                                                 typeof (double),
                                                                                                 typeof (ExplorerView),
                                                                                                 new PropertyMetadata(
                                                                                                     (double) 32));
        /// <summary>
        /// Размр Иконок
        /// </summary>
        [Description("Размр Иконок")]
        public double IconSize
        {
            get { return (double) GetValue(IconSizeProperty); }
            set { SetValue(IconSizeProperty, value); }
        }

        /// <summary>
        /// Registered under the same name on ExplorerView, so it hides ListView's ItemsSource: this
        /// one holds the unfiltered list, while base.ItemsSource holds what is shown.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof (IEnumerable), typeof (ExplorerView),
                                        new PropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// Setting this runs OnItemsSourceChanged, which fills base.ItemsSource and sets up
        /// grouping.
        /// </summary>
        [Description("")]
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable) GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Defaults to All, which shows the whole list; the change callback filters again right
        /// away.
        /// </summary>
        public static readonly DependencyProperty ProgrammTypeSelectorProperty =
            DependencyProperty.Register("ProgrammTypeSelector", typeof (ApplicationPluginConstants.ProgrammType),
                                        typeof (ExplorerView),
                                        new PropertyMetadata(ApplicationPluginConstants.ProgrammType.All,
                                                             OnProgrammTypeSelectorChanged));

        /// <summary>
        /// Выбранный тип программ
        /// </summary>
        [Description("Выбранный тип программ")]
        public ApplicationPluginConstants.ProgrammType ProgrammTypeSelector
        {
            get { return (ApplicationPluginConstants.ProgrammType) GetValue(ProgrammTypeSelectorProperty); }
            set { SetValue(ProgrammTypeSelectorProperty, value); }
        }

        /// <summary>
        /// Getting/setting activation command. This property is a dependency property.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof (ICommand), typeof (ExplorerView), new PropertyMetadata
                                                                                                        (OnChangedCommand));

        /// <summary>
        /// Created on first read of RunCommand and reused after that.
        /// </summary>
        RelayCommand _command = null;

        /// <summary>
        /// Empty callback: a new Command is not checked or wired here, because it is read fresh on
        /// each execution.
        /// </summary>
        static void OnChangedCommand(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        [Description("")]
        public ICommand Command
        {
            get { return (ICommand) GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Lets a template or key handler trigger activation even when Command is unset; execution
        /// then does nothing.
        /// </summary>
        public ICommand RunCommand
        {
            get
            {
                if (_command == null)
                {
                    _command = new RelayCommand((param) => OnDoCommand(param));
                }
                return _command;
            }
        }

        void OnDoCommand(object param)
        {
            // A null Command makes activation a silent no-op rather than an error.
            if (Command!=null)
            {
                Command.Execute(param);
            }
        }

        static ExplorerView()
        {
            // Makes WPF look up the theme style keyed to ExplorerView instead of ListView's style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (ExplorerView),
                                                                      new FrameworkPropertyMetadata(
                                                                          typeof (ExplorerView)));
        }

        public ExplorerView()
            : base()
        {
            // Any loss of keyboard focus, including focus moving between inner elements, clears
            // the selection.
            LostFocus += delegate(object sender, RoutedEventArgs e)
                             {
                                 UnselectAll();
                             };
            KeyUp += ExplorerView_KeyUp;
        }

        void ExplorerView_KeyUp(object sender, KeyEventArgs e)
        {
            // Fires on key release, and only with a selection, so Enter on an empty list runs
            // nothing.
            if (e.Key == Key.Return && SelectedItem!=null && RunCommand!=null)
                RunCommand.Execute(SelectedItem);
            
        }

        private static void OnItemsSourceChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Guards against the callback being raised for an object that is not an ExplorerView.
            var count = d as ExplorerView;
            if (count == null)
                return;
            count.SetItemsSource((IEnumerable)e.NewValue);
        }

        /// <summary>
        /// Public, so callers can push data without going through the dependency property, but then
        /// the full list in ItemsSource is not updated.
        /// </summary>
        public void SetItemsSource(IEnumerable newData)
        {
            base.ItemsSource = newData;
            // Reapplies the current filter so new data arrives already narrowed; with All, the
            // unfiltered assignment above stays.
            if (ProgrammTypeSelector != ApplicationPluginConstants.ProgrammType.All)
                ChangeProgrammType(ProgrammTypeSelector);

            // The view belongs to the full list in ItemsSource, not to a filtered query; a null
            // list yields no view, so grouping is skipped.
            var view = (System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(ItemsSource);
            if (view == null)
                return;
            // Groups by each item's ProgrammType property, matched by name at runtime, so items
            // without it fall into one group with no key.
            var groupDescription = new System.Windows.Data.PropertyGroupDescription("ProgrammType");
            view.GroupDescriptions.Add(groupDescription);
            // Sort order is type first, then weight, then title, so in a group of one type the
            // lowest ProgrammWeight comes first and ties are alphabetical.
            view.SortDescriptions.Add(new SortDescription("ProgrammType", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("ProgrammWeight", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("ApplicationTitle", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Runs on every change of ProgrammTypeSelector, including changes made through
        /// ProgrammType_SelectionChanged.
        /// </summary>
        private static void OnProgrammTypeSelectorChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var count = d as ExplorerView;
            if (count == null)
                return;
            count.ChangeProgrammType((ApplicationPluginConstants.ProgrammType)e.NewValue);
        }

        /// <summary>
        /// Meant for a selector whose items are ProgrammType values; the selected value becomes the
        /// new filter.
        /// </summary>
        public void ProgrammType_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            // Ignores cleared selections, multiple selections, and changes made before any data is
            // loaded.
            if (args.AddedItems == null || args.AddedItems.Count != 1 || ItemsSource == null)
                return;

            // Throws InvalidCastException if the added item is not a ProgrammType value.
            ProgrammTypeSelector = (ApplicationPluginConstants.ProgrammType)args.AddedItems[0];
        }

        void ChangeProgrammType(object programmType)
        {
            // Filters always start from the full list in this ItemsSource, so switching types
            // never narrows an already narrowed list. For the three filtered cases every item must
            // be a ProgrammItem; a null list shows nothing.
            switch (ItemsSource == null ? ApplicationPluginConstants.ProgrammType.All : (ApplicationPluginConstants.ProgrammType)programmType)
            {
                // The LINQ query is deferred, so it runs each time the list is enumerated and
                // picks up later changes to the source collection.
                case ApplicationPluginConstants.ProgrammType.FavoriteApp:
                    base.ItemsSource =
                        (from ProgrammItem p in ItemsSource
                         where p.ProgrammType == ApplicationPluginConstants.ProgrammType.FavoriteApp
                         select p);

                    break;
                case ApplicationPluginConstants.ProgrammType.LastUsedApp:
                    base.ItemsSource =
                        (from ProgrammItem p in ItemsSource
                         where p.ProgrammType == ApplicationPluginConstants.ProgrammType.LastUsedApp
                         select p);

                    break;
                case ApplicationPluginConstants.ProgrammType.WorkGroup:
                    base.ItemsSource =
                        (from ProgrammItem p in ItemsSource
                         where p.ProgrammType == ApplicationPluginConstants.ProgrammType.WorkGroup
                         select p);
                    break;
                // Covers All, any other type value, and a null ItemsSource, where the shown list
                // becomes null.
                default:
                    base.ItemsSource = ItemsSource;

                    break;
            }
        }

        /// <summary>
        /// Does the same as the LostFocus handler in the constructor; nothing in this class
        /// attaches it.
        /// </summary>
        private void Item_LostFocus(object sender, RoutedEventArgs e)
        {
            UnselectAll();
            
        }
    }
}
