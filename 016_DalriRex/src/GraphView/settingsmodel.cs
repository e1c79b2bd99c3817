/*
 * Backs one row of the graph settings dialog: an instance describes either a chart series or a
 * non-chart element such as grid, axis, background, cover, active or marker. It keeps that
 * element's colour, thickness, dash pattern, visibility and chart type, and reads and writes them
 * through the parent GraphView's resource dictionary. Resource keys are built from the colour
 * name, the element name or the series index, so editing a property changes what the view draws.
 * After an edit the dialog model is flagged as modified, and for a series the view model redraws
 * it by index through updateItems. Commands open a colour picker, switch visibility and open the
 * data dialog of the series.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using DranoVan.Windows.Base;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static DalriRex.GraphView.Chart;

namespace DalriRex.GraphView
{
    public class SettingsModel : ViewModelBase
    {
        #region Fields
        //Представление
        private GraphView _parent;
        //Вычисляемые величины для гарфиков
        private List<PointEx> chart_buff;
        //Установка типа Dash
        private Dashes dashenum;
        /// <summary>
        /// Тип настроек, функции не описаны
        /// </summary>
        public enum SettingType
        {
            Chart, //Настройки для графиков       
            Grid, //Настройки для сетки
            Axis, //Настройки для осей
            Background, //Настройки для цвета подложки          
            ChartCover, //Настройки для диалога по графику (цвет при выборе)     
            Active, //Настройки для цвета фона активного графика
        }
        /// <summary>
        /// Тип настроек
        /// </summary>
        public SettingType settingType;

        //Для выбора цвет - за одним цветом на графике - цвет активного графика и цвет фона подсказки маркера
        private bool onlyColor = false;

        //Индекс графика в рамках viewModel
        private int index;

        //Вычисляемые величины для гарфиков
        public List<PointEx> chart;

        //Наименование
        private string name;
        //Наименование ресурсное
        private string nameResource;
        //Наименование для цвета 
        private string colorname;
        //Толщина линии
        private double thikness;
        //Цвет линии
        private SolidColorBrush color;
        //Видимость
        public bool visible;
        //Пунктир
        private DoubleCollection dashArray;
        //Пера
        private Pen pen;
        #endregion
        #region Конструкторы
        //Конструктор простой - для графика
        public SettingsModel(List<PointEx> item, GraphView parent, string _name, string _colorname, int index, Dashes dash)
        {
            // Series constructor: chart_buff gets a separate copy of the points, while chart keeps
            // the caller's list itself.
            _parent = parent;
            if (item != null)
            {
                chart_buff = item.ToList();
                chart = item; //ссылка на элементы чарта, они меняются при смене точнойх значение владельца графика
            }
            name = _name;
            colorname = _colorname;
            // A series whose colour key is missing gets a clone of GraphColor, so editing it later
            // does not touch the shared GraphColor brush.
            if (_parent.Resources[colorname] == null)
            {
                _parent.Resources[colorname] = ((Brush)_parent.Resources["GraphColor"]).Clone();
            }
            this.index = index;
            settingType = SettingType.Chart;
            dashenum = dash;
            // LoadFromResource fills thickness, colour, visibility, dash and pen from the
            // resources; the dash array it sets is then replaced on the next line by the resource
            // named after the Dashes value.
            LoadFromResource();
            dashArray = (DoubleCollection)_parent.Resources[dash.ToString()];
        }
        //конструктор для графика - передается все что вычисленно 
        public SettingsModel(List<PointEx> item, GraphView parent, string _name, string _colorname, int index, SettingsModel sm, SolidColorBrush color, Dashes dash, double? thickness1, SolidColorBrush fillPolyLine = null)
        {
            // Constructor for a computed series: thickness, colour and pen come from sm unless
            // given explicitly. Example: a colour given with thickness1 null builds a new pen of
            // that colour at sm's thickness.
            _parent = parent;
            name = _name;
            colorname = _colorname;
            if (item != null)
            {
                chart = item;//ссылка на элементы чарта, они меняются при смене точнойх значение владельца графика
            }
            if (thickness1 == null)
            {
                thikness = sm.thikness;
            }
            else
            {
                thikness = (double)thickness1;
            }
            if (color == null)
            {
                this.color = sm.color;
                pen = sm.pen;
            }
            else
            {
                this.color = color;
                pen = new Pen(color, thikness);
            }
            // A frozen pen is read-only and can be shared with rendering on other threads.
            pen.Freeze();
            visible = true;
            dashenum = dash;
            settingType = SettingType.Chart;
            // A matching dash style reuses sm's collection instead of looking the resource up
            // again.
            if (dash == sm.dashenum)
                dashArray = sm.dashArray;
            else
                dashArray = (DoubleCollection)_parent.Resources[dash.ToString()];
            this.index = index;
            FillPolyLine = fillPolyLine;
        }
        private SolidColorBrush fillPolyLine; //Цвет заливки фигуры
        public SolidColorBrush FillPolyLine { get { return fillPolyLine; } set { if (fillPolyLine != value) { fillPolyLine = value; RaisePropertyChanged("FillPolyLine"); } } }

        //Конструктор - не чарт
        public SettingsModel(GraphView parent, string _name, string _colorname, int index, Dashes dash, SettingType settingType)
        {
            // Constructor for a non-chart element; its name decides which resources apply.
            _parent = parent;
            name = _name;
            colorname = _colorname;
            this.index = index;
            dashenum = dash;
            ChartType = Type.Lines;
            this.settingType = settingType;

            // Background, Cover, Active and Marker carry only a colour: no thickness or dash is
            // read for them, and ChartIsDot, HasChart and ExistStyle hide the style controls.
            onlyColor = (_name == "Background" || _name == "Cover" || _name == "Active" || _name == "Marker");

            color = (SolidColorBrush)_parent.Resources[_colorname];
            if (!onlyColor)
            {
                // Each styled element needs a double resource named after it, e.g. GridThickness
                // for "Grid"; a missing key makes the unboxing cast throw.
                thikness = (double)_parent.Resources[_name + "Thickness"];
                dashArray = (DoubleCollection)_parent.Resources[dash.ToString()];
            }

            // The caption is looked up as "text" plus the name, e.g. textGrid for "Grid".
            nameResource = (string)_parent.Resources["text" + name];

            visible = true;
        }

        //При создании GraphView в нем создается эта модель, чтобы подготовиться а не создавать новую - остается
        public SettingsModel(GraphView parent)
        {
            // Default instance made with the view: GraphColor, GraphThickness and a dash array {1,
            // 0}, meaning dashes of 1 with zero gaps, which draws a solid line.
            _parent = parent;
            color = (SolidColorBrush)_parent.Resources["GraphColor"];
            thikness = (double)_parent.Resources["GraphThickness"];
            DoubleCollection dc = new DoubleCollection();
            dc.Add(1); dc.Add(0);
            dashArray = dc;
            visible = true;
        }
        #endregion
        #region Загрузка ресурсов
        //Используется при загрузке планшета - там настройки сохраняются в ресурсах
        public void LoadFromResource()
        {
            // Per-series thickness key is "thickness" plus the index, e.g. thickness2 for index 2,
            // defaulting to 1; TryFindResource also looks in ancestor and application resources.
            object t = _parent.TryFindResource("thickness" + index);
            thikness = t == null ? 1 : (double)t;
            color = (SolidColorBrush)_parent.Resources["GraphColor"];
            // getColor replaces a fully transparent brush with the background brush, so a
            // transparent series colour resolves to the same brush object as the background and
            // the series counts as hidden.
            visible = getColor(colorname, _parent) != getColor("GraphBackgroundColor", _parent);
            t = _parent.TryFindResource("dasharray" + index);
            // A missing dash resource gives an empty collection, which draws a solid line.
            dashArray = t == null ? new DoubleCollection(0) : (DoubleCollection)t;

            pen = new Pen(color, thikness);
            pen.Freeze();
        }
        #endregion
        #region Геттеры и Сеттеры
        //Геттер, сеттер индекса
        public int Index { get => index; set { if (index != value) { index = value; RaisePropertyChanged("Index"); } } }

        /// <summary>
        /// Отображаемое имя сета настроек
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                // The rename is also written into the view model's listSettings entry and the
                // Items chart at the same index, so index must be valid in both; if that entry is
                // this instance, the equality check ends the repeated call.
                if (name != value)
                {
                    name = value;
                    _parent.ViewModel.listSettings[index].Name = name;
                    ((Charts)_parent.Items)[index].Name = name;
                    RaisePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Имя ресурса
        /// </summary>
        public string NameResource { get { return nameResource; } }
        /// <summary>
        /// Цвет с обработкой прозрачности
        /// </summary>
        public SolidColorBrush Color
        {
            get { return color; }
            set
            {
                // A new brush is also stored under colorname, sets visibility from its opacity (0
                // means hidden) and rebuilds the pen at the current thickness.
                if (color != value)
                {
                    color = value;
                    _parent.Resources[colorname] = value;
                    visible = color.Opacity != 0;
                    pen = new Pen(color, thikness);
                    RaisePropertyChanged("Color");
                }
            }
        }
        public bool ShowItem { get => visible; }

        public string ColorName { get => colorname; set { if (colorname != value) { colorname = value; RaisePropertyChanged("ColorName"); } } }

        private Type type;
        #region Свойства
        public Type ChartType { get => type; set { if (type != value) { type = value; RaisePropertyChanged("ChartType"); } } }

        /// <summary>
        /// Толщина линии, в настройках чарта - например
        /// </summary>
        public double Thickness
        {
            get { return thikness; }
            set
            {
                if (thikness != value)
                {
                    thikness = value;
                    pen = new Pen(color, thikness);
                    pen.Freeze();
                    // The resource written depends on settingType: "thickness" plus index for a
                    // series, GridThickness for the grid, and AxisThickness for every other type.
                    if (settingType == SettingType.Chart)
                        _parent.Resources["thickness" + index] = value;
                    else if (settingType == SettingType.Grid)
                    {
                        _parent.Resources["GridThickness"] = value;
                    }
                    else
                        _parent.Resources["AxisThickness"] = value;
                    // Requires the view model's dialog to exist when the setter runs; only series
                    // are then redrawn.
                    _parent.ViewModel.dialog.ViewModel.Modify = true;
                    if (settingType == SettingType.Chart)
                        _parent.ViewModel.updateItems(index);
                    RaisePropertyChanged("Thickness");
                }
            }
        }

        public Pen Pen { get => pen; }
        #endregion
        #endregion
        #region Обработчики
        /// <summary>
        /// Resolves a brush by key, substituting GraphBackgroundColor for a brush with Opacity 0.
        /// The brush found in the resources is frozen in place, so later changes must store a new
        /// brush rather than modify it.
        /// </summary>
        private SolidColorBrush getColor(string str, GraphView _parent)
        {
            //Рассчитывает прозрачность
            object cb = _parent.TryFindResource(str);

            SolidColorBrush s = (SolidColorBrush)cb;
            if (s.Opacity == 0)
            {
                cb = _parent.TryFindResource("GraphBackgroundColor");
                s = ((SolidColorBrush)cb);
            }
            s.Freeze();
            return s;
        }

        #region Видимость графика / Цвет

        //Commands visible
        private RelayCommand _ChangeVisibleCommand;

        /// <summary>
        /// Обработчик - видимость графика
        /// </summary>
        public System.Windows.Input.ICommand ChangeVisibleCommand
        {
            get
            {
                // Created on first access and then reused; CanChangeVisible returns true, so the
                // command is always enabled.
                return _ChangeVisibleCommand ?? (_ChangeVisibleCommand = new RelayCommand(OnChangeVisibleExecute, param => CanChangeVisible));
            }
        }

        /// <summary>
        /// Обработчик видимости графика
        /// </summary>
        /// <param name="parameter"></param>
        public void OnChangeVisibleExecute(object parameter)
        {
            _parent.ViewModel.dialog.ViewModel.Modify = true;
            ChangeVisible(parameter);
        }

        /// <summary>
        /// Метод видимости графика
        /// </summary>
        /// <param name="parameter"></param>
        public void ChangeVisible(object parameter)
        {
            // parameter must be a boxed bool. The colour is replaced by a new brush with the same
            // colour and opacity 1 or 0 instead of changing the old brush, which getColor may have
            // frozen.
            visible = (bool)parameter;
            color = new SolidColorBrush(color.Color)
            {
                Opacity = (bool)parameter ? 1 : 0
            };
            _parent.Resources[colorname] = color;

            // ShowItem reads visible, so both notifications are needed for bindings to see the
            // change.
            RaisePropertyChanged("Color");
            RaisePropertyChanged("ShowItem");
            if (settingType == SettingType.Chart)
                _parent.ViewModel.updateItems(index);
            _parent.ViewModel.dialog.ViewModel.SetIsChecked();
            _parent.ViewModel.dialog.ViewModel.Modify = true;
        }

        #region bool property
        // Here find the conditions for enabled and disable 
        private bool CanChangeVisible
        {
            get
            {
                return true;
            }
        }
        #endregion
        #endregion

        #region Пунктир
        /// <summary>
        /// Возвращает текущий пунктир
        /// </summary>
        public DoubleCollection DashArray { get { return dashArray; } set { if (dashArray != value) { _parent.Resources[name + "dasharray" + index] = value; dashArray = value; RaisePropertyChanged("DashArray"); } } }

        private ComboBoxItem _dashComboItem;
        /// <summary>
        /// Устанавливает текущий пунктир
        /// </summary>
        public ComboBoxItem DashComboItem { get { return _dashComboItem; } }
        /// <summary>
        /// Устанавливает текущий пунктир
        /// </summary>
        public void setDashComboItem(ComboBoxItem dashComboItem)
        {
            // Returns at once when no item is given.
            if (dashComboItem == null)
                return;
            // The combo item's content must be a Canvas whose first child is a Line. That line's
            // StrokeDashArray becomes the dash, stored under name plus "dasharray" plus index,
            // e.g. Adasharray2 for name "A" and index 2.
            _dashComboItem = dashComboItem;
            Canvas c = (Canvas)_dashComboItem.Content;
            System.Windows.Shapes.Line l = (System.Windows.Shapes.Line)c.Children[0];
            _parent.Resources[name + "dasharray" + index] = l.StrokeDashArray;
            dashArray = l.StrokeDashArray;
            _parent.ViewModel.dialog.ViewModel.Modify = true;
            _parent.ViewModel.updateItems(index);
        }
        /// <summary>
        /// Устанавливает текущий пунктир
        /// </summary>
        public void setDashComboItem2(ComboBoxItem dashComboItem, int i)
        {
            _dashComboItem = dashComboItem;
            Canvas c = (Canvas)_dashComboItem.Content;
            System.Windows.Shapes.Line l = (System.Windows.Shapes.Line)c.Children[0];
            // An i of 1 writes the grid's GridDashArray; any other value writes AxisDashArray. No
            // updateItems call follows here.
            if (i == 1)
            {
                _parent.Resources["GridDashArray"] = l.StrokeDashArray;
            }
            else
                _parent.Resources["AxisDashArray"] = l.StrokeDashArray;
            dashArray = l.StrokeDashArray;
            _parent.ViewModel.dialog.ViewModel.Modify = true;
        }
        #endregion

        /// <summary>
        /// Селектед вью
        /// </summary>
        public int SelViewIndex
        {
            get
            {
                int i = 0;
                // Maps ChartType to a combo position 0–4 in enum order; Dashed and DashedLine
                // match no case and give 0, the SingleDot position.
                switch (ChartType)
                {
                    case Type.SingleDot:
                        i = 0;
                        break;
                    case Type.Lines:
                        i = 1;
                        break;
                    case Type.PolyLine:
                        i = 2;
                        break;
                    case Type.Arc:
                        i = 3;
                        break;
                    case Type.Mixed:
                        i = 4;
                        break;
                }
                return i;
            }
        }

        /// <summary>
        /// Устанавливает индекс из значений выбранных в комбобоксе
        /// </summary>
        /// <param name="i"></param>
        public void setSelViewIndex(int i)
        {
            // Inverse of SelViewIndex; an index outside 0–4 leaves ChartType as it was but still
            // raises ChartIsDot, flags the dialog and redraws the series.
            switch (i)
            {
                case 0:
                    ChartType = Type.SingleDot;
                    break;
                case 1:
                    ChartType = Type.Lines;
                    break;
                case 2:
                    ChartType = Type.PolyLine;
                    break;
                case 3:
                    ChartType = Type.Arc;
                    break;
                case 4:
                    ChartType = Type.Mixed;
                    break;
            }
            // ChartIsDot is computed from ChartType and has no setter, so its change is raised
            // here.
            RaisePropertyChanged("ChartIsDot");
            _parent.ViewModel.dialog.ViewModel.Modify = true;
            _parent.ViewModel.updateItems(index);
        }

        /// <summary>
        /// Показывает сложные параметры графика
        /// </summary>
        public Visibility ChartIsDot { get { return ChartType == Type.SingleDot || onlyColor ? Visibility.Collapsed : Visibility.Visible; } }
        /// <summary>
        /// Показывает параметры замера для выбора
        /// </summary>
        public Visibility HasChart { get { return chart == null || (onlyColor) ? Visibility.Hidden : Visibility.Visible; } }
        /// <summary>
        /// Показывает настройки стиля графика (если значений дисплея только 4)
        /// </summary>
        public Visibility ExistStyle { get { return onlyColor ? Visibility.Hidden : Visibility.Visible; } }
        #region Обработчики комманд

        //Commands changecolor

        private RelayCommand _ChangeItemColorCommand;

        /// <summary>
        /// Обработчик - смена цвета графика
        /// </summary>
        public System.Windows.Input.ICommand ChangeItemColorCommand
        {
            get
            {
                return _ChangeItemColorCommand ?? (_ChangeItemColorCommand = new RelayCommand(OnChangeItemColorExecute, param => CanChangeColor));
            }
        }

        /// <summary>
        /// Обработчик смены цвета графика
        /// </summary>
        /// <param name="parameter"></param>
        public void OnChangeItemColorExecute(object parameter)
        {
            // parameter must be the SettingsModel being edited, which can be another row rather
            // than this instance.
            SettingsModel p = (SettingsModel)parameter;
            SolidColorBrush c = ((SettingsModel)parameter).Color;
            // The opacity is saved because the new colour is built without alpha; putting it back
            // keeps a hidden item hidden after recolouring.
            double alpha = c.Opacity;
            System.Windows.Forms.ColorDialog MyDialog = new System.Windows.Forms.ColorDialog();

            MyDialog.AllowFullOpen = true;
            // Allows the user to get help. (The default is false.)
            MyDialog.ShowHelp = true;
            // Sets the initial color select to the current color
            MyDialog.Color = System.Drawing.Color.FromArgb(c.Color.A, c.Color.R, c.Color.G, c.Color.B);

            if (MyDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Assigns the user's color selection to the item
                System.Drawing.Color u = MyDialog.Color;
                // FromRgb sets alpha to 255, so transparency is carried only by the brush Opacity.
                // Example: a series with opacity 0 given red stays at opacity 0.
                SolidColorBrush color = new SolidColorBrush(System.Windows.Media.Color.FromRgb(u.R, MyDialog.Color.G, MyDialog.Color.B))
                {
                    Opacity = alpha
                };
                _parent.Resources[((SettingsModel)parameter).ColorName] = color;
                // The Color setter also rebuilds p's pen and recomputes its visibility from the
                // restored opacity.
                p.Color = color;
                p.RaisePropertyChanged("Color");
                // These checks use this instance's settingType: a series is redrawn by p's index,
                // and for Active or ChartCover the parent view refreshes all its items.
                if (settingType == SettingType.Chart)
                    _parent.ViewModel.updateItems(p.Index);
                if (settingType == SettingType.Active || settingType == SettingType.ChartCover)
                    _parent.ViewModel._parent.ItemsRefresh();
                _parent.ViewModel.dialog.ViewModel.Modify = true;
            }
        }
        #region bool property
        // Here find the conditions for enabled and disable 
        private bool CanChangeColor
        {
            get
            {
                return true;
            }
        }
        #endregion
        //конец обработчик смены цвета



        //Commands открыть набор данных - устарела - переползла в Context menu у графика
        private RelayCommand _OpenDataCommand;

        /// <summary>
        /// Обработчик - смена данных графика
        /// </summary>
        public System.Windows.Input.ICommand OpenDataCommand
        {
            get
            {
                return _OpenDataCommand ?? (_OpenDataCommand = new RelayCommand(OnOpenDataExecute, param => CanOpenData));
            }
        }

        /// <summary>
        /// Обработчик смены данных графика
        /// </summary>
        /// <param name="parameter"></param>
        public void OnOpenDataExecute(object parameter)
        {
            // Passes the live chart list, name and index; the dialog itself copies the points from
            // the series at that index.
            DataDialog dlg = new DataDialog(_parent, chart, name, index);

            dlg.ShowDialog();
        }
        #region bool property
        // Here find the conditions for enabled and disable 
        private bool CanOpenData
        {
            get
            {
                return true;
            }
        }
        #endregion
        //конец открыть набор данных
        #endregion
        #region Вычисляемые
        int active;
        /// <summary>
        /// Линия в режиме визуального рисования
        /// </summary>
        public bool InVisualDrawing
        {
            get
            {
                // True only when ActiveChart has a value equal to index. With ActiveChart null,
                // GetValueOrDefault gives 0, but the null check keeps the row with index 0 from
                // matching.
                var i = _parent.ActiveChart;
                return i.GetValueOrDefault() == index && i != null;
            }
            set
            {
                if (InVisualDrawing != value)
                {
                    // Turning on sets ActiveChart to this index and notifies every other row so a
                    // previously active row updates; turning off clears ActiveChart.
                    if (value == (true))
                    {
                        _parent.ActiveChart = index;
                        foreach (var item in _parent.ViewModel.listSettings)
                        {
                            if (item != this)
                                item.RaisePropertyChanged("InVisualDrawing");
                        }
                    }
                    else
                    {
                        _parent.ActiveChart = null;
                        RaisePropertyChanged("InVisualDrawing");
                    }
                }
            }
        }
        /// <summary>
        /// Перечиcление для Type
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Only the first five members have a combo position in SelViewIndex and
            /// setSelViewIndex.
            /// </summary>
            SingleDot, Lines, PolyLine, Arc, Mixed, Dashed, DashedLine
        }
        #endregion
    }
    #endregion
}
