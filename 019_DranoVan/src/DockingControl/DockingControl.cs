/*
 * Hosts content inside a docking layout and lets it be closed, dragged, or torn off into a
 * floating window. DockingControl climbs its logical and templated parent chain to find the
 * enclosing SplitterGrid and DockManager. Closing removes the control from the grid's Items.
 * ShowAsWindow records the grid's screen bounds, detaches the control and opens a DockingWindow
 * registered with the manager. Dragging the DockTitleName template part reports to the DockManager
 * found in OnApplyTemplate. WriteXml saves chosen local property values as XAML, relying on
 * EditorHelper, BindingTypeDescriptionProvider, BindingCustomTypeDescriptor and BindingConvertor
 * so that bindings are written as markup extensions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using DranoVan.Windows;
using DranoVan.Windows.Base;

namespace DranoVan.DockingControl
{
    /// <summary>
    /// The instance field _window is non-null only while the control is floating or has been
    /// adopted by CloseWindow. ShowAsWindow refuses to run again while it is set.
    /// </summary>
    public class DockingControl : LocalizationControl, IDisposable, System.Xml.Serialization.IXmlSerializable
    {
        #region Commands
        /// <summary>
        /// Created once in the static constructor and bound on every instance in OnInitialized, so
        /// a template element that invokes it routes up to this control's own binding.
        /// </summary>
        public static RoutedCommand StaticShowAsWindowCommand = null;
        /// <summary>
        /// Screen position and size that ShowAsWindow passes to DockingWindow.Show. It is refreshed
        /// from the grid only when ShowAsWindow runs without a manager; otherwise it keeps whatever
        /// the settings object already holds.
        /// </summary>
        private DockingWindowSettings _windowSettings = null;
        private ICommand _showAsWindowCommand = null;
        /// <summary>
        /// Lazily built for data bindings. It calls DoShowAsWindowCommand with null routed
        /// arguments, which that method ignores.
        /// </summary>
        public ICommand ShowAsWindowCommand
        {
            get
            {
                if (_showAsWindowCommand == null)
                    _showAsWindowCommand = new RelayCommand(param => this.DoShowAsWindowCommand(param, null));
                return _showAsWindowCommand;
            }
        }
        public static RoutedCommand StaticCloseCommand = null;
        private ICommand _closeCommand = null;
        /// <summary>
        /// Floating window hosting this control. ShowAsWindow sets it, CloseWindow may adopt it
        /// from Parent, and CloseWindow clears it.
        /// </summary>
        private DockingWindow _window = null;
        /// <summary>
        /// Target of drag notifications. SetParentGrid assigns it, or OnApplyTemplate finds it
        /// among the ancestors. Every drag handler skips the call while it is null.
        /// </summary>
        private DockManager ParentGrid;
        /// <summary>
        /// Lazily built relay command that goes to DoCloseCommand with null routed arguments, which
        /// that method ignores.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new DranoVan.Windows.Base.RelayCommand(param => this.DoCloseCommand(param, null));
                return _closeCommand;
            }
        }

        #endregion Commands

        #region Properties

        [Category("Docking Attributes"), Description("Тип данных")]
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(Object), typeof(DockingControl),
            new FrameworkPropertyMetadata(""));
        [XmlSerializable]
        public Object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(DockingControl),
            new FrameworkPropertyMetadata(null));
        [XmlSerializable]
        public DataTemplate HeaderTemplate
        {
            get { return (DataTemplate)GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }
        public static readonly DependencyProperty HideCloseButtonProperty =
            DependencyProperty.Register("HideCloseButton", typeof(bool?), typeof(DockingControl),
            new FrameworkPropertyMetadata(null));
        [XmlSerializable]
        public bool? HideCloseButton
        {
            get { return (bool?)GetValue(HideCloseButtonProperty); }
            set { SetValue(HideCloseButtonProperty, value); }
        }
        public static readonly DependencyProperty IsHideHeaderProperty =
            DependencyProperty.Register("IsHideHeader", typeof(bool), typeof(DockingControl),
            new FrameworkPropertyMetadata(false));
        [XmlSerializable]
        public bool IsHideHeader
        {
            get { return (bool)GetValue(IsHideHeaderProperty); }
            set { SetValue(IsHideHeaderProperty, value); }
        }
        /// <summary>
        /// Registered with default true and exposed without a public setter.
        /// </summary>
        public static readonly DependencyProperty HasHeaderProperty =
            DependencyProperty.Register("HasHeader", typeof(bool), typeof(DockingControl),
            new FrameworkPropertyMetadata(true));
        [Browsable(false), Bindable(false)]
        public bool HasHeader
        {
            get { return (bool)GetValue(HasHeaderProperty); }
        }

        /// <summary>
        /// Set true at the end of a ShowAsWindow that opened a window, and false by CloseWindow.
        /// </summary>
        public static readonly DependencyProperty IsWindowProperty =
        DependencyProperty.Register("IsWindow", typeof(bool), typeof(DockingControl), new FrameworkPropertyMetadata(false));
        [XmlSerializable]
        public bool IsWindow
        {
            get { return (bool)GetValue(IsWindowProperty); }
            set { SetValue(IsWindowProperty, value); }
        }
        #endregion Properties

        #region Override
        /// <summary>
        /// Init default properties
        /// </summary>
        static DockingControl()
        {
            // Makes the theme style keyed by this type supply the template. Dragging only works if
            // that template has a part named DockTitleName.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DockingControl), new FrameworkPropertyMetadata(typeof(DockingControl)));
            // Register the ShowAsWindowCommand
            StaticShowAsWindowCommand = new RoutedCommand();
            StaticCloseCommand = new RoutedCommand();
        }
        public DockingControl()
        {
            this._windowSettings = new DockingWindowSettings();
        }
        protected override void OnInitialized(EventArgs e)
        {
            // Gives a ViewModelBase DataContext a back-reference to this control, except when the
            // DataContext is a MainWindowViewModel.
            if (this.DataContext != null && this.DataContext is ViewModelBase && !(this.DataContext is MainWindowViewModel))
                ((ViewModelBase)this.DataContext).Parent = this;

            base.OnInitialized(e);
            // Binds both static routed commands per instance. CanClose and CanShowAsWindow always
            // allow execution.
            this.CommandBindings.Add(new CommandBinding(StaticCloseCommand, DoCloseCommand, CanClose));
            this.CommandBindings.Add(new CommandBinding(StaticShowAsWindowCommand, DoShowAsWindowCommand, CanShowAsWindow));
        }
        #endregion Override

        #region Command Executions
        #region CloseCommand
        /// <summary>
        /// Walks up logical parents to a SplitterGrid. It also accepts a SplitterGrid that is the
        /// templated parent of an element on the way, so content shown through the grid's template
        /// is found. If no grid is found the command does nothing. Otherwise the control leaves the
        /// grid's Items and an Unloaded event is raised on it by hand, so Unloaded handlers run at
        /// removal.
        /// </summary>
        private void DoCloseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            FrameworkElement element = (this.Parent as FrameworkElement);
            FrameworkElement templatedParent = element.TemplatedParent as FrameworkElement;
            while (!(element is SplitterGrid) && element != null)
            {
                if (element.TemplatedParent != null && element.TemplatedParent is SplitterGrid)
                {
                    element = element.TemplatedParent as FrameworkElement;
                    break;
                }
                element = element.Parent as FrameworkElement;
            }
            if (element == null)
                return;
            var grid = element as SplitterGrid;
            grid.Items.Remove(this);
            this.RaiseEvent(new RoutedEventArgs(System.Windows.FrameworkElement.UnloadedEvent));
        }
        private void CanClose(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        #endregion CloseCommand
        #region ShowAsWindowCommand
        /// <summary>
        /// Both the routed path and the relay path end here with no owner window and no manager, so
        /// ShowAsWindow searches for both.
        /// </summary>
        private void DoShowAsWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            this.ShowAsWindow(null, null);
        }
        private void CanShowAsWindow(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void ShowAsWindow_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ShowAsWindow(null, null);
        }
        #endregion ShowAsWindowCommand
        #endregion Command Executions
        /// <summary>
        /// Assigns the drag target directly. OnApplyTemplate overwrites it only if it finds a
        /// DockManager among the ancestors.
        /// </summary>
        public void SetParentGrid(DockManager grid) { this.ParentGrid = grid; }
        #region diloged drag events
        #region Implementation Drag Events
        /// <summary>
        /// At each step the climb prefers TemplatedParent over logical Parent and stops at the
        /// first DockManager. ParentGrid changes only when one is found. It then hooks mouse and
        /// touch presses on DockTitleName, if the template has that part.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            DependencyObject searchedControl = this.Parent;
            while (searchedControl != null)
            {
                if (searchedControl is DockManager)
                    break;

                if (searchedControl is FrameworkElement && (searchedControl as FrameworkElement).TemplatedParent != null)
                    searchedControl = (searchedControl as FrameworkElement).TemplatedParent;
                else
                    searchedControl = (searchedControl as FrameworkElement).Parent;
            }
            if (searchedControl is DockManager)
                this.ParentGrid = (searchedControl as DockManager);
            FrameworkElement dockTitle = (this.GetTemplateChild("DockTitleName") as FrameworkElement);
            if (dockTitle != null)
            {
                dockTitle.MouseLeftButtonDown += dockTitle_MouseLeftButtonDown;
                dockTitle.TouchDown += dockTitle_TouchDown;
            }
        }


        /// <summary>
        /// Arms TouchEnter for the drag. Removing the handler before adding it keeps a single
        /// subscription across repeated touches.
        /// </summary>
        private void dockTitle_TouchDown(object sender, TouchEventArgs e)
        {

            FrameworkElement dockTitle = (this.GetTemplateChild("DockTitleName") as FrameworkElement);
            dockTitle.TouchEnter -= dockTitle_TouchEnter;
            dockTitle.TouchEnter += dockTitle_TouchEnter;
        }
        /// <summary>
        /// The first TouchEnter after a touch-down starts the drag. It unhooks both itself and any
        /// armed mouse-move handler, so the manager is notified once per gesture.
        /// </summary>
        private void dockTitle_TouchEnter(object sender, TouchEventArgs e)
        {
            FrameworkElement dockTitle = (this.GetTemplateChild("DockTitleName") as FrameworkElement);
            dockTitle.PreviewMouseMove -= dockTitle_PreviewMouseMove;
            dockTitle.TouchEnter -= dockTitle_TouchEnter;
            if (this.ParentGrid != null)
                this.ParentGrid.OnDockingWindowDrag(this);
        }
        /// <summary>
        /// Arms PreviewMouseMove. The drag begins only on a later move with the left button still
        /// held.
        /// </summary>
        private void dockTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement dockTitle = (this.GetTemplateChild("DockTitleName") as FrameworkElement);
            dockTitle.PreviewMouseMove += dockTitle_PreviewMouseMove;
        }
        private void dockTitle_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Moves with the button released are ignored and leave the handler armed. The first
            // move with the button pressed unhooks it and hands the control to
            // ParentGrid.OnDockingWindowDrag.
            if (e.LeftButton != MouseButtonState.Pressed)
                return;
            FrameworkElement dockTitle = (this.GetTemplateChild("DockTitleName") as FrameworkElement);
            dockTitle.PreviewMouseMove -= dockTitle_PreviewMouseMove;
            if (this.ParentGrid != null)
                this.ParentGrid.OnDockingWindowDrag(this);
        }

        /// <summary>
        /// Shows the control in a DockingWindow owned by pWindow. Without pWindow, the owner is the
        /// first Window up the templated or logical chain, falling back to the application's main
        /// window. The SplitterGrid is found as in DoCloseCommand, then the DockManager above it.
        /// Without a manager the control can end up detached with no window opened.
        /// </summary>
        public void ShowAsWindow(Window pWindow = null, DockManager manager = null)
        {
            // At most one floating window per control; a repeated call while floating does
            // nothing.
            if (this._window != null) return;
            if (pWindow == null)
            {
                FrameworkElement element = (this.Parent as FrameworkElement);
                while (!(element is Window) && element != null)
                {
                    if (element.TemplatedParent != null)
                        element = element.TemplatedParent as FrameworkElement;
                    else
                        element = element.Parent as FrameworkElement;
                }
                pWindow = element != null ? element as Window : Application.Current.MainWindow;
            }
            Point pos = new Point(0, 0);
            // A control with no parent starts the search from the supplied manager instead.
            FrameworkElement grid = (this.Parent as FrameworkElement);
            if (grid == null)
                grid = manager;

            FrameworkElement searchedControl = null;

            DockManager dock = manager;
            while (!(grid is SplitterGrid) && grid != null)
            {
                if (grid.TemplatedParent != null && grid.TemplatedParent is SplitterGrid)
                {
                    grid = grid.TemplatedParent as FrameworkElement;
                    break;
                }
                grid = grid.Parent as FrameworkElement;
            }
            searchedControl = grid;
            // From the grid it climbs to the DockManager. On this climb a templated parent is
            // followed only when it is a SplitterGrid.
            while (!(searchedControl is DockManager) && searchedControl != null)
            {
                if (searchedControl.TemplatedParent != null && searchedControl.TemplatedParent is SplitterGrid)
                    searchedControl = searchedControl.TemplatedParent as FrameworkElement;
                else
                    searchedControl = searchedControl.Parent as FrameworkElement;
            }
            if (searchedControl is DockManager)
                dock = searchedControl as DockManager;
            while (searchedControl != null && searchedControl.DataContext == null)
                searchedControl = searchedControl.Parent as FrameworkElement;

            // A null grid means no SplitterGrid was found, so the control stays where it is and no
            // settings change.
            if (grid == null)
                return;
            if (manager == null)
            {
                //save docking window settings
                this._windowSettings.Left = grid.PointToScreen(pos).X;
                this._windowSettings.Top = grid.PointToScreen(pos).Y;
                this._windowSettings.Height = grid.ActualHeight;
                this._windowSettings.Width = grid.ActualWidth;
                // The search loop ends only on a SplitterGrid or null, and null has already
                // returned, so this cast yields a grid.
                var panel = grid as SplitterGrid;
                panel.Items.Remove(this);
            }

            // An element can have only one logical parent, so whichever content host or items host
            // still holds the control must release it before the window can take it.
            if (this.Parent != null && typeof(ContentControl).IsAssignableFrom(this.Parent.GetType()))
                (this.Parent as ContentControl).Content = null;
            if (this.Parent != null && typeof(ItemsControl).IsAssignableFrom(this.Parent.GetType()))
                (this.Parent as ItemsControl).Items.Remove(this);
            // Without a DockManager no window is opened and IsWindow stays false.
            if (dock == null)
                return;
            this._window = DockingWindow.Show(pWindow, this, this._windowSettings.Left, this._windowSettings.Top, this._windowSettings.Width, this._windowSettings.Height);
            dock.AddWindowToList(_window);
            // The window's DataContext is bound to the manager's DataContext, so the floating
            // content keeps seeing the manager's data even after it changes.
            System.Windows.Data.Binding binding = new Binding()
            {
                Source = dock,
                Path = new PropertyPath("DataContext"),
            };
            this._window.SetBinding(DataContextProperty, binding);
            this.IsWindow = true;
        }
        /// <summary>
        /// Ignores the drag deltas and instead reads the cursor position in screen coordinates
        /// through the native GetCursorPos. That position is forwarded to the manager while the
        /// window is dragged.
        /// </summary>
        internal void OnHeaderDragDelta(System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            NativeMethods.POINT p;
            NativeMethods.GetCursorPos(out p);
            Point pos = new Point(p.X, p.Y);
            System.Windows.Input.MouseEventArgs mouseArgs = new System.Windows.Input.MouseEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0);

            if (this.ParentGrid != null)
                this.ParentGrid.OnDockingWindowDragMove(this, pos);


        }
        /// <summary>
        /// Drops the window onto the manager only when the event reports its button as released.
        /// </summary>
        internal void OnHeaderMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.ParentGrid != null && e.ButtonState == MouseButtonState.Released)
                this.ParentGrid.OnDockingWindowDrop(this);
        }
        /// <summary>
        /// Ends the floating state. If no window was recorded but the control sits directly in a
        /// DockingWindow, that window is adopted and closed. Content is cleared before Close so the
        /// control is released from the window and can be docked again. The title part is then made
        /// visible, its row is set back to Auto height, and IsWindow is reset.
        /// </summary>
        public void CloseWindow()
        {
            if (_window == null)
            {
                if (this.Parent is DockingWindow)
                {
                    _window = this.Parent as DockingWindow;
                }
            }
            if (_window != null)
            {
                this._window.Content = null; // Удаляет содержимое окна
                this._window.Close();
                this._window.HeaderDragDeltaEvent -= (object o, System.Windows.Controls.Primitives.DragDeltaEventArgs e) => { OnHeaderDragDelta(e); };
                this._window.HeaderMouseLeftButtonUpEvent -= (object o, MouseButtonEventArgs e) => { OnHeaderMouseLeftButtonUp(e); };
                this._window.RaiseEvent(new RoutedEventArgs(System.Windows.FrameworkElement.UnloadedEvent));
                _window = null;
            }
            // The template parts are looked up by name, and each step is skipped if its part is
            // not in the template.
            UIElement uiElement = GetTemplateChild("DockTitleName") as UIElement;
            if (uiElement != null)
                uiElement.Visibility = System.Windows.Visibility.Visible;
            System.Windows.Controls.RowDefinition titleRoDef = (GetTemplateChild("DockTitleNameDefinition") as System.Windows.Controls.RowDefinition);
            if (titleRoDef != null)
                titleRoDef.Height = new GridLength(1, GridUnitType.Auto);
            this.IsWindow = false;
        }
        #endregion Implementation Drag Events
        #endregion diloged drag events

        /// <summary>
        /// Standard dispose pattern; a subclass puts its cleanup in the virtual Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~DockingControl()
        {
            Dispose(false);
        }
        protected virtual void Dispose(bool disposing)
        {
        }

        #region IXmlSerializable Members
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        public virtual void ReadXml(System.Xml.XmlReader reader)
        {
            reader.MoveToContent();


            String localName = reader.LocalName;
            bool isEmpty = reader.IsEmptyElement;
        }

        /// <summary>
        /// Only properties with a local value are enumerated, so style, template and default values
        /// are never written. A property is written if IsSerialize accepts its name or it is
        /// DataContext, Tag, Visible or IsEnabled. Each property becomes an element named after the
        /// runtime type and the property, for example DockingControl.Header, holding XamlWriter
        /// output in Expression mode.
        /// </summary>
        public virtual void WriteXml(System.Xml.XmlWriter writer)
        {
            LocalValueEnumerator values = GetLocalValueEnumerator();

            while (values.MoveNext())
            {
                // начало проверки для сохранения
                if (!this.IsSerialize(values.Current.Property.Name) && !values.Current.Property.Name.Equals("DataContext") &&
                     !values.Current.Property.Name.Equals("Tag") && !values.Current.Property.Name.Equals("Visible") && !values.Current.Property.Name.Equals("IsEnabled"))
                    continue;
                // конец проверки для сохранения
                if (values.Current.Value is System.Windows.Data.BindingExpression)
                {
                    var binding = values.Current.Value as System.Windows.Data.BindingExpression;
                    System.Windows.Data.Binding bindingPocket = binding.ParentBinding;
                    // A binding expression with no parent binding writes nothing for that
                    // property.
                    if (bindingPocket != null)
                    {
                        writer.WriteStartElement(string.Format("{0}.{1}", this.GetType().Name, values.Current.Property.Name));
                        System.Windows.Markup.XamlDesignerSerializationManager mgr1 = new System.Windows.Markup.XamlDesignerSerializationManager(writer);
                        mgr1.XamlWriterMode = System.Windows.Markup.XamlWriterMode.Expression;
                        System.Windows.Markup.XamlWriter.Save(bindingPocket, mgr1);
                        writer.WriteEndElement();
                    }
                }
                else if (values.Current.Value is System.Windows.Data.MultiBindingExpression)
                {
                    var binding = (values.Current.Value as System.Windows.Data.MultiBindingExpression);
                    System.Windows.Data.MultiBinding bindingPocket = binding.ParentMultiBinding;
                    if (bindingPocket != null)
                    {
                        writer.WriteStartElement(string.Format("{0}.{1}", this.GetType().Name, values.Current.Property.Name));
                        System.Windows.Markup.XamlDesignerSerializationManager mgr1 = new System.Windows.Markup.XamlDesignerSerializationManager(writer);
                        mgr1.XamlWriterMode = System.Windows.Markup.XamlWriterMode.Expression;
                        System.Windows.Markup.XamlWriter.Save(bindingPocket, mgr1);
                        writer.WriteEndElement();
                    }
                }
                else if (values.Current.Value is System.Windows.Expression)
                {
                    var binding = (values.Current.Value as System.Windows.Expression);
                    // Any other Expression goes through ResourceReferenceExpressionConverter,
                    // which turns a resource reference into a markup extension that XamlWriter can
                    // save.
                    var exConvertor = new System.Windows.Markup.ResourceReferenceExpressionConverter();
                    var markup = exConvertor.ConvertTo(binding, typeof(System.Windows.Markup.MarkupExtension)) as System.Windows.Markup.MarkupExtension;
                    writer.WriteStartElement(string.Format("{0}.{1}", this.GetType().Name, values.Current.Property.Name));
                    System.Windows.Markup.XamlDesignerSerializationManager mgr1 = new System.Windows.Markup.XamlDesignerSerializationManager(writer);
                    mgr1.XamlWriterMode = System.Windows.Markup.XamlWriterMode.Expression;
                    System.Windows.Markup.XamlWriter.Save(markup, mgr1);
                    writer.WriteEndElement();
                }
                else
                {
                    // Registers BindingConvertor for BindingExpression and the Binding description
                    // provider before saving, so a binding nested in the value can be saved as
                    // markup instead of as its current result.
                    EditorHelper.Register<System.Windows.Data.BindingExpression, DranoVan.DockingControl.BindingConvertor>();
                    writer.WriteStartElement(string.Format("{0}.{1}", this.GetType().Name, values.Current.Property.Name));
                    System.Windows.Markup.XamlDesignerSerializationManager mgr2 = new System.Windows.Markup.XamlDesignerSerializationManager(writer);
                    mgr2.XamlWriterMode = System.Windows.Markup.XamlWriterMode.Expression;
                    try
                    {
                        System.Windows.Markup.XamlWriter.Save(values.Current.Value, mgr2);
                    }
                    catch
                    {
                        if (values.Current.Value != null)
                            writer.WriteString(values.Current.Value.ToString());
                        else
                            writer.WriteString("");
                    }
                    writer.WriteEndElement();
                }
            }
            #endregion IXmlSerializable Members
        }
    }

    /// <summary>
    /// Register attaches a TypeConverterAttribute for TC to type T and installs
    /// BindingTypeDescriptionProvider for Binding. XamlWriter reads both through TypeDescriptor.
    /// </summary>
    internal static class EditorHelper
    {
        public static void Register<T, TC>()
        {
            System.Attribute[] attrib = new System.Attribute[1];
            System.ComponentModel.TypeConverterAttribute tc =
                new System.ComponentModel.TypeConverterAttribute(typeof(TC));
            attrib[0] = tc;
            System.ComponentModel.TypeDescriptor.AddProvider(new BindingTypeDescriptionProvider(), typeof(System.Windows.Data.Binding));
            System.ComponentModel.TypeDescriptor.AddAttributes(typeof(T), attrib);
        }

        /// <summary>
        /// Parses the XAML and saves the resulting object again, which shows how XamlWriter
        /// rewrites the input.
        /// </summary>
        public static string RoundTripXaml(string xaml)
        {
            return System.Windows.Markup.XamlWriter.Save(System.Windows.Markup.XamlReader.Parse(xaml));
        }

        public static string ConvertToXaml(object wpf)
        {
            return System.Windows.Markup.XamlWriter.Save(wpf);
        }
    }
    public class BindingTypeDescriptionProvider : System.ComponentModel.TypeDescriptionProvider
    {
        /// <summary>
        /// Captured while the constructor call in Register is being evaluated, before AddProvider
        /// installs this provider. Base calls therefore reach the original provider rather than
        /// this class.
        /// </summary>
        private static readonly System.ComponentModel.TypeDescriptionProvider _DEFAULT_TYPE_PROVIDER =
            System.ComponentModel.TypeDescriptor.GetProvider(typeof(System.Windows.Data.Binding));
        public BindingTypeDescriptionProvider() : base(_DEFAULT_TYPE_PROVIDER) { }
        /// <summary>
        /// Only descriptors for an actual Binding instance are wrapped; type-level queries with a
        /// null instance pass straight through.
        /// </summary>
        public override System.ComponentModel.ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            System.ComponentModel.ICustomTypeDescriptor defaultDescriptor = base.GetTypeDescriptor(objectType, instance);
            if (instance != null)
                return new BindingCustomTypeDescriptor(defaultDescriptor);
            else
                return defaultDescriptor;
        }
    }
    public class BindingCustomTypeDescriptor : System.ComponentModel.CustomTypeDescriptor
    {
        public BindingCustomTypeDescriptor(System.ComponentModel.ICustomTypeDescriptor parent) : base(parent) { }
        /// <summary>
        /// Swaps the Source descriptor for a copy carrying a DefaultValueAttribute of the string
        /// "null", leaving every other property unchanged. If no Source property is found, the
        /// copied list is returned as is.
        /// </summary>
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Copied into a new collection so that Add and Remove work even when the base
            // collection is read-only.
            System.ComponentModel.PropertyDescriptorCollection modifiedProperties = new System.ComponentModel.PropertyDescriptorCollection(base.GetProperties(attributes).Cast<System.ComponentModel.PropertyDescriptor>().ToArray());
            System.ComponentModel.PropertyDescriptor sourceDesciptor = null;
            if ((sourceDesciptor = modifiedProperties.Find("Source", false)) != null)
            {
                modifiedProperties.Add(System.ComponentModel.TypeDescriptor.CreateProperty(typeof(System.Windows.Data.Binding), sourceDesciptor, new Attribute[] { new System.ComponentModel.DefaultValueAttribute("null") }));
                modifiedProperties.Remove(sourceDesciptor);
            }
            return modifiedProperties;
        }

    }
    /// <summary>
    /// For a MarkupExtension target it returns a BindingExpression's ParentBinding, and it throws
    /// for any other value. CanConvertTo refuses every other target, and ConvertTo passes those to
    /// the base converter.
    /// </summary>
    internal class BindingConvertor : System.Windows.ExpressionConverter
    {
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
        {
            if (destinationType == typeof(System.Windows.Markup.MarkupExtension))
            {
                return true;
            }

            return false;
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            object value, System.Type destinationType)
        {
            if (destinationType == typeof(System.Windows.Markup.MarkupExtension))
            {
                System.Windows.Data.BindingExpression be = value as System.Windows.Data.BindingExpression;
                if (be == null)
                    throw new Exception();
                return be.ParentBinding;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
