/*
 * Models zone characteristics as editable, chart-bound data. An XrioData holds zones, each Zone
 * holds Figures, and each Figure holds an ordered list of boundary Elements plus test vectors
 * (VektorElem). Element and VektorElem values are WPF dependency properties whose change callbacks
 * recompute intersections, arc shapes, tolerances and test points through XrioFiguresManipulator.
 * StructureChanged then travels from the element to its figure. Figure commands switch the shape
 * type, add or remove boundary elements and add or remove test elements, changing ElemsList,
 * TestPoints and the Charts paths together so their indexes stay paired. The static
 * XrioData.DontNotify flag is shared by all of these: while it is true every guarded callback does
 * nothing, so bulk setup sets it first and must clear it afterwards.
 */
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using DalriRex.GraphView;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Ret_LibraryZ.ObjectsMethodeExpanders;

namespace Ralvevel.Frameworks.Relay.Models.Xrio
{
    #region Class
    /// <summary>
    /// Root container: ZonesList holds the zones and two XElement fields hold XML, while DontNotify
    /// and LineAngle are static and so shared by every instance and every nested type below.
    /// </summary>
    public class XrioData
    {
        #region Classes
        /// <summary>
        /// A notifying collection of Figures with zone-level settings. The constructor seeds it
        /// with one Figure, and DeltaRecalc only ever works on that first Figure.
        /// </summary>
        [TypeConverter(typeof(XrioData_TypeConverter))]
        public class Zone : NotifyCollectionStructure<Zone.Figure>
        {
            #region Enums

            public enum ZoneType
            {
                STARTING,
                TRIPPING,
                NONTRIPPING

            }

            /// <summary>
            /// Loop choices; note that the FaultLoop field further down is a plain string, not a
            /// value of this enum.
            /// </summary>
            public enum FaultLoopType
            {
                LL,
                LN,
                All,
                L1,
                L2,
                L3,
                L1L2,
                L2L3,
                L3L1,
                L1L2L3
            }
            #endregion

            public XrioData Parent;

            public string Id;

            /// <summary>
            /// Default view size is 500 by 700; both sizes go through SetProperty rather than
            /// SetStructureProperty, so a size change is not reported as a structure change.
            /// </summary>
            private double LocalHeight_ = 500;
            public double LocalHeight
            {
                get { return LocalHeight_; }
                set { SetProperty("LocalHeight", value, ref LocalHeight_); }
            }

            private double LocalWidth_ = 700;
            public double LocalWidth
            {
                get { return LocalWidth_; }
                set { SetProperty("LocalWidth", value, ref LocalWidth_); }
            }

            public string Type = "";
            public string Label = "None";
            private string Name_ = "None";

            private MeasureObject MeasureData_;

            public MeasureObject MeasureData
            {
                get { return MeasureData_; }
                // The FactorChanged handler moves from the old MeasureObject to the new one, so a
                // replaced object no longer calls into this zone. Assigning the same object again
                // detaches and reattaches, leaving one subscription, and null on either side is
                // skipped.
                set
                {
                    if (MeasureData_ != null) MeasureData_.FactorChanged -= (value_FactorChanged);
                    SetStructureProperty("MeasureData", value, ref MeasureData_); 
                    if (MeasureData_ != null) MeasureData_.FactorChanged += (value_FactorChanged);
                    OnStructureChanged();
                }
            }

            void value_FactorChanged(object sender, EventArgs e)
            {
            }

            private Tolerance Tolerance_;

            public Tolerance Tolerance
            {
                get { return Tolerance_; }
                // After the new tolerance is stored, DeltaRecalc refreshes the first figure's
                // tolerance before StructureChanged is raised.
                set { SetStructureProperty("Tolerance", value, ref Tolerance_); DeltaRecalc(this); OnStructureChanged(); }
            }

            public string FaultLoop = "None";

            private double Zoperate_;

            public double Zoperate
            {
                get { return Zoperate_; }
                // Values above 1,000,000 are clamped before storing, so 2.5e6 is stored as 1e6;
                // there is no lower bound, so zero and negatives pass through. DeltaRecalc then
                // runs as for Tolerance.
                set { if (value > 1000000) value = 1000000; SetStructureProperty("Zoperate", value, ref Zoperate_); DeltaRecalc(this); OnStructureChanged(); }
            }

            /// <summary>
            /// Written by the Figure shape setters: 1 for GENERICSHAPE, 0.1 for MHOSHAPE and
            /// LENSTOMATOSHAPE. These tolerance and time values are plain fields with no change
            /// notification.
            /// </summary>
            public double ZTOLABS;
            public double ZTOLREL;
            public double TTOLMINUS;
            public double TTOLPLUS;
            public double TTOLREL;
            public double TripTime;

            public bool Active = true;

            /// <summary>
            /// Shared by the Tolerance and Zoperate setters. A null or empty zone is skipped;
            /// otherwise only the first Figure's tolerance is recomputed.
            /// </summary>
            private static void DeltaRecalc(Zone z)
            {
                if (z != null && z.Count > 0)
                {
                    XrioFiguresManipulator.FillFIgureTolerance(z.First());
                }
            }

            /// <summary>
            /// Unlike most zone properties, Name raises no change notification.
            /// </summary>
            public string Name
            {
                get { return Name_; }
                set { Name_ = value; }
            }

            protected override Figure CoerceAddedItem(Figure item)
            {
                return base.CoerceAddedItem(item);
            }

            /// <summary>
            /// After the base call the zone holds one Figure whose Parent is this zone, which is
            /// what DeltaRecalc finds through First().
            /// </summary>
            public Zone() : base(0)
            {
                Add(new Figure(this));
            }


            /// <summary>
            /// One characteristic shape. ElemsList holds its boundary elements in order, and
            /// myPathesCollection holds the chart paths: the first path holds outline points, the
            /// path at index 3 holds test elements. TestPoints is kept paired with path 3 by index.
            /// </summary>
            public class Figure : NotificationBaseStructure
            {
                #region On_Off
                private int _SelectedTypeIndex;
                public int SelectedTypeIndex
                {
                    // The getter derives the index from ShapeMode and writes it back to the field:
                    // GENERICSHAPE gives 0, MHOSHAPE 1, LENSTOMATOSHAPE 2. Only when ShapeMode
                    // matches none of these does a value from the setter come back; with ShapeMode
                    // MHOSHAPE, setting 2 still reads back as 1.
                    get
                    {

                        if (ShapeMode == FigureType.GENERICSHAPE.ToString())
                        {
                            _SelectedTypeIndex = 0;
                        }

                        if (ShapeMode == FigureType.MHOSHAPE.ToString())
                        {
                            _SelectedTypeIndex = 1;
                        }

                        if (ShapeMode == FigureType.LENSTOMATOSHAPE.ToString())
                        {
                            _SelectedTypeIndex = 2;
                        }

                        return _SelectedTypeIndex;
                    }
                    set
                    {
                        SetPropertyValue("SelectedTypeIndex", value, ref _SelectedTypeIndex);
                    }
                }
                #endregion

