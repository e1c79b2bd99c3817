/*
 * Builds and caches node prototypes and template XML from a composition catalog, and defines
 * `Value<T>`, a node property whose output comes from either stored data or a formula. `Init`
 * loads libraries matching the DLL patterns from the assembly directory. It registers one
 * activator per exported `Node` type and one per `.drt` template file, and keeps each template's
 * XML in `FilesContent` keyed by file name. It also collects the view, structure and import
 * managers and the type localizations. The type lookups build their arrays lazily from the
 * activators and keep them until the next `Init`, so results cached before `Init` are replaced
 * only when `Init` runs. `Value<T>` publishes its current output through `ValueOut` and
 * `ValueOutChanged`, follows an optional base value and reads and writes two XML layouts.
 */
using Ralvevel.Frameworks.Relay.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Formula.Functions;
using Ralvevel.Frameworks.Relay.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    /// <summary>
    /// Node factory
    /// </summary>
    public static class NodeFactory
    {
        /// <summary>
        /// Directory of templates
        /// </summary>
        public static string TemplateDirectory;
        /// <summary>
        /// Directory of user templates
        /// </summary>
        public static string UserTemplateDirectory;
        /// <summary>
        /// Namespace list
        /// </summary>
        public static string[] ViewManagersNamespaces { get; private set; }
        /// <summary>
        /// View managers
        /// </summary>
        public static IViewExtensionManager[] ViewManagers { get; private set; }
        /// <summary>
        /// Extension locators
        /// </summary>
        public static IStructureExtensionManager[] ExtensionManagers { get; private set; }
        /// <summary>
        /// Import managers
        /// </summary>
        public static IStructureImportExtensionManager[] ImportManagers { get; private set; }

        /// <summary>
        /// Stays null until `Init` runs, so `Function` falls back to `FunctionFactory.Default`
        /// before that.
        /// </summary>
        private static FunctionFactory function = null;
        /// <summary>
        /// Get fuctions
        /// </summary>
        public static FunctionFactory Function
        {
            get
            {
                return function ?? FunctionFactory.Default;
            }
        }

        /// <summary>
        /// Extension for template
        /// </summary>
        public static string Extension = "drt";
        /// <summary>
        /// Initial dlls file names
        /// </summary>
        public static void Init()
        {
            // Loads only libraries matching the one name pattern and passes no template patterns,
            // so `GetFilesContent` enumerates no files and no template activators are registered.
            Init(new[] { "Ret_FrameworkRelay" }, new string[0]);
        }
        /// <summary>
        /// Initial of all files
        /// </summary>
        public static void InitAll()
        {
            // The trailing wildcard widens the library search to every name with this prefix, and
            // the "*" template pattern becomes "*.drt", which matches every template file.
            var ndl = new[] { "Ret_*" };
            Init(ndl, new[] { "*" });
        }
        /// <summary>
        /// Initial with patterns
        /// </summary>
        /// <param name="dllNamePatterns">Library name patterns</param>
        /// <param name="fileNamePatterns">Template file name patterns</param>
        public static void Init(string[] dllNamePatterns, string[] fileNamePatterns)
        {
            // Both paths are built with a backslash separator. System templates sit under the
            // assembly directory, and user templates under the directory returned by
            // `AssemblyHelper.GetDirectoryDoc`.
            TemplateDirectory = AssemblyHelper.GetDirectory() + @"\ConstructorTemplates\";
            UserTemplateDirectory = AssemblyHelper.GetDirectoryDoc() + @"\ConstructorTemplates\";

            // If the user directory still does not exist after this attempt, `GetFilesContent`
            // skips it through its own `Directory.Exists` check.
            if (!Directory.Exists(UserTemplateDirectory))
                EvaluationHelper.Try(() => Directory.CreateDirectory(UserTemplateDirectory));

            // Clears the per-type caches so a repeated Init does not return nodes built from an
            // earlier catalog.
            TypedActivators = new Dictionary<Type, INodeActivator[]>();
            TypedObjects = new Dictionary<Type, Node[]>();
            // The `ListComparer` decides when two type lists count as the same key. With the
            // default comparer a `List<Type>` compares by reference, so every new list object
            // would miss the cache.
            MultiTypedObjects = new Dictionary<IList<Type>, Node[]>(new Collections.Generic.ListComparer<Type>());

            // Every later step reads from this one catalog, so libraries and extensions always
            // come from the same set of assemblies.
            var catalog = CompositionHelper.GetCatalog(AssemblyHelper.GetDirectory(), dllNamePatterns);

            // Replaced on each `Init`, so `Function` then returns the factory built from the
            // current catalog instead of the default.
            function = new FunctionFactory(catalog);

            // This must run before the template loads because it replaces `Activators` with a new
            // list. The template activators are appended to that list afterwards, so swapping the
            // order would discard them.
            GetLibrariesContent(catalog);

            // Reset before both loads, so templates from an earlier `Init` are not kept.
            FilesContent = new Dictionary<string, XElement>();

            // System templates load first, so a user template with the same file name collides
            // with an existing key.
            GetFilesContent(TemplateDirectory, fileNamePatterns);

            GetFilesContent(UserTemplateDirectory, fileNamePatterns);

            GetExtensionManagers(catalog);

            // Runs last. Until the first `Init`, `TypeLocalization` is an empty array and the
            // localization lookups return null.
            GetTypeLocalization(catalog);
        }
        /// <summary>
        /// Holds the activators for exported node types followed by the activators for template
        /// files, in catalog and file order. `GetActivatorsByType` filters this list.
        /// </summary>
        private static List<INodeActivator> Activators = new List<INodeActivator>();
        /// <summary>
        /// Files content
        /// </summary>
        public static Dictionary<string, XElement> FilesContent = new Dictionary<string, XElement>();

        /// <summary>
        /// Caches the filtered activators per requested type. Activators added after a type was
        /// first queried do not appear until `Init` rebuilds the cache.
        /// </summary>
        private static Dictionary<Type, INodeActivator[]> TypedActivators = new Dictionary<Type, INodeActivator[]>();

        /// <summary>
        /// Clone node
        /// </summary>
        /// <param name="node">Source node</param>
        /// <returns>Cloned node</returns>
        public static Node CloneNode(Node node)
        {
            // Returns null for a null source.
            Node newNode = null;
            if (node != null)
            {
                // Builds a fresh object of the exact runtime type through its parameterless
                // constructor. Only the template XML is re-applied, so other state of the source
                // node is not carried over.
                newNode = Activator.CreateInstance(node.GetType()) as Node;

                if (!string.IsNullOrEmpty(node.TemplateXml))
                {
                    // Looks the template up by name. If the current `FilesContent` does not hold
                    // that name, for example after an `Init` with narrower patterns, the indexer
                    // throws `KeyNotFoundException`.
                    newNode.SetXml(FilesContent[node.TemplateXml], XSerializableMode.System);

                    newNode.TemplateXml = node.TemplateXml;
                }
            }
            return newNode;
        }
        /// <summary>
        /// Create instance from XML element
        /// </summary>
        /// <param name="source">XML element</param>
        /// <param name="mode">Serialization Mode</param>
        /// <returns>Create node by XML element</returns>
        public static Node CreateInstanceFromXml(XElement source, XSerializableMode mode)
        {
            // Layering order matters: the template XML is applied first, then the source element
            // is applied over it in the requested mode, so values in the source win.
            var node = CreateInstanceObjectFromXml(source, mode);

            node.SetXml(source, mode);

            return node;
        }
        /// <summary>
        /// Create instance from XML element
        /// </summary>
        /// <param name="source">XML element</param>
        /// <param name="mode">Serialization Mode</param>
        /// <returns>Create node by XML element</returns>
        public static Node CreateInstanceObjectFromXml(XElement source, XSerializableMode mode)
        {
            // A missing "Type" attribute makes `.Value` throw `NullReferenceException`. The
            // resolved type needs a parameterless constructor.
            var node = (Node)Activator.CreateInstance(TypesHelper.GetType(source.Attribute("Type").Value));

            var xn = source.Attribute("TemplateXml");

            // The template is always applied in `System` mode, whatever mode the caller passed.
            if (xn != null)
                node.SetXml(FilesContent[xn.Value], XSerializableMode.System);

            return node;
        }

        #region Type

        /// <summary>
        /// Activator by type
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Activators</returns>
        public static INodeActivator[] GetActivatorsByType(Type type)
        {
            // Keeps every activator whose produced type is the requested type or derives from or
            // implements it. For example, asking for a base node type also returns activators of
            // its subclasses.
            if (!TypedActivators.ContainsKey(type))
                TypedActivators.Add(type, Activators.Where(x => type.IsAssignableFrom(x.Type)).ToArray());
            return TypedActivators[type];
        }
        /// <summary>
        /// Get instance by type
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Instance of type</returns>
        public static Node GetInstanceByType(Type type)
        {
            // Reuses the cached prototypes, so repeated calls return the same shared object, and
            // any change a caller makes to it is seen by later callers.
            var nodes = GetInstancesByType(type);

            // Only an exact runtime type match counts. Subclass instances in the array are
            // skipped, and if none matches the result is null.
            foreach (var node in nodes)
                if (node.GetType() == type)
                    return node;
            return null;
        }

        /// <summary>
        /// Instances of type
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Instances of type</returns>
        public static Node[] GetInstancesByType(Type type)
        {
            // One instance is created per matching activator. Entries for which
            // `EvaluationHelper.TryGet` yields null are dropped, so the array can be shorter than
            // the activator list.
            if (!TypedObjects.ContainsKey(type))
                TypedObjects.Add(type, GetActivatorsByType(type)
                    .Select(x => EvaluationHelper.TryGet(() => x.Create()))
                    .Where(y => y != null)
                    .ToArray());
            return TypedObjects[type];
        }
        /// <summary>
        /// Instances of types
        /// </summary>
        /// <param name="types">Types</param>
        /// <returns>Instances of types</returns>
        public static Node[] GetInstancesByTypes(IList<Type> types)
        {
            // `Distinct` removes activators reached through more than one listed type. With the
            // list [Base, Derived], a Derived activator matches both entries but yields only one
            // instance. The caller's list object itself becomes the cache key.
            if (!MultiTypedObjects.ContainsKey(types))
                MultiTypedObjects.Add(types, types
                    .SelectMany(type => GetActivatorsByType(type))
                        .Distinct()
                            .Select(x => EvaluationHelper.TryGet(() => x.Create()))
                                .Where(y => y != null)
                                    .ToArray());
            return MultiTypedObjects[types];
        }
        /// <summary>
        /// Prototype cache for single-type queries, filled by `GetInstancesByType`.
        /// </summary>
        private static Dictionary<Type, Node[]> TypedObjects = new Dictionary<Type, Node[]>();

        /// <summary>
        /// Prototype cache for multi-type queries, keyed by the type list through `ListComparer`.
        /// </summary>
        private static Dictionary<IList<Type>, Node[]> MultiTypedObjects = new Dictionary<IList<Type>, Node[]>(new Collections.Generic.ListComparer<Type>());

        /// <summary>
        /// Type localization
        /// </summary>
        public static TypeLocalization[] TypeLocalization = new TypeLocalization[0];

        /// <summary>
        /// Type localization description
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Localization description or null</returns>
        public static LocalString GetTypeLocalizationDescription(Type type)
        {
            // `TryGetValue` sets its out argument to default on a miss, so this stays null when no
            // localization holds the description.
            LocalString localString = null;

            if (TypeLocalization != null)
            {
                // Reads the attribute through `TypeDescriptor`, so attributes registered with
                // `TypeDescriptor` are seen as well as declared ones.
                var attribute = System.ComponentModel.TypeDescriptor.GetAttributes(type)[typeof(System.ComponentModel.DescriptionAttribute)] as System.ComponentModel.DescriptionAttribute;

                // `IsDefaultAttribute` is true for an empty description, so types without a real
                // description are never looked up.
                if (attribute != null && !attribute.IsDefaultAttribute())
                {
                    var description = attribute.Description;

                    // The localizations are searched in catalog order, and the first one holding
                    // the description wins.
                    foreach (var typeLocalization in TypeLocalization)
                    {
                        if (typeLocalization.Description.TryGetValue(description, out localString))
                            return localString;
                    }
                }
            }
            return localString;
        }

        /// <summary>
        /// Type localization category
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>Localization description or null</returns>
        public static LocalString GetTypeLocalizationCategory(Type type)
        {
            LocalString localString = null;

            if (TypeLocalization != null)
            {
                // Same lookup as the description method, keyed by the category text. A type left
                // in the default category is skipped.
                var attribute = System.ComponentModel.TypeDescriptor.GetAttributes(type)[typeof(System.ComponentModel.CategoryAttribute)] as System.ComponentModel.CategoryAttribute;

                if (attribute != null && !attribute.IsDefaultAttribute())
                {
                    var category = attribute.Category;

                    foreach (var typeLocalization in TypeLocalization)
                    {
                        if (typeLocalization.Category.TryGetValue(category, out localString))
                            return localString;
                    }
                }
            }
            return localString;
        }

        #endregion

        #region PrivateMethods

        private static void GetLibrariesContent(ComposablePartCatalog catalog)
        {
            // Replaces the whole list with a new `NodeActivator` for each exported `Node` type.
            // Template activators are added to this new list afterwards.
            Activators = catalog.GetExportedTypes<Node>().Select(x => new NodeActivator(x)).ToList<INodeActivator>();
        }

        private static void GetExtensionManagers(ComposablePartCatalog catalog)
        {
            // A null entry is prepended at index 0, so the exported managers start at index 1.
            ViewManagers = new IViewExtensionManager[1].Concat(catalog.GetExportedInstances<IViewExtensionManager>()).ToArray();

            // Holds each manager's full type name, aligned index for index with `ViewManagers`,
            // including null at index 0.
            ViewManagersNamespaces = ViewManagers.Select(x => x != null ? x.GetType().FullName : null).ToArray();

            // Same layout as `ViewManagers`: null at index 0, followed by the exported instances.
            ExtensionManagers = new IStructureExtensionManager[1].Concat(catalog.GetExportedInstances<IStructureExtensionManager>()).ToArray();

            ImportManagers = new IStructureImportExtensionManager[1].Concat(catalog.GetExportedInstances<IStructureImportExtensionManager>()).ToArray();
        }

        private static void GetFilesContent(string path, string[] fileNamePatterns)
        {
            // Each pattern becomes "pattern.drt". A file matched by two patterns, such as
            // "Alpha.drt" under both "*" and "A*", is read twice, and the second read fails at
            // `FilesContent.Add`.
            if (Directory.Exists(path))
                foreach (var file in fileNamePatterns.SelectMany(x=>Directory.GetFiles(path, x + "." + Extension)))
                    EvaluationHelper.Try(() =>
                    {
                        // Opened read-only and closed when the block ends, even if unpacking
                        // throws.
                        using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                        {
                            // The key is the bare file name, so "Alpha.drt" is stored as "Alpha".
                            // That is the name that `TemplateXml` and the "TemplateXml" attribute
                            // refer to.
                            var filename = Path.GetFileNameWithoutExtension(file);

                            var xml = NodeHelper.UnpackStreamXML(fs, XSerializableMode.System, true);

                            // `Add` throws on a duplicate name before the next line runs, so a
                            // second template with the same name also gets no activator.
                            FilesContent.Add(filename, xml);

                            Activators.Add(new NodeXmlActivator(filename, xml));
                        }
                    });
        }

        private static void GetTypeLocalization(ComposablePartCatalog catalog)
        {
            TypeLocalization = catalog.GetExportedInstances<TypeLocalization>().ToArray();
        }
        #endregion
    }

    /// <summary>
    /// Value
    /// </summary>
    /// <typeparam name="T">data type</typeparam>
    public class Value<T> : ComponentModel.NotificationBaseObject, IValue, IValueOut, INodeContext, Xml.IXSerializable, IClosable
    {
        /// <summary>
        /// Node manager
        /// </summary>
        protected INodeManager _NodeManager;
        /// <summary>
        /// The node that formula evaluators are built against. Evaluators receive it only when they
        /// are created, so `ContextTarget` changes rebuild them.
        /// </summary>
        private Node _ContextTarget = null;
        /// <summary>
        /// `ItemFormula.Empty` serves as the "no formula" marker. `SetFormula` compares against it
        /// before detaching and closing an evaluator.
        /// </summary>
        private Paths.IFormulaEvaluator FormulaEvaluator = Paths.ItemFormula.Empty;
        /// <summary>
        /// The last published output. `ValueOut` returns it, and `OnValueOutChanged` compares each
        /// new result against it.
        /// </summary>
        private IOut<T> _previousValueOut = null;
        /// <summary>
        /// While true, `Source` reports `Data` whatever `_Source` holds.
        /// </summary>
        private bool _IsFixedDataSource = false;
        /// <summary>
        /// Backing field for the reported `Source`, so the "Source" notification fires only when
        /// the effective source changes.
        /// </summary>
        private SourceEnum _PreviousSource;
        private SourceEnum _Source = SourceEnum.Data;
        private T _Data = default(T);
        /// <summary>
        /// Substituted whenever the data or the converted formula result is null.
        /// </summary>
        private T _DefaultValueData = default(T);
        private ValueInteractiveManager _ValueManager;
        /// <summary>
        /// Evaluated once per closed type `T`. It decides whether data objects are watched for
        /// in-place changes, cloned when copied, and always re-announced by `OnValueOutChanged`.
        /// </summary>
        private static bool isStructureData = ComponentModel.StructureHelper.IsStructure(typeof(T));
        /// <summary>
        /// New Value bound to the node manager container
        /// </summary>
        public Value(INodeManager manager, T data = default(T), T defaultValueData = default(T), bool isFixedDataSource = false) : this(manager.Container, data, defaultValueData, isFixedDataSource)
        {        
            // Subscribed after the chained constructor has run with the current `Container`. Later
            // container changes move `ContextTarget` through `NodeManager_PropertyChanged`.
            _NodeManager = manager;
            _NodeManager.PropertyChanged += NodeManager_PropertyChanged;
        }
        /// <summary>
        /// New Value based on another value
        /// </summary>
        public Value(Value<T> baseValue, T defaultValueData = default(T), bool isFixedDataSource = false) : this(baseValue.ContextTarget, baseValue.GetClonedData(), defaultValueData, isFixedDataSource)
        {
            // Only a clone of the base data and the base context are taken at construction. The
            // base `Source` and `Formula` are picked up only when the base raises a change for
            // them.
            BaseValue = baseValue;
            BaseValue.PropertyChanged += BaseValue_PropertyChanged;
        }
        /// <summary>
        /// New Value
        /// </summary>
        /// <param name="context">Node context</param>
        /// <param name="data">Value data</param>
        /// <param name="defaultValueData">Default value</param>
        /// <param name="isFixedDataSource">Is fixed data source</param>
        public Value(Node context, T data = default(T), T defaultValueData = default(T), bool isFixedDataSource = false)
        {
            _ContextTarget = context;

            _Data = data;
            _DefaultValueData = defaultValueData;
            _IsFixedDataSource = isFixedDataSource;

            // Watches a structure object so that edits made inside it raise "Data" and, under the
            // data source, a new output.
            if (isStructureData && data != null)
                ((ComponentModel.IStructure)data).StructureChanged += Data_StructureChanged;

            // The initial output is computed from data alone, because `_Source` starts as `Data`
            // and no formula exists yet. This calls the virtual `CoerceValueOut` before any
            // derived constructor body has run.
            _previousValueOut = CoerceValueOut(GetDataValue());

            // Created last so the manager receives a fully initialized value.
            _ValueManager = new ValueInteractiveManager(this);
        }
        /// <summary>
        /// Value manager
        /// </summary>
        public ValueInteractiveManager ValueManager
        {
            get
            {
                return _ValueManager;
            }
        }
        /// <summary>
        /// Current node
        /// </summary>
        public Node ContextTarget
        {
            get
            {
                return _ContextTarget;
            }
            set
            {
                // The formula is rebuilt so its evaluator resolves paths from the new node. The
                // output is re-announced only when the formula is the active source.
                if (SetPropertyValue("ContextTarget", value, ref _ContextTarget))
                {
                    SetFormula(Formula);

                    if (Source == SourceEnum.Formula)
                        OnValueOutChanged();
                }
            }
        }
        /// <summary>
        /// Value Data source
        /// </summary>
        public SourceEnum Source
        {
            get
            {
                // Fixing the data source overrides `_Source` without changing it, so clearing the
                // flag restores the earlier choice.
                return _IsFixedDataSource ? SourceEnum.Data : _Source;
            }
            set
            {
                SetSource(value);
            }
        }
        object IValue.Data
        {
            get
            {
                return Data;
            }
            set
            {
                // An incompatible object throws `InvalidCastException`, and null throws
                // `NullReferenceException` when `T` is a value type.
                Data = (T)value;
            }
        }
        /// <summary>
        /// Value Data
        /// </summary>
        public T Data
        {
            get
            {
                return _Data;
            }
            set
            {
                bool isChanges = false;

                // Structure data is compared by reference, not content. Its `StructureChanged`
                // subscription moves from the old object to the new one so only the current object
                // is watched.
                if (isStructureData)
                {
                    if (!ReferenceEquals(_Data, value))
                    {
                        if (_Data != null)
                            ((ComponentModel.IStructure)_Data).StructureChanged -= Data_StructureChanged;

                        _Data = value;

                        if (_Data != null)
                            ((ComponentModel.IStructure)_Data).StructureChanged += Data_StructureChanged;

                        isChanges = true;
                        OnPropertyChanged("Data");
                    }
                }
                else
                    isChanges = SetPropertyValue("Data", value, ref _Data);

                // Under the formula source, a change of data alters no output, so no output event
                // is raised.
                if (isChanges && Source == SourceEnum.Data)
                    OnValueOutChanged();
            }
        }
        /// <summary>
        /// Formula
        /// </summary>
        public string Formula
        {
            get
            {
                return FormulaEvaluator.Formula;
            }
            set
            {
                // Besides "Formula", the parts and path collections are announced because both are
                // read from the replaced evaluator.
                if (!string.Equals(value, FormulaEvaluator.Formula))
                {
                    SetFormula(value);

                    OnPropertyChanged("Formula");
                    OnPropertyChanged("FormulaParts");
                    OnPropertyChanged("ItemPathCollection");

                    if (Source == SourceEnum.Formula)
                        OnValueOutChanged();
                }
            }
        }
        IOut IValueOut.ValueOut
        {
            get
            {
                return ValueOut;
            }
        }
        /// <summary>
        /// Set source
        /// </summary>
        /// <param name="value">Source type</param>
        public IOut SetSource(SourceEnum value)
        {
            // Compares the raw `_Source`, so a value stored while the data source is fixed takes
            // effect once the flag is cleared.
            if (!Equals(_Source, value))
            {
                _Source = value;

                OnSourceChanged();

                return OnValueOutChanged();
            }

            // When nothing changed, the last published output is returned without recomputing.
            return _previousValueOut;
        }
        IOut IValueOut.GetActualValue()
        {
            return GetActualValue();
        }

        /// <summary>
        /// Is Dependency Active
        /// </summary>
        public bool IsDependencyActive { get; set; } = false;
        /// <summary>
        /// Ignore base value
        /// </summary>
        public bool IgnoreBaseValue { get; set; }
        /// <summary>
        /// Has base value
        /// </summary>
        public bool HasBaseValue
        {
            get
            {
                return BaseValue != null;
            }
        }
        /// <summary>
        /// Base value
        /// </summary>
        public Value<T> BaseValue { get; private set; } = null;
        /// <summary>
        /// Is fixed data source
        /// </summary>
        public bool IsFixedDataSource
        {
            get
            {
                return _IsFixedDataSource;
            }
            set
            {
                if (SetPropertyValue("IsFixedDataSource", value, ref _IsFixedDataSource))
                {
                    OnSourceChanged();
                    OnValueOutChanged();
                }
            }
        }
        /// <summary>
        /// Value Out
        /// </summary>
        public IOut<T> ValueOut
        {
            get
            {
                // Returns the cached output. Call `GetActualValue` for a freshly computed one.
                return _previousValueOut;
            }
        }
        /// <summary>
        /// Get actual value as out parameter
        /// </summary>
        /// <returns>Value Out</returns>
        public IOut<T> GetActualValue()
        {
            // Under the formula source, the evaluator's result goes through `GetTypedValue`
            // conversion and defaulting. Either result then passes through `CoerceValueOut`.
            return CoerceValueOut(Source == SourceEnum.Data ? GetDataValue() : GetFormulaValue());
        }
        /// <summary>
        /// Item Path collection
        /// </summary>
        public IList<Paths.ItemPath> ItemPathCollection
        {
            get
            {
                return FormulaEvaluator.ItemPathCollection;
            }
        }
        /// <summary>
        /// Formula parts
        /// </summary>
        public IList<object> FormulaParts
        {
            get
            {
                return FormulaEvaluator.FormulaParts;
            }
        }
        /// <summary>
        /// Value Out changed
        /// </summary>
        public event ValueOutChangedEventHandler ValueOutChanged;
        /// <summary>
        /// Clone value data
        /// </summary>
        /// <returns></returns>
        public T GetClonedFormulaData()
        {
            // Structure results are deep-copied with `StructureHelper.Copy` so the caller cannot
            // change the evaluator's object. Other types are returned as they are.
            var data = GetFormulaValue().Data;

            return isStructureData && data != null ? (T)(object)ComponentModel.StructureHelper.Copy((ComponentModel.IStructure)data) : data;
        }
        /// <summary>
        /// Clone value data
        /// </summary>
        /// <returns></returns>
        public T GetClonedData()
        {
            // Used when a derived value copies from its base, so the two never share one structure
            // object.
            return isStructureData && _Data != null ? (T)(object)ComponentModel.StructureHelper.Copy((ComponentModel.IStructure)_Data) : _Data;
        }
        /// <summary>
        /// Get base source
        /// </summary>
        /// <returns>Source</returns>
        public SourceEnum GetBaseSource()
        {
            // Ignores the fixed flag, which lets `GetXml` save a formula source even while data is
            // forced.
            return _Source;
        }
        /// <summary>
        /// Get value expression
        /// </summary>
        /// <returns>Value expression</returns>
        public IEnumerable<Out<Formula.DataExpression>> GetFormulaExpression()
        {
            return FormulaEvaluator.FormulaExpression;
        }
        /// <summary>
        /// Get value by formula
        /// </summary>
        /// <returns>Value out</returns>
        public Out<T> GetFormulaValue()
        {
            return GetTypedValue(FormulaEvaluator.GetActualValue());
        }
        /// <summary>
        /// Get data value
        /// </summary>
        /// <returns>Value out</returns>
        public Out<T> GetDataValue()
        {
            // When `T` is a value type `_Data` is never null, so the default is used only for
            // reference types.
            return new Out<T>(_Data == null ? _DefaultValueData : _Data);
        }
        /// <summary>
        /// Coerce value out
        /// dependency value changes and containers changes sends event changes
        /// </summary>
        /// <param name="valueOut">Before pass value out</param>
        /// <returns>Result value out</returns>
        protected virtual IOut<T> CoerceValueOut(IOut<T> valueOut)
        {
            // Override hook applied to every computed output, including the one computed in the
            // constructor.
            return valueOut;
        }

        private void OnSourceChanged()
        {
            // `SetProperty` compares the effective source with `_PreviousSource`, so a call that
            // changes nothing visible stays silent.
            SetProperty("Source", Source, ref _PreviousSource);
        }

        private void SetFormula(string formula)
        {
            // Detaches this value's handlers from the old evaluator, but leaves an evaluator
            // shared with `BaseValue` open for the base.
            if (FormulaEvaluator != Paths.ItemFormula.Empty)
            {
                FormulaEvaluator.ValueOutChanged -= ItemFormula_ValueOutChanged;
                FormulaEvaluator.FormulaChanged -= ItemFormula_FormulaChanged;

                if (BaseValue == null || !ReferenceEquals(BaseValue.FormulaEvaluator, FormulaEvaluator))
                    FormulaEvaluator.Close();
            }

            FormulaEvaluator = Paths.ItemFormula.Empty;

            var length = formula != null ? formula.Length : 0;

            if (length > 0)
            {
                // An evaluator is shared with the base when the formula text is equal. Otherwise
                // the text picks the kind: "{Pump.Flow}" has its first '}' at index 10, equal to
                // length 11 minus 1, so it becomes an `ItemPath` for "Pump.Flow". In "{a}+{b}" the
                // first '}' is at index 2, so it becomes an `ItemFormula`.
                if (BaseValue != null && BaseValue.Formula == formula)
                    FormulaEvaluator = BaseValue.FormulaEvaluator;
                else
                    if (formula[0] == '{' && formula.IndexOf('}') == length - 1)
                    FormulaEvaluator = new Paths.ItemPath(_ContextTarget, formula.Substring(1, length - 2));
                else
                    FormulaEvaluator = new Paths.ItemFormula(_ContextTarget, formula);

                // Only real evaluators are subscribed, which matches the `Empty` check on detach.
                FormulaEvaluator.ValueOutChanged += ItemFormula_ValueOutChanged;
                FormulaEvaluator.FormulaChanged += ItemFormula_FormulaChanged;
            }
        }

        private Out<T> GetTypedValue(IOut valueOut)
        {
            var value = valueOut.Data;
            // A null value fails the `is` test and goes to the converter, which then returns null
            // and is replaced by the default.
            if (value is T)
            {
                var data = (T)value;
                return new Out<T>(data == null ? _DefaultValueData : data, valueOut.Error);
            }

            T converted;
            var isValid = ConvertionHelper.TryConvert(value, out converted);

            // An error carried by the evaluator takes precedence. A conversion error is added only
            // when the evaluator reported none and `TryConvert` failed. For example, `T` = `int`
            // with "x" yields the default value with a conversion error.
            return new Out<T>(converted == null ? _DefaultValueData : converted, valueOut.Error ?? (!isValid ? ValueConvertionError.Default : null));
        }

        /// <summary>
        /// On value out changed
        /// </summary>
        protected IOut OnValueOutChanged(IOut<T> valueOut = null)
        {
            // Callers without a ready value get a freshly computed one.
            if (valueOut == null)
                valueOut = GetActualValue();

            // Structure outputs are always re-announced because the same object may have changed
            // in place. Other outputs are announced only when they differ from the last published
            // one.
            if (isStructureData || !Equals(valueOut, _previousValueOut))
            {
                _previousValueOut = valueOut;

                // Listeners of `ValueOutChanged` are notified before "ValueOut" property
                // listeners.
                if (ValueOutChanged != null)
                    ValueOutChanged(this, new ValueOutArgs(valueOut));

                OnPropertyChanged("ValueOut");
            }

            return valueOut;
        }

        /// <summary>
        /// Read from xml
        /// </summary>
        /// <param name="element">XML element</param>
        /// <param name="mode">Serialize mode</param>
        public void SetXml(XElement element, XSerializableMode mode)
        {
            // Two layouts are read. Without a "Data" child the element itself holds the data, the
            // formula is cleared and the source is `Data`. With a "Data" child, "Formula" and the
            // "Source" attribute are read too, and any attribute text other than "Formula" means
            // `Data`.
            var data = element.Element("Data");

            if (data == null)
            {
                Data = XMLHelper.FromXmlData<T>(element);
                Formula = "";
                Source = SourceEnum.Data;
            }
            else
            {
                Data = XMLHelper.FromXmlData<T>(data);
                // The formula is set before the source, so switching to the formula source
                // evaluates the new formula rather than the old one.
                Formula = XMLHelper.GetDataOrDefault<string>(element, "Formula", "");
                Source = XMLHelper.GetAttributeDataOrDefault<string>(element, "Source", "Data") == "Formula" ? SourceEnum.Formula : SourceEnum.Data;
            }
        }
        /// <summary>
        /// Write to xml
        /// </summary>
        /// <param name="mode">Serialize mode</param>
        /// <returns>XML data</returns>
        public XElement GetXml(XSerializableMode mode)
        {
            var element = new XElement("Value");

            // Uses the raw source, so a fixed data source does not lose a saved formula choice.
            var isFormulaSource = GetBaseSource() == SourceEnum.Formula;

            var isEmptyFormula = string.IsNullOrEmpty(Formula);

            var xData = XMLHelper.ToXmlData(Data);

            // The compact form is written only for a data source with no formula. `SetXml` reads
            // it back through its branch for a missing "Data" child.
            if (!isFormulaSource && isEmptyFormula)
            {
                if (xData != null)
                    element.Add(xData);
            }
            else
            {
                if (isFormulaSource)
                    element.Add(new XAttribute("Source", "Formula"));

                // The wrapper is always written in this layout, even when the data is null,
                // because its presence tells `SetXml` which layout to read.
                element.Add(new XElement("Data", xData));

                if (!isEmptyFormula)
                    element.Add(new XElement("Formula", Formula));
            }

            return element;
        }

        private void NodeManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only "Container" changes move the context. Other properties of the manager are
            // ignored.
            if (e.PropertyName == "Container")
                ContextTarget = _NodeManager.Container;
        }
        private void BaseValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // While `IgnoreBaseValue` is set, base changes are not mirrored, and clearing the flag
            // later does not replay them.
            if (!IgnoreBaseValue)
            {
                switch (e.PropertyName)
                {
                    case "Source":
                        Source = BaseValue.Source;
                        break;
                    case "Data":
                        // The data is cloned so this value never holds the base's structure
                        // object.
                        Data = BaseValue.GetClonedData();
                        break;
                    case "Formula":
                        Formula = BaseValue.Formula;
                        break;
                }
            }
        }

        private void Data_StructureChanged(object sender, EventArgs e)
        {
            // An edit inside the structure object keeps the same reference, so the `Data` setter
            // would not announce it. This handler announces it instead.
            OnPropertyChanged("Data");
            if (Source == SourceEnum.Data)
                OnValueOutChanged();
        }
        private void ItemFormula_ValueOutChanged(object sender, ValueOutArgs e)
        {
            // The value pushed by the evaluator is converted directly rather than recomputed.
            if (Source == SourceEnum.Formula)
                OnValueOutChanged(GetTypedValue(e.ValueOut));
        }
        private void ItemFormula_FormulaChanged(object sender, Paths.NodePathChangedArgs e)
        {
            OnPropertyChanged("Formula");
            if (Source == SourceEnum.Formula)
                OnValueOutChanged();
        }
        #region IClosable members

        /// <summary>
        /// Is value closed
        /// </summary>
        public bool Closed { get; private set; } = false;

        /// <summary>
        /// Close value
        /// </summary>
        public void Close()
        {
            // `Closed` makes repeated calls do nothing.
            if (!Closed)
            {
                _ContextTarget = null;
                
                if (_ValueManager != null)
                {
                    _ValueManager.Close();
                    _ValueManager = null;
                }

                if (_NodeManager != null)
                {
                    _NodeManager.PropertyChanged -= NodeManager_PropertyChanged;
                    _NodeManager = null;
                }

                // Runs while `BaseValue` is still set, so an evaluator shared with the base is
                // detached but not closed. Clearing `BaseValue` first would close the base's
                // evaluator.
                SetFormula(null);

                if (BaseValue != null)
                {
                    BaseValue.PropertyChanged -= BaseValue_PropertyChanged;
                    BaseValue = null;
                }

                // Passing through the setter drops the `StructureChanged` subscription on the old
                // data object.
                Data = default(T);
                _previousValueOut = null;

                _DefaultValueData = default(T);

                Closed = true;
            }
        }

        #endregion
    }
}
