/*
 * An abstract collection node that ties a Retom and an IInfo to itself and its children, and
 * searches the tree for nodes whose Retom matches by GUID. The IInfo reference flows downward:
 * assigning RetomInfo pushes it into every IRetomChildNode child, items added to the collection
 * receive this node's IInfo, and removed items get null. Property notifications go through
 * RaisePropertyChanged, which also records the name in LastPropertyChanged, and every collection
 * change ends with a Count notification. Index and the Retom GUID are written to XML, and Index is
 * read back from either an attribute or an element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using RetBase.Log;
using RetBase.NotifyPropertyChanged;
using System.ComponentModel;

namespace QuaneDor.Info.Base
{
  [Magic]
  public abstract class RetomChildNode<T> : ChildNodeName<T>, INotifyPropertyChanged, IRetomChildNode
    where T : class
  {
    #region Field

    /// <summary>
    /// Only the constructors assign this private field, and no setter exists, so a node's Retom
    /// cannot change after construction.
    /// </summary>
    private Retom m_PparentRetom = null;
    private IInfo m_pInfoBase = null;

    private int m_iIndex = -1;

    private string _lastPropertyChanged;

    #endregion

    #region Property

    public Retom ParentRetom
    {
      get { return this.m_PparentRetom; }
    }

    #region IEnable Members

    public override bool? IsEnabled
    {
      get { return base.IsEnabled; }
    }

    #endregion

    #region INameBase Members

    public override string Name
    {
      get { return base.Name; }
    }

    #endregion

    #region IRetomInfo Members

    public IInfo RetomInfo
    {
      get { return this.m_pInfoBase; }
      // Children are updated before the field is stored and before the notification. Each child's
      // setter repeats this for its own children, so one assignment reaches every descendant
      // linked through IRetomChildNode nodes. Null children and children that are not
      // IRetomChildNode are skipped.
      set
      {
        if (this.m_pInfoBase != value)
        {
          if (this.m_pInfoBase == value)
            return;
          if (this.Count > 0)
            foreach (T ch in this)
            {
              if (ch == null)
                continue;

              var rch = ch as IRetomChildNode;
              if (rch != null)
                rch.RetomInfo = value;
            }
          
          this.m_pInfoBase = value;

          this.RaisePropertyChanged("RetomInfo");
        }
      }
    }

    #endregion

    public int Index
    {
      get { return this.m_iIndex; }
      set
      {
        if (this.m_iIndex != value)
        {
          this.m_iIndex = value;
          this.RaisePropertyChanged("Index");
        }
      }
    }

    public string LastPropertyChanged
    {
      get { return this._lastPropertyChanged; }
    }

    #endregion

    #region Constructor

    protected RetomChildNode(IInfo infoBase, bool isVirtual = false)
      : base(isVirtual)
    {
      this.m_pInfoBase = infoBase;
    }

    protected RetomChildNode(Retom retom, IInfo infoBase, bool isVirtual = false)
      : base(isVirtual)
    {
      this.m_pInfoBase = infoBase;
      this.m_PparentRetom = retom;
    }
    protected RetomChildNode(Retom retom, IInfo infoBase, bool isVirtual = false, int index=-1)
      : base(isVirtual)
    {
      this.m_pInfoBase = infoBase;
      this.m_PparentRetom = retom;
      this.m_iIndex = index;
    }

    #endregion Конструктор

    #region Events

    public event PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(PropertyChangedEventArgs arg)
    {
      if (this.PropertyChanged != null)
        this.PropertyChanged(this, arg);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RaisePropertyChanged(string propertyName = "")
    {
      // The name is stored before the event is raised, so a handler can read LastPropertyChanged
      // to learn which property fired. The default empty name is recorded in the same way.
      this._lastPropertyChanged = propertyName;
      this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void Raise()
    {
    }

    protected override void OnCollectionChanged(
      System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      base.OnCollectionChanged(e);

      switch (e.Action)
      {
        // Added items take this node's current IInfo, the same value the RetomInfo setter would
        // give them.
        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
          #region Новый элемент добавлен в коллекцию

          foreach (T item in e.NewItems)
          {
            if (item == null)
              continue;

            var chi = item as IRetomChildNode;
            if (chi != null)
              chi.RetomInfo = this.m_pInfoBase;
          }

          #endregion
          break;

        // Removed items are detached by setting their RetomInfo to null, and a RetomChildNode item
        // passes that null on to its own children.
        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
          #region Элемент удален из коллекции

          foreach (T item in e.OldItems)
          {
            if (item == null)
              continue;

            var chi = item as IRetomChildNode;
            if (chi != null)
              chi.RetomInfo = null;
          }

          #endregion
          break;
        // Replace, Move and Reset leave every child's RetomInfo unchanged, but they still produce
        // the Count notification below.
        default:
          break;
      }
      this.RaisePropertyChanged("Count");
    }

    #endregion Событие класса

    #region Methods

    //################### Search ####################

    public bool IsContainsRetom(Retom retom)
    {
      // This node's own Retom is checked first, then the children are searched depth first. A
      // child that is not an IRetomChildNode ends the search on that branch. Retoms are compared
      // by GUID, not by reference.
      if (this.ParentRetom != null && this.ParentRetom.GUID.Equals(retom.GUID))
        return true;

      if (this.Count < 1)
        return false;

      foreach (T vChild in this)
      {
        if (vChild is IRetomChildNode && ((IRetomChildNode)vChild).IsContainsRetom(retom))
          return true;
      }

      return false;
    }

    public bool IsContainsAnyRetoms(IEnumerable<Retom> retoms)
    {
      // True when this node's Retom GUID equals any of the given Retoms; otherwise descendants are
      // searched in the same way. An empty sequence never matches.
      if (this.ParentRetom != null)
        if (retoms.Any(retom => this.ParentRetom.GUID.Equals(retom.GUID)))
          return true;

      if (this.Count < 1)
        return false;

      foreach (var vChild in this)
      {
        if (vChild is IRetomChildNode && ((IRetomChildNode)vChild).IsContainsAnyRetoms(retoms))
          return true;
      }

      return false;
    }

    public bool IsContainsAllRetoms(IEnumerable<Retom> retoms)
    {
      // This node's own Retom is ignored here. The Retoms of the direct children are pooled and
      // must together cover every requested GUID. For example, children on Retoms A and B satisfy
      // a request for {A, B}, while {A, C} falls through to the loop below, which succeeds only if
      // one child's subtree covers the whole request. An empty request succeeds as soon as any
      // direct child has a Retom.
      if (this.Count > 0 && retoms != null)
      {
        var chanels = this.Where(chanel => (chanel is IRetomChildNode && ((IRetomChildNode)chanel).ParentRetom != null))
          .Select(chanel => ((IRetomChildNode)chanel).ParentRetom.GUID);
        if (chanels.Count() > 0)
          if (retoms.Select(retom => retom.GUID).All(giud => chanels.Any(cur_guid => cur_guid.Equals(giud))))
            return true;
      }

      if (this.Count < 1)
        return false;

      foreach (var vChild in this)
      {
        if (vChild is IRetomChildNode && ((IRetomChildNode)vChild).IsContainsAllRetoms(retoms))
          return true;
      }

      return false;
    }

    public bool IsContainsRetomAndEnabled(Retom retom)
    {
      // A null IsEnabled counts as disabled, so this and the two methods below return false even
      // when the Retom is found.
      return IsContainsRetom(retom) && (IsEnabled ?? false);
    }

    public bool IsContainsAnyRetomAndEnabled(IEnumerable<Retom> retoms)
    {
      return IsContainsAnyRetoms(retoms) && (IsEnabled ?? false);
    }

    public bool IsContainsAllRetomAndEnabled(IEnumerable<Retom> retoms)
    {
      return IsContainsAllRetoms(retoms) && (IsEnabled ?? false);
    }

    /// <summary>
    /// Returns the node one level above a match. If any direct child of type Tout has the requested
    /// Retom, this node is the only result and nothing deeper is searched; otherwise each Tout
    /// child is searched and the results are concatenated. An empty collection or a null retom
    /// gives an empty list.
    /// </summary>
    internal IEnumerable<Tout> GetChanelsContainsRetom<Tout>(Retom retom)
      where Tout : RetomChildNode<T>, T
    {
      var outList = new List<Tout>();
      if (this.Count > 0 && retom != null)
      {
        if (this.Any(x => x is Tout
          && ((Tout)x).ParentRetom != null && ((Tout)x).ParentRetom.GUID.Equals(retom.GUID)))
          outList.Add((Tout)this);
        else
          foreach (var item in this)
            if (item is Tout)
              foreach (var inCh in ((Tout)item).GetChanelsContainsRetom<Tout>(retom))
                outList.Add(inCh);
      }
      return outList;
    }

    internal IEnumerable<Tout> GetChanelsContainsAnyRetoms<Tout>(IEnumerable<Retom> retoms)
      where Tout : RetomChildNode<T>, T
    {
      var outList = new List<Tout>();
      if (this.Count > 0 && retoms != null)
      {
        // When at least one direct child has a Retom, this level alone decides the result, and
        // nothing below it is searched even if no GUID matches. The search goes into Tout children
        // only when no direct child has a Retom.
        var chanels = this.Where(chanel => (chanel is IRetomChildNode
          && ((IRetomChildNode)chanel).ParentRetom != null))
          .Select(chanel => ((IRetomChildNode)chanel).ParentRetom.GUID);
        if (chanels.Count() > 0)
        {
          if (retoms.Select(retom => retom.GUID).Any(giud => chanels.Any(cur_guid => cur_guid.Equals(giud))))
            outList.Add((Tout)this);
        }
        else
          foreach (var item in this)
            if (item is Tout)
              foreach (var ch in ((Tout)item).GetChanelsContainsAnyRetoms<Tout>(retoms))
                outList.Add(ch);
      }

      return outList;
    }

    internal IEnumerable<Tout> GetChanelsContainsAllRetoms<Tout>(IEnumerable<Retom> retoms)
      where Tout : RetomChildNode<T>, T
    {
      var outList = new List<Tout>();
      if (this.Count > 0 && retoms != null)
      {
        // The same level rule as GetChanelsContainsAnyRetoms, except that the children's Retoms
        // must together cover every requested GUID.
        var chanels = this.Where(chanel => (chanel is IRetomChildNode
          && ((IRetomChildNode)chanel).ParentRetom != null))
          .Select(chanel => ((IRetomChildNode)chanel).ParentRetom.GUID);
        if (chanels.Count() > 0)
        {
          if (retoms.Select(retom => retom.GUID).All(giud => chanels.Any(cur_guid => cur_guid.Equals(giud))))
            outList.Add((Tout)this);
        }
        else
          foreach (var item in this)
            if (item is Tout)
              foreach (var ch in ((Tout)item).GetChanelsContainsAllRetoms<Tout>(retoms))
                outList.Add(ch);
      }

      return outList;
    }

    //################ XML Members##################

    public override void WriteXml(XmlWriter writer)
    {
      // Attributes are written first because XmlWriter cannot add attributes after content has
      // been written, and base.WriteXml may write content. Without a Retom the RETOM attribute is
      // an empty string and the Retom element is empty.
      writer.WriteAttributeString("RETOM", this.m_PparentRetom != null ? this.ParentRetom.GUID.ToString() : "");
      writer.WriteAttributeString("Index", this.m_iIndex.ToString());

      base.WriteXml(writer);

      writer.WriteStartElement("Retom");
      if (this.m_PparentRetom != null)
        writer.WriteValue(this.ParentRetom.GUID.ToString());
      writer.WriteEndElement();
    }

    protected override void ParseXmlElement(XmlReader reader)
    {
      switch (reader.LocalName)
      {
        case "Index":
          this.m_iIndex = reader.ReadElementContentAsInt();
          break;
        default:
          base.ParseXmlElement(reader);
          break;
      }
    }

    public override void ReadXml(XmlReader reader)
    {
      // The Index attribute is read before base.ReadXml, while the reader is still on the start
      // element. A value that is not an integer makes XmlConvert throw.
      string index_string = reader["Index"];
      if (!string.IsNullOrEmpty(index_string))
        this.m_iIndex = XmlConvert.ToInt32(index_string);
      base.ReadXml(reader);
    }

    #endregion Методы
  }
}