                #region On_Off
                private ICommand _OnCloseCommand;

                /// <summary>
                /// Commands in this class are created on first read and cached, so every binding
                /// that reads the property gets the same instance.
                /// </summary>
                public ICommand OnCloseCommand
                {
                    get
                    {
                        if (_OnCloseCommand == null)
                        {
                            _OnCloseCommand = new RelayCommand(param => this.OnCloseMethode(param));
                        }
                        return _OnCloseCommand;
                    }
                }

                public void OnCloseMethode(object param)
                {

                }
                #endregion

                #region On_Off
                private ICommand _OnOpenCommand;

                public ICommand OnOpenCommand
                {
                    get
                    {
                        if (_OnOpenCommand == null)
                        {
                            _OnOpenCommand = new RelayCommand(param => this.OnOpenMethode(param));
                        }
                        return _OnOpenCommand;
                    }
                }

                public void OnOpenMethode(object param)
                {

                }
                #endregion

                /// <summary>
                /// The constructor fills this with seven loop labels, three phase-to-earth, three
                /// phase-to-phase and one three-phase.
                /// </summary>
                private ObservableCollection<string> FaultList_ = new ObservableCollection<string>();
                public ObservableCollection<string> FaultList
                {
                    get { return FaultList_; }
                    set { FaultList_ = value; }
                }

                /// <summary>
                /// Item i here pairs with item i of myPathesCollection[3]. AddTestElementToTest
                /// appends to both, and DelTestElementFromTest and ProverkaChanged remove the same
                /// index from both.
                /// </summary>
                private ObservableCollection<VektorElem> TestPoints_ = new ObservableCollection<VektorElem>();
                public ObservableCollection<VektorElem> TestPoints
                {
                    get { return TestPoints_; }
                    set { TestPoints_ = value; }
                }

                public XrioData.Zone Parent { get; set; }

                VektorElem ControllingPoint_;
                /// <summary>
                /// Start of the test segment being drawn. AddTestElementToTest links it to
                /// ControllingPointEnd, sets its owner and appends it to TestPoints.
                /// </summary>
                public VektorElem ControllingPoint
                {
                    get { return ControllingPoint_; }
                    set { SetStructureProperty("ControllingPoint", value, ref ControllingPoint_); }
                }

                /// <summary>
                /// Chart object for the pending test element. AddTestElementToTest does nothing
                /// while this is null, and its exact runtime type, LineEx or PointEx, decides what
                /// is added to path 3.
                /// </summary>
                public object Lex = null;

                VektorElem ControllingPointEnd_;
                public VektorElem ControllingPointEnd
                {
                    get { return ControllingPointEnd_; }
                    set
                    {
                        SetStructureProperty("ControllingPointEnd", value, ref ControllingPointEnd_);
                    }
                }

                /// <summary>
                /// SaveProportioanal is set on creation. RecalcInterOfElement writes outline points
                /// into the first path, and test elements are added to and removed from the path at
                /// index 3.
                /// </summary>
                private Charts _myPathesCollection = new Charts() { SaveProportioanal = true };

                /// <summary>
                /// Свойство информационных полей RetChart'а
                /// </summary>
                public Charts myPathesCollection
                {
                    get
                    {
                        return _myPathesCollection;
                    }
                    set
                    {
                        _myPathesCollection = value;
                    }
                }

                /// <summary>
                /// Figure-level shape parameters. SetGenericZoneType overwrites Angle with
                /// XrioData.LineAngle.
                /// </summary>
                public float Angle = 0;
                public float Reach;
                public float Offset;
                public float Width = 1;
                public float RatioAB = 1;
                public bool Invert = false;
                public bool Polar = true;
                public float Radius = 1;
                public bool AutoClose = true;

                /// <summary>
                /// Set true after a LineEx test element is added to path 3 and false after a
                /// PointEx.
                /// </summary>
                public bool LinePointType = true;

                private bool ClearFlag_ = false;
                /// <summary>
                /// After each test element change, callers set this false and then true, so the
                /// value passes through a change to true every time, even when it was already true.
                /// </summary>
                public bool ClearFlag
                {
                    get { return ClearFlag_; }
                    set { SetPropertyValue("ClearFlag", value, ref ClearFlag_); }
                }


                /// <summary>
                /// Holds a FigureType name as a string. The shape setters copy NameOfFigure into
                /// it, and SelectedTypeIndex reads it.
                /// </summary>
                public string ShapeMode = FigureType.GENERICSHAPE.ToString();

                string NameOfFigure_ = "None";
                public string NameOfFigure
                {
                    get { return NameOfFigure_; }
                    // After storing, Label gets a display name for a known FigureType name:
                    // polygon for GENERICSHAPE, ellipse for LENSTOMATOSHAPE, circle for MHOSHAPE.
                    // Any other string leaves Label unchanged. RecalcArcFigure also reads this
                    // name to choose the arc routine.
                    set
                    {
                        SetStructureProperty("NameOfFigure", value, ref NameOfFigure_);
                        if (value == FigureType.GENERICSHAPE.ToString())
                        {
                            Label = "Многоугольник";
                        }
                        if (value == FigureType.LENSTOMATOSHAPE.ToString())
                        {
                            Label = "Эллипс" ;
                        }
                        if (value == FigureType.MHOSHAPE.ToString())
                        {
                            Label = "Круг" ;
                        }
                    }
                }

                private string Label_ = "None";
                public string Label
                {
                    get { return Label_; }
                    set { SetStructureProperty("Label", value, ref Label_); }
                }

                #region Internal

                private ICommand _AddedTestElementCommand;

                public ICommand AddedTestElementCommand
                {
                    get
                    {
                        if (_AddedTestElementCommand == null)
                        {
                            _AddedTestElementCommand = new RelayCommand(param => this.AddTestElementToTest(param));
                        }
                        return _AddedTestElementCommand;
                    }
                }

                private ICommand _DelTestElementCommand;

                public ICommand DelTestElementCommand
                {
                    get
                    {
                        if (_DelTestElementCommand == null)
                        {
                            _DelTestElementCommand = new RelayCommand(param => this.DelTestElementFromTest(param));
                        }
                        return _DelTestElementCommand;
                    }
                }

                /// <summary>
                /// AddedElementCommand arms CanAddTestElem and AddedTestElementCommand consumes it,
                /// so a test element is added only when the two run in that order.
                /// </summary>
                private ICommand _AddedElementCommand;

