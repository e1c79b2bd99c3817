/*
 * A named child node with a three-state enabled flag kept consistent across the tree: true, false,
 * or null when the children disagree. Setting IsEnabled pushes a definite value down to every
 * IChildNodeName child, then recomputes the parent from its children, so a change ripples up level
 * by level. Adding children aligns them with a definite flag on this node, or lets them settle an
 * undecided one; removing children disables them. Name and the flag are written to XML after the
 * base content and read back from it.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using RetBase.Log;


namespace QuaneDor.Info.Base
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using RetBase;
    /// <summary>
    /// Класс с именем
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable()]
    public class ChildNodeName<T> : ChildNode<T>, IChildNodeName<T>
        where T : class
    {

        #region Свойства

        string m_sName = String.Empty;

        /// <summary>
        /// Поле для хранения текущего состояния объекта: False - запрещено обрабатывать,
        /// True - разрешено, null - частично разрешено (не одинаковое состояние в дочерних элементах)
        /// </summary>
        protected bool? m_bIsEnabled = null;

        /// <summary>
        /// Имя
        /// </summary>
        public virtual string Name 
        { 
            get { return m_sName; } 
            set
            {
                if (m_sName == value)
                    return ;
                m_sName = value;
            }
        }

        /// <summary>
        /// Активно ли событие
        /// </summary>
        public virtual bool? IsEnabled
        {
            get { return m_bIsEnabled; }
            set
            {
                // The early return on an unchanged value also ends the recursion: a parent set by
                // its child pushes the same value back down, and that child returns here.
                if (m_bIsEnabled == value)
                    return;

                m_bIsEnabled = value;
                // Доработка потомков
                if (this.Count > 0 && m_bIsEnabled != null)
                {
                    foreach(T item in this)
                    {
                        if (item is IChildNodeName)
			                ((IChildNodeName)item).IsEnabled = m_bIsEnabled;
                    }
                }
                // Блок проверки - включения-выключения дочерних элементов "вверх" по иерархии
		        if (this.Parent != null && this.Parent is ChildNodeName<T>)
                {
                    // Example: with children true and false, setting the false one to true leaves
                    // only isTrue, so the parent becomes true; setting one of two true children to
                    // false raises both flags, so the parent becomes null.
                    bool isTrue = false;
                    bool isFalse = false;
                    ChildNodeName<T> parent = (ChildNodeName<T>)Parent;
                    foreach(T child in parent)
                        if (child is IChildNodeName)
                        {
                            if (((IChildNodeName)child).IsEnabled == true)
                                isTrue = true;
                            else if (((IChildNodeName)child).IsEnabled == false)
                                isFalse = true;
                        }
                    // Children with a null flag count as neither; if no child has a definite flag,
                    // the parent is left unchanged.
                    if (isTrue && !isFalse && (parent.IsEnabled != true))
			                ((ChildNodeName<T>)Parent).IsEnabled = true;
                    else if (!isTrue && isFalse && (parent.IsEnabled != false))
			                ((ChildNodeName<T>)Parent).IsEnabled = false;
                    else if (isTrue && isFalse && (parent.IsEnabled != null))
                        ((ChildNodeName<T>)Parent).IsEnabled = null;
                }
            }
        }
        #endregion

        #region Конструтоkры

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ChildNodeName(){}

        /// <summary>
        /// Конструктор с возможностью описать наличие дочерних элементов
        /// </summary>
        public ChildNodeName(bool hasChilds) : base(hasChilds) { }

        /// <summary>
        /// Конструктор с дочерними элементами - массив
        /// </summary>
        public ChildNodeName(T[] childList) : base(childList) 
        {
            // The initial flag is derived from the children's current values rather than pushed
            // down to them.
            m_bIsEnabled = GetIsEnabledFromChilds();
        }

        #endregion


        #region Методы
        /// <summary>
        /// A null flag is written as an empty IsEnabled element.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            writer.WriteElementString("Name", this.Name);
            writer.WriteStartElement("IsEnabled");
            if (this.IsEnabled != null)
                writer.WriteString(this.IsEnabled.ToString());
            writer.WriteEndElement();
        }

        protected override void ParseXmlElement(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                case "Name":
                    Name = reader.ReadElementString();
                    break;
                // An empty or non-boolean value reads back as null; the field is set directly, so
                // reading does not propagate to children or to the parent.
                case "IsEnabled":
                    bool enabledBool;
                    if (Boolean.TryParse(reader.ReadElementContentAsString(), out enabledBool))
                    {
                        m_bIsEnabled = enabledBool;
                    }
                    else
                    {
                        m_bIsEnabled = null;
                    }
                    break;
                default:
                    base.ParseXmlElement(reader);
                    break;
            }
        }
        #endregion


        #region IList<T>

        /// <summary>
        /// Flags are adjusted before the base raises the event, so subscribers see the updated
        /// state; Replace and Move change no flags.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Добавление элемента
                    if (this.IsEnabled != null)
                    {
                        foreach (T item in e.NewItems)
                        {
                            if (item is IChildNodeName)
                                ((IChildNodeName) item).IsEnabled = this.IsEnabled;
                        }
                    }
                    else
                    {
                        // Undecided node: it becomes true if every flagged child is true and false
                        // if every one is false, and it stays null when they disagree or none has
                        // a flag.
                        bool isTrue = false;
                        bool isFalse = false;
                        foreach(var child in this)
                        {
                            if (child is IChildNodeName)
                            {
                                if (((IChildNodeName)child).IsEnabled == true)
                                    isTrue = true;
                                if (((IChildNodeName)child).IsEnabled == false)
                                    isFalse = true;
                            }
                        }
                        if (isTrue && !isFalse)
                        {
                            this.IsEnabled = true;
                        }
                        else if (!isTrue)
                        {
                            if (isFalse)
                            {
                                this.IsEnabled = false;
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removed children are disabled; after Remove, which raises this before
                    // clearing the parent link, the child's setter also recomputes this node from
                    // the remaining children.
                    foreach (T item in e.OldItems)
                    {
                        if (item is IChildNodeName)
                            ((IChildNodeName)item).IsEnabled = false;
                    }
                    if (this.Count == 0)
                    {
                        // An emptied node becomes false.
                        this.IsEnabled = false;
                    }
                    break;
            }
            base.OnCollectionChanged(e);
        }
        #endregion

        /// <summary>
        /// Same rule as the upward check in IsEnabled. Example: children true and null give true,
        /// true and false give null, and no flagged children give null.
        /// </summary>
        private bool? GetIsEnabledFromChilds()
        {
            bool isTrue = false;
            bool isFalse = false;
            bool? retVal =null;
            // Получение значения из дочерних элементов
            foreach (var child in this)
            {
                if (child is IChildNodeName)
                {
                    if (((IChildNodeName)child).IsEnabled == true)
                        isTrue = true;
                    else if (((IChildNodeName)child).IsEnabled == false)
                        isFalse = true;
                }
            }

            // Если есть включённые и нет выключенных 
            if (isTrue && !isFalse)
            {
                retVal = true;
            }
            // Если есть выключенные и нет включённых
            else if (!isTrue && isFalse)
            {
                retVal = false;
            }
            // Если есть включённые и выключенные
            else if (isTrue)
            {
                if (isFalse)
                {
                    retVal = null;
                }
            }
            return retVal;
        }
    }

}
