using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DranoVan.DockingControl
{
    /// <summary>
    /// Container of the docking layout. DockType tells how its items are shown: Column puts them
    /// side by side, Row one under another, Tab as tabs. A drag highlights one grid as the drop
    /// target; the dragged DockingControl is then docked into it. The layout is written to and
    /// read from XML: one "SplitterGrid" element per grid and one "Control" element per
    /// DockingControl, which keeps its own properties.
    /// </summary>
    public class SplitterGrid : ItemsControl, IXmlSerializable
    {
        /// <summary>
        /// The grid highlighted as the drop target of the dragged DockingControl.
        /// </summary>
        private static SplitterGrid _highlighted;

        /// <summary>
        /// DockingControls taken out by ResetItems; ReadXml puts them back where the layout says.
        /// </summary>
        private readonly List<DockingControl> _detachedControls = new List<DockingControl>();

        public static readonly DependencyProperty DockTypeProperty =
            DependencyProperty.Register("DockType", typeof(DockTypeEnum), typeof(SplitterGrid), new FrameworkPropertyMetadata(DockTypeEnum.Row));

        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(GridLength), typeof(SplitterGrid), new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star)));

        public static readonly DependencyProperty IsDockHighlightProperty =
            DependencyProperty.Register("IsDockHighlight", typeof(bool), typeof(SplitterGrid), new FrameworkPropertyMetadata(false, OnIsDockHighlightChanged));

        static SplitterGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitterGrid), new FrameworkPropertyMetadata(typeof(SplitterGrid)));
        }

        public DockTypeEnum DockType
        {
            get { return (DockTypeEnum)GetValue(DockTypeProperty); }
            set { SetValue(DockTypeProperty, value); }
        }

        /// <summary>
        /// Share of the parent grid this grid takes.
        /// </summary>
        public GridLength Size
        {
            get { return (GridLength)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        public bool IsDockHighlight
        {
            get { return (bool)GetValue(IsDockHighlightProperty); }
            set { SetValue(IsDockHighlightProperty, value); }
        }

        /// <summary>
        /// Makes this grid the drop target. The grid highlighted before loses the highlight.
        /// </summary>
        public void SetHighlight()
        {
            if (_highlighted != null && _highlighted != this)
                _highlighted.IsDockHighlight = false;
            IsDockHighlight = true;
        }

        /// <summary>
        /// A grid that loses the highlight while still empty was made only to show the drop
        /// place: it is taken out again, and so is its parent grid when that is left empty.
        /// </summary>
        private static void OnIsDockHighlightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (SplitterGrid)d;
            if ((bool)e.NewValue)
            {
                _highlighted = grid;
                return;
            }
            if (_highlighted == grid)
                _highlighted = null;
            grid.RemoveIfEmpty();
        }

        private void RemoveIfEmpty()
        {
            if (Items.Count > 0 || this is DockManager)
                return;
            var parent = ItemsControl.ItemsControlFromItemContainer(this) as SplitterGrid ?? Parent as SplitterGrid;
            if (parent == null)
                return;
            parent.Items.Remove(this);
            parent.RemoveIfEmpty();
        }

        /// <summary>
        /// Docks the dragged control into the highlighted grid. False when no grid is highlighted.
        /// </summary>
        public bool SetHighlightContent(DockingControl element)
        {
            SplitterGrid target = _highlighted;
            if (target == null || element == null)
                return false;

            element.CloseWindow();
            if (element.Parent is ItemsControl)
                ((ItemsControl)element.Parent).Items.Remove(element);
            target.Items.Add(element);
            element.SetParentGrid(this as DockManager);
            target.IsDockHighlight = false;
            return true;
        }

        /// <summary>
        /// Empties the layout before it is read again. The DockingControls are kept aside so the
        /// layout read next can place the same instances.
        /// </summary>
        public void ResetItems()
        {
            CollectControls(this, _detachedControls);
            Items.Clear();
        }

        private static void CollectControls(SplitterGrid grid, List<DockingControl> list)
        {
            foreach (object item in grid.Items.Cast<object>().ToArray())
            {
                if (item is DockingControl)
                    list.Add((DockingControl)item);
                else if (item is SplitterGrid)
                    CollectControls((SplitterGrid)item, list);
            }
            grid.Items.Clear();
        }

        private DockingControl TakeDetached(string typeName, string name)
        {
            SplitterGrid root = this;
            for (var p = Parent as SplitterGrid; p != null; p = p.Parent as SplitterGrid)
                root = p;

            var control = root._detachedControls.FirstOrDefault(c => c.GetType().FullName == typeName && (c.Name ?? "") == (name ?? ""))
                       ?? root._detachedControls.FirstOrDefault(c => c.GetType().FullName == typeName);
            if (control != null)
                root._detachedControls.Remove(control);
            return control;
        }

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("DockType", DockType.ToString());
            writer.WriteAttributeString("Size", Size.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteAttributeString("SizeType", Size.GridUnitType.ToString());

            foreach (object item in Items)
            {
                if (item is SplitterGrid)
                {
                    writer.WriteStartElement("SplitterGrid");
                    ((SplitterGrid)item).WriteXml(writer);
                    writer.WriteEndElement();
                }
                else if (item is DockingControl)
                {
                    var control = (DockingControl)item;
                    writer.WriteStartElement("Control");
                    writer.WriteAttributeString("Type", control.GetType().FullName);
                    writer.WriteAttributeString("Assembly", control.GetType().Assembly.GetName().Name);
                    writer.WriteAttributeString("Name", control.Name ?? "");
                    control.WriteXml(writer);
                    writer.WriteEndElement();
                }
            }
        }

        public virtual void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();

            DockTypeEnum dockType;
            if (Enum.TryParse(reader.GetAttribute("DockType"), out dockType))
                DockType = dockType;
            double size;
            GridUnitType sizeType;
            if (double.TryParse(reader.GetAttribute("Size"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out size)
                && Enum.TryParse(reader.GetAttribute("SizeType"), out sizeType))
                Size = new GridLength(size, sizeType);

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement();
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                ParseXmlElement(reader);
                reader.MoveToContent();
            }
            if (reader.NodeType == XmlNodeType.EndElement)
                reader.ReadEndElement();
        }

        /// <summary>
        /// Reads one child element of the layout; the reader is left after it.
        /// </summary>
        protected virtual void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                case "SplitterGrid":
                    {
                        var grid = new SplitterGrid();
                        Items.Add(grid);
                        grid.ReadXml(reader);
                        break;
                    }
                case "Control":
                    {
                        string typeName = reader.GetAttribute("Type");
                        string assemblyName = reader.GetAttribute("Assembly");
                        string name = reader.GetAttribute("Name");
                        DockingControl control = TakeDetached(typeName, name);
                        if (control == null)
                        {
                            Type type = Type.GetType(typeName + ", " + assemblyName, false);
                            if (type != null && typeof(DockingControl).IsAssignableFrom(type))
                                control = Activator.CreateInstance(type) as DockingControl;
                        }
                        using (XmlReader subReader = reader.ReadSubtree())
                        {
                            if (control != null)
                                control.ReadXml(subReader);
                        }
                        reader.Read();
                        if (control != null)
                            Items.Add(control);
                        break;
                    }
                default:
                    reader.Skip();
                    break;
            }
        }

        #endregion
    }
}
