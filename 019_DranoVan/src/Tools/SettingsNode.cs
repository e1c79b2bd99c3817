/*
 * Builds a tree of settings nodes, each bound lazily to one XML element in up to three scopes:
 * Local, Global and User. A node finds its element by asking its parent for the (m_iIndex + 1)-th
 * child element named TagName, binding the parent first and creating any missing element. A node
 * without a parent never gets an element this way, so the root's element has to be set directly,
 * for example through LoadLocalFromString. Subclasses override LoadNode and SaveNode to move their
 * values through LoadValue and SaveValue, and LoadData and SaveData run those overrides over a
 * whole subtree, parent first. GetNotLoaded compares XML element counts with existing children to
 * create nodes for stored entries not yet in the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Security.Principal;
using RetBase.NotifyPropertyChanged;

namespace DranoVan.Tools
{
    public class SettingsNode : PropertyChangedBase
    {
        /// <summary>
        /// Element name used for lookups and new elements. The constructor replaces the empty
        /// initial value with the runtime type name, so a subclass named DockingControlSettings
        /// maps to DockingControlSettings elements.
        /// </summary>
        protected string m_sNodeName = string.Empty;


        /// <summary>
        /// Bound elements for the Local, Global and User scopes. Each stays null until InitNode
        /// binds it or LoadLocalFromString sets the Local one, and it is reset to null when the
        /// node is removed or cleaned.
        /// </summary>
        protected XElement m_pLocalNode;
        protected XElement m_pGlobalNode; 
        protected XElement m_pUserNode; 
        /// <summary>
        /// Flag set of the scopes this node uses. It only grows, through |= in XmlChildCount,
        /// LoadValue, SaveValue and InitNode, and XmlChildCount and AddSettingsNode read it to pick
        /// the scopes they handle.
        /// </summary>
        protected SettingsTypeEnum m_eType;

        private SettingsNode m_pParent;
        private List<SettingsNode> m_pChilds = new List<SettingsNode>();

        private bool m_bChanget;
        /// <summary>
        /// Result of the last LoadNode call, read through isLoaded. InitNode clears it when it has
        /// to create an element or cannot reach the parent's element.
        /// </summary>
        private bool m_bLoaded;

        /// <summary>
        /// Zero-based position among siblings of the same kind, turned into the one-based XPath
        /// position when binding.
        /// </summary>
        private int m_iIndex;
        /// <summary>
        /// Number of children, kept in step with m_pChilds by each method here that adds or removes
        /// a child. The index loops in AddSettingsNode and Delete, and the range check in SetIndex,
        /// are bounded by it.
        /// </summary>
        private int m_iCount;

        public bool isLoaded
        {
            get
            {
                return m_bLoaded;
            }
        }

        public int Count
        {
            get
            {
                return m_iCount;
            }
        }

        public IEnumerable<SettingsNode> GetElementsByTagName(string name)
        {
            // Filters the in-memory children by TagName; the XML is not consulted.
            return m_pChilds.Where(child => child.TagName.Equals(name));
        }

        /// <summary>
        /// Current index in localy (depress of type)
        /// </summary>
        public int Index
        {
            get
            {
                return m_iIndex;
            }
        }
        public string TagName
        {
            get
            {
                return m_sNodeName;
            }
            set
            {
                if (m_sNodeName != value)
                {
                    m_sNodeName = value;
                    RaisePropertyChanged("TagName");
                }
            }
        }

        /// <summary>
        /// Adds type to the flags, then counts child elements named tagName in each flagged scope,
        /// binding this node's elements on demand, and returns the largest count. For example, 3
        /// matching elements under Local and 5 under Global give 5. If any flagged scope cannot be
        /// bound, the result is 0, even when an earlier scope already found elements.
        /// </summary>
        public int XmlChildCount(string tagName,SettingsTypeEnum type= SettingsTypeEnum.None)
        {
            m_eType |= type;
            int childcount = 0;
            if ((Type & SettingsTypeEnum.Local) > 0)
            {
                if (m_pLocalNode==null)
                {
                    InitNode(SettingsTypeEnum.Local);
                }
                if (m_pLocalNode == null)
                    return 0;
                childcount = m_pLocalNode.Elements(tagName).Count();
            }
            if ((Type & SettingsTypeEnum.Global) > 0)
            {
                if (m_pGlobalNode == null)
                {
                    InitNode(SettingsTypeEnum.Global);
                }
                if (m_pGlobalNode == null)
                    return 0;
                childcount = Math.Max(m_pGlobalNode.Elements(tagName).Count(), childcount);
            }
            if ((Type & SettingsTypeEnum.User) > 0)
            {
                if (m_pUserNode == null )
                {
                    InitNode(SettingsTypeEnum.User);
                }
                if (m_pUserNode == null)
                    return 0;
                childcount = Math.Max(m_pUserNode.Elements(tagName).Count(), childcount);
            }
            return childcount;
        }

        public IEnumerable<SettingsNode> Childrens
        {
            get
            {
                return m_pChilds;
            }
        }


        /// <summary>
        /// Takes the initial scope flags; TagName starts as the runtime type name.
        /// </summary>
        public SettingsNode(SettingsTypeEnum type=SettingsTypeEnum.None)
        {
            m_eType = type;
            if (String.IsNullOrEmpty(m_sNodeName))
            {
                m_sNodeName = this.GetType().Name;
            }
        }

        public SettingsTypeEnum Type 
        {
            get
            {
                return m_eType;
            }
        }
        public SettingsNode Parent
        {
            get
            {
                return m_pParent;
            }
        }

        /// <summary>
        /// Добавляет ноду в конец стека
        /// </summary>
        public SettingsNode GetSettingsNode(SettingsNode node)
        {
            // A null node is returned as null and nothing is added.
            if (node == null)
                return null;
            // The parent link has to exist before LoadData below, because binding walks up through
            // m_pParent to find the parent's element.
            node.m_pParent = this;

            // The new node's per-type index is the number of children of the same runtime type
            // already present. With two such children it gets 2 and binds to the third matching
            // element.
            int count = 0;
            foreach (SettingsNode child in m_pChilds)
            {
                if (child.GetType() == node.GetType())
                {
                    count++;
                }
            }
            node.m_iIndex = count;

            m_pChilds.Add(node);
            // Loads the node's values at once from whichever element its index selects, creating
            // that element if none exists yet.
            node.LoadData();
            m_iCount++;
            return node;


        }

        public T GetNotLoaded<T>()
        {
            // A new T is created only while the XML holds more <T.Name> elements than there are
            // children of type T.
            if (XmlChildCount(typeof(T).Name) <= m_pChilds.Count(child => child.GetType() == typeof(T)))
                return default(T);
            // The XML count above is taken before this check, so scopes may get bound even when T
            // is not a SettingsNode and default(T) is returned.
            if (!typeof(SettingsNode).IsAssignableFrom(typeof(T)))
            {
                return default(T);
            }
            // Activator needs a public parameterless constructor on T. The new instance is
            // appended and loaded through GetSettingsNode.
            T newT = (T)Activator.CreateInstance(typeof(T));
            SettingsNode node = newT as SettingsNode;
            GetSettingsNode(node);
            return newT; 

        }

        /// <summary>
        /// Same test as in GetNotLoaded: true while the XML holds more elements named after type
        /// than there are children of exactly that type.
        /// </summary>
        public bool isHaveNotLoaded(Type type)
        {
            return XmlChildCount(type.Name) > m_pChilds.Count(child => child.GetType() == type);
        }

        /// <summary>
        /// Binds the requested scope first if it is not bound yet, then answers as isHaveNotLoaded
        /// for node's runtime type; node is used only for its type. InitNode also adds the scope to
        /// the flags, so that scope is counted.
        /// </summary>
        public bool isHaveXmlData(SettingsNode node, SettingsTypeEnum type)
        {
            switch (type)
            {
                case SettingsTypeEnum.Local: if (m_pLocalNode == null) { InitNode(SettingsTypeEnum.Local); } break;
                case SettingsTypeEnum.Global: if (m_pGlobalNode == null) { InitNode(SettingsTypeEnum.Global); } break;
                case SettingsTypeEnum.User: if (m_pUserNode == null) { InitNode(SettingsTypeEnum.User); } break;
            }
            return isHaveNotLoaded(node.GetType());
        }

        public SettingsNode AddSettingsNode(int Index, SettingsNode node)
        {
            // Index may equal m_iCount, which appends after the last child. Anything outside
            // 0..m_iCount leaves the tree unchanged and returns null.
            if (Index > m_iCount || Index < 0)
            {
                return null;
            }


            // Drops the element references of node and all its descendants without touching the
            // XML, so they are bound afresh at the new position.
            node.CleanXML();




            // The per-type index is the number of same-type children before Index. For example,
            // children [A, B, A] and a new A at Index 2 give index 1, and the loop below raises
            // the existing A at position 2 from 1 to 2.
            int count = 0;
            for (int i = 0; i < Index; i++)
            {
                if (m_pChilds[i].GetType() == node.GetType())
                    count++;
            }
            node.m_iIndex = count;
            // node.m_pParent is assigned only at the end, so a node without a previous parent
            // binds no element here. Its LoadValue calls still add their scopes to node.m_eType,
            // which the checks below read.
            node.LoadData();


            // A false flag marks a scope whose new element was created below and still has to be
            // placed in the parent's element.
            bool l_bAddLocal = true;
            bool l_bAddGlobal = true;
            bool l_bAddUser = true;
            if ((node.m_eType & SettingsTypeEnum.Local) > 0 && node.m_pLocalNode == null && m_pLocalNode != null)
            {
                node.m_pLocalNode = new XElement(node.TagName);
                l_bAddLocal = false;
            }
            if ((node.m_eType & SettingsTypeEnum.Global) > 0 && node.m_pGlobalNode == null && m_pGlobalNode != null)
            {
                node.m_pGlobalNode = new XElement(node.TagName);
                l_bAddGlobal = false;
            }
            if ((node.m_eType & SettingsTypeEnum.User) > 0 && node.m_pUserNode == null && m_pUserNode != null)
            {
                node.m_pUserNode = new XElement(node.TagName);
                l_bAddUser = false;
            }
            // Same-type siblings from Index onward shift up by one. The new element goes before the
            // first sibling from Index onward that has an element in that scope, so XML order
            // follows child order.
            for (int i = Index; i < this.m_iCount; i++)
            {
                if (m_pChilds[i].GetType() == node.GetType())
                    m_pChilds[i].m_iIndex++;
                if (node.m_pLocalNode!=null && !l_bAddLocal && m_pChilds[i].m_pLocalNode != null)
                {
                    l_bAddLocal = true;
                    m_pChilds[i].m_pLocalNode.AddBeforeSelf(node.m_pLocalNode);
                }
                if (node.m_pGlobalNode != null && !l_bAddGlobal && m_pChilds[i].m_pGlobalNode != null)
                {
                    l_bAddGlobal = true;
                    m_pChilds[i].m_pGlobalNode.AddBeforeSelf(node.m_pGlobalNode);
                }
                if (node.m_pUserNode != null && !l_bAddUser && m_pChilds[i].m_pUserNode != null)
                {
                    l_bAddUser = true;
                    m_pChilds[i].m_pUserNode.AddBeforeSelf(node.m_pUserNode);
                }
            }

            // When no sibling from Index onward had an element in a scope, the new element goes at
            // the end of this node's element.
            if (node.m_pLocalNode != null && !l_bAddLocal && m_pLocalNode != null)
            {
                m_pLocalNode.Add(node.m_pLocalNode);
            }
            if (node.m_pGlobalNode != null && !l_bAddGlobal && m_pGlobalNode != null)
            {
                m_pGlobalNode.Add(node.m_pGlobalNode);
            }
            if (node.m_pUserNode != null && !l_bAddUser && m_pUserNode != null)
            {
                m_pUserNode.Add(node.m_pUserNode);
            }
            // Writes the node's in-memory values, and those of its descendants, into the freshly
            // placed elements. Descendants bind under them through InitNode.
            node.SaveData();

            m_pChilds.Insert(Index, node);
            m_iCount++;
            node.m_pParent = this;

            // The result is null on every path; the inserted node is reached through Childrens.
            return null;
        }

        /// <summary>
        /// Convenience overload that drops the success flag.
        /// </summary>
        public T LoadValue<T>(string value_name, SettingsTypeEnum type = SettingsTypeEnum.Local, T def = default(T))
        {
            bool result = true;
            return LoadValue<T>(value_name, type, def, ref result);
        }

        /// <summary>
        /// Reads one value from the element of the given scope, binding it first if needed. result
        /// is only ever ANDed or set to false, so a caller can chain several reads and learn
        /// whether all of them succeeded, as DockingControlSettings.LoadNode does. If the element
        /// cannot be bound, result becomes false and def is returned. A type other than exactly
        /// Local, Global or User hits no case, so def is returned and result is left as it is.
        /// </summary>
        public T LoadValue<T>(string value_name, SettingsTypeEnum type, T def, ref bool result)
        {
            m_eType |= type;

            T base_val = def;
            switch (type)
            {
                case SettingsTypeEnum.Local:
                    if (m_pLocalNode == null)
                    {
                        InitNode(SettingsTypeEnum.Local);
                    }
                    if (m_pLocalNode != null)
                        result &= m_pLocalNode.GetNodeValue<T>(value_name, out base_val, def);
                    else
                        result = false;
                    break;
                case SettingsTypeEnum.Global:
                    if (m_pGlobalNode == null)
                    {
                        InitNode(SettingsTypeEnum.Global);
                    }
                    if (m_pGlobalNode != null)
                        result &= m_pGlobalNode.GetNodeValue<T>(value_name, out base_val, def);
                    else
                        result = false;
                    break;
                case SettingsTypeEnum.User:
                    if (m_pUserNode == null)
                    {
                        InitNode(SettingsTypeEnum.User);
                    }
                    if (m_pUserNode != null)
                        result &= m_pUserNode.GetNodeValue<T>(value_name, out base_val, def);
                    else
                        result = false;
                    break;
            }
        
    
                return base_val;
            
        }
        /// <summary>
        /// Writes one value into the element of the given scope and returns the result of
        /// SetNodeValue. For a type other than the three scopes it returns false.
        /// </summary>
        public bool SaveValue<T>(T value, string value_name, SettingsTypeEnum type = SettingsTypeEnum.Local)
        {
            m_eType |= type;
            switch (type)
            {
                case SettingsTypeEnum.Local:
                    // An element that is null or has no parent is bound again through InitNode.
                    // For a node without a parent InitNode changes nothing, so a root's parsed
                    // element is used as it is.
                    if (m_pLocalNode == null || m_pLocalNode.Parent == null)
                    {
                        InitNode(SettingsTypeEnum.Local);
                    }
                    return m_pLocalNode.SetNodeValue<T>(value_name, value);
                case SettingsTypeEnum.Global:
                    if (m_pGlobalNode == null || m_pGlobalNode.Parent == null)
                    {
                        InitNode(SettingsTypeEnum.Global);
                    }
                    return m_pGlobalNode.SetNodeValue<T>(value_name, value);
                case SettingsTypeEnum.User:
                    if (m_pUserNode == null|| m_pUserNode.Parent == null)
                    {
                        InitNode(SettingsTypeEnum.User);
                    }
                    return m_pUserNode.SetNodeValue<T>(value_name, value);
            }

            return false;
        }

        /// <summary>
        /// Сохранение ноды , без сохранения потомков
        /// </summary>
        public virtual void SaveNode()
        {

        }
        /// <summary>
        /// Загрузка ноды , без загрузки потомков
        /// </summary>
        public virtual bool LoadNode()
        { return false; }

        protected virtual void InitNode()
        {

        }


        /// <summary>
        /// Полная загрузка всех параметров + потомков из кеша
        /// </summary>
        public void LoadData()
        {
            // The node's own values load before its children, in child order, and each child
            // recurses the same way.
            m_bLoaded = LoadNode();
            foreach (SettingsNode child in m_pChilds)
            {
                child.LoadData();
            }
        }

        /// <summary>
        /// полное сохранение данных в кеш 
        /// </summary>
        public void SaveData()
        {
            // Same order as LoadData: this node first, then each child recursively.
            SaveNode();
            foreach (SettingsNode child in m_pChilds)
            {
                child.SaveData();
            }
        }
      
        public void Delete(bool bDeleteFromXml = true)
        {
            // A node without a parent is not removed, and nothing changes.
            if (Parent == null)
                return;
            // From this node's position to the end, each child with the same TagName has its index
            // lowered by one, this node included. For example, deleting A1 from [A0, B0, A1, A2]
            // leaves A2 as A1. IndexOf gives -1 when the node is not in the list, and Math.Max
            // then starts the loop at 0.
            for (int i = Math.Max(m_pParent.m_pChilds.IndexOf(this), 0); i < m_pParent.m_iCount; i++)
            {
                if (m_pParent.m_pChilds[i].TagName.Equals(this.TagName))
                    m_pParent.m_pChilds[i].m_iIndex--;
            }
            m_pParent.m_iCount--;

            if (m_pParent != null)
                m_pParent.m_pChilds.Remove(this);

            // Descendants are deleted together with their XML elements, whatever bDeleteFromXml
            // says.
            DeleteChilds(true);
            // With false, the node's own elements stay in the XML, but the references are still
            // dropped below.
            if (bDeleteFromXml)
            {
                if (m_pLocalNode != null && m_pLocalNode.Parent != null)
                    m_pLocalNode.Remove();
                if (m_pGlobalNode != null && m_pGlobalNode.Parent != null)
                    m_pGlobalNode.Remove();
                if (m_pUserNode != null && m_pUserNode.Parent != null)
                    m_pUserNode.Remove();
            }
            m_pLocalNode = null;
            m_pGlobalNode = null;
            m_pUserNode = null;
            m_pParent = null;

        }

        /// <summary>
        /// With true, each Delete removes the first child from the list, which is what ends the
        /// loop. With false, the list is simply cleared, and the XML and the children's parent
        /// links are left as they are.
        /// </summary>
        public void DeleteChilds(bool bRemoveFromXml = true)
        {
            if (bRemoveFromXml)
            {
                while (m_pChilds.Count > 0)
                {
                    m_pChilds.First().Delete(true);
                }
            }
            m_pChilds.Clear();
        }

        /// <summary>
        /// Detaches this node from its parent and from the XML. Unlike Delete, it keeps its own
        /// children and leaves the indexes of its siblings unchanged. AddSettingsNode clears
        /// descendant references through CleanXML, so such a subtree can be inserted again.
        /// </summary>
        public void Unstack()
        {
            if (Parent == null)
                return;
            Parent.m_pChilds.Remove(this);
            Parent.m_iCount--;

            if (m_pLocalNode != null && m_pLocalNode.Parent != null)
                m_pLocalNode.Remove();
            if (m_pGlobalNode != null && m_pGlobalNode.Parent != null)
                m_pGlobalNode.Remove();
            if (m_pUserNode != null && m_pUserNode.Parent != null)
                m_pUserNode.Remove();

            m_pLocalNode = null;
            m_pGlobalNode = null;
            m_pUserNode = null;
            m_pParent = null;
        }

        /// <summary>
        /// Removes the elements of this node and all its descendants from the XML and forgets them,
        /// while the node tree stays. A later SaveValue binds or creates the elements again through
        /// InitNode.
        /// </summary>
        public void DeleteXML()
        {
            if (m_pLocalNode != null && m_pLocalNode.Parent != null)
                m_pLocalNode.Remove();
            if (m_pGlobalNode != null && m_pGlobalNode.Parent != null)
                m_pGlobalNode.Remove();
            if (m_pUserNode != null && m_pUserNode.Parent != null)
                m_pUserNode.Remove();
            foreach (SettingsNode lnode in this.Childrens)
            {
                lnode.DeleteXML();
            }
            m_pLocalNode = null;
            m_pGlobalNode = null;
            m_pUserNode = null;
        }

        public void SetIndex(int newIndex)
        {
            // Requires a parent; newIndex must be a valid list position, otherwise nothing
            // happens.
            if (newIndex >= m_pParent.m_iCount || newIndex < 0)
            {
                return;
            }
            // Swaps this node with the child at newIndex in the parent's list and exchanges their
            // per-type indexes. For example, A1.SetIndex(0) on [A0, B0, A1] gives [A1, B0, A0],
            // with A1 now indexed 0 and A0 indexed 1. The XML elements are not moved.
            int oldPos = m_pParent.m_pChilds.IndexOf(this);
            SettingsNode oldIndex = m_pParent.m_pChilds[newIndex];
            int newTypeIndex = oldIndex.m_iIndex;
            oldIndex.m_iIndex = m_iIndex;
            m_pParent.m_pChilds[newIndex] = this;

            m_iIndex = newTypeIndex;
            m_pParent.m_pChilds[oldPos] = oldIndex;
        }

        public void SetDataChange()
        {
            m_bChanget = true;
        }

        private void InitNode(SettingsTypeEnum type)
        {
            // Adds the scope to this node's flags and the parent's, then handles each of the three
            // scopes whose bit is set in type.
            m_eType |= type;
            if (m_pParent != null)
            {
                m_pParent.m_eType |= type;
            }
            foreach (SettingsTypeEnum lType in Enum.GetValues(typeof(SettingsTypeEnum)))
            {
                if ((lType & type) > 0)
                {
                    switch (lType)
                    {

                        case SettingsTypeEnum.Local:
                            // A root has nowhere to look up an element, so it keeps whatever
                            // element it has.
                            if (m_pParent == null)
                                continue;

                            // The parent is bound first, recursively up the tree. If it still has
                            // no element, this node stays unbound and counts as not loaded.
                            if (m_pParent.m_pLocalNode == null)
                            {
                                m_pParent.InitNode(lType);
                                if (m_pParent.m_pLocalNode == null)
                                {
                                    m_bLoaded = false;
                                    continue;
                                }
                            }
                            // Selects the (m_iIndex + 1)-th child element named m_sNodeName,
                            // because XPath positions start at 1. For example, index 2 and name
                            // DockingControlSettings give ./DockingControlSettings[3]. Unlike
                            // Global and User, this case looks the element up again even when one
                            // is already bound.
                            m_pLocalNode = m_pParent.m_pLocalNode.XPathSelectElement("./" + m_sNodeName + "[" + (m_iIndex + 1) + "]");
                            if (m_pLocalNode == null)
                            {
                                // When there is no such element, a new one is appended to the
                                // parent's element and the elements the children already hold are
                                // added under it. The node is then marked as not loaded.
                                m_pLocalNode = new XElement(m_sNodeName);
                                m_pParent.m_pLocalNode.Add(m_pLocalNode);
                                foreach (SettingsNode child in m_pChilds)
                                {
                                    if (child.m_pLocalNode != null)
                                    {
                                        m_pLocalNode.Add(child.m_pLocalNode);
                                    }
                                }
                                m_bLoaded = false;
                            }
                            break;

                        case SettingsTypeEnum.Global:
                            // Global and User keep an element that is already bound; otherwise
                            // they follow the same steps as Local.
                            if (m_pGlobalNode != null || m_pParent == null)
                                continue;
                            if (m_pParent.m_pGlobalNode == null)
                            {
                                m_pParent.InitNode(lType);
                                if (m_pParent.m_pGlobalNode == null)
                                {
                                    m_bLoaded = false;
                                    continue;
                                }
                            }
                            m_pGlobalNode = m_pParent.m_pGlobalNode.XPathSelectElement("./" + m_sNodeName + "[" + (m_iIndex + 1) + "]");
                            if (m_pGlobalNode == null)
                            {
                                m_pGlobalNode = new XElement(m_sNodeName);
                                m_pParent.m_pGlobalNode.Add(m_pGlobalNode);
                                foreach (SettingsNode child in m_pChilds)
                                {
                                    if (child.m_pGlobalNode != null)
                                    {
                                        m_pGlobalNode.Add(child.m_pGlobalNode);
                                    }
                                }
                                m_bLoaded = false;
                            }
                            break;
                        case SettingsTypeEnum.User:
                            if (m_pUserNode != null || m_pParent == null)
                                continue;
                            if (m_pParent.m_pUserNode == null)
                            {
                                m_pParent.InitNode(lType);
                                if (m_pParent.m_pUserNode == null)
                                {
                                    m_bLoaded = false;
                                    continue;
                                }
                            }
                            m_pUserNode = m_pParent.m_pUserNode.XPathSelectElement("./" + m_sNodeName + "[" + (m_iIndex + 1) + "]");
                            if (m_pUserNode == null)
                            {
                                m_pUserNode = new XElement(m_sNodeName);
                                m_pParent.m_pUserNode.Add(m_pUserNode);
                                foreach (SettingsNode child in m_pChilds)
                                {
                                    if (child.m_pUserNode != null)
                                    {
                                        m_pUserNode.Add(child.m_pUserNode);
                                    }
                                }
                                m_bLoaded = false;
                            }
                            break;


                    }
                }
            }
        }

        private void CleanXML()
        {
            // Only the references are dropped, recursively; the elements stay in the XML.
            m_pLocalNode = null;
            m_pGlobalNode = null;
            m_pUserNode = null;
            
            foreach (SettingsNode child in m_pChilds)
            {
                child.CleanXML();
            }
        }


        public void LoadLocalFromString(string xmlString)
        {
            // Replaces the Local element with one parsed from xmlString. The children are deleted
            // first along with their XML, and then the old element is detached.
            this.DeleteChilds(true);

            if (m_pLocalNode != null && m_pLocalNode.Parent != null)
                m_pLocalNode.Remove();
            // XElement.Parse throws on text that is not well-formed XML. A null or empty string
            // keeps the old, now detached element, which the lines below attach to the parent
            // again, at the end of its children.
            if (!String.IsNullOrEmpty(xmlString))
            {
                
                m_pLocalNode = XElement.Parse(xmlString);
            }

            // A root has no parent element, so the parsed element stands alone and becomes the
            // element its descendants bind under.
            if (m_pParent != null && m_pParent.m_pLocalNode != null)
                m_pParent.m_pLocalNode.Add(m_pLocalNode);
        }

    }
}
