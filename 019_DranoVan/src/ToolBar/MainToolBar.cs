/*
 * A WPF toolbar control whose template holds a menu named PART_ToolBarMenu. The static constructor
 * creates style resource keys owned by this type and registers the dependency properties. When a
 * style or template is applied, the toolbar's own buttons are bound to a "DefaultButtonsArray"
 * resource unless items were supplied some other way. OnApplyTemplate also loads the localization
 * and fills the menu from one of three sources, in this order of priority: items gathered in
 * MenuItems before the template existed, a locally set MenuItemsSource, or entries generated from
 * the DefaultMenuItems flags. A language change re-applies the template, which runs
 * OnApplyTemplate again.
 */
namespace DranoVan.ToolBar
{
    using RetBase;
    using RetBase.Tools;
    using DranoVan.ToolBar.Base;
    using DranoVan.Tools;
    using DranoVan.Windows.Converters;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

    /// <summary>
    /// Клас панели инструментов по умолчанию. 
    /// </summary>
    [Localizability(LocalizationCategory.None, Readability = Readability.Unreadable),
    TemplatePart(Name = "PART_ToolBarMenu", Type = typeof(FrameworkElement))]
    public class MainToolBar : ToolBar
    {
        /// <summary>
        /// Created on the first template application that has both a style and a template, using
        /// the style's resources. The null check also ensures the LanguageChangedEvent handler is
        /// attached only once per instance.
        /// </summary>
        private LocalizationClass local;

        /// <summary>
        /// Stays null until OnApplyTemplate finds PART_ToolBarMenu as a Menu. The MenuItems getter
        /// and setter behave differently depending on whether it is set.
        /// </summary>
        private Menu _menu;
        public static readonly DependencyProperty DefaultMenuItemsProperty;
        public static readonly DependencyProperty MenuItemsProperty;
        public static readonly DependencyProperty MenuItemsSourceProperty;
        public static readonly DependencyProperty IsShowFileMenuProperty;
        public static readonly DependencyProperty IsShowTestMenuProperty;
        public static readonly DependencyProperty IsShowOptionsMenuProperty;
        public static readonly DependencyProperty IsShowToolsMenuProperty;
        public static readonly DependencyProperty IsShowHelpMenuProperty;
        public static readonly DependencyProperty IsShowPauseButtonProperty;
        public static readonly DependencyProperty IsShowResetButtonProperty;

        /// <summary>
        /// These keys are scoped to the MainToolBar type, so a theme dictionary can define styles
        /// under a ComponentResourceKey with this type and the same name. SetMenuStyleKey applies
        /// the five top-level menu keys.
        /// </summary>
        public static readonly ComponentResourceKey MenuFileStyleKey;
        public static readonly ComponentResourceKey MenuTestStyleKey;
        public static readonly ComponentResourceKey MenuOptionsStyleKey;
        public static readonly ComponentResourceKey MenuHelpStyleKey;
        public static readonly ComponentResourceKey MenuToolsStyleKey;

        /// <summary>
        /// The item and button keys below are only created in this class. Styles and templates can
        /// refer to them by the same type and name.
        /// </summary>
        public static readonly ComponentResourceKey MenuItemFileNewStyleKey;
        public static readonly ComponentResourceKey MenuItemFileOpenStyleKey;
        public static readonly ComponentResourceKey MenuItemFileSaveStyleKey;
        public static readonly ComponentResourceKey MenuItemFileSaveAsStyleKey;
        public static readonly ComponentResourceKey MenuItemFilePrintStyleKey;
        public static readonly ComponentResourceKey MenuItemExitStyleKey;

        public static readonly ComponentResourceKey MenuItemTestConnectStyleKey;
        public static readonly ComponentResourceKey MenuItemTestPowerStyleKey;
        public static readonly ComponentResourceKey MenuItemTestStartStyleKey;
        public static readonly ComponentResourceKey MenuItemTestStopStyleKey;
        public static readonly ComponentResourceKey MenuItemTestPauseStyleKey;
        public static readonly ComponentResourceKey MenuItemTestClearStyleKey;

