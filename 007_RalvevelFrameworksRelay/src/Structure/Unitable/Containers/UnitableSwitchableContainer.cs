using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Xml;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Ralvevel.Frameworks.Relay.Models.Schemes;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using Ralvevel.Frameworks.Relay.Text;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    /// <summary>
    /// Представляет контейнер, который может изменять свое содержание в пользовательском режиме.
    /// Свойство <see cref="UnitableSwitchableContainer.IsEditableContent"/> определяет поведение контейнера в пользовательском режиме:
    /// true - содержимое контейнера доступно для редактирования в пользовательском режиме, false - содержимое контейнера копируется из инициализированного конструктором контейнера, null - содержимое контейнера дополняется из коллекции шаблонов в зависимости от профиля синхронизатора, который необходим контейнеру.
    /// </summary>
    public abstract class UnitableSwitchableContainer : UnitableContainer
    {
        /// <summary>
        /// Built lazily on the first constructor-mode or editable request for templates and kept
        /// for the life of the container, so later changes to the template types are not picked up.
        /// </summary>
        private IList<Node> _GlobalTemplates;
        /// <summary>
        /// Read-only wrapper over DefaultContent, created once; being a view, it reflects later
        /// additions to DefaultContent without being rebuilt.
        /// </summary>
        private IList<Node> _DefaultContentTemplates;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="UnitableSwitchableContainer"/>.
        /// </summary>
        public UnitableSwitchableContainer() : this(null) { }

        #region Свойства и коллекции

        /// <summary>
        /// Content fixed by the constructor; it is the live collection in constructor mode and,
        /// when IsEditableContent is false, in user mode too.
        /// </summary>
        private readonly List<Node> DefaultContent = new List<Node>();
        /// <summary>
        /// User-mode content for the editable (true) and template (null) modes; kept separate so
        /// switching modes never loses what the user added.
        /// </summary>
        private readonly List<Node> CachedContent = new List<Node>();

        /// <summary>
        /// Коллекция соответствий синхронизаторов
        /// пользовательской коллекции <see cref="CachedContent"/> к копии из инициализированной конструктором коллекции <see cref="DefaultContent"/>.
        /// </summary>
        protected readonly Dictionary<Node, Node> TemplateSelector = new Dictionary<Node, Node>();

        #endregion

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="UnitableSwitchableContainer"/> 
        /// для указанных идентификатора, описания, расширенного описания и флагов переключения и изменения содержания и наследуемого типа с возможностью хранения узлов типов
        /// по умолчанию и дочерних контейнеров типов по умолчанию.
        /// </summary>
        /// <param name="id">Идентификатор контейнера, уникально представляющий данный формат и неизменяемый в процессе жизни контейнера.</param>
        /// <param name="description">Строка-описание контейнера, которая отображается в интерфейсе построителя.</param>
        /// <param name="descriptionExtended">Строка-описание контейнера, которая отображается в интерфейсе построителя при расширенном описании.</param>
        /// <param name="canSwitchContent">Значение, определяющее, может ли контейнер заменять и изменять содержание конструктора.</param>
        /// <param name="isEditableContent">Значение, определяющее, возможно ли заменять и изменять содержание для пользовательского режима. 
        /// true - содержимое контейнера доступно для редактирования в пользовательском режиме, false - содержимое контейнера копируется из инициализированного конструктором контейнера, null - содержимое контейнера дополняется из коллекции шаблонов в зависимости от профиля синхронизатора, который необходим контейнеру.</param>
        /// <param name="nodesType">Базовый тип, которое присваивается коллекции <see cref="Node.NodesType"/>.</param>
        /// <param name="subContainerNodesType">Базовый тип, которое присваивается коллекции <see cref="Node.SubContainerNodesType"/>.</param>
        public UnitableSwitchableContainer(
            string id,
            LocalString description = null,
            LocalString descriptionExtended = null,
            bool canSwitchContent = false,
            bool? isEditableContent = false,
            bool? isEditableSubContainer = false,
            Type[] nodesType = null,
            Type[] subContainerNodesType = null
            ) : base(id, description, descriptionExtended, canSwitchContent, isEditableContent, isEditableSubContainer, nodesType, subContainerNodesType) { }

        #region Методы Xml

        /// <summary>
        /// Rebuilds a user-mode item in template mode: its SourceId must name a node in
        /// DefaultContent, otherwise Node.GetNode finds nothing and the Clone call fails.
        /// </summary>
        private Node CreateContentEvaluator(XElement element, XSerializableMode mode)
        {
            // Templates are looked up only in DefaultContent, so DefaultContent has to be loaded
            // before the user items.
            Node source = Node.GetNode(DefaultContent, element.Attribute("SourceId").Value);
            Node node = (Node)source.Clone();
            // The clone is registered as the key, pointing to its template, so that saving can
            // write SourceId back; Add throws if the same clone is registered twice.
            TemplateSelector.Add(node, source);
            return node;
        }

        /// <summary>
        /// Устанавливает коллекцию узлов текущего контейнера из узла Xml.
        /// </summary>
        /// <remarks>
        /// Если <see cref="UnitableSwitchableContainer.IsEditableContent"/> == true, то указанный узел Xml будет использоваться в любом режиме сериализации. 
        /// Если <see cref="UnitableSwitchableContainer.IsEditableContent"/> == false, то указанный узел Xml будет использоваться в режиме <see cref="Xml.XSerializableMode.System"/>, в иных случаях в полученной коллекции нет необходимости. 
        /// Если <see cref="UnitableSwitchableContainer.IsEditableContent"/> == null, то указанный узел Xml будет использоваться в режиме <see cref="Xml.XSerializableMode.System"/> для изначально сконструированных элементов.
        /// </remarks>
        /// <param name="element">Представляет узел Xml, элементы которого сопоставляются с коллекцией Items.</param>
        /// <param name="mode">Представляет значение перечисления, используемое при сериализации и десериализации.</param>
        protected override void SetItemsXml(XElement element, XSerializableMode mode)
        {
            // In editable mode the element is applied in every serialization mode, and
            // Mode.Evaluate(false, ...) runs the load with the constructor flag off, so the items
            // land in CachedContent.
            if (IsEditableContent == true)
            {
                Mode.Evaluate(false, () =>
                {
                    Content.Clear();
                    Node.SetCollectionXml(Content, element, mode);
                });
            }
            else if (IsEditableContent == false)
            {
                // Content is temporarily pointed at DefaultContent so that SetCollectionXml fills
                // it, then reset to the collection that fits the current mode.
                content = DefaultContent;
                Node.SetCollectionXml(Content, element, mode);
                content = GetActualContent();
            }
            else
            {
                // Only System mode carries the constructor part, under "Constructor"; it has to
                // load first because user items refer to it through SourceId.
                if (mode == XSerializableMode.System)
                {
                    content = DefaultContent;
                    Node.SetCollectionXml(Content, element.Element("Constructor"), XSerializableMode.System);
                    content = GetActualContent();
                }

                // User items are always loaded into CachedContent in User mode; in System mode
                // they come from the "User" child element, otherwise the whole element holds them.
                content = CachedContent;
                Content.Clear();
                Node.SetCollectionXml(Content, mode == XSerializableMode.System ? element.Element("User") : element, XSerializableMode.User, CreateContentEvaluator);
                content = GetActualContent();
            }
        }

        /// <summary>
        /// Every node here must be in TemplateSelector, otherwise the indexer throws
        /// KeyNotFoundException; the SourceId it writes is what CreateContentEvaluator reads back.
        /// </summary>
        private XElement[] GetInstanceCollectionXml(IList<Node> collection)
        {
            List<XElement> result = new List<XElement>();
            foreach (Node node in collection)
            {
                XElement element = node.GetXml(XSerializableMode.User);
                element.Add(new XAttribute("SourceId", TemplateSelector[node].Id));
                result.Add(element);
            }
            return result.ToArray();
        }

        /// <summary>
        /// The type name is added only to nodes that have a parent, so the matching loader can
        /// recreate the right type.
        /// </summary>
        private static XElement[] GetEditableContentCollectionXml(IList<Node> collection)
        {
            List<XElement> result = new List<XElement>();
            foreach (Node node in collection)
            {
                XElement element = node.GetXml(XSerializableMode.User);
                if (node.Parent != null)
                {
                    element.Add(new XAttribute("Type", node.GetType().FullName));
                }
                result.Add(element);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Получает сериализованный текущий экземпляр контейнера в неразмещенный объект XElement. 
        /// </summary>
        /// <param name="mode">Режим сериализации.</param>
        /// <returns>Неразмещенный объект XElement, представляющий сериализованный текущий экземпляр контейнера.</returns>
        /// <remarks>
        /// При режиме сериализации <see cref="Xml.XSerializableMode.System"/> - если <see cref="UnitableSwitchableContainer.IsEditableContent"/> == true, возвращается коллекция элементов из <see cref="CachedContent"/>; если <see cref="UnitableSwitchableContainer.IsEditableContent"/> == false, возвращается <see cref="DefaultContent"/>; если <see cref="UnitableSwitchableContainer.IsEditableContent"/> == null, возвращается элемент, содержащий коллекцию <see cref="DefaultContent"/>, и коллекция элементов <see cref="CachedContent"/> в режиме пользователя в элементах "Constructor" и "User" соответственно.
        /// При режиме сериализации <see cref="Xml.XSerializableMode.User"/> - если <see cref="UnitableSwitchableContainer.IsEditableContent"/> == true, возвращается коллекция элементов из <see cref="CachedContent"/> с включенной информацией о типе; если <see cref="UnitableSwitchableContainer.IsEditableContent"/> == false, возвращается базовый метод сериализации; 
        /// если <see cref="UnitableSwitchableContainer.IsEditableContent"/> == null - возвращается коллекция элементов из <see cref="CachedContent"/> с включенной информацией о <see cref="TemplateSelector"/> элемента.
        /// </remarks>
        protected override XElement[] GetItemsXml(XSerializableMode mode)
        {
            if (IsEditableContent == true)
            {
                // In editable mode only User serialization adds type info; System mode saves
                // CachedContent the standard way.
                return mode == XSerializableMode.User ? GetEditableContentCollectionXml(CachedContent) : Node.GetCollectionXml(CachedContent, mode);
            }
            if (IsEditableContent == false)
            {
                return base.GetItemsXml(mode);
            }
            // The System layout, with "Constructor" and "User" elements, must match what
            // SetItemsXml expects in template mode.
            return mode == XSerializableMode.System ? new XElement[] {
                new XElement("Constructor", Node.GetCollectionXml(DefaultContent, mode)),
                new XElement("User", GetInstanceCollectionXml(CachedContent))
            } : GetInstanceCollectionXml(CachedContent);
        }

        #endregion

        /// <summary>
        /// При переопределении в производном классе объектизирует переопределение при добавлении элемента.
        /// </summary>
        /// <param name="item">Элемент, добавляемый в коллекцию.</param>
        /// <returns>Объектизированный переопределяемый элемент.</returns>
        protected override Node CoerceAddedItem(Node item)
        {
            Node source = item;
            // In template user mode, adding a template from DefaultContent adds a registered
            // clone, so the template itself never enters the user collection.
            if (!Mode.IsConstructor && IsEditableContent == null && DefaultContent.Contains(item))
            {
                source = (Node)item.Clone();
                TemplateSelector.Add(source, item);
            }
            return base.CoerceAddedItem(source);
        }

        /// <summary>
        /// При переопределении в производном классе возвращает сообщение об ошибке при добавлении/удалении элементов.
        /// </summary>
        /// <param name="oldItems">Старая коллекция удаляемых элементов.</param>
        /// <param name="newItems">Новая коллекция добавляемых элементов.</param>
        /// <returns>Сообщение об ошибке при добавлении/удалении элементов.</returns>
        protected override string ValidateOperation(Node[] oldItems, Node[] newItems)
        {
            string result = null;

            if (!Mode.IsConstructor)
            {
                if (IsEditableContent == false)
                {
                    result = "Изменение дочерних элементов в режиме пользователя для элемента с фиксированным содержимым невозможно.";
                }
                else if (IsEditableContent == null)
                {
                    // An item counts as allowed if it is a template or a clone already registered
                    // in TemplateSelector.
                    if (newItems.Any(x => !DefaultContent.Contains(x) && !TemplateSelector.ContainsKey(x)))
                    {
                        result = "В пользовательском режиме возможно только добавление элементов из коллекции шаблонов";
                    }
                }
            }

            return result ?? base.ValidateOperation(oldItems, newItems);
        }

        /// <summary>
        /// При переопределении в производном классе обрабатывает изменение элементов коллекции.
        /// </summary>
        /// <param name="oldItems">Старая коллекция удаляемых элементов.</param>
        /// <param name="newItems">Новая коллекция добавляемых элементов.</param>
        protected override void OnItemsChanged(Node[] oldItems, Node[] newItems)
        {
            base.OnItemsChanged(oldItems, newItems);

            if (!Mode.IsConstructor)
            {
                if (IsEditableContent == null)
                {
                    // Removed clones drop their template link so TemplateSelector does not keep
                    // nodes that left the collection.
                    Array.ForEach(oldItems, x => TemplateSelector.Remove(x));
                }
            }
        }

        /// <summary>
        /// Обрабатывает событие перед заполнением текущего объекта из шаблона.
        /// </summary>
        /// <remarks>Подготовка к заполнению на этапе инициализации.</remarks>
        protected override void OnBeforeFillTemplate()
        {
            // Content must point to the collection for the current mode before a template fills
            // it.
            content = GetActualContent();
        }

        /// <summary>
        /// Получает коллекцию узлов, поддерживаемых данным контейнером, при выполнении конструирования или пользовательского режима.
        /// </summary>
        /// <returns>Коллекция узлов.</returns>
        /// <remarks>
        /// Если <see cref="IsEditableContent"/> == false и Mode.IsConstructor == false или если <see cref="IsEditableContent"/> == true и Mode.IsConstructor == true, возвращается пустая коллекция;
        /// если <see cref="IsEditableContent"/> == null и Mode.IsConstructor == false, возвращается коллекция <see cref="DefaultContent"/>;
        /// в иных случаях возвращается глобальная коллекция.
        /// </remarks>
        protected override IList<Node> GetNodeTemplates()
        {
            if (IsEditableContent.HasValue)
            {
                // Empty when content is fixed in user mode, or editable in constructor mode where
                // the constructor content is always an empty new list.
                if (!Mode.IsConstructor && !IsEditableContent.Value || Mode.IsConstructor && IsEditableContent.Value)
                {
                    return _EmptyNodeTemplates;
                }
            }
            else if (!Mode.IsConstructor)
            {
                if (_DefaultContentTemplates == null)
                {
                    _DefaultContentTemplates = DefaultContent.AsReadOnly();
                }
                return _DefaultContentTemplates;
            }

            if (_GlobalTemplates == null)
            {
                IList<Type> types = GetTemplatesType();
                if (types == null)
                {
                    _GlobalTemplates = _EmptyNodeTemplates;
                }
                else
                {
                    switch (types.Count)
                    {
                        case 0:
                            // An empty type list means every instance of the container's base node
                            // type.
                            _GlobalTemplates = NodeFactory.GetInstancesByType(GetNodesBaseType());
                            break;

                        case 1:
                            _GlobalTemplates = NodeFactory.GetInstancesByType(types[0]);
                            break;

                        default:
                            _GlobalTemplates = NodeFactory.GetInstancesByTypes(types);
                            break;
                    }
                }
            }
            return _GlobalTemplates;
        }

        /// <summary>
        /// Обрабатывает изменение значения свойства <see cref="IsEditableContent"/>.
        /// </summary>
        protected override void OnIsEditableContentChanged(bool? value)
        {
            if (IsEditableContent == null)
            {
                // Switching to template mode drops user items that have no template link, since
                // they could not be saved with a SourceId; i-- makes up for the removal so the
                // next item is not skipped.
                for (int i = 0; i < CachedContent.Count; i++)
                {
                    if (!TemplateSelector.ContainsKey(CachedContent[i]))
                    {
                        CachedContent.RemoveAt(i--);
                    }
                }
            }
            // NodeTemplates depends on the same flags, so it has to be re-announced after the
            // content switches.
            SwitchContent();
            OnPropertyChanged(nameof(NodeTemplates));
        }

        /// <summary>
        /// Обрабатывает изменение режима текущего экземпляра.
        /// </summary>
        protected override void Mode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsConstructor")
            {
                SwitchContent();
                OnPropertyChanged(nameof(NodeTemplates));
            }
        }

        /// <summary>
        /// При переопределении в производном классе добавляет копию указанного узла к коллекции.
        /// </summary>
        /// <param name="node">Копируемый узел.</param>
        /// <param name="setData">Сгенерировать значение по умолчанию, если это допустимо для данного узла в текущем режиме.</param>
        /// <returns>Копия указанного узла.</returns>
        protected override Node AddClone(Node node, bool setData)
        {
            Node addedNode;
            if (!Mode.IsConstructor && IsEditableContent == null)
            {
                // The node passed in is used as-is, because CoerceAddedItem clones a template
                // itself.
                addedNode = AddElement(node);
            }
            else if (IsEditableContent == true)
            {
                addedNode = AddElement(NodeFactory.CloneNode(node));
            }
            else
            {
                addedNode = base.AddClone(node, setData);
            }

            if (addedNode != null)
            {
                // Makes the description unique among the other items, for example a second "Name"
                // becomes a unique variant of it.
                addedNode.Description = StringHelper.GenerateUnique(addedNode.Description, this.Where(item => item != addedNode).Select(x => x.Description));
                (addedNode as UnitableContainer)?.GenerateDefault(setData);
            }

            return addedNode;
        }

        #region Вспомогательные методы

        /// <summary>
        /// При переопределении в производном классе получает коллекцию типов с ограничением <see cref="Unit"/>, глобальная коллекция которых наследуется узлами данного контейнера. Если список содержит 1 тип, глобальная коллекция будет заполнена только ссылками на объекты этого типа; если 0 - то всеми ссылками на объекты, реализующие <see cref="Unit"/> в данной сборке; если null, то глобальная коллекция инициализируется пустой коллекцией.
        /// </summary>
        /// <returns>Коллекция типов-ограничений глобальных шаблонов.</returns>
        protected virtual IList<Type> GetTemplatesType()
        {
            return NodesType;
        }

        private void SwitchContent()
        {
            // A Reset is raised only when the collection object itself changes; the count
            // notification is sent only if the size also differs.
            List<Node> oldContent = content;
            content = GetActualContent();
            UpdateHierarchicalPosition();

            if (!object.ReferenceEquals(oldContent, content))
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                if (oldContent.Count != content.Count)
                {
                    OnPropertyChanged(NotifyCollection<Node>.CountString);
                }
            }
        }

        /// <summary>
        /// Maps the editable flag and the mode to a collection; editable content in constructor
        /// mode gets a fresh empty list on each call, so every switch into it reports a Reset.
        /// </summary>
        private List<Node> GetActualContent()
        {
            if (IsEditableContent == true)
            {
                if (!Mode.IsConstructor)
                {
                    return CachedContent;
                }
                return new List<Node>();
            }
            if (IsEditableContent == false)
            {
                return DefaultContent;
            }
            if (!Mode.IsConstructor)
            {
                return CachedContent;
            }
            return DefaultContent;
        }

        #endregion
    }
}
