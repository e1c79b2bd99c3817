/*
 * A WPF docking host that arranges splitter grids as columns, tracks docking controls that have
 * been torn off into their own windows, and saves and restores its layout as XML. During
 * initialization it writes its markup-built layout into a memory stream. If the main window's
 * settings hold a DockManager element and the static LoadFromXML flag is set, it then replaces
 * that layout from the settings. RestoreDefaultPresentation can replay the stream later. While a
 * docking control is dragged, each move hit-tests the screen point against the managed grids,
 * picks a side of the element under the cursor and inserts or highlights a placeholder grid; the
 * drop hands the control to SetHighlightContent. Saved layouts carry the running assembly versions
 * and are applied only when both versions match. A freezable in the same file converts star sizes
 * between stored and displayed values, using the sizes of sibling grids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using DranoVan.Windows;
using RetBase.Log;
using RetBase.Tools;
using RetBase.Tools.XML;
using Xceed.Wpf.Toolkit.Primitives;

namespace DranoVan.DockingControl
{
  /// <summary>
  /// The root namespace is the one the XPath lookup in OnInitialized binds to the x prefix, so a
  /// saved DockManager element can be found again in the settings document.
  /// </summary>
  [XmlRoot(Namespace="http://schemas.microsoft.com/winfx/2006/xaml/presentation", IsNullable = false)]
  public class DockManager : SplitterGrid
  {
    /// <summary>
    /// Dependency property deciding whether the layout is saved with the settings
    /// </summary>
    public static readonly DependencyProperty SavePresentationProperty = DependencyProperty.Register("SavePresentation", typeof(bool?), typeof(DockManager), new PropertyMetadata(null));

    /// <summary>
    /// Content of designer Xaml writen stream
    /// </summary>
    private MemoryStream _defaultXamlStream = null;

    /// <summary>
    /// Window container taken from the template
    /// </summary>
    Xceed.Wpf.Toolkit.Primitives.WindowContainer _windowsContainer;

    /// <summary>
    /// Every constructed manager is added here; GetInstance searches this list to find the manager
    /// hosted in a given window.
    /// </summary>
    static List<DockManager> _instance = new List<DockManager>();

    #region private variables

    /// <summary>
    /// Holds the torn-off windows passed to AddWindowToList; a window leaves the list when it
    /// closes, and WriteXml saves the windows still listed under a Windows element.
    /// </summary>
    IList<Window> _windowList = new List<Window>();

    #endregion

    #region state variables

    #region Static Properties
    
    /// <summary>
    /// Whether the layout is loaded from the settings XML
    /// </summary>
    public static bool LoadFromXML { get; set; }

    #endregion Static Properties

    #endregion state variables

    public delegate void DockingEventsHandler(object sender, DockingEventArgs e);

    /// <summary>
    /// These events are private: the public On* methods raise them, and the constructor wires them
    /// to the handlers further down.
    /// </summary>
    private event EventHandler DockingWindowDrop;
    private event EventHandler DockingWindowDrag;
    private event DockingEventsHandler DockingWindowDragMove;

    /// <summary>
    /// Filled from a loaded layout's attributes or child elements; WriteXml ignores them and always
    /// writes the versions of the running assemblies.
    /// </summary>
    public System.Version DllVersion { get; set; }
    public System.Version ExeVersion { get; set; }

    /// <summary>
    /// WindowContainer of DockManager
    /// </summary>
    public Xceed.Wpf.Toolkit.Primitives.WindowContainer WindowContainer
    {
      get { return _windowsContainer; }
    }

    /// <summary>
    /// A null value counts as true when settings are saved, so only an explicit false stops the
    /// layout from being written.
    /// </summary>
    [Bindable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [XmlSerializable()]
    public Nullable<bool> SavePresentation
    {
      get { return (Nullable<bool>)GetValue(SavePresentationProperty); }
      set { SetValue(SavePresentationProperty, value); }
    }

    /// <summary>
    /// Static Constructor
    /// </summary>
    static DockManager()
    {
      // Layouts load from settings by default; setting this to false before a manager initializes
      // keeps the markup layout.
      LoadFromXML = true;
    }

    /// <summary>
    /// Default constructor
    /// </summary>
    public DockManager()
    {
      _instance.Add(this);

      // The root lays out its children as columns; dropping to the left or right of a column adds
      // Row grids directly into this list.
      DockType = DockTypeEnum.Column;
      DockingWindowDrop += new EventHandler(RetDockingGrid_DockingWindowDrop);
      DockingWindowDrag += new EventHandler(RetDockingGrid_DockingWindowDrag);
      DockingWindowDragMove += new DockingEventsHandler(RetDockingGrid_DockingWindowDragMove);

      this.AllowDrop = true;

      // A name set from markup is assigned after construction and replaces this default.
      if( String.IsNullOrEmpty(this.Name) )
      {
        this.Name = "DockManager";
      }
    }
    
    /// <summary>
    /// Initailized OnDisplay section
    /// </summary>
    /// <param name="e"></param>
    protected override void OnInitialized(EventArgs e)
    {
      // In the designer no snapshot is taken and no settings are read or hooked.
      if( RetBase.Tools.DesignMode.IsInDesignMode )
      {
        base.OnInitialized(e);
        return;
      }

      //save default presentation
      if( _defaultXamlStream == null )
      {
        // The stream keeps the layout exactly as built from markup, before saved settings are
        // applied, so RestoreDefaultPresentation can go back to it.
        _defaultXamlStream = new MemoryStream();
      }

      // CloseOutput false keeps the memory stream usable after the writer is disposed; fragment
      // conformance allows a bare wrapper element with no XML declaration.
      using( XmlWriter designerXamlWriter = XmlWriter.Create(_defaultXamlStream, new XmlWriterSettings() { CloseOutput = false, ConformanceLevel = ConformanceLevel.Fragment }) )
      {
        // The wrapper element gives WriteXml an open element for its version attributes. Because
        // these are the running versions, the version check in ReadXml passes when the snapshot is
        // replayed.
        designerXamlWriter.WriteStartElement("root");
        WriteXml(designerXamlWriter);
        designerXamlWriter.WriteEndElement();
        designerXamlWriter.Flush();
      }

      // Loading from settings and saving into them happen only when the host is a MainWindow with
      // a view model; any other host keeps the markup layout.
      var parentWindow = Window.GetWindow(this) as DranoVan.Windows.MainWindow;
      if( parentWindow != null && parentWindow.MainViewModel != null )
      {
        if( parentWindow.MainViewModel.SystemSettingsXElement != null && LoadFromXML )
        {
          var xmlNs = new XmlNamespaceManager(new NameTable());
          xmlNs.AddNamespace("x", @"http://schemas.microsoft.com/winfx/2006/xaml/presentation");
          // XPathSelectElement returns the first DockManager element at any depth in the settings
          // document.
          var xmlParsedElement = parentWindow.MainViewModel.SystemSettingsXElement.XPathSelectElement("//x:DockManager", xmlNs);
          if( xmlParsedElement != null )
          {
            using( XmlReader reader = xmlParsedElement.CreateReader() )
            {
              // MoveToContent places the reader on the element itself, so ReadXml sees its version
              // attributes.
              reader.MoveToContent();
              ReadXml(reader);
            }
          }
        }

        // The handler is attached on Loaded and detached on Unloaded, so the manager writes itself
        // into settings only while loaded. Both lambdas share the captured parentWindow, so
        // Unloaded detaches from the window that Loaded last found.
        this.Loaded += (sender, ev) =>
        {
          parentWindow = Window.GetWindow(this) as DranoVan.Windows.MainWindow;
          parentWindow.MainViewModel.SavingSettings += MainViewModel_SavingSettings;
        };

        this.Unloaded += (sender, ev) =>
        {
          parentWindow.MainViewModel.SavingSettings -= MainViewModel_SavingSettings;
        };
      }

      base.OnInitialized(e);
    }
    
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      if( this.Template != null )
      {
        // The container stays null when the template lacks this part or the part is of another
        // type.
        _windowsContainer = this.Template.FindName("PART_WindowContainer", this) as Xceed.Wpf.Toolkit.Primitives.WindowContainer; 
      }

    }

    /// <summary>
    /// Null or already-listed windows are ignored; hooking Closed lets the list shrink by itself
    /// when a window closes.
    /// </summary>
    internal void AddWindowToList(Window window)
    {
      if( _windowList != null && window != null && _windowList.Contains(window) == false )
      {
        _windowList.Add(window);
        window.Closed += OnChildWindowClosed;
      }
    }

    void OnChildWindowClosed(object sender, EventArgs e)
    {
      Window window = sender as Window;
      if( window == null )
      {
        return;
      }

      if( _windowList.Contains(window) )
      {
        _windowList.Remove(window);
      }

      window.Closed -= OnChildWindowClosed;
    }
    

    /// <summary>
    /// Runs when the main view model saves settings and writes the whole manager, via WriteXml,
    /// into the settings root it supplies.
    /// </summary>
    void MainViewModel_SavingSettings(object sender, DranoVan.Windows.MainWindowViewModel.SavingSystemSettingsArg e)
    {
      if( !(SavePresentation ?? true) )
        return;

      using( XmlWriter xmlWriter = e.xmlRoot.CreateWriter() )
      {
        var ss = XmlSerializer.FromTypes(new[] { GetType() }).First();
        RetXmlWriter.Save(this, xmlWriter);
      }// </xmlWriter>
    }

    /// <summary>
    /// Docking controls call these during a drag; each one raises the matching private event, which
    /// reaches the handlers below.
    /// </summary>
    public void OnDockingWindowDrag(object sender)
    {
      if( DockingWindowDrag != null )
      {
        DockingWindowDrag(sender, new EventArgs());
      }
    }

    public void OnDockingWindowDrop(object sender)
    {
      if( DockingWindowDrop != null )
      {
        DockingWindowDrop(sender, new EventArgs());
      }
    }

    public void OnDockingWindowDragMove(object sender, Point p)
    {
      // The event arguments carry the screen position that the move handler hit-tests against.
      DockingEventArgs ev = new DockingEventArgs(p);
      if( DockingWindowDragMove != null )
      {
        DockingWindowDragMove(sender, ev);
      }

    }

    /// <summary>
    /// Event on drag of docking
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void RetDockingGrid_DockingWindowDrag(object sender, EventArgs e)
    {
      // When a drag starts, a dragged DockingControl is detached into its own window; any other
      // element is ignored.
      OnChildWindowMouseDrag(sender as UIElement);
    }

    /// <summary>
    /// Event on mouse up occured on docking
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void RetDockingGrid_DockingWindowDrop(object sender, EventArgs e)
    {
      // A sender that is not a DockingControl arrives here as null.
      OnChildWindowMouseDrop(sender as DockingControl);
    }

    /// <summary>
    /// Event on drag occured on docking
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void RetDockingGrid_DockingWindowDragMove(object sender, DockingEventArgs e)
    {
      OnChildWindowMouseMove(sender, e.position);
    }

    /// <summary>
    /// Shows a dragged docking control as a separate window
    /// </summary>
    /// <param name="element">dragged element</param>
    private void OnChildWindowMouseDrag(UIElement element)
    {
      if( element == null )
        return;

      if( element is DockingControl )
      {
        ((DockingControl)element).ShowAsWindow(null, null);
      }
    }

    /// <summary>
    /// Highlights the docking target under the mouse while dragging
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="mousePosition">location of mouse</param>
    private void OnChildWindowMouseMove(object sender, Point mousePosition)
    {
      // Hit testing calls PointFromScreen, which throws for elements not connected to a
      // presentation source; such errors are logged so the drag carries on.
      try
      {
        SplitterGrid dockItem = GetRetDockingItem(this, mousePosition);
        if( dockItem == null )
        {
          // With no grid under the cursor the Window orientation is used, which only clears the
          // manager's own highlight.
          OnDockingDrag(sender, DockingOrientationEnum.Window, dockItem, null);
          return;
        }
        var item = GetElementByPosition(dockItem, mousePosition);
        DockingOrientationEnum docking = DockingOrientationEnum.Center;
        // A splitter under the cursor counts as Bottom, so a new tab grid is placed right after
        // the splitter's position in the column.
        if( item is GridSplitter )
        {
          docking = DockingOrientationEnum.Bottom;
        }
        else
        {
          // GetDocking chooses Center, a side, or Window when no child element was hit.
          docking = GetDocking(item, mousePosition);
        }

        OnDockingDrag(sender, docking, dockItem, item as FrameworkElement);
      }
      catch( Exception ex )
      {
        Logging.LogWriteException(ex);
      }
    }

    /// <summary>
    /// Dragging on mouse element
    /// </summary>
    /// <param name="sender">included item with sender</param>
    /// <param name="dock">dock orientation</param>
    /// <param name="dockColumn">docking column</param>
    /// <param name="dockLocal">docking local</param>
    /// <returns>true if successed</returns>
    private bool OnDockingDrag(object sender, DockingOrientationEnum dock, SplitterGrid dockColumn, FrameworkElement dockLocal)
    {
      // While the cursor stays over a placeholder that is already highlighted, each move returns
      // here, so no further placeholders are stacked.
      if( dockLocal is SplitterGrid && ((SplitterGrid)dockLocal).IsDockHighlight )
        return true;

      if( IsDockHighlight )
        IsDockHighlight = false;

      if( dock == DockingOrientationEnum.Window )
      {
        return true;
      }

      if( dockLocal == null )
      {
        Logging.LogWriteLine("DockManager ERROR: On 'OnDockingDrag' function dockLocal is null", Logging.LogLevelEnum.Error);
        return false;
      }
      if( dockColumn == null )
      {
        Logging.LogWriteLine("DockManager ERROR: On 'OnDockingDrag' function dockColumn is null", Logging.LogLevelEnum.Error);
        return false;
      }

      if( dock == DockingOrientationEnum.Bottom || dock == DockingOrientationEnum.Top )
      {
        // Top inserts before the target and Bottom after it: a target at index 2 gives 2 for Top
        // and 3 for Bottom. The range check allows idx equal to Count, which appends.
        int idx = dockColumn.Items.IndexOf(dockLocal);
        if( dock == DockingOrientationEnum.Bottom )
          ++idx;

        if( idx < 0 || idx > dockColumn.Items.Count )
        {
          Logging.LogWriteLine(String.Format("DockManager ERROR: On 'OnDockingDrag' function idx '{0}' is not from range [0:{1}]", idx, dockColumn.Items.Count), Logging.LogLevelEnum.Error);
          return false;
        }

        // The new tab grid is a highlighted placeholder; the drop then fills whichever grid is
        // highlighted.
        SplitterGrid g = new SplitterGrid()
        {
          DockType = DockTypeEnum.Tab
        };
        dockColumn.Items.Insert(idx, g);
        g.SetHighlight();
      }
      else if( dock == DockingOrientationEnum.Left || dock == DockingOrientationEnum.Right )
      {
        // Left and Right work one level up: a new Row grid holding one highlighted tab grid goes
        // beside the target's column. A column at index 1 gives index 1 for Left and 2 for Right.
        int idx = this.Items.IndexOf(dockColumn);
        if( dock == DockingOrientationEnum.Right )
          ++idx;

        if( idx < 0 || idx > this.Items.Count )
        {
          Logging.LogWriteLine(String.Format("DockManager ERROR: On 'OnDockingDrag' function idx '{0}' is not from range [0:{1}]", idx, this.Items.Count), Logging.LogLevelEnum.Error);
          return false;
        }

        SplitterGrid grid = new SplitterGrid()
        {
          DockType = DockTypeEnum.Row
        };
        this.Items.Insert(idx, grid);

        SplitterGrid g = new SplitterGrid()
        {
          DockType = DockTypeEnum.Tab
        };
        grid.Items.Add(g);
        g.SetHighlight();
      }
      else if( dock == DockingOrientationEnum.Center )
      {
        // Center highlights the existing grid; a target that is not a SplitterGrid gets no
        // highlight.
        if( dockLocal is SplitterGrid )
          ((SplitterGrid)dockLocal).SetHighlight();
      }

      return true;
    }
    
    /// <summary>
    /// Event DockingControl on draggable
    /// </summary>
    /// <param name="element">element for drag</param>
    private bool OnChildWindowMouseDrop(DockingControl element)
    {
      return SetHighlightContent(element);
    }
    
    /// <summary>
    /// Empties the layout and closes every tracked window. The list is copied first because each
    /// Close runs OnChildWindowClosed, which removes the window from the list being walked.
    /// </summary>
    public void ClearSettings()
    {
      Items.Clear();

      var tmpList = _windowList.ToArray();
      foreach( Window wnd in tmpList )
      {
        wnd.Close();
      }
      _windowList.Clear();
    }

    /// <summary>
    /// Returns without doing anything when no snapshot exists, as in the designer. Otherwise it
    /// rewinds the snapshot and reads it like a saved layout; CloseInput false keeps the stream
    /// open for later calls.
    /// </summary>
    public void RestoreDefaultPresentation()
    {
      if( _defaultXamlStream == null )
        return;

      _defaultXamlStream.Position = 0;
      using( XmlReader reader = XmlReader.Create(_defaultXamlStream, new XmlReaderSettings() { CloseInput = false, ConformanceLevel = ConformanceLevel.Fragment, IgnoreWhitespace = true }) )
      {
        reader.MoveToContent();
        ReadXml(reader);
      }
    }

    #region static functions

    /// <summary>
    /// Finds the docking grid lying under the given screen point
    /// </summary>
    /// <param name="grid">dock manager to search</param>
    /// <param name="p">screen point</param>
    public static SplitterGrid GetRetDockingItem(DockManager grid, Point p)
    {
      // The first direct child whose bounds strictly contain the point wins, so a point on an edge
      // is no hit. Each child must be a FrameworkElement. A child that is not a SplitterGrid is
      // resolved by walking templated and logical parents up to the nearest SplitterGrid, or null
      // if none is found.
      foreach( UIElement item in grid.Items )
      {
        Point pH = item.PointFromScreen(p);
        if( pH.X > 0 &&
             pH.Y > 0 &&
             pH.X < ((FrameworkElement)item).ActualWidth &&
             pH.Y < ((FrameworkElement)item).ActualHeight )
        {
          if( item is SplitterGrid )
            return item as SplitterGrid;

          FrameworkElement parent = item as FrameworkElement;
          while( (parent is SplitterGrid) == false && parent != null )
          {
            if( parent.TemplatedParent != null )
            {
              parent = parent.TemplatedParent as FrameworkElement;
            }
            else
            {
              parent = parent.Parent as FrameworkElement;
            }
          }

          return parent as SplitterGrid;
        }
      }

      return null;
    }

    /// <summary>
    /// Finds the child element lying under the given screen point
    /// </summary>
    /// <param name="item">grid to search</param>
    /// <param name="p">screen point</param>
    public static UIElement GetElementByPosition(SplitterGrid item, Point p)
    {
      // Uses the same strict bounds test one level down and returns the first matching child of
      // the grid, or null.
      if( item == null )
        return null;

      foreach( UIElement element in item.Items )
      {
        Point pH = element.PointFromScreen(p);
        if( pH.X > 0 &&
             pH.Y > 0 &&
             pH.X < ((FrameworkElement)element).ActualWidth &&
             pH.Y < ((FrameworkElement)element).ActualHeight )
        {
          return element;
        }
      }

      return null;
    }

    /// <summary>
    /// Determines the docking side of the element for the given screen point
    /// </summary>
    /// <param name="item">target element</param>
    /// <param name="p">screen point</param>
    public static DockingOrientationEnum GetDocking(UIElement item, Point p)
    {
      if( item == null )
        return DockingOrientationEnum.Window;

      FrameworkElement element = item as FrameworkElement;
      Point pH = element.PointFromScreen(p);
      // A band 50 units wide along each edge selects a side. For a 300×200 element, (150, 100) is
      // Center, (150, 20) is Top and (280, 100) is Right. Corners resolve in the order Top, Right,
      // Bottom, Left, so (10, 10) is Top. An element under 100 units in a dimension has no center
      // region there. A point exactly on a band edge, such as x = 50 with y = 100, falls through
      // to Center.
      const double c = 50;
      if( pH.X > c &&
           pH.Y > c &&
           pH.X < element.ActualWidth - c &&
           pH.Y < element.ActualHeight - c )
      {
        return DockingOrientationEnum.Center;
      }
      if( pH.Y < c )
        return DockingOrientationEnum.Top;
      if( pH.X > element.ActualWidth - c )
        return DockingOrientationEnum.Right;
      if( pH.Y > element.ActualHeight - c )
        return DockingOrientationEnum.Bottom;
      if( pH.X < c )
        return DockingOrientationEnum.Left;

      return DockingOrientationEnum.Center;
    }

    /// <summary>
    /// Returns the first registered manager whose hosting window is the given window, or null.
    /// </summary>
    public static DockManager GetInstance(Window parentWindow)
    {
      if( parentWindow == null )
        return null;

      foreach( var inst in _instance )
      {
        var w = Window.GetWindow(inst);
        if( w == parentWindow )
          return inst;
      }

      return null;
    }

    /// <summary>
    /// Writes Element from
    /// </summary>
    /// <param name="writer"></param>
    override public void WriteXml(XmlWriter writer)
    {
      // The attributes go first because an XmlWriter can add attributes only before any child
      // content of the element the caller opened.
      var entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
      var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();

      var executingAss = executingAssembly.GetName().Version;
      writer.WriteAttributeString("DllVersion", executingAss.ToString());
      var entryAss = entryAssembly.GetName().Version;
      writer.WriteAttributeString("ExeVersion", entryAss.ToString());

      // The base class writes the grid contents, and the Windows element comes after them.
      base.WriteXml(writer);

      #region WriteWindows

      writer.WriteStartElement("Windows");

      foreach( Window item in _windowList )
      {
        if( item.Content != null )
        {
          // Windows without content are skipped. Windows that implement IXmlSerializable go
          // through the library writer; the others go through XamlWriter in Expression mode, which
          // writes bindings as expressions rather than as their current values.
          if( item is IXmlSerializable )
            RetXmlWriter.Save(item, writer);
          else
          {
            XamlDesignerSerializationManager manager = new XamlDesignerSerializationManager(writer);
            manager.XamlWriterMode = XamlWriterMode.Expression;
            XamlWriter.Save(item, manager);
          }
        }
      }

      writer.WriteEndElement();

      #endregion WriteWindows
    }
    
    /// <summary>
    /// Reads xml element
    /// </summary>
    /// <param name="reader">xml reader element</param>
    override public void ReadXml(XmlReader reader)
    {
      // ReadSubtree limits reading to the current element.
      var subReader = reader.ReadSubtree();
      subReader.MoveToContent();

      string dllVersion = subReader["DllVersion"];
      string exeVersion = subReader["ExeVersion"];

      // The layout is applied only when both version attributes exist, parse, and equal the
      // running versions. Otherwise the layout is left unchanged, and any version that did parse
      // is still stored in its property.
      if( !String.IsNullOrEmpty(dllVersion) && !String.IsNullOrEmpty(exeVersion) )
      {
        Version dllVer = null;
        if( Version.TryParse(dllVersion, out dllVer) )
        {
          DllVersion = dllVer;
        }
        Version exeVer = null;
        if( Version.TryParse(exeVersion, out exeVer) )
        {
          ExeVersion = exeVer;
        }

        if( dllVer != null && exeVer != null )
        {
          var entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
          var executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();

          var executingAss = executingAssembly.GetName().Version;
          var entryAss = entryAssembly.GetName().Version;

          if( executingAss.Equals(dllVer) && entryAss.Equals(exeVer) )
          {
            // Items are reset only after the versions match, so a rejected layout leaves the
            // current one in place.
            ResetItems();

            base.ReadXml(subReader);
          }
        }
      }

     
    }

    /// <summary>
    /// Parses Xml Element
    /// </summary>
    /// <param name="reader">xml reader</param>
    override protected void ParseXmlElement(XmlReader reader)
    {
      // Dispatches child elements by local name. Version property elements are an alternative to
      // the attributes; names not listed here go to the base class.
      switch( reader.LocalName )
      {
        case "DockManager.DllVersion":
          {
            // ReadString reads the element's text; an empty or unparsable value leaves the
            // property unchanged.
            string versionValue = reader.ReadString();
            if( String.IsNullOrEmpty(versionValue) )
              break;

            Version val = null;
            if( Version.TryParse(versionValue, out val) == false )
              break;

            DllVersion = val;
            break;
          }
        case "DockManager.ExeVersion":
          {
            string versionValue = reader.ReadString();
            if( String.IsNullOrEmpty(versionValue) )
              break;

            Version val = null;
            if( Version.TryParse(versionValue, out val) == false )
              break;

            ExeVersion = val;

            break;
          }
        case "Windows":
          {
            //do not read Xml Element, set to default
            if( reader.IsEmptyElement )
            {
              // An empty Windows element holds no windows and only needs to be stepped past.
              reader.Read();
              break;
            }

            // Each child element is read as its own subtree and loaded by the library reader;
            // results that are not windows are skipped.
            var subreader = reader.ReadSubtree();
            subreader.MoveToContent();
            subreader.ReadStartElement();
            do
            {
              // Recorded before the subtree is read, because this decides whether an end tag still
              // has to be consumed afterwards.
              bool wasEmptyElement = subreader.IsEmptyElement;

              var readsubtree = subreader.ReadSubtree();
              readsubtree.MoveToContent();
              var newItem = RetXmlReader.Load(readsubtree) as Window;

              if( newItem != null )
              {
                // The setup runs through the dispatcher at Loaded priority, so ownership and Show
                // happen once the manager's window is available. The binding makes the window
                // share the manager's DataContext.
                var wt = new Action(() =>
            {
              AddWindowToList(newItem);
              newItem.Owner = Window.GetWindow(this);
              Binding binding = new Binding() { Source = this, Path = new PropertyPath("DataContext") };
              newItem.SetBinding(DataContextProperty, binding);
              if( newItem.Content is DockingControl )
              {
                ((DockingControl)newItem.Content).SetParentGrid(this);
              }
              newItem.Show();
            });

                this.Dispatcher.BeginInvoke(wt, DispatcherPriority.Loaded);
              }
              // The loop tests the outer reader, which the subtree reader moves forward, and ends
              // once that reader sits on an end element.
              if( !wasEmptyElement && subreader.NodeType == XmlNodeType.EndElement )
              {
                subreader.ReadEndElement();
              }
              else
              {
                subreader.Read();
              }
            } while( reader.NodeType != XmlNodeType.EndElement );

            break;
          }
        default:
          base.ParseXmlElement(reader);
          break;
      }
    }
  }
  #endregion

  #region size converter

  /// <summary>
  /// A Freezable, so its properties can take bindings. Convert and ConvertBack return the value
  /// unchanged. The real work is done in the property-change callbacks: changing Items, ActualSize
  /// or Size recomputes DisplaySize, and changing DisplaySize recomputes Size.
  /// </summary>
  internal class SizeToWidthConverter : Freezable, IValueConverter
  {
    public IList Items
    {
      get { return (IList)GetValue(ItemsProperty); }
      set { SetValue(ItemsProperty, value); }
    }

    public double ActualSize
    {
      get { return (double)GetValue(ActualSizeProperty); }
      set { SetValue(ActualSizeProperty, value); }
    }
    public GridLength Size
    {
      get { return (GridLength)GetValue(SizeProperty); }
      set { isSizeChanged = true; SetValue(SizeProperty, value); isSizeChanged = false; }
    }

    public GridLength DisplaySize
    {
      get { return (GridLength)GetValue(DisplaySizeProperty); }
      set { isDisplaySizeChanged = true; SetValue(DisplaySizeProperty, value); isDisplaySizeChanged = false; }
    }

    public static DependencyProperty ItemsProperty = DependencyProperty.Register("Items",
      typeof(IList), typeof(SizeToWidthConverter), new PropertyMetadata(null, ItemsPropertyChanged));

    public static DependencyProperty ActualSizeProperty = DependencyProperty.Register("ActualSize",
      typeof(double), typeof(SizeToWidthConverter), new PropertyMetadata(double.NaN, ActualSizePropertyChanged));

    public static DependencyProperty SizeProperty = DependencyProperty.Register("Size",
      typeof(GridLength), typeof(SizeToWidthConverter), new PropertyMetadata(GridLength.Auto, SizePropertyChanged));

    public static DependencyProperty DisplaySizeProperty = DependencyProperty.Register("DisplaySize",
      typeof(GridLength), typeof(SizeToWidthConverter), new PropertyMetadata(GridLength.Auto, DisplaySizePropertyChanged));

    bool isDisplaySizeChanged;
    bool isSizeChanged;

    /// <summary>
    /// Starts as NaN and is filled once, with the sum of the sibling star sizes, the first time a
    /// star Size is converted.
    /// </summary>
    double dFullSize = double.NaN;

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      double dCurrentWidth = 0;
      if( Items != null )
      {
        foreach( var item in Items )
        {
          if( item != null )
          {
            dCurrentWidth += ((SplitterGrid)item).Size.Value;
          }
        }
      }

      return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {

      return value;
    }

    protected override Freezable CreateInstanceCore()
    {
      return this;
    }


    private static void ItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SizeToWidthConverter sender = d as SizeToWidthConverter;
      if( sender == null )
        return;

      sender.SizeToDisplaySize();
    }

    private static void ActualSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SizeToWidthConverter sender = d as SizeToWidthConverter;
      if( sender == null )
        return;

      sender.SizeToDisplaySize();
    }

    private static void SizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SizeToWidthConverter sender = d as SizeToWidthConverter;
      if( sender == null )
        return;

      sender.SizeToDisplaySize();
    }

    private static void DisplaySizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SizeToWidthConverter sender = d as SizeToWidthConverter;
      if( sender == null )
        return;

      sender.DisplaySizeToSize();
    }

    /// <summary>
    /// Fails while Items is null or ActualSize is still NaN. An absolute Size is copied straight
    /// across. Items must be SplitterGrid instances or null.
    /// </summary>
    private bool SizeToDisplaySize()
    {
      if( Items == null || Double.IsNaN(ActualSize) )
        return false;

      GridLength gColSize = Size;

      if( gColSize.IsAbsolute )
      {
        DisplaySize = Size;
        return true;
      }

      // The available length is ActualSize minus the absolute sizes of the siblings.
      double actualList = ActualSize;
      if( Double.IsNaN(dFullSize) )
      {
        dFullSize = 0;
        foreach( SplitterGrid tmp in Items )
        {
          if( tmp != null )
          {
            if( !tmp.Size.IsAbsolute )
            {
              dFullSize += tmp.Size.Value;
            }
          }
        }
      }
      foreach( SplitterGrid tmp in Items )
      {
        if( tmp != null && tmp.Size.IsAbsolute )
        {
          actualList -= tmp.Size.Value;
        }
      }

      //zero value defence
      if( Math.Abs(actualList) < GlobalConstants.epsilon )
        actualList = Items.Count;

      // Example: ActualSize 600, one absolute sibling of 150, and Size 2* among three items gives
      // 450 / 3 × 2 = 300*. If the available length is near zero, Items.Count is used instead, so
      // DisplaySize equals Size.
      double newWidth = actualList / Items.Count * Size.Value;

      // Skipping near-equal values stops the two callbacks from setting each other back and forth
      // without end.
      if( Math.Abs(newWidth - DisplaySize.Value) < GlobalConstants.epsilon )
        return true;

      DisplaySize = new GridLength(newWidth, GridUnitType.Star);

      return true;
    }

    private bool DisplaySizeToSize()
    {
      if( Items == null || Double.IsNaN(ActualSize) )
        return false;

      // An absolute DisplaySize is copied back to Size unchanged.
      if( Size.IsAbsolute )
      {
        Size = DisplaySize;
        return true;
      }

      double actualList = ActualSize;

      foreach( SplitterGrid tmp in Items )
      {
        if( tmp != null && tmp.Size.IsAbsolute )
        {
          actualList -= tmp.Size.Value;
        }
      }

      //zero value defence
      if( Math.Abs(actualList) < GlobalConstants.epsilon )
        actualList = Items.Count;

      // This inverts SizeToDisplaySize: with 450 available and three items, a DisplaySize of 300*
      // gives 300 × 3 / 450 = 2*.
      double newSize = DisplaySize.Value * Items.Count / actualList;

      if( Math.Abs(newSize - Size.Value) < GlobalConstants.epsilon )
        return true;

      Size = new GridLength(newSize, GridUnitType.Star);

      return true;
    }
  }

  #endregion
}