        public static readonly ComponentResourceKey MenuItemOptionsTestObjectStyleKey;
        public static readonly ComponentResourceKey MenuItemOptionsHardwareSettingsStyleKey;
        public static readonly ComponentResourceKey MenuItemOptionsReportStyleKey;
        public static readonly ComponentResourceKey MenuItemOptionsAdvancedModeStyleKey;
        public static readonly ComponentResourceKey MenuItemOptionsLanguageStyleKey;

        public static readonly ComponentResourceKey MenuItemAboutBoxStyleKey;
        public static readonly ComponentResourceKey MenuItemHelpStyleKey;
        public static readonly ComponentResourceKey MenuItemDemoStyleKey;

        public static readonly ComponentResourceKey ButtonNewStyleKey;
        public static readonly ComponentResourceKey ButtonOpenStyleKey;
        public static readonly ComponentResourceKey ButtonSaveStyleKey;
        public static readonly ComponentResourceKey ButtonResetStyleKey;
        public static readonly ComponentResourceKey ButtonReportStyleKey;

        public static readonly ComponentResourceKey ButtonStartStyleKey;
        public static readonly ComponentResourceKey ButtonStopStyleKey;
        public static readonly ComponentResourceKey ButtonPauseStyleKey;

        public static readonly ComponentResourceKey ButtonHardwareStyleKey;

        /// <summary>
        /// Добавляет/Удаляет стандартные элементы меню
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(true)]
        public MainToolBarMenuItemsEnum DefaultMenuItems
        {
            // OnApplyTemplate reads this only when the menu has no pre-collected items and
            // MenuItemsSource has no local value. The flags are compared against every named value
            // of the enum.
            get { return (MainToolBarMenuItemsEnum)GetValue(DefaultMenuItemsProperty); }
            set { SetValue(DefaultMenuItemsProperty, value); }
        }

        /// <summary>
        /// Получает или задает коллекцию, используемую для создания содержимого объекта MainToolBarMenu.
        /// </summary>
        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable MenuItemsSource
        {
            get { return (IEnumerable)GetValue(MenuItemsSourceProperty); }
            set { SetValue(MenuItemsSourceProperty, value); }
        }