                public ICommand AddedElementCommand
                {
                    get
                    {
                        if (_AddedElementCommand == null)
                        {
                            _AddedElementCommand = new RelayCommand(param => this.AddNewElementFromGraphic(param));
                        }
                        return _AddedElementCommand;
                    }
                }

                private ICommand _ChangeZoneTypeCommand;
                /// <summary>
                /// Takes a FigureType name string and rebuilds the figure's elements for that
                /// shape.
                /// </summary>
                public ICommand ChangeZoneTypeCommand
                {
                    get
                    {
                        if (_ChangeZoneTypeCommand == null)
                        {
                            _ChangeZoneTypeCommand = new RelayCommand(param => this.ChangeZoneType(param));
                        }
                        return _ChangeZoneTypeCommand;
                    }
                }

                /// <summary>
                /// One boundary segment of a figure. Elements are linked through NextElement and
                /// PredElement and are also ordered in ParentFigure.ElemsList. Their geometry
                /// values are dependency properties whose change callbacks recompute intersections
                /// or arcs, unless XrioData.DontNotify is set.
                /// </summary>
                public class Element : DependencyObject, IStructure
                {

                    public Element FirstInterLine;
                    public Element SecondInterLine;

                    public XrioData.Zone.Figure ParentFigure { get; set; }

                    #region Some_Command

                    private ICommand _Some_Command;

                    public ICommand Some_Command
                    {
                        get
                        {
                            if (_Some_Command == null)
                            {
                                _Some_Command = new RelayCommand(param => this.SomeMethode());
                            }
                            return _Some_Command;
                        }
                    }

                    void SomeMethode()
                    {

                    }

                    #endregion

                    #region DP

                    #region property_RefPointR

                    /// <summary>
                    /// Radius of the element point on Polar coordinate
                    /// </summary>
                    public float RefPointR
                    {
                        // A change runs LinesRecalc through RefPointRChanged.
                        get { return (float)GetValue(RefPointRProperty); }
                        set { SetValue(RefPointRProperty, value); }
                    }

                    #endregion

                    #region property_RefPointX

                    /// <summary>
                    /// Element Point parameter
                    /// </summary>
                    public float RefPointX
                    {
                        // A change runs LinesRecalc through RefPointXChanged.
                        get { return (float)GetValue(RefPointXProperty); }
                        set { SetValue(RefPointXProperty, value); }
                    }

                    #endregion

                    #region prop_Angle


                    /// <summary>
                    /// Angle between two real axis
                    /// </summary>
                    public float Angle
                    {
                        // The change callback branches on ElemType: Line recomputes intersections,
                        // Round and ArcEllipse rebuild the arc, and Arc matches no case.
                        get { return (float)GetValue(AngleProperty); }
                        set { SetValue(AngleProperty, value); }
                    }

                    #endregion

                    #endregion

                    /// <summary>
                    /// Line is the enum's first value, so a new Element counts as a line until this
                    /// is set, and its Angle changes take the line path.
                    /// </summary>
                    public Type ElemType;
                    /// <summary>
                    /// Links read by the callbacks. RecalcInterOfElement writes into NextElement,
                    /// and ProverkaChanged reads both, so they must be set before those callbacks
                    /// run.
                    /// </summary>
                    public Element NextElement;
                    public Element PredElement;

                    public bool RefPointPolar = false;
                    public float RefPointMag = 0;
                    public float RefPointAngle = 0;

                    public float Offset
                    {
                        // Offset, Reach and RatioAB changes all rebuild the arc through
                        // SingleArcRecalc, whatever ElemType is.
                        get { return (float)GetValue(OffsetProperty); }
                        set { SetValue(OffsetProperty, value); }
                    }

                    public float Reach
                    {
                        get { return (float)GetValue(ReachProperty); }
                        set { SetValue(ReachProperty, value); }
                    }

                    public float RatioAB
                    {
                        get { return (float)GetValue(RatioABProperty); }
                        set { SetValue(RatioABProperty, value); }
                    }

                    public float Radius
                    {
                        get { return (float)GetValue(RadiusProperty); }
                        set { SetValue(RadiusProperty, value); }
                    }

                    public float StartAngle
                    {
                        get { return (float)GetValue(StartAngleProperty); }
                        set { SetValue(StartAngleProperty, value); }
                    }

                    public float EndAngle
                    {
                        get { return (float)GetValue(EndAngleProperty); }
                        set { SetValue(EndAngleProperty, value); }
                    }

                    public bool Proverka
                    {
                        // Defaults to true. Switching it off removes this element's test points,
                        // and switching it on builds a test line through XrioFiguresManipulator.
                        get { return (bool)GetValue(ProverkaProperty); }
                        set { SetValue(ProverkaProperty, value); }
                    }

                    public float OptStartAngle = 0;
                    public float OptEndAngle = 0;

                    /// <summary>
                    /// IntersectionWithNextElem is where this element meets the next one.
                    /// IntersectionWithBehindElem copies the previous element's
                    /// IntersectionWithNextElem. FillElemLabel uses the two as the segment's end
                    /// points.
                    /// </summary>
                    public DalriRex.GraphView.PointEx IntersectionWithNextElem { get; set; }
                    public DalriRex.GraphView.PointEx IntersectionWithBehindElem { get; set; }

                    public bool Dir = false;      // Направление дуги

                    public bool Polar;

                    /// <summary>
                    /// These fields are assigned by the static constructor below.
                    /// </summary>
                    public static readonly DependencyProperty RefPointRProperty ,
                        RefPointXProperty,
                        AngleProperty,
                        OffsetProperty,
                        ReachProperty,
                        RatioABProperty,
                        RadiusProperty,
                        StartAngleProperty,
                        EndAngleProperty,
                        ProverkaProperty ;

                    /// <summary>
                    /// Does nothing under DontNotify. When switched on, it first copies its
                    /// IntersectionWithNextElem into the next element's behind slot and takes its
                    /// own behind slot from the previous element, then calls
                    /// Create90RotAutoTestLine and AddTestLinesToViewAndData. Both NextElement and
                    /// PredElement must be non-null here.
                    /// </summary>
                    public static void ProverkaChanged(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                        if (d != null && !DontNotify)
                        {
                            XrioData.Zone.Figure.Element el = (XrioData.Zone.Figure.Element)d;
                            if (el.Proverka)
                            {
                                el.NextElement.IntersectionWithBehindElem = el.IntersectionWithNextElem;
                                el.IntersectionWithBehindElem = el.PredElement.IntersectionWithNextElem;

                                XrioFiguresManipulator.Create90RotAutoTestLine(el, false);
                                XrioFiguresManipulator.AddTestLinesToViewAndData(el);

                            }
                            else
                            {
                                // Removal needs a path at index 3, since test elements are stored
                                // there.
                                if (el.ParentFigure.myPathesCollection.Count > 3)
                                {

                                    // Snapshot of the test points labelled with this element,
                                    // taken first so that TestPoints is not changed while it is
                                    // being enumerated.
                                    var tmpDeletebleArray = el.ParentFigure.TestPoints.Where((aa) =>
                                    {
                                        if (aa.Elemlabel == el)
                                        {
                                            return true;
                                        }
                                        else
                                            return false;
                                    }).ToList();

                                    VektorElem[] delArray = new VektorElem[tmpDeletebleArray.Count];
                                    tmpDeletebleArray.ToList().CopyTo(delArray);

                                    // Each index is looked up again inside the loop because every
                                    // RemoveAt shifts later items, and the same index is removed
                                    // from path 3 to keep both lists paired. Labelled points at 1
                                    // and 3 are removed as index 1, then as index 2.
                                    foreach (var baddItem in delArray)
                                    {
                                        int i = el.ParentFigure.TestPoints.IndexOf(baddItem);
                                        el.ParentFigure.TestPoints.RemoveAt(i);
                                        el.ParentFigure.myPathesCollection[3].RemoveAt(i);
                                    }

                                }
                            }

                        }
                    }

