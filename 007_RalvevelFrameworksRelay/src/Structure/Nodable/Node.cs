/*
 * Models an element of an object tree with two kinds of children. Properties form a fixed array
 * created during construction, and items live in the change-notifying collection inherited from
 * the base class. Adding or removing items checks type and ownership, rewires parent links and
 * makes identifiers unique, then raises parent, identifier and position notifications up and down
 * the tree. Hierarchical identifiers and descriptions are cached per node and rebuilt lazily after
 * an invalidation walk clears them, and a derived parent is resolved by type and pushed down to
 * descendants. The node also holds three extension managers selected by type name, and round-trips
 * its whole subtree through XML, which Clone reuses.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using System.Xml.Linq;
    using Collections.ObjectModel;
    using ComponentModel;
    using Globalization;
    using Xml;
    /// <summary>
    /// Представляет класс описывающий объект системы, который может содержать внутренние объекты и свойства, 
    /// является элементом в структуре объектов и может быть обработчиком для других объектов.
    /// </summary>
    public class Node : NotifyCollection<Node>, INode, IXSerializable, ICloneable, ILocalizable, INodeContext
    {
        #region Fields: Static, ReadOnly

        /// <summary>
        /// Sentinel meaning "no derived parent type". DerivedParentType falls back to it when given
        /// null. The tree walks compare against it by reference to decide whether a node resolves
        /// its own derived parent or inherits the one from above.
        /// </summary>
        public static readonly Type EmptyNodeType;
        /// <summary>
        /// Shared zero-length array given to every node that registers no properties. Because of
        /// it, Properties and UserProperties are never null after construction, and the many loops
        /// over them need no null check.
        /// </summary>
        private static readonly Node[] EmptyProperties;

        /// <summary>
        /// Initialises the static fields, including Groups. Groups is declared further down without
        /// an initializer, so the assignment here is the one it keeps. The "Node" entry is what the
        /// Group property reads for every node that does not override it.
        /// </summary>
        static Node()
        {
            EmptyNodeType = typeof(IEmptyNode);
            EmptyProperties = new Node[0];
            Groups = new Dictionary<String, LocalString>();

            Groups["Node"] = BaseLocalization.Node.Group.Primitives();
        }

        public static readonly Dictionary<String, LocalString> Groups;

        #endregion
         
        #region Fields:

        /// <summary>
        /// When true, this node's compact description becomes the prefix passed to its descendants.
        /// When false, descendants skip this node and reuse the parent's prefix. See
        /// UpdateHierarchicalDescriptionCompact for a traced example.
        /// </summary>
        protected Boolean _IsDescriptionCompactPart = true;

        /// <summary>
        /// Set by subclasses to lock the identifier. The Id setter throws only when a different
        /// value is assigned, and SetRootXml also goes through that setter.
        /// </summary>
        protected Boolean _IsReadOnlyIdentifer;
        /// <summary>
        /// Locks both descriptions for every public description setter. SetRootXml writes the
        /// description fields directly, so it is not stopped by this flag.
        /// </summary>
        protected Boolean _IsReadOnlyDescriptor;

        /// <summary>
        /// Culture name used for every description lookup on this node. It is captured at
        /// construction and refreshed only by UpdateLocalization, so a later project culture change
        /// is not seen until that call.
        /// </summary>
        private String _CultureName;

        /// <summary>
        /// Owning node, set for items in OnItemsChanging and for properties in AddProperty. It is
        /// null for a root or a detached node.
        /// </summary>
        private Node _Parent;

        private String _Id;
        protected LocalString _Description;
        protected LocalString _DescriptionExtended;

        /// <summary>
        /// Lazy caches: null means stale, and the matching getter rebuilds the value from the
        /// parent's cached value. The invalidation methods reset them across a whole subtree.
        /// </summary>
        private String _HierarchicalId;
        private String _HierarchicalDescription;
        private String _HierarchicalDescriptionReduced;

        /// <summary>
        /// Prefix that descendants place before their own description in the compact form. It is
        /// the empty string at the root.
        /// </summary>
        private String _HierarchicalDescriptionCompactBase;
        private String _HierarchicalDescriptionCompact;

        /// <summary>
        /// Scratch list filled in OnItemsChanging with the new items that were renamed for
        /// uniqueness, and read in OnItemsChanged. The two callbacks must run in that order for
        /// each change, or the list would belong to a different change.
        /// </summary>
        private List<Node> _IdentiferChangedItems;

        /// <summary>
        /// Ordinal lookup from property identifier to property, built once by UpdateProperties. It
        /// stays null when the node has no properties, which GetChildNode checks.
        /// </summary>
        private Dictionary<String, Node> _PropertiesDictionary;
        private Node[] _Properties;
        private Node[] _UserProperties;

        private IViewExtensionManager _ViewManager;
        private String _ViewManagerNamespace;

        private IStructureImportExtensionManager _ImportManager;
        private String _ImportManagerNamespace;

        private IStructureExtensionManager _ExtensionManager;
        private String _ExtensionManagerNamespace;

        private static readonly Type[] _NodesTypeEmpty = new Type[0];
        /// <summary>
        /// An empty array means no per-instance filter. IsAssignableFrom then falls back to
        /// GetNodesBaseType.
        /// </summary>
        private Type[] _NodesType;

        private Type[] _NodesTypeCollection;

        /// <summary>
        /// Type of ancestor that this node binds as its derived parent. EmptyNodeType means the
        /// value is inherited from the nearest typed ancestor instead.
        /// </summary>
        private Type _DerivedParentType = EmptyNodeType;
        /// <summary>
        /// Resolved derived parent, recomputed during hierarchical updates. It stays null when no
        /// matching ancestor exists.
        /// </summary>
        private Node _DerivedParent;

        private Type[] _DerivedParentTypesCollection;

        protected Boolean _IsSystem;

        private ICommand _RemoveSelfCommand;

        #endregion

        #region .ctor

        /// <summary>
        /// Passes null for id, so the identifier is derived from this instance by
        /// TypesHelper.GetObjectTypedName.
        /// </summary>
        public Node()
            : this(null, null, null, null)
        {
        }

        /// <summary>
        /// A null id is replaced with a name derived from this object before
        /// NodeHelper.ParseIdentifer runs. Generate then calls the virtual PreInit and
        /// InitProperties hooks from inside this constructor. Their overrides therefore run before
        /// a derived constructor body has executed, and can rely only on that class's field
        /// initializers.
        /// </summary>
        public Node(String id, LocalString description = null, LocalString descriptionExtended = null, Type[] nodesType = null, Int32 capacity = 8)
            : base(capacity)
        {
            this._Id = NodeHelper.ParseIdentifer(id ?? TypesHelper.GetObjectTypedName(this));
            this._CultureName = ProjectCulture.Current.Name;
            
            Generate(description, descriptionExtended, nodesType);            
        }

        public Node(NodeIdentifer nodeIdentifer, LocalString description = null, LocalString descriptionExtended = null, Type[] nodesType = null, Int32 capacity = 8)
            : base(capacity)
        {
            // Takes the identifier value as it is, without the parsing step that the string
            // overload applies.
            this._Id = nodeIdentifer.Value;
            this._CultureName = ProjectCulture.Current.Name;
            
            Generate(description, descriptionExtended, nodesType);            
        }

        #endregion  

        #region IEditable

        /// <summary>
        /// Возвращает тип объекта.
        /// </summary>
        public Type NativeType
        {
            get { return GetType(); }
        }

        /// <summary>
        /// Возвращает признак того может ли объект сериализирован или должен быть проигнорирован
        /// в случае применения класса Node в качестве дочернего объекта.
        /// </summary>
        public virtual Boolean IsSerializable
        {
            get { return true; }
        }

        #endregion
        #region Extensions

        /// <summary>
        /// Возвращает/Устанавливает полное наименование типа расширения ViewManager.
        /// </summary>
        /// <remarks>
        /// Для случае установки null свойство ViewManager очищается.
        /// </remarks>
        public String ViewManagerNamespace
        {
            get { return this._ViewManagerNamespace; }
            set
            {
                // The lookup runs only when the name actually changed. It picks the first
                // registered view manager whose runtime type full name equals the new name. If
                // none matches, the manager becomes null while the name keeps the given text.
                // Setting null clears the manager.
                if (this.SetPropertyValue("ViewManagerNamespace", value, ref this._ViewManagerNamespace))
                {
                    this.SetViewManager(this._ViewManagerNamespace == null
                            ? null
                            : NodeFactory.ViewManagers.FirstOrDefault(x => x != null && x.GetType().FullName == this.ViewManagerNamespace));
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает активный экземпляр расширения ViewManager.
        /// </summary>
        /// <remarks>
        /// Для случае установки null свойство ViewManagerNamespace очищается.
        /// </remarks>
        public IViewExtensionManager ViewManager
        {
            get { return this._ViewManager; }
            set
            {
                // SetViewManager stores a fresh instance, so the name is written back from that
                // instance's type. When the value is null, the name is cleared as well.
                if (this.SetViewManager(value))
                {
                    this.SetProperty("ViewManagerNamespace", this._ViewManager == null ? null : this.ViewManager.GetType().FullName, ref this._ViewManagerNamespace);
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает полное наименование типа расширения ImportManager
        /// </summary>
        /// <remarks>
        /// Для случае установки null свойство ImportManager очищается.
        /// </remarks>
        public String ImportManagerNamespace
        {
            get { return this._ImportManagerNamespace; }
            set
            {
                // Unlike the view manager, the matching registered import manager instance itself
                // is stored, not a copy. When no registered type matches the name, ImportManager
                // becomes null.
                if (this.SetPropertyValue("ImportManagerNamespace", value, ref this._ImportManagerNamespace))
                {
                    this.SetProperty(
                        "ImportManager",
                        this._ImportManagerNamespace == null
                            ? null
                            : NodeFactory.ImportManagers.FirstOrDefault(x => x != null && x.GetType().FullName == this.ImportManagerNamespace),
                        ref this._ImportManager);
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает активный экземпляр расширения ImportManager
        /// </summary>
        /// <remarks>
        /// Для случае установки null свойство ImportManagerNamespace очищается.
        /// </remarks>
        public IStructureImportExtensionManager ImportManager
        {
            get { return this._ImportManager; }
            set
            {
                // Keeps the name in step with the instance. A null manager clears the name, and a
                // non-null one stores its runtime type full name.
                if (this.SetPropertyValue("ImportManager", value, ref this._ImportManager))
                {
                    this.SetProperty("ImportManagerNamespace",
                                     this._ImportManager == null ? null : this.ImportManager.GetType().FullName,
                                     ref this._ImportManagerNamespace);
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает полное наименование типа расширения ExtensionManager
        /// </summary>
        /// <remarks>
        /// Для случае установки null свойство ExtensionManager очищается.
        /// </remarks>
        public String ExtensionManagerNamespace
        {
            get { return this._ExtensionManagerNamespace; }
            set
            {
                // Same lookup as for the import manager: the first registered extension manager
                // with a matching full type name is stored as is, or null when none matches.
                if (this.SetPropertyValue("ExtensionManagerNamespace", value, ref this._ExtensionManagerNamespace))
                {
                    this.SetProperty(
                        "ExtensionManager",
                        this._ExtensionManagerNamespace == null
                            ? null
                            : NodeFactory.ExtensionManagers.FirstOrDefault(x => x != null && x.GetType().FullName == this.ExtensionManagerNamespace),
                        ref this._ExtensionManager);
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает активный экземпляр расширения ExtensionManager
        /// </summary>
        /// <remarks>
        /// Для случае установки null свойство ExtensionManagerNamespace очищается.
        /// </remarks>
        public IStructureExtensionManager ExtensionManager
        {
            get { return this._ExtensionManager; }
            set
            {
                // Writes back the full type name of the assigned manager, or null, without
                // triggering another lookup.
                if (this.SetPropertyValue("ExtensionManager", value, ref this._ExtensionManager))
                {
                    this.SetProperty("ExtensionManagerNamespace",
                                     this._ExtensionManager == null ? null : this.ExtensionManager.GetType().FullName,
                                     ref this._ExtensionManagerNamespace);
                }
            }
        }

        /// <summary>
        /// Возвращает расширение ExtensionManager ближайшего к текущему объекту родителя, у которого оно установлено.
        /// </summary>
        /// <returns></returns>
        public IStructureExtensionManager GetActiveExtensionManager()
        {
            // Returns the manager of the first node in NodeHelper.EnumerateParents for this node
            // that has one set. When none has one, a new StructureExtensionManager is created on
            // every call, so callers never share a default instance.
            Node parent = NodeHelper.EnumerateParents(this, true)
                .FirstOrDefault(x => x.ExtensionManager != null);
            return parent == null ? new StructureExtensionManager() : parent.ExtensionManager;
        }

        #endregion
        #region Localization

        public virtual String Group
        {
            // Looks up the shared Node group text in this node's captured culture rather than the
            // current project culture. Subclasses override the property to return their own group.
            get { return Groups["Node"].GetValue(this._CultureName); }
        }

        #endregion
        #region Extended Description

        /// <summary>
        /// Written to and read from a TemplateXml attribute only when it is not null. It takes no
        /// part in hierarchy or change events.
        /// </summary>
        public String TemplateXml { get; set; }

        #endregion
        #region Hierarchical

        /// <summary>
        /// Возвращает идентификатор объекта в иерархии.
        /// </summary>
        public String HierarchicalId
        {
            // Built once from the parent's hierarchical id and cached. For example, a root with id
            // A holding a child with id B gives A for the root and A.B for the child. The cache is
            // reset only by OnHierarchicalIdCurrentChanged, which identifier changes and
            // non-partial position updates call across the subtree.
            get
            {
                if(_HierarchicalId == null)
                {
                    if (this._Parent == null)
                    {
                        this._HierarchicalId = this._Id;
                    }
                    else
                    {
                        this._HierarchicalId = this._Parent.HierarchicalId + "." + this._Id;
                    }
                }
                return this._HierarchicalId;
            }
        }

        /// <summary>
        /// Возвращает или устанавливает, истину если объект является системным.
        /// </summary>
        public Boolean IsSystem
        {
            get { return this._IsSystem; }
            set
            {
                // IsSystem is read by UpdateProperties during the owner's construction to split
                // off user properties. Changing it later raises a notification but does not
                // rebuild the owner's UserProperties.
                this.SetProperty("IsSystem", value, ref this._IsSystem);
            }
        }

        /// <summary>
        /// Возвращает или устанавливает идентификатор объекта.
        /// </summary>
        public String Id
        {
            get { return this._Id; }
            set
            {
                // Equal values return early, so a read-only node still accepts reassigning its
                // current id. The stored value comes from NodeHelper.GetValidIdentifer checked
                // against the parent, and may differ from the value passed in. Events then fire
                // through OnIdentiferChanged.
                if (!Object.Equals(this._Id, value))
                {
                    if (this._IsReadOnlyIdentifer)
                    {
                        throw new InvalidOperationException("Идентификтор доступен только для чтения");
                    }
                    this._Id = NodeHelper.GetValidIdentifer(this._Parent, value);
                    this.OnIdentiferChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает коллекцию содержащую только дочерние свойства имеющие пользовательский характер
        /// и созданных в точке их использования.
        /// </summary>
        public IList<Node> UserProperties
        {
            // Holds the properties whose IsSystem flag was false when UpdateProperties ran at
            // construction. It is the shared empty array when there are none.
            get { return this._UserProperties; }
        }

        /// <summary>
        /// Возвращает коллекцию содержащую все дочерние свойства объекта.
        /// </summary>
        /// <remarks>
        /// Концепция реализации дочерних свойств отдельных от итемов состоит 
        /// в том, что объект всегда ссылается непосредственно на свои свойства.
        /// Для доступа к итемам необходимо обратиться к свойству Content.
        /// </remarks>
        public IList<Node> Properties
        {
            // Returns the same array instance that every hierarchical walk iterates. It is fixed
            // after construction.
            get { return this._Properties; }
        }

        /// <summary>
        /// Возвращает коллекцию итемов объекта.
        /// </summary>
        public IList<Node> Content
        {
            // Items live in the base collection itself, so changes made through Content pass
            // through ValidateOperation and the item change callbacks.
            get { return this; }
        }

        /// <summary>
        /// Возвращает перечисление всех дочерних объектов.
        /// </summary>
        public IEnumerable<Node> ChildNodes
        {
            // Properties come first, then items, each in their current order.
            get { return this._Properties.Concat(this.content); }
        }

        /// <summary>
        /// Возвращает перечисление всех дочерних объектов пользовательского характера.
        /// </summary>
        public IEnumerable<Node> UserChildNodes
        {
            get { return this._UserProperties.Concat(this.content); }
        }

        /// <summary>
        /// Возвращает/Устанавливает локализованное описание объекта.
        /// </summary>
        public LocalString LocalDescription
        {
            get { return this._Description; }
            set
            {
                // Equality here is on the LocalString object, while the description change path
                // fires only when the text for this node's culture differs. The LocalDescription
                // notification is raised in either case. Null is replaced by an empty LocalString
                // so later GetValue calls never see null.
                if (!Object.Equals(this._Description, value))
                {
                    if (this._IsReadOnlyDescriptor)
                    {
                        throw new InvalidOperationException("Описание доступно только для чтения");
                    }
                    String oldValue = this._Description.GetValue(this._CultureName);
                    this._Description = value ?? new LocalString();
                    this.OnPropertyChanged("LocalDescription");

                    if (!Object.Equals(oldValue, this._Description.GetValue(this._CultureName)))
                    {
                        this.OnDescriptionChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает иерархическое описание объекта.
        /// </summary>
        public String HierarchicalDescription
        {
            get
            {
                // Joins the parent's hierarchical description and this node's Description with a
                // dot, then caches the result. Description falls back to the bracketed id, so a
                // root with no text and id R holding a child described Speed gives (R).Speed.
                if(this._HierarchicalDescription == null)
                {
                    if (this._Parent == null)
                    {
                        this._HierarchicalDescription = Description;
                    }
                    else
                    {
                        this._HierarchicalDescription = this._Parent.HierarchicalDescription + "." + Description;
                    }
                }
                return this._HierarchicalDescription;
            }
        }

        /// <summary>
        /// Возвращает иерархическое описание объекта. Корневой объект иссключается.
        /// </summary>
        public String HierarchicalDescriptionReduced
        {
            get
            {
                // Leaves out the root. Take root R, its child C and C's child G. The root yields
                // its own description. C yields just C, because its parent has no parent. G yields
                // C.G.
                if (this._HierarchicalDescriptionReduced == null)
                {
                    if (this._Parent == null)
                    {
                        this._HierarchicalDescriptionReduced = Description;
                    }
                    else
                    {
                        this._HierarchicalDescriptionReduced = this._Parent._Parent == null
                                                                   ? Description
                                                                   : this._Parent.HierarchicalDescriptionReduced + "." + Description;
                    }
                }
                return this._HierarchicalDescriptionReduced;
            }
        }

        private String HierarchicalDescriptionCompactBase
        {
            // Forces the compact pair to be computed, then returns the prefix part that children
            // use.
            get
            {
                this.UpdateHierarchicalDescriptionCompact();
                return this._HierarchicalDescriptionCompactBase;
            }
        }

        /// <summary>
        /// Возвращает краткое иерархическое описание объекта, в котором 
        /// учитываються только родительские объекты являающиеся компонентами,
        /// а таковыми родительские объекты не являються, и они исключают 
        /// объекты каскадно присутствующие в иерархии.
        /// <example>
        /// Если родитель [C.Compoenet] -> [D.NonComponent] -> [E.Node]. 
        /// То в иерархическом коротком расположении 
        /// - [C.Compoenet.E] -> [D.NonComponent.E]
        /// будут использоваться иерархическое расположение.
        /// </example>
        /// </summary>
        public String HierarchicalDescriptionCompact
        {
            get
            {
                this.UpdateHierarchicalDescriptionCompact();
                return this._HierarchicalDescriptionCompact;
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает описание объекта.
        /// </summary>
        /// <remarks>
        /// Если описания нет, то возвращает идентификатор, формат захваченный в круглые скобки.
        /// </remarks>
        public String Description
        {
            get 
            {
                // An empty text in the current culture falls back to the id in parentheses, so a
                // node with id Speed shows (Speed).
                String description = this._Description.GetValue(this._CultureName);
                if (String.IsNullOrEmpty(description))
                {
                    return "(" + this._Id + ")";
                }
                return description;
            }
            set 
            {
                // Compares against the displayed value, including the fallback. Assigning (Speed)
                // to a node with no text and id Speed therefore changes nothing. The text is
                // written into the existing LocalString through SetValue, and OnDescriptionChanged
                // fires without a LocalDescription notification.
                if (!Object.Equals(this.Description, value))
                {
                    if (this._IsReadOnlyDescriptor)
                    {
                        throw new InvalidOperationException("Описание доступно только для чтения");
                    }
                    this._Description.SetValue(value);
                    this.OnDescriptionChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает расширенное описание объекта.
        /// </summary>
        public LocalString LocalDescriptionExtended 
        {
            get { return this._DescriptionExtended; }
            set
            {
                // Mirrors LocalDescription. A null value becomes an empty LocalString, and the
                // extended change event fires only when the text in this node's culture differs.
                if (!Object.Equals(this._DescriptionExtended, value))
                {
                    if (this._IsReadOnlyDescriptor)
                    {
                        throw new InvalidOperationException("Описание доступно только для чтения");
                    }
                    String oldValue = this._DescriptionExtended.GetValue(this._CultureName);
                    this._DescriptionExtended = value ?? new LocalString();
                    this.OnPropertyChanged("LocalDescriptionExtended");

                    if (!Object.Equals(oldValue, this._DescriptionExtended.GetValue(this._CultureName)))
                    {
                        this.OnDescriptionExtendedChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает расширенное описание объекта.
        /// </summary>
        public String DescriptionExtended
        {
            get { return this._DescriptionExtended.GetValue(this._CultureName); }
            set
            {
                // Compares the raw text with no fallback and writes into the existing LocalString,
                // so no LocalDescriptionExtended notification is raised.
                if (!Object.Equals(this._DescriptionExtended.GetValue(this._CultureName), value))
                {
                    if (this._IsReadOnlyDescriptor)
                    {
                        throw new InvalidOperationException("Описание доступно только для чтения");
                    }
                    this._DescriptionExtended.SetValue(value);
                    this.OnDescriptionExtendedChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает/Усиавливает свойство, возвращающее массив типов, доступных для добавления к объекту.
        /// Если массив пуст, то данный фильтр отсутсвует, иначе добавляемый объект должен быть унаследованным 
        /// от одного из типов объекта.
        /// </summary>
        public Type[] NodesType
        {
            get { return this._NodesType; }
            set
            {
                // Null is stored as the shared empty array, which removes the type filter.
                this.SetProperty("NodesType", value ?? _NodesTypeEmpty, ref this._NodesType);
            }
        }

        /// <summary>
        /// Возвращает непосредственный базовый тип работы с дочерними экземплярами.
        /// </summary>
        public Type BaseNodesType
        {
            // Reflects the virtual GetNodesBaseType, which IsAssignableFrom uses whenever
            // NodesType is empty.
            get { return this.GetNodesBaseType(); }
        }

        /// <summary>
        /// Возвращает тип связанного родителя для работы с свойствами.
        /// </summary>
        public Type DerivedParentType
        {
            get { return this._DerivedParentType; }
            set
            {
                // When the type actually changes, the derived parent is recomputed for this node
                // and pushed to the descendants that inherit it.
                if(this.SetPropertyValue("DerivedParentType", value ?? EmptyNodeType, ref this._DerivedParentType))
                {
                    OnHierarchicalDerivedParentTypeChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает дополнительного родителя, используемый для хранения объектов.
        /// Может возвращать Null.
        /// </summary>
        public Node DerivedParent
        {
            get { return this._DerivedParent; }
        }
        #endregion
        #region Events

        /// <summary>
        /// Событие возникающее при изменении идентификатора объекта.
        /// </summary>
        public event NodeIdenfiterChangedEventHandler IdentiferChanged;

        /// <summary>
        /// Событие возникающее при изменении описания объекта, затрагивая 
        /// описание только на уровне текущей культуры инструментов.
        /// </summary>
        public event NodeDescriptionChangedEventHandler DescriptionChanged;

        /// <summary>
        /// Событие возникающее при изменении расширенного описания объекта, затрагивая 
        /// описание только на уровне текущей культуры инструментов.
        /// </summary>
        public event NodeDescriptionChangedEventHandler DescriptionExtendedChanged;

        /// <summary>
        /// ParentChanged fires from OnParentChanged. DerivedParentChanged fires whenever the
        /// resolved derived parent reference changes.
        /// </summary>
        public event NodeParentChangedEventHandler ParentChanged;
        public event NodeParentChangedEventHandler DerivedParentChanged;

        /// <summary>
        /// HierarchicalPositionChanged fires on each node of a subtree that moved.
        /// HierarchicalChildPositionChanged bubbles from an affected parent up through its
        /// ancestors.
        /// </summary>
        public event NodeHierarchicalPositionChangedEventHandler HierarchicalPositionChanged;
        public event NodeHierarchicalPositionChangedEventHandler HierarchicalChildPositionChanged;

        /// <summary>
        /// HierarchicalIdentiferChanged reaches the changed node and its descendants.
        /// HierarchicalChildIdentiferChanged reaches the changed node and its ancestors.
        /// </summary>
        public event NodeHierarchicalIdentiferChangedEventHandler HierarchicalIdentiferChanged;
        public event NodeHierarchicalIdentiferChangedEventHandler HierarchicalChildIdentiferChanged;

        /// <summary>
        /// Raised on ancestors only, never on the node whose description changed.
        /// </summary>
        public event NodeDescriptionChangedEventHandler HierarchicalChildDescriptionChanged;

        #endregion
        #region Methods: Protected
        #region Localization

        /// <summary>
        /// Обновляет локализационные данные, в случае если текущая культура проекта была изменена
        /// после создания текущего объекта.
        /// </summary>
        public virtual void UpdateLocalization()
        {
            // Nothing happens when the captured culture already matches. Otherwise the captured
            // name is updated first, and each description event fires only if its text differs
            // between the old and new culture. A LocalString with the same text in both cultures
            // raises nothing.
            CultureInfo current = ProjectCulture.Current;
            if (this._CultureName != current.Name)
            {
                String oldCultureName = this._CultureName;
                this._CultureName = current.Name;

                if (this._Description.GetValue(this._CultureName) != this._Description.GetValue(oldCultureName))
                {
                    this.OnDescriptionChanged();
                }

                if (this._DescriptionExtended.GetValue(this._CultureName) != this._DescriptionExtended.GetValue(oldCultureName))
                {
                    this.OnDescriptionExtendedChanged();
                }
            }
        }

        #endregion

        #region ICloneable

        public virtual Object Clone()
        {
            // Builds a new node of the runtime type through its parameterless constructor, then
            // copies state with a System-mode XML round trip. Properties, items, managers and type
            // filters are copied as whole subtrees. State that GetXml does not write is not
            // carried over.
            Node node = (Node)Activator.CreateInstance(GetType());
            node.SetXml(this.GetXml(XSerializableMode.System), XSerializableMode.System);
            return node;
        }

        #endregion

        protected override String ValidateOperation(Node[] oldItems, Node[] newItems)
        {
            // Returns an error message, or null or empty for success, and checks items only after
            // the base check passes. Each new item must be non-null and not this node. An item
            // that already has a parent is rejected, except when that parent is this node and the
            // item is not in the item collection. The item type must also pass IsAssignableFrom.
            String validate = base.ValidateOperation(oldItems, newItems);
            if (String.IsNullOrEmpty(validate))
            {
                for (Int32 i = 0, count = newItems.Length; i < count; i++)
                {
                    Node item = newItems[i];
                    Node parent = item == null ? null : item._Parent;
                    if (item == null ||
                        ReferenceEquals(item, this) ||
                        (parent != null && !(ReferenceEquals(parent, this) && !this.Contains(item))))
                    {
                        return "Добавляемый элемент должен быть объектом отличным от null и текущего объекта, а также не иметь родительского объекта.";
                    }
                    if (!this.IsAssignableFrom(item.GetType()))
                    {
                        return "Коллекция не может содержать элементы типа " + item.GetType().Name;
                    }
                }
            }
            return validate;
        }

        protected override void OnItemsChanging(Node[] oldItems, Node[] newItems)
        {
            base.OnItemsChanging(oldItems, newItems);

            // Old items lose their parent before new ones are attached. A node both removed and
            // added in the same change therefore ends up parented to this node.
            Int32 count = oldItems.Length;
            for (Int32 i = 0; i < count; i++)
            {
                oldItems[i]._Parent = null;
            }

            // A fresh list is made for each change. Each new item gets this node as parent before
            // SetUniqueIdentifer, so uniqueness is judged against its new siblings. Renames made
            // here raise no events yet.
            this._IdentiferChangedItems = new List<Node>();
            count = newItems.Length;
            Node item;
            for (Int32 i = 0; i < count; i++)
            {
                item = newItems[i];
                item._Parent = this;
                if(item.SetUniqueIdentifer(item._Id))
                {
                    this._IdentiferChangedItems.Add(item);
                }
            }
        }

        protected override void OnItemsChanged(Node[] oldItems, Node[] newItems)
        {
            // Runs after the base class has raised its own change notifications. Deferred
            // identifier events go first, then parent changes for new items, then parent changes
            // for old items.
            base.OnItemsChanged(oldItems, newItems);

            Int32 i;
            for (i = 0; i < this._IdentiferChangedItems.Count; i++)
            {
                this._IdentiferChangedItems[i].OnIdentiferChanged();
            }

            Int32 count = newItems.Length;
            for (Int32 j = 0; j < count; j++)
            {
                newItems[j].OnParentChanged(null, this);
            }
            count = oldItems.Length;
            for (Int32 j = 0; j < count; j++)
            {
                oldItems[j].OnParentChanged(this, null);
            }
        }

        #endregion
        #region Methods: Private
        #region RemoveSelf

        private void RemoveSelfCommandEval()
        {
            // Delegates removal to the parent's RemoveCommand. RemoveSelfCommandEvalEnabled guards
            // against a missing parent before this can run through the command.
            this._Parent.RemoveCommand.Execute(this);
        }

        private Boolean RemoveSelfCommandEvalEnabled()
        {
            return this._Parent != null && this._Parent.RemoveCommand.CanExecute(this);
        }

        #endregion

        private void Generate(LocalString description, LocalString descriptionExtended, Type[] nodesType)
        {
            // Order matters. Fields are set before PreInit so the hooks see non-null descriptions
            // and filter. InitProperties lets subclasses register properties through AddProperty,
            // and UpdateProperties then builds the lookup and the user subset.
            this._NodesType = nodesType ?? _NodesTypeEmpty;
            this._Description = description ?? new LocalString();
            this._DescriptionExtended = descriptionExtended ?? new LocalString();

            this.PreInit();

            this.InitProperties();
            this.UpdateProperties();
        }

        /// <summary>
        /// Добавляет объект не вызывая событий добавления и не производит
        /// проверки уникальности индентификатора объекта.
        /// </summary>
        /// <param name="child"></param>
        /// <remarks>
        /// Метод используется в точках расширения, когда базовый тип коллекции
        /// представлен не коллекцией класса Node.
        /// </remarks>
        protected void AddGhost(Node child)
        {
            // Only sets the parent link. It does no validation, no identifier uniqueness check, no
            // cache invalidation and raises no events, so the child may keep hierarchical values
            // computed under its previous position.
            child._Parent = this;
        }

        /// <summary>
        /// Удаляет объект не вызывая событий удаления.
        /// </summary>
        /// <param name="child"></param>
        /// <remarks>
        /// Метод используется в точках расширения, когда базовый тип коллекции
        /// представлен не коллекцией класса Node.
        /// </remarks>
        protected void RemoveGhost(Node child)
        {
            // Only clears the parent link, with the same lack of cache invalidation and events as
            // AddGhost.
            child._Parent = null;
        }

        /// <summary>
        /// Метод инициализации вызываемый перед созданием дочерних свойств.
        /// </summary>
        protected virtual void PreInit()
        {
        }

        /// <summary>
        /// Обновляет таблицу быстрого поиска свойств по идентификатору.
        /// </summary>
        private void UpdateProperties()
        {
            // No property was added, so both arrays become the shared empty instance and the
            // lookup stays null.
            if (this._Properties == null) 
            { 
                this._Properties = Node.EmptyProperties;
                this._UserProperties = Node.EmptyProperties;
                return;
            }

            List<Node> userProperties = null;
            Int32 length = this._Properties.Length;
            this._PropertiesDictionary = new Dictionary<String, Node>(length, StringComparer.Ordinal);
            for (Int32 i = 0; i < length; i++)
            {
                Node item = this._Properties[i];
                // Only properties not marked as system count as user properties, judged by the
                // flag as it stands at this moment.
                if(!item._IsSystem)
                {
                    if(userProperties == null)
                    {
                        userProperties = new List<Node>();
                    }
                    userProperties.Add(item);
                }

                // Dictionary.Add throws ArgumentException when two properties share an identifier,
                // because AddProperty does not make property identifiers unique.
                this._PropertiesDictionary.Add(item._Id, item);
            }
            this._UserProperties = userProperties == null ? Node.EmptyProperties : userProperties.ToArray();
        }

          protected static Node GetNode(List<Node> content, String id)
        {
            // Linear search with ordinal string equality. It returns the first match when several
            // items share an id, and null when none matches.
            return content.Find(x => String.Equals(id, x._Id));
        }

        /// <summary>
        /// Метод предопределения базового типа коллекции.
        /// </summary>
        /// <returns></returns>
        protected virtual Type GetNodesBaseType()
        {
            return typeof(Node);
        }

        /// <summary>
        /// Возвращает значение, определяющее что текущая коллекция 
        /// может содержать экземпляр объекта заданного типа.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private Boolean IsAssignableFrom(Type type)
        {
            // With no filter types, the base type from GetNodesBaseType decides, and a null base
            // type accepts every type. Otherwise one matching filter type is enough. For example,
            // with filter types A and B, a subclass of B is accepted and an unrelated type is
            // rejected.
            Int32 length = this._NodesType.Length;
            if (length == 0)
            {
                Type baseNodesType = this.GetNodesBaseType();
                return baseNodesType == null || baseNodesType.IsAssignableFrom(type);
            }

            for (Int32 i = 0; i < length; i++)
            {
                if (this._NodesType[i].IsAssignableFrom(type))
                {
                    return true;
                }
            }
            return false;
        }

        protected void AddProperty(params Node[] properties)
        {
            // Each call attaches its nodes to this node without any identifier check. The first
            // call keeps the passed array itself, and later calls copy into a new array. Two
            // existing properties plus three new ones give a five-element array in call order.
            // Only properties present when UpdateProperties runs in the constructor reach the
            // lookup and UserProperties.
            Int32 length = properties.Length;
            if (length > 0)
            {
                for (Int32 i = 0; i < length; i++)
                {
                    properties[i]._Parent = this;
                }

                if (this._Properties == null)
                {
                    this._Properties = properties;
                    return;
                }

                Int32 count = this._Properties.Length;
                Node[] nodes = new Node[count + length];
                this._Properties.CopyTo(nodes, 0);
                properties.CopyTo(nodes, count);

                this._Properties = nodes;
            }
        }

        protected virtual void InitProperties()
        {
        }

        protected Boolean SetUniqueIdentifer(String id)
        {
            // NodeHelper picks an identifier that is unique among the parent's children. The node
            // is renamed silently, and the return value tells the caller whether identifier events
            // must be raised later.
            String identifer = NodeHelper.GetUniqueIdentifer(this._Parent, id);
            if (this._Id != identifer)
            {
                this._Id = identifer;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Возвращает первый вышестоящий объект с установленным свойством DerivedParentType.
        /// </summary>
        /// <returns></returns>
        private Node GetDerivedParentSource()
        {
            // Starts from the parent, so this node's own DerivedParentType is not considered.
            return GetDerivedParent(this._Parent);
        }

        protected static Node GetDerivedParent(Node node)
        {
            // Starts at the given node itself and walks up to the first node whose
            // DerivedParentType is set. It returns null when no node up to the root has one.
            Node parent = node;
            while (parent != null)
            {
                if (parent._DerivedParentType == EmptyNodeType)
                {
                    parent = parent._Parent;
                }
                else
                {
                    return parent;
                }
            }
            return null;
        }

        /// <summary>
        /// Возвращает дополнительного родителя первого вышестоящего объекта
        /// с установленным свойством DerivedParentType.
        /// </summary>
        /// <returns></returns>
        private Node GetDerivedParentSourceParent()
        {
            Node node = this.GetDerivedParentSource();
            return node == null ? null : node._DerivedParent;
        }

        /// <summary>
        /// Устанавливает текущий активный экземпляр расширения.
        /// </summary>
        /// <param name="value">экземпляр предтавляющий расширение</param>
        /// <remarks>
        /// При реализации установки расширения объект проверяет ссылку на неизменность
        /// объекта. В случае если ссылка не является устанавливаемой, то объект возвращает false,
        /// и проверяются установленные свойства объекта. Данная логика отсутсвует в универсальных методах
        /// SetProperty, по причине производительности.
        /// </remarks>
        private Boolean SetViewManager(IViewExtensionManager value)
        {
            // A new instance of the given manager's type is created through its parameterless
            // constructor and bound to this node through Context. Each node therefore owns its own
            // manager, and the passed object only selects the type.
            if (!Object.Equals(value, this._ViewManager))
            {
                if (value != null)
                {
                    this._ViewManager = (IViewExtensionManager)Activator.CreateInstance(value.GetType());
                    this._ViewManager.Context = this;
                }
                else
                {
                    this._ViewManager = null;
                }
                this.OnPropertyChanged("ViewManager");
                return true;
            }
            return false;
        }

        private void UpdateHierarchicalDescriptionCompact()
        {
            // Both values are computed together and cached until reset. Root R gives compact R and
            // an empty prefix. Its child C, with the flag true, gives compact C and prefix C. C's
            // child D, with the flag false, gives compact C.D but passes on prefix C. D's child E
            // then gets C.E, skipping D.
            if (this._HierarchicalDescriptionCompact == null)
            {
                if (this._Parent == null)
                {
                    this._HierarchicalDescriptionCompact = this.Description;
                    this._HierarchicalDescriptionCompactBase = String.Empty;
                    return;
                }

                this._HierarchicalDescriptionCompact = String.IsNullOrEmpty(this._Parent.HierarchicalDescriptionCompactBase)
                                                           ? this.Description
                                                           : this._Parent.HierarchicalDescriptionCompactBase + "." + this.Description;

                this._HierarchicalDescriptionCompactBase = this._IsDescriptionCompactPart
                                                               ? this._HierarchicalDescriptionCompact
                                                               : this.Parent.HierarchicalDescriptionCompactBase;
            }
        }

        protected void UpdateHierarchicalPosition()
        {
            // A partial update keeps the id and description caches. It refreshes position events
            // and derived parents across the subtree.
            this.OnHierarchicalParametersChanged(true);
            // Ancestors then receive a child position notice flagged false with this node as
            // subject, the same flag an old parent chain receives on detachment.
            this.OnHierarchicalChildPositionChanged(new NodeHierarchicalPositionChangedArgs(false, this));
        }

        

        /// <summary>
        /// Происходит в момент изменения родительского объекта.
        /// </summary>
        /// <param name="oldParent">предыдущий родительский объект</param>
        /// <param name="newParent">текущий родительский объект</param>
        protected virtual void OnParentChanging(Node oldParent, Node newParent)
        {
        }

        protected void OnParentChanged(Node oldParent, Node newParent)
        {
            // Runs after the item collection change. The public event fires before the virtual
            // OnParentChanging hook, despite that hook's name.
            if (this.ParentChanged != null)
            {
                this.ParentChanged(this, new NodeParentChangedArgs(oldParent, newParent));
            }
            this.OnParentChanging(oldParent, newParent);

            // Rebuilds caches and derived parents for the whole subtree. Then the old parent chain
            // gets a child position notice flagged false, and the new chain one flagged true.
            this.OnHierarchicalParametersChanged();
            this.OnHierarchicalChildPositionChanged(oldParent, newParent);
            this.OnPropertyChanged("Parent");
        }

        /// <summary>
        /// Происходит в момент изменения дополнительного родительского объекта.
        /// </summary>
        /// <param name="oldParent">предыдущий родительский объект</param>
        /// <param name="newParent">текущий родительский объект</param>
        protected virtual void OnDerivedParentChanged(Node oldParent, Node newParent)
        {
            if (this.DerivedParentChanged != null)
            {
                this.DerivedParentChanged(this, new NodeParentChangedArgs(oldParent, newParent));
            }
            this.OnPropertyChanged("DerivedParent");
        }

        private void OnHierarchicalDerivedParentCurrentChanged(ref Node derivedParent)
        {
            // The ref parameter carries the derived parent down the recursion. A node without its
            // own type adopts the value it was given. A node with a type resolves the nearest
            // ancestor of that type and replaces the value for its subtree. DerivedParentChanged
            // fires only when the reference changes.
            Node oldValue = this._DerivedParent;
            if (this._DerivedParentType == EmptyNodeType)
            {
                this._DerivedParent = derivedParent;
            }
            else
            {
                this._DerivedParent = this.GetParent(this._DerivedParentType);
                derivedParent = this._DerivedParent;
            }

            if (!ReferenceEquals(oldValue, this._DerivedParent))
            {
                this.OnDerivedParentChanged(oldValue, this._DerivedParent);
            }
        }

        private void OnHierarchicalDerivedParentTypeChanged()
        {
            // Recomputes this node from scratch. With no type of its own it copies the derived
            // parent of the nearest typed ancestor, otherwise it looks up the nearest ancestor of
            // its type. Descendants are visited only when this node's value changed.
            Node oldValue = this._DerivedParent;
            if (this._DerivedParentType == EmptyNodeType)
            {
                Node derivedParentSource = this.GetDerivedParentSource();
                this._DerivedParent = derivedParentSource == null ? null : derivedParentSource._DerivedParent;
            }
            else
            {
                this._DerivedParent = this.GetParent(this._DerivedParentType);
            }

            if (!ReferenceEquals(oldValue, this._DerivedParent))
            {
                this.OnDerivedParentChanged(oldValue, this._DerivedParent);

                Int32 count = this._Properties.Length;
                for (Int32 i = 0; i < this._Properties.Length; i++)
                {
                    this._Properties[i].OnHierarchicalDerivedParentTypeChangedImpl(this._DerivedParent);
                }
                count = this.content.Count;
                for (Int32 i = 0; i < count; i++)
                {
                    this.content[i].OnHierarchicalDerivedParentTypeChangedImpl(this._DerivedParent);
                }
            }
        }

        private void OnHierarchicalDerivedParentTypeChangedImpl(Node derivedParent = null)
        {
            // Updates only nodes without their own type and recurses only through them. A node
            // with its own DerivedParentType keeps its value and shields its subtree from this
            // change.
            if (this._DerivedParentType == EmptyNodeType)
            {
                Node oldValue = this._DerivedParent;
                if (!ReferenceEquals(derivedParent, oldValue))
                {
                    this._DerivedParent = derivedParent;
                    this.OnDerivedParentChanged(oldValue, derivedParent);
                }

                Int32 count = this._Properties.Length;
                for (Int32 i = 0; i < this._Properties.Length; i++)
                {
                    this._Properties[i].OnHierarchicalDerivedParentTypeChangedImpl(derivedParent);
                }
                count = this.content.Count;
                for (Int32 i = 0; i < count; i++)
                {
                    this.content[i].OnHierarchicalDerivedParentTypeChangedImpl(derivedParent);
                }
            }
        }

        protected virtual void OnIdentiferChanged()
        {
            // отображает истинный идентификатор до изменения.
            NodeHierarchicalIdentiferChangedArgs hierarchicalIdentiferChangedArgs = new NodeHierarchicalIdentiferChangedArgs(this, false);
            // Sends args flagged false down through the subtree and up through the ancestors
            // before the public event. The same walk then repeats with args flagged true after it.
            this.OnHierarchicalIdentiferChanged(hierarchicalIdentiferChangedArgs);
            this.OnHierarchicalChildIdentiferChanged(hierarchicalIdentiferChangedArgs);

            if (this.IdentiferChanged != null)
            {
                this.IdentiferChanged(this, new NodeIdenfiterChangedArgs(this._Id));
            }

            // отображает истинный идентификатор после изменения.
            NodeHierarchicalIdentiferChangedArgs hierarchicalIdentiferChangedArgsNew = new NodeHierarchicalIdentiferChangedArgs(this, true);
            this.OnHierarchicalIdentiferChanged(hierarchicalIdentiferChangedArgsNew);
            this.OnHierarchicalChildIdentiferChanged(hierarchicalIdentiferChangedArgsNew);
            // Every descendant's hierarchical id embeds this id, so their caches are reset here.
            this.OnHierarchicalIdChanged();
            this.OnPropertyChanged("Id");

            // With an empty description text, the displayed description is the bracketed id, so it
            // changed as well and description listeners are notified.
            if(String.IsNullOrEmpty(this._Description.GetValue(this._CultureName)))
            {
                this.OnDescriptionChanged();
            }
        }

        private void OnDescriptionChanged()
        {
            if (this.DescriptionChanged != null)
            {
                this.DescriptionChanged(this, new NodeDescriptionChangedArgs(this.Description));
            }

            // Invalidates the cached descriptions across the subtree before the Description
            // notification, so handlers that read the hierarchical properties get rebuilt values.
            this.OnHierarchicalDescriptionChanged();
            this.OnPropertyChanged("Description");
            // Ancestors receive the child description event afterwards. The node itself is skipped
            // inside OnHierarchicalChildDescriptionChanged.
            this.OnHierarchicalChildDescriptionChanged(this, new NodeDescriptionChangedArgs(this.Description));

            this.OnDescriptionChangedSuccefully();
        }

        /// <summary>
        /// Вызывается в случае успешного изменения описания объекта.
        /// </summary>
        protected virtual void OnDescriptionChangedSuccefully()
        {
        }

        private void OnDescriptionExtendedChanged()
        {
            if (this.DescriptionExtendedChanged != null)
            {
                this.DescriptionExtendedChanged(this, new NodeDescriptionChangedArgs(this.DescriptionExtended));
            }
            this.OnPropertyChanged("DescriptionExtended");

            this.OnDescriptionExtendedChangedSuccefully();
        }

        /// <summary>
        /// Вызывается в случае успешного изменения расширенного описания объекта.
        /// </summary>
        protected virtual void OnDescriptionExtendedChangedSuccefully()
        {
        }

        private void OnHierarchicalParametersChanged(Boolean @partial = false)
        {
            // A node without its own DerivedParentType inherits the derived parent of the nearest
            // ancestor that has a type set.
            // For a node with its own type, null is passed down.
            // OnHierarchicalDerivedParentCurrentChanged then resolves that type and replaces the
            // value for the subtree.
            this.OnHierarchicalParametersChangedImpl(null, this._DerivedParentType == EmptyNodeType ? this.GetDerivedParentSourceParent() : null, @partial);
        }

        private void OnHierarchicalParametersChangedImpl(NodeHierarchicalPositionChangedArgs args, Node derivedParent, Boolean @partial)
        {
            // With partial false, the id and description caches of every node in the subtree are
            // reset. args and derivedParent go to the children after this node may have replaced
            // them. A node with its own derived type therefore changes what its descendants
            // receive, but not what its siblings receive.
            if (!@partial)
            {
                this.OnHierarchicalIdCurrentChanged();
                this.OnHierarchicalDescriptionCurrentChanged();
            }
            this.OnHierarchicalPositionCurrentChanged(ref args);
            this.OnHierarchicalDerivedParentCurrentChanged(ref derivedParent);

            Int32 count = this._Properties.Length;
            for (Int32 i = 0; i < count; i++)
            {
                this._Properties[i].OnHierarchicalParametersChangedImpl(args, derivedParent, @partial);
            }

            count = this.content.Count;
            for (Int32 i = 0; i < count; i++)
            {
                this.content[i].OnHierarchicalParametersChangedImpl(args, derivedParent, @partial);
            }
        }

        private void OnHierarchicalIdCurrentChanged()
        {
            this._HierarchicalId = null;
            this.OnPropertyChanged("HierarchicalId");
        }

        private void OnHierarchicalIdChanged()
        {
            // Resets the id cache across the whole subtree, because every descendant's
            // hierarchical id embeds this node's id.
            this.OnHierarchicalIdCurrentChanged();

            Int32 count = this._Properties.Length;
            for (Int32 i = 0; i < count; i++)
            {
                this._Properties[i].OnHierarchicalIdChanged();
            }
            count = this.content.Count;
            for (Int32 i = 0; i < count; i++)
            {
                this.content[i].OnHierarchicalIdChanged();
            }
        }

        protected virtual void OnHierarchicalDescriptionCurrentChanged()
        {
            // Resets all four description caches. The compact prefix gets no change notification
            // because it is private.
            this._HierarchicalDescription = null;
            this._HierarchicalDescriptionReduced = null;
            this._HierarchicalDescriptionCompact = null;
            this._HierarchicalDescriptionCompactBase = null;

            this.OnPropertyChanged("HierarchicalDescription");
            this.OnPropertyChanged("HierarchicalDescriptionReduced");
            this.OnPropertyChanged("HierarchicalDescriptionCompact");
        }

        private void OnHierarchicalDescriptionChanged()
        {
            this.OnHierarchicalDescriptionCurrentChanged();

            Int32 count = this._Properties.Length;
            for (Int32 i = 0; i < count; i++)
            {
                this._Properties[i].OnHierarchicalDescriptionChanged();
            }
            count = this.content.Count;
            for (Int32 i = 0; i < count; i++)
            {
                this.content[i].OnHierarchicalDescriptionChanged();
            }
        }

        protected virtual void OnHierarchicalPositionCurrentChanged(ref NodeHierarchicalPositionChangedArgs args)
        {
            Boolean invoke = this.HierarchicalPositionChanged != null;
            // Args are created lazily, only when this node has a handler or children, so a leaf
            // without listeners allocates nothing. The first node to create them becomes the args
            // object for its whole subtree through the ref parameter, flagged by whether that node
            // has a parent.
            if (args == null)
            {
                if (invoke || (this._Properties.Length + this.content.Count > 0))
                {
                    args = new NodeHierarchicalPositionChangedArgs(this._Parent != null, this);
                }
            }

            if (invoke)
            {
                this.HierarchicalPositionChanged(this, args);
            }
        }

        private void OnHierarchicalPositionChanged(NodeHierarchicalPositionChangedArgs args = null)
        {
            // Performs the same walk as the position part of OnHierarchicalParametersChangedImpl,
            // without cache or derived parent updates.
            this.OnHierarchicalPositionCurrentChanged(ref args);

            Int32 count = this._Properties.Length;
            for (Int32 i = 0; i < count; i++)
            {
                this._Properties[i].OnHierarchicalPositionChanged(args);
            }
            count = this.content.Count;
            for (Int32 i = 0; i < count; i++)
            {
                this.content[i].OnHierarchicalPositionChanged(args);
            }
        }

        private void OnHierarchicalIdentiferChanged(NodeHierarchicalIdentiferChangedArgs args = null)
        {
            // Passes the same args object to this node's handler and to every descendant,
            // properties before items.
            if (this.HierarchicalIdentiferChanged != null)
            {
                this.HierarchicalIdentiferChanged(this, args);
            }

            Int32 count = this._Properties.Length;
            for (Int32 i = 0; i < count; i++)
            {
                this._Properties[i].OnHierarchicalIdentiferChanged(args);
            }
            count = this.content.Count;
            for (Int32 i = 0; i < count; i++)
            {
                this.content[i].OnHierarchicalIdentiferChanged(args);
            }
        }

        private void OnHierarchicalChildIdentiferChanged(NodeHierarchicalIdentiferChangedArgs args)
        {
            // Bubbles the args upward from the changed node to the root, including the node
            // itself.
            if (this.HierarchicalChildIdentiferChanged != null)
            {
                this.HierarchicalChildIdentiferChanged(this, args);
            }

            if (this._Parent != null)
            {
                this._Parent.OnHierarchicalChildIdentiferChanged(args);
            }
        }

        private void OnHierarchicalChildDescriptionChanged(Node sender, NodeDescriptionChangedArgs args)
        {
            // Bubbles upward but skips the handler of the node that changed, so only ancestors see
            // their child's description change.
            if (this.HierarchicalChildDescriptionChanged != null && !ReferenceEquals(sender, this))
            {
                this.HierarchicalChildDescriptionChanged(sender, args);
            }

            if (this._Parent != null)
            {
                this._Parent.OnHierarchicalChildDescriptionChanged(sender, args);
            }
        }

        private void OnHierarchicalChildPositionChanged(Node oldParent, Node newParent)
        {
            // The old parent chain is notified before the new one, each with its own args object.
            if (oldParent != null)
            {
                oldParent.OnHierarchicalChildPositionChanged(new NodeHierarchicalPositionChangedArgs(false, this));
            }
            if (newParent != null)
            {
                newParent.OnHierarchicalChildPositionChanged(new NodeHierarchicalPositionChangedArgs(true, this));
            }
        }

        private void OnHierarchicalChildPositionChanged(NodeHierarchicalPositionChangedArgs args)
        {
            if (this.HierarchicalChildPositionChanged != null)
            {
                this.HierarchicalChildPositionChanged(this, args);
            }

            if (this._Parent != null)
            {
                this._Parent.OnHierarchicalChildPositionChanged(args);
            }
        }

        #endregion
        #region Methods: Public

        /// <summary>
        /// Возвращает ближайший вышестоящий объект заданного типа.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Node GetParent(Type type, Boolean includeContext = false)
        {
            // includeContext starts the search at this node, otherwise at the parent. It returns
            // null when no node up to the root is assignable to type.
            Node parent = includeContext ? this : this._Parent;
            while (parent != null && !type.IsAssignableFrom(parent.GetType()))
            {
                parent = parent._Parent;
            }
            return parent;
        }

        /// <summary>
        /// Возвращает родительский объект, указанного контекста объекта 
        /// по указанному идентификатору.
        /// </summary>
        /// <param name="context">контекст объекта</param>
        /// <param name="id">идентификатор объекта</param>
        public static Node GetParentNode(Node context, String id)
        {
            // Only the immediate parent is checked, and only when its id equals id ordinally.
            // context must not be null.
            Node parent = context._Parent;
            if (parent == null || !String.Equals(parent._Id, id))
            {
                return null;
            }
            return parent;
        }

        /// <summary>
        /// Возвращает дочерний объект, указанного контекста объекта 
        /// по указанному идентификатору.
        /// </summary>
        /// <param name="context">контекст объекта</param>
        /// <param name="id">идентификатор объекта</param>
        public static Node GetChildNode(Node context, String id)
        {
            if (context == null)
            {
                return null;
            }

            Node node;
            // Properties are searched first through the dictionary, then items linearly, so a
            // property hides an item with the same id. A null id makes Dictionary.TryGetValue
            // throw ArgumentNullException when the node has properties.
            if (context._PropertiesDictionary != null && context._PropertiesDictionary.TryGetValue(id, out node))
            {
                return node;
            }
            return GetNode(context.content, id);
        }

        public void ForEachHierarchicalChildNode(Action<Node> action, Boolean includeContext = false)
        {
            // Pre-order, depth-first walk: the node when included, then each property subtree,
            // then each item subtree. Descendants are always included.
            if (includeContext)
            {
                action(this);
            }

            Int32 count = this._Properties.Length;
            for (Int32 i = 0; i < count; i++)
            {
                this._Properties[i].ForEachHierarchicalChildNode(action, true);
            }
            count = this.content.Count;
            for (Int32 i = 0; i < count; i++)
            {
                this.content[i].ForEachHierarchicalChildNode(action, true);
            }
        }

        public void ForEachHierarchicalContent(Action<Node> action, Boolean includeContext = false)
        {
            // Walks items only. Properties, and everything beneath them, are skipped.
            if (includeContext)
            {
                action(this);
            }

            Int32 count = this.content.Count;
            for (Int32 i = 0; i < count; i++)
            {
                this.content[i].ForEachHierarchicalContent(action, true);
            }
        }

        public Node GetRoot()
        {
            Node node = this;
            while (node._Parent != null)
            {
                node = node._Parent;
            }
            return node;
        }

        public override String ToString()
        {
            // For a child B of A this gives [parent:A][B]. A root gives just [B].
            return (this.Parent == null ? "" : "[parent:" + this._Parent.Id + "]") + "[" + this.Id + "]";
        }
        #endregion
        #region Methods: XML

        protected static void SetRootXml(Node node, XElement element, XSerializableMode mode, Boolean isExtended = true)
        {
            // Id goes through the public setter, so a read-only identifier throws when the XML id
            // differs, and the helper may adjust the value.
            node.Id = element.GetAttributeData<String>("Id");
            node.TemplateXml = element.GetAttributeDataOrDefault<String>("TemplateXml", null);
            if (isExtended)
            {
                XElement xDescription = element.Navigate("Description_LocalString") as XElement;
                if (xDescription != null)
                {
                    // The description fields are replaced directly, so only the Succefully hooks
                    // run. No change events fire and no hierarchical caches are reset here.
                    node._Description = xDescription.ConvertTo<LocalString>();
                    node.OnDescriptionChangedSuccefully();
                }

                XElement xDescriptionExtended = element.Navigate("DescriptionExtended_LocalString") as XElement;
                if (xDescriptionExtended != null)
                {
                    node._DescriptionExtended = xDescriptionExtended.ConvertTo<LocalString>();
                    node.OnDescriptionExtendedChangedSuccefully();
                }
            }

            if (mode == XSerializableMode.System)
            {
                // Setting the names runs each manager lookup. For the view manager this creates a
                // fresh instance bound to this node.
                node.ViewManagerNamespace = element.GetAttributeDataOrDefault<String>("ViewManager", null);
                node.ExtensionManagerNamespace = element.GetAttributeDataOrDefault<String>("ExtensionManager", null);
                node.ImportManagerNamespace = element.GetAttributeDataOrDefault<String>("ImportManager", null);

                XElement xNodesType = element.Element("NodesType");
                if (xNodesType != null)
                {
                    var list = new List<Type>();
                    foreach (XElement xNodeType in xNodesType.Elements())
                    {
                        // A type name that cannot be resolved throws FormatException unless repair
                        // mode is on, in which case the name is dropped. The resulting array
                        // replaces the filter without any change notification.
                        Type type = TypesHelper.GetType(xNodeType.Value);
                        if (type != null)
                        {
                            if(!XSerializableHelper.IsRepairMode)
                            {
                                list.Add(type);
                            }
                            else
                            {
                                try
                                {
                                    list.Add(type);
                                }
                                catch
                                {
                                }
                            }
                        }
                        else if (!XSerializableHelper.IsRepairMode)
                        {
                            throw new FormatException("Не удалось найти тип установленный для дочерних элементов");
                        }
                    }
                    node._NodesType = list.ToArray();
                }

                String derivedParentType = element.GetAttributeDataOrDefault<String>("DerivedParentType", null);
                // A missing or empty attribute resets the derived type to EmptyNodeType through
                // the setter, which updates derived parents only if the type changed.
                if (!String.IsNullOrEmpty(derivedParentType))
                {
                    Type type = TypesHelper.GetType(derivedParentType);
                    if (type != null)
                    {
                        node.DerivedParentType = type;
                    }
                    else if (!XSerializableHelper.IsRepairMode)
                    {
                        throw new FormatException("Не удалось найти тип установленный для контекста дополнительного родителя");
                    }
                }
                else
                {
                    node.DerivedParentType = EmptyNodeType;
                }
            }
            XElement viewManagerDataElement = element.Element("ViewManagerData");
            // Applied after the System-mode block, so a view manager named in the same element
            // already exists. This step runs in every mode.
            if (viewManagerDataElement != null && node.ViewManager != null)
            {
                if (!XSerializableHelper.IsRepairMode)
                {
                    node.ViewManager.SetXml(viewManagerDataElement, mode);
                }
                else
                {
                    EvaluationHelper.Try(() => node.ViewManager.SetXml(viewManagerDataElement, mode));
                }
            }
        }

        protected static void SetCollectionXml(IList<Node> collection, XElement source, XSerializableMode mode, Func<XElement, XSerializableMode, Node> createEvaluator = null)
        {
            // Merges XML elements into an existing collection by id instead of rebuilding it.
            // Matched nodes are reused and updated in place, and unmatched elements create nodes
            // placed after the previously processed one. Afterwards every serializable node that
            // the XML does not name is removed, so a null source removes all of them.
            Func<XElement, XSerializableMode, Node> evaluator = createEvaluator ?? NodeFactory.CreateInstanceObjectFromXml;

            List<Node> items = new List<Node>();
            if (source != null)
            {
                Node prevNode = null;
                Dictionary<String, Node> source_ids = null;
                foreach (XElement element in source.Elements())
                {
                    // The id map is built lazily on the first element, so an empty or missing
                    // source never reads existing ids. Duplicate ids among existing nodes make
                    // Dictionary.Add throw.
                    if (source_ids == null)
                    {
                        source_ids = new Dictionary<String, Node>();
                        Int32 count = collection.Count;
                        for (Int32 i = 0; i < count; i++)
                        {
                            Node item_source = collection[i];
                            source_ids.Add(item_source.Id, item_source);
                        }
                    }

                    Node node = null;
                    if (!source_ids.TryGetValue(element.GetAttributeData<String>("Id"), out node))
                    {
                        if (!XSerializableHelper.IsRepairMode)
                        {
                            node = evaluator(element, mode);
                        }
                        else
                        {
                            // In repair mode a node that fails to be created is skipped, and
                            // prevNode stays on the last node that succeeded.
                            node = EvaluationHelper.TryGet(() => evaluator(element, mode));
                            if (node == null)
                            {
                                continue;
                            }
                        }

                        // Places the new node right after the last processed node. Example:
                        // existing A, B, C and XML listing X then A. For X, prevNode is null,
                        // IndexOf returns -1, which is not Count - 1 = 2, so X is inserted at 0. A
                        // is then reused, and B and C are removed at the end, leaving X, A. For an
                        // empty collection, -1 equals Count - 1 and Add is used.
                        Int32 index = collection.IndexOf(prevNode);

                        // добавление значения в конец списка происходит быстрее, 
                        // вставка в этот же конец в целом происходит примерно за то же время.
                        if (index == collection.Count - 1)
                        {
                            collection.Add(node);
                        }
                        else
                        {
                            collection.Insert(index + 1, node);
                        }
                    }
                    // Each node, reused or new, is populated from its element after it is placed
                    // in the collection. It already has its parent by the time its own children
                    // are read.
                    node.SetXml(element, mode);

                    items.Add(node);
                    prevNode = node;
                }
            }

            // ToArray snapshots the difference before the removals modify the collection. Nodes
            // that report IsSerializable as false stay, even when the XML leaves them out.
            foreach (Node remove in collection.Except(items).ToArray())
            {
                if (remove.IsSerializable)
                {
                    if (!XSerializableHelper.IsRepairMode)
                    {
                        collection.Remove(remove);
                    }
                    else
                    {
                        EvaluationHelper.Try(() => collection.Remove(remove));
                    }
                }
            }
        }

        /// <summary>
        /// Устанавливает специфические локальные данные объекта.
        /// </summary>
        /// <param name="element">XML элемент</param>
        /// <param name="mode">режим работы сериализации</param>
        protected virtual void SetRootCurrentXml(XElement element, XSerializableMode mode)
        {
            SetRootXml(this, element, mode);
        }

        /// <summary>
        /// Устанавливает дочерние объекты модели.
        /// </summary>
        /// <param name="element">XML элемент</param>
        /// <param name="mode">режим работы сериализации</param>
        protected virtual void SetItemsXml(XElement element, XSerializableMode mode)
        {
            SetCollectionXml(this.Content, element, mode);
        }

        /// <summary>
        /// Устанавливает дочерние объекты свойств, обязательных свойств модели.
        /// </summary>
        /// <param name="element">XML элемент</param>
        /// <param name="mode">режим работы сериализации</param>
        protected virtual void SetPropertiesXml(XElement element, XSerializableMode mode)
        {
            // Properties is a fixed-length array, and an array's IList rejects Add, Insert and
            // Remove with NotSupportedException. Properties XML must therefore list every
            // serializable property and no others.
            SetCollectionXml(Properties, element, mode);
        }

        /// <summary>
        /// Устанавливает данные объекта по представлению XML элемента.
        /// </summary>
        /// <param name="element">XML элемент</param>
        /// <param name="mode">режим работы сериализации</param>
        public virtual void SetXml(XElement element, XSerializableMode mode)
        {
            // Root data is read first, so managers and filters are in place before children.
            // Properties are read only in System mode, while Items are always applied, so a
            // missing Items element removes all serializable items.
            this.SetRootCurrentXml(element, mode);
            if (mode == XSerializableMode.System)
            {
                this.SetPropertiesXml(element.Element("Properties"), mode);
            }
            this.SetItemsXml(element.Element("Items"), mode);
        }

        protected static XElement GetRootXml(Node node, XSerializableMode mode, Boolean isExtend = true)
        {
            XElement root = new XElement("Node", new XAttribute("Id", node._Id));
            // The Type attribute is written in System mode, and also for a root node in any mode.
            if (mode == XSerializableMode.System || node._Parent == null)
            {
                root.Add(new XAttribute("Type", node.GetType().FullName));
            }

            if (node.TemplateXml != null)
            {
                root.Add(new XAttribute("TemplateXml", node.TemplateXml));
            }

            if (isExtend)
            {
                // Descriptions are nested elements. Manager names, a non-empty type filter and a
                // set derived type are written only in System mode.
                root.Add(new XElement("Description", node._Description.ConvertToXElement()));
                root.Add(new XElement("DescriptionExtended", node._DescriptionExtended.ConvertToXElement()));
            }

            if (mode == XSerializableMode.System)
            {
                if (node.ViewManagerNamespace != null)
                {
                    root.Add(new XAttribute("ViewManager", node.ViewManagerNamespace));
                }

                if (node.ExtensionManagerNamespace != null)
                {
                    root.Add(new XAttribute("ExtensionManager", node.ExtensionManagerNamespace));
                }

                if (node.ImportManagerNamespace != null)
                {
                    root.Add(new XAttribute("ImportManager", node.ImportManagerNamespace));
                }

                Int32 count = node._NodesType.Length;
                if (count > 0)
                {
                    XElement nodeNodesType = new XElement("NodesType");
                    for (Int32 i = 0; i < count; i++)
                    {
                        nodeNodesType.Add(new XElement("Type", node._NodesType[i].FullName));
                    }
                    root.Add(nodeNodesType);
                }

                if (node._DerivedParentType != EmptyNodeType)
                {
                    root.Add(new XAttribute("DerivedParentType", node._DerivedParentType));
                }
            }

            if (node.ViewManager != null)
            {
                // View manager data is written in every mode under the name ViewManagerData, which
                // SetRootXml looks for.
                XElement element = node.ViewManager.GetXml(mode);
                if (element != null)
                {
                    element.Name = "ViewManagerData";
                    root.Add(element);
                }
            }
            return root;
        }

        protected static XElement[] GetCollectionXml(IList<Node> collection, XSerializableMode mode)
        {
            // Serializes every node in order, including nodes whose IsSerializable is false.
            return collection.Select(x => x.GetXml(mode)).ToArray();
        }

        /// <summary>
        /// Возвращает корневой XML элемент объекта.
        /// </summary>
        /// <param name="mode">режим</param>
        /// <returns></returns>
        protected virtual XElement GetRootCurentXml(XSerializableMode mode)
        {
            return GetRootXml(this, mode);
        }

        /// <summary>
        /// Возвращает элемент XML объекта, представляющий обязательные свойства объекта.
        /// </summary>
        /// <param name="mode">режим</param>
        /// <returns></returns>
        protected virtual XElement[] GetPropertiesXml(XSerializableMode mode)
        {
            return GetCollectionXml(Properties, mode);
        }

        /// <summary>
        /// Возвращает элемент XML объекта, представляющий итемы объекта.
        /// </summary>
        /// <param name="mode">режим</param>
        /// <returns></returns>
        protected virtual XElement[] GetItemsXml(XSerializableMode mode)
        {
            return GetCollectionXml(Content, mode);
        }

        /// <summary>
        /// Возвращает XML представление объекта.
        /// </summary>
        /// <param name="mode">режим сериализации</param>
        public virtual XElement GetXml(XSerializableMode mode)
        {
            XElement rootElement = this.GetRootCurentXml(mode);

            if (mode == XSerializableMode.System)
            {
                // Empty property and item lists produce no element at all, which SetXml then
                // receives as null.
                XElement[] propertiesXmls = this.GetPropertiesXml(mode);
                if (propertiesXmls.Length > 0)
                {
                    rootElement.Add(new XElement("Properties", propertiesXmls));
                }
            }

            XElement[] itemXmls = this.GetItemsXml(mode);
            if (itemXmls.Length > 0)
            {
                rootElement.Add(new XElement("Items", itemXmls));
            }

            return rootElement;
        }
        #endregion
        #region RemoveSelf

        public ICommand RemoveSelfCommand
        {
            get
            {
                // Created once, on first read. It is enabled only while the node has a parent
                // whose RemoveCommand accepts this node.
                this._RemoveSelfCommand = this._RemoveSelfCommand
                                           ?? new RelayCommand(param => this.RemoveSelfCommandEval(), param => this.RemoveSelfCommandEvalEnabled());

                return this._RemoveSelfCommand;
            }
        }

        #endregion
        #region INodeContext

        public Node ContextTarget
        {
            get { return this; }
        }

        public Node Parent
        {
            get { return this._Parent; }
        }

        public Boolean IsReadOnlyIdentifer
        {
            get { return this._IsReadOnlyIdentifer; }
        }

        public Boolean IsReadOnlyDescriptor
        {
            get { return this._IsReadOnlyDescriptor; }
        }

        #region Publick

        public Node this[String id]
        {
            // Searches items only, not properties, unlike GetChildNode.
            get { return GetNode(content, id); }
        }

        /// <summary>
        /// Возвращает перечень типов, доступных к фильтрации объекта.
        /// </summary>
        public Type[] NodesTypeCollection
        {
            get
            {
                if (_NodesTypeCollection == null)
                {
                    // Computed once from GetNodesBaseType and cached.
                    this._NodesTypeCollection = GetNodesBaseType().GetAssignableTypes();
                }

                return this._NodesTypeCollection;
            }
        }

        /// <summary>
        /// Возвращает перечень доступных типов привязки контекста для работы с свойствами.
        /// </summary>
        public Type[] DerivedParentTypesCollection
        {
            get
            {
                if (this._DerivedParentTypesCollection == null)
                {
                    // EmptyNodeType comes first as the entry meaning no binding, followed by the
                    // types assignable to INode.
                    this._DerivedParentTypesCollection = new[] { Node.EmptyNodeType }.Concat(typeof(INode).GetAssignableTypes()).ToArray();
                }

                return this._DerivedParentTypesCollection;
            }
        }

        /// <summary>
        /// Возвращает признак того, что объект расширяемый.
        /// </summary>
        public virtual Boolean IsAdvanced { get { return false; } }

        /// <summary>
        /// Возвращает признак того, что объект расширяемый без внутренних объектов.
        /// </summary>
        public virtual Boolean IsAdvancedEmptyCollection { get { return false; } }

        #endregion
        #endregion
    }
}