        [Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemCollection MenuItems
        {
            // After the template is applied, this returns the live collection of the menu. Before
            // that, it returns the collection stored in the property, which the constructor seeds.
            get
            {
                if (_menu != null) return _menu.Items;
                else return (ItemCollection)GetValue(MenuItemsProperty);
            }
            set
            {
                // The value is always stored. If the menu already exists, its contents are also
                // replaced with a copy of the new items.
                SetValue(MenuItemsProperty, value);
                if (_menu != null)
                {
                    // WPF does not allow Items to be changed while ItemsSource is in use, so the
                    // source, including any binding from OnApplyTemplate, is cleared first.
                    _menu.ClearValue(ItemsControl.ItemsSourceProperty);
                    _menu.Items.Clear();
                    foreach (var itm in value) _menu.Items.Add(itm);
                }
            }
        }

        /// <summary>
        /// A null value leaves this menu's visibility to its style. True or false is bound to
        /// Visibility through the BoolToVisible converter, but only in SetMenuStyleKey's search
        /// over menu items.
        /// </summary>
        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool? IsShowFileMenu
        {
            get { return (bool?)GetValue(IsShowFileMenuProperty); }
            set { SetValue(IsShowFileMenuProperty, value); }
        }

        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool? IsShowTestMenu
        {
            get { return (bool?)GetValue(IsShowTestMenuProperty); }
            set { SetValue(IsShowTestMenuProperty, value); }
        }

        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool? IsShowToolsMenu
        {
            get { return (bool?)GetValue(IsShowToolsMenuProperty); }
            set { SetValue(IsShowToolsMenuProperty, value); }
        }

        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool? IsShowOptionsMenu
        {
            get { return (bool?)GetValue(IsShowOptionsMenuProperty); }
            set { SetValue(IsShowOptionsMenuProperty, value); }
        }

        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool? IsShowHelpMenu
        {
            get { return (bool?)GetValue(IsShowHelpMenuProperty); }
            set { SetValue(IsShowHelpMenuProperty, value); }
        }

        /// <summary>
        /// Defaults to false rather than null, unlike the menu flags. This class does not read it.
        /// </summary>
        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool? IsShowPauseButton
        {
            get { return (bool?)GetValue(IsShowPauseButtonProperty); }
            set { SetValue(IsShowPauseButtonProperty, value); }
        }

        [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool? IsShowResetButton
        {
            get { return (bool?)GetValue(IsShowResetButtonProperty); }
            set { SetValue(IsShowResetButtonProperty, value); }
        }

        /// <summary>
        /// The keys are created before any property is registered. The DefaultStyleKey override
        /// makes WPF look for a theme style keyed by MainToolBar instead of ToolBar.
        /// </summary>
        static MainToolBar()
        {
            MenuFileStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuFileStyleKey");
            MenuTestStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuTestStyleKey");
            MenuOptionsStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuOptionsStyleKey");
            MenuHelpStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuHelpStyleKey");
            MenuToolsStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuToolsStyleKey");

            MenuItemFileNewStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemFileNewStyleKey");
            MenuItemFileOpenStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemFileOpenStyleKey");
            MenuItemFileSaveStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemFileSaveStyleKey");
            MenuItemFileSaveAsStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemFileSaveAsStyleKey");
            MenuItemFilePrintStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemFilePrintStyleKey");
            MenuItemExitStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemExitStyleKey");

            MenuItemTestConnectStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemTestConnectStyleKey");
            MenuItemTestPowerStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemTestPowerStyleKey");
            MenuItemTestStartStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemTestStartStyleKey");
            MenuItemTestStopStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemTestStopStyleKey");
            MenuItemTestPauseStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemTestPauseStyleKey");
            MenuItemTestClearStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemTestClearStyleKey");

            MenuItemOptionsTestObjectStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemOptionsTestObjectStyleKey");
            MenuItemOptionsHardwareSettingsStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemOptionsHardwareSettingsStyleKey");
            MenuItemOptionsReportStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemOptionsReportStyleKey");
            MenuItemOptionsAdvancedModeStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemOptionsAdvancedModeStyleKey");
            MenuItemOptionsLanguageStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemOptionsLanguageStyleKey");

            MenuItemAboutBoxStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemAboutBoxStyleKey");
            MenuItemHelpStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemHelpStyleKey");
            MenuItemDemoStyleKey = new ComponentResourceKey(typeof(MainToolBar), "MenuItemDemoStyleKey");

            ButtonNewStyleKey = new ComponentResourceKey(typeof(MainToolBar), "ButtonNewStyleKey");
            ButtonOpenStyleKey = new ComponentResourceKey(typeof(MainToolBar), "ButtonOpenStyleKey");
            ButtonSaveStyleKey = new ComponentResourceKey(typeof(MainToolBar), "ButtonSaveStyleKey");
            ButtonResetStyleKey = new ComponentResourceKey(typeof(MainToolBar), "ButtonResetStyleKey");
            ButtonReportStyleKey = new ComponentResourceKey(typeof(MainToolBar), "ButtonReportStyleKey");

            ButtonStartStyleKey = new ComponentResourceKey(typeof(MainToolBar), "ButtonStartStyleKey");
            ButtonStopStyleKey = new ComponentResourceKey(typeof(MainToolBar), "ButtonStopStyleKey");
            ButtonPauseStyleKey = new ComponentResourceKey(typeof(MainToolBar), "ButtonPauseStyleKey");

            ButtonHardwareStyleKey = new ComponentResourceKey(typeof(MainToolBar), "ButtonHardwareStyleKey");

            DefaultStyleKeyProperty.OverrideMetadata(typeof(MainToolBar),
                new FrameworkPropertyMetadata(typeof(MainToolBar)));

            // With the default flags, every one of the File, Test, Tools, Options and Help bits is
            // set. OnApplyTemplate therefore keeps any enum value that shares a bit with one of
            // them.
            DefaultMenuItemsProperty = DependencyProperty.Register("DefaultMenuItems",
               typeof(MainToolBarMenuItemsEnum),
               typeof(MainToolBar),
               new FrameworkPropertyMetadata(MainToolBarMenuItemsEnum.File | 
                   MainToolBarMenuItemsEnum.Test | 
                   MainToolBarMenuItemsEnum.Tools | 
                   MainToolBarMenuItemsEnum.Options |
                   MainToolBarMenuItemsEnum.Help,
                   OnDefaultMenuItemsPropertyChange));
            MenuItemsSourceProperty = DependencyProperty.Register("MenuItemsSource",
               typeof(IEnumerable),
               typeof(MainToolBar),
               new FrameworkPropertyMetadata(null));
            // The property type is ItemCollection, and the constructor gives it a value before any
            // XAML content is added.
            MenuItemsProperty = DependencyProperty.Register("MenuItems",
               typeof(ItemCollection),
               typeof(MainToolBar),
               new FrameworkPropertyMetadata(null, OnMenuItemsSourcePropertyChange));
            IsShowFileMenuProperty = DependencyProperty.Register("IsShowFileMenu",
                typeof(bool?),
                typeof(MainToolBar),
                new PropertyMetadata(null));
            IsShowTestMenuProperty = DependencyProperty.Register("IsShowTestMenu",
                typeof(bool?),
                typeof(MainToolBar),
                new PropertyMetadata(null));
            IsShowToolsMenuProperty = DependencyProperty.Register("IsShowToolsMenu",
                typeof(bool?),
                typeof(MainToolBar),
                new PropertyMetadata(null));
            IsShowOptionsMenuProperty = DependencyProperty.Register("IsShowOptionsMenu",
                typeof(bool?),
                typeof(MainToolBar),
                new PropertyMetadata(null));
            IsShowHelpMenuProperty = DependencyProperty.Register("IsShowHelpMenu",
                typeof(bool?),
                typeof(MainToolBar),
                new PropertyMetadata(null));

            IsShowPauseButtonProperty = DependencyProperty.Register("IsShowPauseButton",
                typeof(bool?),
                typeof(MainToolBar),
                new PropertyMetadata(false));
            IsShowResetButtonProperty = DependencyProperty.Register("IsShowResetButton",
                typeof(bool?),
                typeof(MainToolBar),
                new PropertyMetadata(false));
        }

        /// <summary>
        /// ItemCollection has no public constructor, so one is taken from a throwaway ItemsControl.
        /// Items added to MenuItems in XAML go into this collection, and OnApplyTemplate later
        /// moves them into the real menu.
        /// </summary>
        public MainToolBar()
        {
            var itemsControl = new ItemsControl();
            // _menu is still null here, so the setter only stores the collection.
            MenuItems = itemsControl.Items;
            itemsControl.Items.CurrentChanged += (o, e) => { };
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            
        }

        /// <summary>
        /// ItemsSource is bound to the new style's DefaultButtonsArray resource only when
        /// ItemsSource is null and has no local value, so a value or binding set on the control
        /// takes priority. The binding is made before the base call.
        /// </summary>
        protected override void OnStyleChanged(Style oldStyle, Style newStyle)
        {
            if (ItemsSource == null && !IfSetLocalValue(this, ItemsSourceProperty)
                && newStyle != null)
            {
                try
                {
                    // The ResourceDictionary indexer returns null for a missing key, so a style
                    // without the array leaves ItemsSource alone.
                    object style = newStyle.Resources["DefaultButtonsArray"];
                    if (style != null)
                    {
                        // A Binding with a Source and no Path yields the source object itself.
                        // SetBinding stores a local value, so later IfSetLocalValue checks on
                        // ItemsSourceProperty return true and OnApplyTemplate does not bind a
                        // second time.
                        var b = new Binding { Source = style };
                        this.SetBinding(ToolBar.ItemsSourceProperty, b);
                    }
                }
                catch (Exception ex) { }
            }

            base.OnStyleChanged(oldStyle, newStyle);
        }

        /// <summary>
        /// Walks every local value entry on the object, including bindings, and returns true on the
        /// first one for dp. Values that come from a style, from inheritance or from the default
        /// give false.
        /// </summary>
        private static bool IfSetLocalValue(DependencyObject d, DependencyProperty dp)
        {
            var localValueEnumerator = d.GetLocalValueEnumerator();
            while (localValueEnumerator.MoveNext())
            {
                if (localValueEnumerator.Current.Property == dp)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The steps run in this order: base template work, localization, filling the menu, then
        /// the fallback binding for the toolbar buttons. A language change sets Template to null
        /// and back, and OnApplyTemplate runs again.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (Style != null && this.Template != null)
            {
                if (local == null)
                {
                    // Setting Template to null and then restoring the same template forces WPF to
                    // rebuild the visual tree. That reruns this method and picks up the newly
                    // loaded strings.
                    local = new LocalizationClass(Style.Resources);
                    LocalizationClassBase.LanguageChangedEvent += (sender, e) =>
                        {
                            ControlTemplate t = this.Template;
                            this.Template = null;
                            this.Template = t; //Обновим визуальное представление
                        };
                }
                // Runs on every template application, not only the first.
                local.LoadLanguage();
            }

            // If the part is missing or is not a Menu, the whole menu section is skipped and only
            // the button binding below runs.
            this._menu = this.Template.FindName("PART_ToolBarMenu", this) as Menu;
            if (_menu != null)
            {
                //если локальная коллекция элементов меню не пустая, переносим её в созданное меню
                #region Коллекция MenuItems
                ItemCollection menuItems = (ItemCollection)GetValue(MenuItemsProperty);
                // Items are taken from the front and removed before they are added, because an
                // element can have only one logical parent. Moving them leaves the stored
                // collection empty.
                if (menuItems != null && menuItems.Count != 0)
                {
                    _menu.Items.Clear();
                    while (menuItems.Count > 0)
                    {
                        var item = menuItems[0];
                        menuItems.RemoveAt(0);
                        _menu.Items.Add(item);
                    }
                }
                #endregion

                #region ResourceReference MenuItemsSource
                else if (!IfSetLocalValue(this, MenuItemsSourceProperty))
                {
                    // Enum.GetValues returns every named value. A value is kept when it shares at
                    // least one bit with DefaultMenuItems. For example, with File|Help only values
                    // overlapping File or Help pass, and a named value of zero never passes.
                    var menuEnumList = Enum.GetValues(typeof(MainToolBarMenuItemsEnum)).Cast<MainToolBarMenuItemsEnum>().ToList();
                    IEnumerable<MainToolBarMenuItemsEnum> ilist = menuEnumList.Where(p => (p & DefaultMenuItems) > 0);

                    // Count() enumerates the filter. The Select is lazy, so ToolBarMenuItem
                    // objects are created when the menu enumerates its ItemsSource. When no flag
                    // matches, ItemsSource stays unset.
                    if (ilist.Count() > 0)
                        _menu.ItemsSource = ilist.Select<MainToolBarMenuItemsEnum, ToolBarMenuItem>(item => new ToolBarMenuItem { MenuItemType = item });

                    #region Установка Style для пунктов меню
                    // These calls come after ItemsSource is assigned because SetMenuStyleKey's
                    // fallback searches _menu.Items, which only holds entries once a source
                    // exists.
                    SetMenuStyleKey(_menu, "ToolBar_MenuItem_File", MenuFileStyleKey);
                    SetMenuStyleKey(_menu, "ToolBar_MenuItem_Test", MenuTestStyleKey);
                    SetMenuStyleKey(_menu, "ToolBar_MenuItem_Tools", MenuToolsStyleKey);
                    SetMenuStyleKey(_menu, "ToolBar_MenuItem_Options", MenuOptionsStyleKey);
                    SetMenuStyleKey(_menu, "ToolBar_MenuItem_Help", MenuHelpStyleKey);
                    #endregion
                }
                else //У объекта свойство MenuItemsSource установлено локально, связываем со свойством объекта MenuItemsSource
                {
                    // Binding to the control's own property means later changes to MenuItemsSource
                    // reach the menu. ToolBar.ItemsSourceProperty is the ItemsControl property, so
                    // it also applies to a Menu.
                    var bind = new Binding { Source = this, Path = new PropertyPath("MenuItemsSource") };
                    _menu.SetBinding(ToolBar.ItemsSourceProperty, bind);
                }
                #endregion

            }

            {
                // TryFindResource searches up the element tree and the application resources, and
                // returns null when nothing is found. The binding is made only when ItemsSource
                // has no local value (a binding from OnStyleChanged counts) and the toolbar has no
                // direct items, because ItemsSource cannot be set while Items holds content.
                object resource = TryFindResource("DefaultButtonsArray");
                {
                    if (resource != null && !IfSetLocalValue(this, ItemsSourceProperty))
                    {
                        if (Items == null || Items.Count == 0)
                        {
                            var b = new Binding { Source = resource };
                            this.SetBinding(ItemsSourceProperty, b);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets a style by resource reference, which follows later changes to the resource. It
        /// first looks for a template element named elemName. If none exists, it scans the menu's
        /// ToolBarMenuItem entries for one with that Name, styles it, and may bind its visibility.
        /// It stops at the first match.
        /// </summary>
        private void SetMenuStyleKey(Menu menu, string elemName, ResourceKey resourceKey)
        {
            if (resourceKey != null)
            {
                FrameworkElement elem = (FrameworkElement)this.Template.FindName(elemName, this);
                if (elem != null)
                {
                    try
                    {
                        elem.SetResourceReference(FrameworkElement.StyleProperty, resourceKey);
                    }
                    catch { }
                }
                else
                {
                    #region Для работы в MS Blend
                    foreach (var item in menu.Items)
                    {
                        if (item is ToolBarMenuItem)
                        {
                            ToolBarMenuItem menuItem = item as ToolBarMenuItem;
                            if (menuItem.Name.Equals(elemName))
                            {
                                switch (elemName)
                                {
                                    case "ToolBar_MenuItem_File":
                                        menuItem.SetResourceReference(StyleProperty, resourceKey);
                                        // When the flag is null, visibility is left to the style.
                                        // Otherwise the binding's source is the flag's current
                                        // value, so Visibility reflects the flag as it was when
                                        // the template was applied.
                                        if (!IsShowFileMenu.HasValue)
                                            return;
                                        var bFile = new Binding { Source = IsShowFileMenu, Converter = new BoolToVisible() };
                                        menuItem.SetBinding(ToolBarMenuItem.VisibilityProperty, bFile);
                                        return;
                                    case "ToolBar_MenuItem_Test":
                                        {
                                            menuItem.SetResourceReference(StyleProperty, resourceKey);
                                            if (!IsShowTestMenu.HasValue)
                                                return;
                                            var bTest = new Binding { Source = IsShowTestMenu, Converter = new BoolToVisible() };
                                            menuItem.SetBinding(ToolBarMenuItem.VisibilityProperty, bTest);
                                            return;
                                        }
                                    case "ToolBar_MenuItem_Tools":
                                        {
                                            menuItem.SetResourceReference(StyleProperty, resourceKey);
                                            if (!IsShowToolsMenu.HasValue)
                                                return;
                                            var bTools = new Binding { Source = IsShowToolsMenu, Converter = new BoolToVisible() };
                                            menuItem.SetBinding(ToolBarMenuItem.VisibilityProperty, bTools);
                                            return;
                                        }
                                    case "ToolBar_MenuItem_Options":
                                        {
                                            menuItem.SetResourceReference(StyleProperty, resourceKey);
                                            if (!IsShowOptionsMenu.HasValue)
                                                return;
                                            var bOptions = new Binding { Source = IsShowOptionsMenu, Converter = new BoolToVisible() };
                                            menuItem.SetBinding(ToolBarMenuItem.VisibilityProperty, bOptions);
                                            return;
                                        }
                                    case "ToolBar_MenuItem_Help":
                                        menuItem.SetResourceReference(StyleProperty, resourceKey);
                                        if (!IsShowHelpMenu.HasValue)
                                            return;
                                        var bHelp = new Binding { Source = IsShowHelpMenu, Converter = new BoolToVisible() };
                                        menuItem.SetBinding(ToolBarMenuItem.VisibilityProperty, bHelp);
                                        return;
                                    // A name with no case here ends the scan, even if other items
                                    // follow.
                                    default:
                                        return;
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
        }

        private static void OnDefaultMenuItemsPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MainToolBar own = d as MainToolBar;
        }

        private static void OnDefaultMenuFileItemsPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MainToolBar own = d as MainToolBar;
            if (own == null)
                return;

            // For example, if DefaultMenuItems is File|Help and the new value is 0, it becomes
            // Help. A non-zero value leaves the flags unchanged.
            MenuFileItemsEnum newValue = (MenuFileItemsEnum)e.NewValue;
            //Если отключают все элементы меню файл снимаем свойство с меню Файл
            if (newValue == 0)
            {
                own.DefaultMenuItems &= ~MainToolBarMenuItemsEnum.File;
            }
        }

        private static void OnMenuItemsSourcePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MainToolBar own = d as MainToolBar;
        }

    }
}