                    public static void RadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                    }

                    public static void StartAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                    }

                    public static void EndAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                    }

                    public static void OffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                        if (d != null && !DontNotify)
                        {
                            SingleArcRecalc(d);
                        }
                    }

                    public static void ReachChanged(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                        if (d != null && !DontNotify)
                        {
                            SingleArcRecalc(d);
                        }
                    }

                    public static void RatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                        if (d != null && !DontNotify)
                        {
                            SingleArcRecalc(d);
                        }
                    }

                    /// <summary>
                    /// DontNotify is checked again here because AngleChanged calls this without a
                    /// guard of its own.
                    /// </summary>
                    private static void SingleArcRecalc(DependencyObject d)
                    {
                        if (d != null && !DontNotify)
                        {
                            Element el = (Element)d;
                            RecalcArcFigure(el);
                        }
                    }

                    /// <summary>
                    /// Picks the fill routine by the parent's NameOfFigure string, not by ElemType.
                    /// For a GENERICSHAPE figure neither routine runs and only StructureChanged is
                    /// raised.
                    /// </summary>
                    private static void RecalcArcFigure(Element d)
                    {
                        if (d.ParentFigure.NameOfFigure == "MHOSHAPE")
                        {
                            XrioFiguresManipulator.FillMhoShape(d);
                        }
                        if (d.ParentFigure.NameOfFigure == "LENSTOMATOSHAPE")
                        {
                            XrioFiguresManipulator.FillLensTomatoShape(d);
                        }
                        d.OnStructureChanged();
                    }

                    /// <summary>
                    /// Function recalculate intersection points when any Element changed. This collection correct draw figure 
                    /// </summary>
                    /// <param name="d"> Element class </param>
                    public static void LinesRecalc(DependencyObject d)
                    {
                        // Two intersections depend on this element: its own with the next element,
                        // and the previous element's with it. Both are recomputed, and then the
                        // figure's tolerance and test points are refreshed from the updated
                        // outline before StructureChanged is raised.
                        if (d != null && !DontNotify)
                        {
                            Element element = (Element)d;

                            RecalcInterOfElement(element);

                            int i = element.ParentFigure.ElemsList.IndexOf(element);

                            // The previous element is found by list position, wrapping from index
                            // 0 to the last. With four elements, editing index 0 also recomputes
                            // index 3.
                            i--;
                            if (i < 0) i = element.ParentFigure.ElemsList.Count - 1;

                            RecalcInterOfElement(element.ParentFigure.ElemsList[i]);

                            XrioFiguresManipulator.FillFIgureTolerance(element.ParentFigure);
                            XrioFiguresManipulator.RefreshTestPoints(element.ParentFigure);

                            element.OnStructureChanged();
                        }
                    }

                    /// <summary>
                    /// Computes where this element meets NextElement, stores the point on both
                    /// elements, and writes it into the first chart path at this element's list
                    /// index. NextElement must be set, and chart updates are switched on before the
                    /// point is written.
                    /// </summary>
                    public static void RecalcInterOfElement(Element Elementus)
                    {
                        Elementus.ParentFigure._myPathesCollection.setEnableUpdateCharts();
                        Elementus.IntersectionWithNextElem = (PointEx)XrioFiguresManipulator.FindIntersection(Elementus);
                        Elementus.NextElement.IntersectionWithBehindElem = Elementus.IntersectionWithNextElem;

                        int i = Elementus.ParentFigure.ElemsList.IndexOf(Elementus);

                        if (Elementus.ParentFigure.myPathesCollection.Count > 0)
                        {
                            // When the path is exactly one point short, a placeholder is appended
                            // so index i can be assigned. With 3 points and i = 3, a fourth point
                            // is added and then set.
                            if (i == Elementus.ParentFigure.myPathesCollection.First().Count)
                            {
                                Elementus.ParentFigure.myPathesCollection.First().Add(new PointEx());
                            }
                            Elementus.ParentFigure.myPathesCollection.First()[i] = Elementus.IntersectionWithNextElem;

                            // For the first element, the path's last point is set to the same
                            // value, so the drawn outline ends where it starts.
                            if (i == 0)
                                if (Elementus.ParentFigure.myPathesCollection.First().Count > 0)
                                    Elementus.ParentFigure.myPathesCollection.First()[Elementus.ParentFigure.myPathesCollection.First().Count - 1] = Elementus.IntersectionWithNextElem;
                        }
                    }


                    public static void RefPointXChanged(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                        LinesRecalc(d);
                    }

                    public static void AngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                        XrioData.Zone.Figure.Element.Type tp = ((XrioData.Zone.Figure.Element)d).ElemType;
                        // There is no DontNotify check here; LinesRecalc and SingleArcRecalc each
                        // do that check.
                        switch (tp)
                        {
                            case Type.Line:
                                {
                                    LinesRecalc(d);
                                    break;
                                }
                            case Type.Round:
                            case Type.ArcEllipse:
                                {
                                    SingleArcRecalc(d);
                                    break;
                                }
                        }

                    }

                    public static void RefPointRChanged(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                        LinesRecalc(d);
                    }



                    /// <summary>
                    /// Registers each dependency property with its change callback. All float
                    /// properties default to 0 and Proverka defaults to true. Callbacks fire only
                    /// when a value actually changes, so assigning the default raises nothing.
                    /// </summary>
                    static Element()
                    {
                        FrameworkPropertyMetadata prop_RefPointR_metadata = new FrameworkPropertyMetadata((float)0, new PropertyChangedCallback(RefPointRChanged));
                        RefPointRProperty = DependencyProperty.Register("RefPointR", typeof(float), typeof(XrioData.Zone.Figure.Element), prop_RefPointR_metadata);

                        FrameworkPropertyMetadata prop_RefPointX_metadata = new FrameworkPropertyMetadata((float)0, new PropertyChangedCallback(RefPointXChanged));
                        RefPointXProperty = DependencyProperty.Register("RefPointX", typeof(float), typeof(Element), prop_RefPointX_metadata);

                        FrameworkPropertyMetadata prop_Angle_metadata = new FrameworkPropertyMetadata((float)0, new PropertyChangedCallback(AngleChanged));
                        AngleProperty = DependencyProperty.Register("Angle", typeof(float), typeof(Element), prop_Angle_metadata);

                        FrameworkPropertyMetadata prop_Offset_metadata = new FrameworkPropertyMetadata((float)0, new PropertyChangedCallback(OffsetChanged));
                        OffsetProperty = DependencyProperty.Register("Offset", typeof(float), typeof(Element), prop_Offset_metadata);

                        FrameworkPropertyMetadata prop_Reach_metadata = new FrameworkPropertyMetadata((float)0, new PropertyChangedCallback(ReachChanged));
                        ReachProperty = DependencyProperty.Register("Reach", typeof(float), typeof(Element), prop_Reach_metadata);

                        FrameworkPropertyMetadata prop_RatioAB_metadata = new FrameworkPropertyMetadata((float)0, new PropertyChangedCallback(RatioChanged));
                        RatioABProperty = DependencyProperty.Register("RatioAB", typeof(float), typeof(Element), prop_RatioAB_metadata);

                        FrameworkPropertyMetadata prop_Radius_metadata = new FrameworkPropertyMetadata((float)0, new PropertyChangedCallback(RadiusChanged));
                        RadiusProperty = DependencyProperty.Register("Radius", typeof(float), typeof(Element), prop_Radius_metadata);

                        FrameworkPropertyMetadata prop_StartAngle_metadata = new FrameworkPropertyMetadata((float)0, new PropertyChangedCallback(StartAngleChanged));
                        StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(float), typeof(Element), prop_StartAngle_metadata);

                        FrameworkPropertyMetadata prop_EndAngle_metadata = new FrameworkPropertyMetadata((float)0, new PropertyChangedCallback(EndAngleChanged));
                        EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(float), typeof(Element), prop_EndAngle_metadata);

                        FrameworkPropertyMetadata prop_Proverka_metadata = new FrameworkPropertyMetadata(true, new PropertyChangedCallback(ProverkaChanged));
                        ProverkaProperty = DependencyProperty.Register("Proverka", typeof(bool), typeof(Element), prop_Proverka_metadata);

                    }
                    public static bool DataChanged { get; set; }

                    public bool Enabled = true;

                    #region Structure

                    public string Inside { get; set; }

                    public event EventHandler StructureChanged;

                    /// <summary>
                    /// The delegate is copied to a local before the null check, so the check and
                    /// the call use the same delegate. Nothing is raised while DontNotify is set.
                    /// </summary>
                    protected virtual void OnStructureChanged()
                    {
                        var structureChanged = StructureChanged;
                        if (structureChanged != null && !DontNotify)
                        {
                            structureChanged(this, new EventArgs());
                        }
                    }

                    #endregion

                    public enum Type
                    {
                        Line,
                        Round,
                        Arc,
                        ArcEllipse
                    }

                }

                /// <summary>
                /// The names of these values, as strings, are what ShapeMode, NameOfFigure and the
                /// ChangeZoneTypeCommand parameter hold.
                /// </summary>
                public enum FigureType
                {
                    GENERICSHAPE,
                    MHOSHAPE,
                    LENSTOMATOSHAPE
                }
                
                #endregion

                /// <summary>
                /// List order, not the Pred/Next links, decides each element's point index in the
                /// first chart path and which element LinesRecalc treats as previous.
                /// </summary>
                Ralvevel.Frameworks.Relay.Collections.ObjectModel.NotifyCollectionStructure<Element> ElemsList_ = new NotifyCollectionStructure<Element>(0);

                public Ralvevel.Frameworks.Relay.Collections.ObjectModel.NotifyCollectionStructure<Element> ElemsList
                {
                    get { return ElemsList_; }
                }

                #region Constructor

                public Figure(Zone ParentTrans)
                {
                    Parent = ParentTrans;

                    // Forwards element-list structure changes to this figure's own
                    // StructureChanged.
                    ElemsList.StructureChanged += (ElemsList_StructureChanged);

                    FaultList.Add("L1-E");
                    FaultList.Add("L2-E");
                    FaultList.Add("L3-E");
                    FaultList.Add("L1-L2");
                    FaultList.Add("L2-L3");
                    FaultList.Add("L3-L1");
                    FaultList.Add("L1-L2-L3");

                }
                #endregion

                #region Entities

                private void ElemsList_StructureChanged(object sender, EventArgs e)
                {

                    OnStructureChanged();
                }

                #endregion

                #region Internal

                /// <summary>
                /// The parameter must be a FigureType name string. Any other string leaves the
                /// figure as it was, but StructureChanged is still raised, and a non-string
                /// parameter throws on the cast.
                /// </summary>
                private void ChangeZoneType(object parameter)
                {
                    switch ((string)parameter)
                    {
                        case "GENERICSHAPE":
                            {
                                SetGenericZoneType();
                                break;
                            }
                        case "MHOSHAPE":
                            {
                                SetMhoZoneType();
                                break;
                            }
                        case "LENSTOMATOSHAPE":
                            {
                                SetEllipseZoneType();
                                break;
                            }

                    }
                    OnStructureChanged();
                }

                /// <summary>
                /// Replaces all elements with a fixed four-line polygon. NameOfFigure is set first,
                /// so Label updates and later RecalcArcFigure calls see the new shape.
                /// </summary>
                private void SetGenericZoneType()
                {

                    NameOfFigure = FigureType.GENERICSHAPE.ToString();
                    ElemsList.Clear();
                    ShapeMode = NameOfFigure;

                    // Without this flag, the Angle assignments below would reach LinesRecalc,
                    // which reads ParentFigure and NextElement before they are set. The flag is
                    // global, so callbacks for every other figure are also skipped until it is
                    // cleared.
                    XrioData.DontNotify = true;
                    Element el = new Element();
                    // Starting values as (RefPointX, RefPointR, Angle): (0, 0, 135), (10, -5,
                    // 190), (10, 20, 90) and (0, 0, -15).
                    el.RefPointX = 0;
                    el.RefPointR = 0;
                    el.Angle = 135;
                    el.ParentFigure = this;
                    el.ElemType = Element.Type.Line;
                    ElemsList.Add(el);

                    Element el2 = new Element();
                    el2.RefPointX = 10;
                    el2.RefPointR = -5;
                    el2.Angle = 190;
                    el2.ParentFigure = this;
                    el2.ElemType = Element.Type.Line;
                    ElemsList.Add(el2);

                    Element el3 = new Element();
                    el3.RefPointX = 10;
                    el3.RefPointR = 20;
                    el3.Angle = 90;
                    el3.ParentFigure = this;
                    el3.ElemType = Element.Type.Line;
                    ElemsList.Add(el3);

                    Element el4 = new Element();
                    el4.RefPointX = 00;
                    el4.RefPointR = 00;
                    el4.Angle = -15;
                    el4.ParentFigure = this;
                    el4.ElemType = Element.Type.Line;
                    ElemsList.Add(el4);

                    // Parent is the owning Zone; this shape sets its ZTOLABS to 1.
                    Parent.ZTOLABS = 1;
                    Angle = (float)XrioData.LineAngle;

                    XrioData.DontNotify = false;

                    // FillGenericShape runs only after DontNotify is cleared, and receives the
                    // whole figure.
                    XrioFiguresManipulator.FillGenericShape(this, false);

                }

                private void AddElementToZone(Element el)
                {
                }

                /// <summary>
                /// Builds a single Round element with Angle 75, Reach 20, Offset 1 and RatioAB 1,
                /// sets ZTOLABS to 0.1, and lets FillMhoShape build the outline from that element.
                /// </summary>
                private void SetMhoZoneType()
                {
                    NameOfFigure = FigureType.MHOSHAPE.ToString();
                    ElemsList.Clear();
                    ShapeMode = NameOfFigure;

                    XrioData.DontNotify = true;

                    Element el = new Element();

                    el.ParentFigure = this;
                    el.Angle = 75;
                    el.Reach = 20;
                    el.Offset = 1;
                    el.RatioAB = 1;
                    el.ElemType = Element.Type.Round;

                    ElemsList.Add(el);

                    Parent.ZTOLABS = 0.1;

                    XrioData.DontNotify = false;

                    XrioFiguresManipulator.FillMhoShape(el);

                }

                /// <summary>
                /// Same as the circle setup except that RatioAB is 0.8 and the type is ArcEllipse;
                /// FillLensTomatoShape finishes the outline.
                /// </summary>
                private void SetEllipseZoneType()
                {
                    NameOfFigure = FigureType.LENSTOMATOSHAPE.ToString();
                    ElemsList.Clear();
                    ShapeMode = NameOfFigure;
                    XrioData.DontNotify = true;

                    Element el = new Element();
                    el.ParentFigure = this;
                    el.Angle = 75;
                    el.Reach = 20;
                    el.Offset = 1;
                    el.RatioAB = 0.8f;
                    el.ElemType = XrioData.Zone.Figure.Element.Type.ArcEllipse;

                    ElemsList.Add(el);

                    Parent.ZTOLABS = 0.1;

                    XrioData.DontNotify = false;

                    XrioFiguresManipulator.FillLensTomatoShape(el);
                }

                /// <summary>
                /// Adds at most one test element per arming. CanAddTestElem is cleared at once, so
                /// a second call does nothing until AddNewElementFromGraphic runs again.
                /// </summary>
                private void AddTestElementToTest(object parameter)
                {
                    if (Lex != null && CanAddTestElem)
                    {

                        CanAddTestElem = false;

                        LineEx lex = (LineEx)parameter;

                        // These are exact runtime type comparisons, so a subclass of LineEx or
                        // PointEx matches neither flag and nothing is added to path 3.
                        bool isLine = Lex.GetType() == typeof(LineEx);
                        bool isPoint = Lex.GetType() == typeof(PointEx);

                        // The controlling point gets its end point and owner before joining
                        // TestPoints; without a controlling point, only the chart entry is added.
                        if (ControllingPoint != null)
                        {
                            ControllingPoint.VektorEnd = ControllingPointEnd;
                            ControllingPoint.ParentFigure = this;
                            TestPoints.Add(ControllingPoint);
                        }

                        if (myPathesCollection.Count > 3)
                        {
                            if (isLine)
                            {
                                myPathesCollection[3].Add((LineEx)Lex);
                                LinePointType = true;
                            }

                            if (isPoint)
                            {
                                myPathesCollection[3].Add((PointEx)Lex);
                                LinePointType = false;
                            }
                        }

                        ClearFlag = false;
                        ClearFlag = true;
                    }
                }

                /// <summary>
                /// Labels a test vector with the boundary line it crosses. It intersects the
                /// segment from lex to lex.VektorEnd with each Line element's segment between its
                /// two stored intersections. The loop does not stop at a match, so the last
                /// crossing element in list order wins, and circle and ellipse elements are
                /// skipped.
                /// </summary>
                void FillElemLabel(VektorElem lex)
                {
                    if (lex.Elemlabel == null)
                    {

                        foreach (Element el in lex.ParentFigure.ElemsList)
                        {

                            switch (el.ElemType)
                            {
                                case Element.Type.Line:
                                    {
                                        Point Onesert, Twosert;
                                        int state = 0;

                                        Onesert = new Point(lex.X, lex.Y);
                                        Twosert = new Point(lex.VektorEnd.X, lex.VektorEnd.Y);

                                        XrioFiguresManipulator.GetIntersectionPointOfTwoLines(Onesert, Twosert, new Point(el.IntersectionWithBehindElem.X, el.IntersectionWithBehindElem.Y),
                                        new Point(el.IntersectionWithNextElem.X, el.IntersectionWithNextElem.Y), out state);

                                        // A state of 1 or more counts as a crossing; the computed
                                        // intersection point itself is not used.
                                        if (state >= 1) lex.Elemlabel = el;

                                        break;
                                    }
                                case Element.Type.Round:
                                case Element.Type.ArcEllipse:
                                    {
                                        break;
                                    }
                            }
                        }
                    }
                }

                private void DelTestElementFromTest(object parameter)
                {
                    if (parameter != null)
                    {
                        VektorElem tmp = (VektorElem)parameter;

                        // The index is read before removal, so the same slot can then be removed
                        // from path 3.
                        int i = TestPoints.IndexOf(tmp);

                        TestPoints.Remove(tmp);

                        // Path 3 is changed only when the chart has exactly four paths and the
                        // index is in range. Chart updates are switched off around the RemoveAt
                        // and switched back on after it.
                        if (myPathesCollection.Count == 4)
                            if (i < myPathesCollection[3].Count)
                            {
                                myPathesCollection.setDisableUpdateCharts();
                                myPathesCollection[3].RemoveAt(i);
                                myPathesCollection.setEnableUpdateCharts();
                            }

                        ClearFlag = false;
                        ClearFlag = true;
                    }
                }

                private bool _CanAddTestElem = false;

                /// <summary>
                /// Arming flag: AddNewElementFromGraphic sets it and AddTestElementToTest clears
                /// it.
                /// </summary>
                public bool CanAddTestElem
                {
                    get { return _CanAddTestElem; }
                    set { SetProperty("CanAddTestElem", value, ref _CanAddTestElem); }
                }

                /// <summary>
                /// Add New Element from GUI to the charts (Line)
                /// </summary>
                /// <param name="parameter">element data passed from the chart view</param>
                void AddNewElementFromGraphic(object parameter)
                {

                    // The line element is added to the charts first, and only then is adding a
                    // test element allowed.
                    XrioFiguresManipulator.AddLineElementToCharts(parameter, this);
                    CanAddTestElem = true;

                }

                /// <summary>
                /// Add new element to Figures ListLIne on implicit parent class
                /// </summary>
                /// <param name="parameter"></param>
                void AddNewElement(object parameter)
                {

                    // With no parameter, the new element goes after the first element. For an
                    // empty list it goes after a new Element that is never added itself, which
                    // puts the new element at index 0.
                    if (parameter == null && ElemsList != null)
                    {
                        if (ElemsList.Count > 0)
                        {
                            parameter = ElemsList.First();
                        }
                        else
                        {
                            parameter = new Element();
                        }
                    }

                    if (parameter != null)
                    {
                        Element ThisElem = (Element)parameter;

                        Element nextElem = ThisElem.NextElement;

                        Element addedElem = new Element();

                        // When ThisElem has no successor, the new element becomes its own
                        // NextElement, so RecalcInterOfElement still has a next element to
                        // intersect with.
                        if (nextElem == null)
                        {
                            nextElem = addedElem;
                        }

                        addedElem.ParentFigure = this;

                        addedElem.PredElement = ThisElem;
                        addedElem.NextElement = nextElem;
                        ThisElem.NextElement = addedElem;
                        nextElem.PredElement = addedElem;

                        // The new element goes right after ThisElem, or at 0 when ThisElem is not
                        // in the list. With ThisElem at index 1 of four, it lands at index 2.
                        int i = ElemsList.IndexOf(ThisElem);

                        if (i == -1) i = 0;
                        else
                        {
                            i++;
                        }

                        ElemsList.Insert(i, addedElem);

                        // A placeholder point is inserted into the first path to keep point
                        // indexes paired with ElemsList. When i equals the path length,
                        // RecalcInterOfElement appends the point instead.
                        if (myPathesCollection.Count > 0 && i < myPathesCollection.First().Count)
                        {
                            myPathesCollection.First().Insert(i, new PointEx());
                        }

                        // The new element has all values at 0 and type Line. LinesRecalc computes
                        // its intersection and its predecessor's intersection, then refreshes
                        // tolerance and test points.
                        Element.LinesRecalc(addedElem);                      
                    }
                }

                /// <summary>
                /// Select
                /// </summary>
                /// <param name="parameter"></param>
                void SelectCurrentElement(object parameter)
                {
                    // Activates the point at the predecessor's index in the first path.
                    // RecalcInterOfElement stores the predecessor's intersection with this element
                    // there, which is where this element begins.
                    if (parameter != null)
                    {
                        Element ThisElem = (Element)parameter;
                        int i = ThisElem.ParentFigure.ElemsList.IndexOf(ThisElem.PredElement);

                        if (ThisElem.ParentFigure._myPathesCollection.Count > 0)
                            if (ThisElem.ParentFigure._myPathesCollection.First().Count > i)
                                ThisElem.ParentFigure._myPathesCollection.setActivePoint(0, i);
                    }
                }

                /// <summary>
                /// When calling this event - current element of viewing will be deleted and following element replace this element
                /// </summary>
                /// <param name="parameter">Current Element of Zone</param>
                void DelCurrentElement(object parameter)
                {
                    // Removes the element, links its neighbours to each other, drops its point
                    // from the first path, then recomputes starting from the element that now
                    // holds its index.
                    if (parameter != null)
                    {
                        Element ThisElem = (Element)parameter;
                        int ind = ThisElem.ParentFigure.ElemsList.IndexOf(ThisElem);

                        ElemsList.Remove((Element)parameter);

                        if (ThisElem.PredElement != null) ThisElem.PredElement.NextElement = ThisElem.NextElement;
                        if (ThisElem.NextElement != null) ThisElem.NextElement.PredElement = ThisElem.PredElement;

                        if (ind >= 0 && myPathesCollection.Count > 0 && ind < myPathesCollection.First().Count)
                        {
                            myPathesCollection.First().RemoveAt(ind);
                        }

                        // Removing the last element wraps ind to 0. Deleting index 3 of four
                        // recomputes index 0, whose LinesRecalc also updates the new last element
                        // at index 2.
                        if (ind == ElemsList.Count)
                        {
                            ind = 0;
                        }

                        // Nothing is recomputed when the list has become empty.
                        if (ElemsList.Count > 0)
                        {
                            Element.LinesRecalc(ThisElem.ParentFigure.ElemsList[ind]);
                        }
                    }

                }
                #endregion

                #region Internal

                private ICommand _AddNewElement_Command;

                public ICommand AddNewElement_Command
                {
                    get
                    {
                        if (_AddNewElement_Command == null)
                        {
                            _AddNewElement_Command = new RelayCommand(param => this.AddNewElement(param));
                        }
                        return _AddNewElement_Command;
                    }
                }

                private ICommand _SelectElement_Command;

                public ICommand SelectElement_Command
                {
                    get
                    {
                        if (_SelectElement_Command == null)
                        {
                            _SelectElement_Command = new RelayCommand(param => this.SelectCurrentElement(param));
                        }
                        return _SelectElement_Command;
                    }
                }

                private ICommand _DelElement_Command;

                public ICommand DelElement_Command
                {
                    get
                    {
                        if (_DelElement_Command == null)
                        {
                            _DelElement_Command = new RelayCommand(param => this.DelCurrentElement(param));
                        }
                        return _DelElement_Command;
                    }
                }

                private ICommand _SetCell_Command;
                public ICommand SetCell_Command
                {
                    get
                    {
                        if (_SetCell_Command == null)
                        {
                            _SetCell_Command = new RelayCommand(param => SetCell(param));
                        }
                        return _SetCell_Command;
                    }
                }

                void SetCell(object sender)
                {
                }
                #endregion

                /// <summary>
                /// A test vector holding both Cartesian (X, Y) and polar (Mag, Phase) values as
                /// dependency properties. Changing either pair recomputes the other through
                /// System.Numerics.Complex, with Phase in radians.
                /// </summary>
                public class VektorElem : DependencyObject
                {

                    /// <summary>
                    /// Boundary element this vector belongs to. ProverkaChanged removes vectors by
                    /// this link, and FillElemLabel fills it when it is null.
                    /// </summary>
                    public Element Elemlabel;

                    public XrioData.Zone.Figure ParentFigure { get; set; }

                    #region Params

                    #region prop_TestingType        
                    /// <summary>
                    /// The registered default is an empty string, but both constructors set "+Z"
                    /// unless given another value.
                    /// </summary>
                    public static readonly DependencyProperty TestingType_Property = DependencyProperty.Register("TestingType", typeof(string), typeof(VektorElem), new FrameworkPropertyMetadata("", new PropertyChangedCallback(TT_Changed)));
                    public static void TT_Changed(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                    }

                    public string TestingType
                    {
                        get { return (string)GetValue(TestingType_Property); }
                        set { SetValue(TestingType_Property, value); }
                    }
                    #endregion
                    #region prop_X
                    public static readonly DependencyProperty X_Property = DependencyProperty.Register("X", typeof(double), typeof(VektorElem), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(X_Changed)));
                    public static void X_Changed(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                        if (d != null)
                        {
                            // DontNotify is raised while Mag and Phase are written, so their
                            // callbacks do not write X and Y back. X 3 and Y 4 give Mag 5 and
                            // Phase about 0.927. Because this is the shared XrioData flag, an X
                            // change made while it is already set leaves Mag and Phase unchanged.
                            if (!DontNotify)
                            {
                                DontNotify = true;
                                VektorElem nd = (VektorElem)d;

                                Complex c_t = new Complex(nd.X, nd.Y);

                                nd.Mag = c_t.Magnitude;
                                nd.Phase = c_t.Phase;
                                DontNotify = false;
                            }
                        }
                    }

                    public double X
                    {
                        get { return (double)GetValue(X_Property); }
                        set { SetValue(X_Property, value); }
                    }
                    #endregion
                    #region prop_Y           
                    public static readonly DependencyProperty Y_Property = DependencyProperty.Register("Y", typeof(double), typeof(VektorElem), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(Y_Changed)));
                    public static void Y_Changed(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                        if (d != null)
                        {
                            // Same conversion as X_Changed, using the current X with the new Y.
                            if (!DontNotify)
                            {
                                DontNotify = true;
                                VektorElem nd = (VektorElem)d;

                                Complex c_t = new Complex(nd.X, nd.Y);

                                nd.Mag = c_t.Magnitude;
                                nd.Phase = c_t.Phase;

                                DontNotify = false;
                            }
                        }

                    }

                    public double Y
                    {
                        get { return (double)GetValue(Y_Property); }
                        set { SetValue(Y_Property, value); }
                    }
                    #endregion
                    #region prop_Mag
                    public static readonly DependencyProperty Mag_Property = DependencyProperty.Register("Mag", typeof(double), typeof(VektorElem), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(Mag_Changed)));
                    public static void Mag_Changed(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                        if (d != null)
                        {
                            // Converts back using the current Phase. Mag 2 with Phase π/2 gives X
                            // of about 0 and Y of 2.
                            if (!DontNotify)
                            {
                                DontNotify = true;
                                VektorElem nd = (VektorElem)d;


                                Complex c_t = Complex.FromPolarCoordinates(nd.Mag, nd.Phase);

                                nd.X = c_t.Real;
                                nd.Y = c_t.Imaginary;

                                DontNotify = false;
                            }
                        }

                    }

                    public double Mag
                    {
                        get { return (double)GetValue(Mag_Property); }
                        set { SetValue(Mag_Property, value); }
                    }
                    #endregion
                    #region prop_Phase
                    public static readonly DependencyProperty Phase_Property = DependencyProperty.Register("Phase", typeof(double), typeof(VektorElem), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(Phase_Changed)));
                    public static void Phase_Changed(DependencyObject d, DependencyPropertyChangedEventArgs a)
                    {
                        if (d != null)
                        {
                            // Uses the current Mag; with Mag 0, every phase gives X and Y of 0.
                            if (!DontNotify)
                            {
                                DontNotify = true;
                                VektorElem nd = (VektorElem)d;

                                Complex c_t = Complex.FromPolarCoordinates(nd.Mag, nd.Phase);

                                nd.X = c_t.Real;
                                nd.Y = c_t.Imaginary;
                                DontNotify = false;
                            }
                        }

                    }

                    public double Phase
                    {
                        get { return (double)GetValue(Phase_Property); }
                        set { SetValue(Phase_Property, value); }
                    }
                    #endregion 
                    #endregion

                    /// <summary>
                    /// Setting X and then Y fires the Cartesian callbacks, which already fill Mag
                    /// and Phase. The explicit Mag and Phase lines then assign the same values, so
                    /// they matter only when DontNotify was set.
                    /// </summary>
                    public VektorElem(Point p_t, string ttp = "+Z")
                    {
                        p = p_t;

                        X = p.X;
                        Y = p.Y;

                        Complex c_t = new Complex(X, Y);

                        Mag = c_t.Magnitude;
                        Phase = c_t.Phase;
                        TestingType = ttp;

                    }

                    /// <summary>
                    /// X and Y start as p. When DontNotify is clear, the later Mag and Phase
                    /// assignments fire the polar callbacks, so X and Y end as the coordinates of
                    /// c. For example, p (1, 0) with c = 2i ends with X about 0 and Y 2. When
                    /// DontNotify is set, X and Y stay at p while Mag and Phase come from c.
                    /// </summary>
                    public VektorElem(Point p_t, Complex c_t, string ttp = "+Z")
                    {
                        p = p_t;

                        c = c_t;

                        X = p.X;
                        Y = p.Y;

                        Mag = c.Magnitude;
                        Phase = c.Phase;
                        TestingType = ttp;

                    }

                    /// <summary>
                    /// Constructor inputs kept as given; later edits change only the dependency
                    /// properties.
                    /// </summary>
                    Point p;

                    Complex c;

                    /// <summary>
                    /// Far end of the test segment. AddTestElementToTest sets it from
                    /// ControllingPointEnd, and FillElemLabel reads it.
                    /// </summary>
                    VektorElem VektorEnd_;

                    public VektorElem VektorEnd
                    {
                        get { return VektorEnd_; }
                        set { VektorEnd_ = value; }
                    }

                }
            }
        }
        #endregion

        public XElement XRIO_Tree;

        public XElement Device;

        /// <summary>
        /// Global mute for the Element and VektorElem change callbacks and for
        /// Element.StructureChanged. The shape setters set it true around element creation and
        /// false afterwards, and the VektorElem callbacks set and clear it around their own
        /// conversions. It is one flag for all instances.
        /// </summary>
        public static bool DontNotify = false;

        /// <summary>
        /// Starting figure Angle copied by SetGenericZoneType. It is static, so a change here
        /// affects every zone built afterwards.
        /// </summary>
        public static double LineAngle = 75;

        public List<Zone> ZonesList = new List<Zone>();

        #region Constructors

        public XrioData()
        {

        }
        #endregion
    }
    #endregion
}
