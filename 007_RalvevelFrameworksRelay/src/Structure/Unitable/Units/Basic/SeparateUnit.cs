/*
 * Marks the start of a group inside its parent: each IUnit that follows it, up to the next
 * SeparateUnit, becomes a sibling it owns. Nothing is tracked until UpdateGroup runs, which the
 * group property getters call on first read. From then on, the parent's CollectionChanged event
 * rescans the siblings, and each sibling's IsActive and IsEditable changes recompute
 * IsVisibleGroup and IsActiveGroup. When either flag changes, the parent is told through
 * IUnitableGroupManager. Its own string data is written to XML as a short default marker while it
 * still equals the constructor value.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    [System.ComponentModel.Composition.Export(typeof(Node))]
    public class SeparateUnit : Unit<LocalStringData>, IUnitableGroup
    {
        #region fields
        /// <summary>
        /// Units owned by this separator, in the same order as they follow it in the parent;
        /// UpdateSiblingItems relies on that order to find the first mismatch.
        /// </summary>
        protected readonly System.Collections.Generic.List<IUnit> _SiblingItems = new System.Collections.Generic.List<IUnit>();

        /// <summary>
        /// Stays false until UpdateGroup runs, so parent changes before then neither subscribe to
        /// any parent nor touch the sibling list.
        /// </summary>
        private bool _IsGroupInitialized;
        private SeparateUnit _SiblingSeparator;
        private bool _IsActiveGroup;
        private bool _IsVisibleGroup;
        private bool _IsFirstActiveGroup;

        #endregion

        #region constructor
        public SeparateUnit()
            : this(null, null, null, null)
        {
        }
        public SeparateUnit(string id, LocalString description = null, LocalString descriptionExtended = null, LocalStringData data = null)
            : base(id, description ?? BaseLocalization.Unit.Separate(), descriptionExtended, true, data)
        {

            IsEditable.Data = false;
            IsActiveDisabled.Data = true;
        }

        protected override void OnParentChanging(Node oldParent, Node newParent)
        {
            // Before UpdateGroup has run, reparenting is ignored; UpdateGroup later starts from
            // whatever Parent is at that time.
            if (_IsGroupInitialized) UpdateState(oldParent, newParent);
        }
        protected override void SetUserXmlValueData(XElement element)
        {
            base.SetUserXmlValueData(element);

            var dataElement = element.Element("Data");

            // A Data child carrying a Default attribute, or a DefaultData attribute on the element
            // itself when there is no Data child, means the stored value equaled the constructor
            // value, so the user value is restored from it; this is the reverse of
            // GetUserXmlValueData.
            if ((dataElement == null && element.Attribute("DefaultData") != null)
                || (dataElement != null && dataElement.Attribute("Default") != null))
                _UserValue.Data = _ConstructorValue.Data;
        }
        protected override XObject[] GetUserXmlValueData()
        {
            var array = base.GetUserXmlValueData();

            // While the user value still equals the constructor value, the text itself is not
            // stored. Either the whole output is replaced by a single DefaultData attribute, when
            // no Data element was produced, or the Data element's child nodes are replaced by a
            // Default attribute.
            if (EqualsHelper.IsEqualsObjects(_UserValue.Data, _ConstructorValue.Data))
            {
                var dataElement = array.OfType<XElement>().FirstOrDefault(x => x.Name == "Data");
                if (dataElement == null)
                    return new XObject[] { new XAttribute("DefaultData", ConvertionHelper.ConvertToString(true)) };
                else
                    dataElement.ReplaceNodes(new XAttribute("Default", ConvertionHelper.ConvertToString(true)));
            }

            return array;
        }

        protected override bool HasDefaultValueData()
        {
            return true;
        }
        protected override LocalStringData CoerceSetData(LocalStringData value)
        {
            // Null is turned into an empty LocalStringData, so the data is not null after
            // coercion.
            return value ?? new LocalStringData();
        }

        private static void UpdateGroupManager(Node parent)
        {
            (parent as IUnitableGroupManager)
                ?.UpdateGroupManager();
        }
        /// <summary>
        /// Unhooks from the old parent and lets its group manager refresh, hooks the new parent's
        /// CollectionChanged, then rescans. With no new parent, the first-active flag is cleared
        /// and the rescan removes every sibling, because Parent is then null.
        /// </summary>
        private void UpdateState(Node oldParent, Node newParent)
        {
            if (oldParent != null)
            {
                oldParent.CollectionChanged -= Parent_CollectionChanged;
                UpdateGroupManager(oldParent);
            }
            if (newParent != null)
                newParent.CollectionChanged += Parent_CollectionChanged;
            else
                IsFirstActiveGroup = false;

            UpdateSiblingItems();
        }
        private void AddSiblingItem(IUnit target)
        {
            // Subscribes to the unit's changes and sets this separator as its GroupOwner;
            // RemoveSiblingItem undoes each of these steps, so the two have to stay paired.
            target.IsActiveChanged += SiblingItem_IsActiveChanged;
            target.IsEditable.ValueOutChanged += SiblingItemIsEditable_ValueOutChanged;
            target.GroupOwner = this;
            _SiblingItems.Add(target);
        }
        private void RemoveSiblingItem(IUnit target)
        {
            target.IsActiveChanged -= SiblingItem_IsActiveChanged;
            target.IsEditable.ValueOutChanged -= SiblingItemIsEditable_ValueOutChanged;
            target.GroupOwner = null;
            _SiblingItems.Remove(target);
        }
        /// <summary>
        /// Walks the parent from the node after this separator up to the next SeparateUnit,
        /// comparing each IUnit with the tracked list by position. At the first mismatch the
        /// tracked list is cut there and every later unit is re-added. Example: parent [this, A, B,
        /// S2] with an empty list adds A and B. If B is then removed, A matches position 0, S2
        /// stops the scan at count 1, and the trailing loop drops B.
        /// </summary>
        private void UpdateSiblingItems()
        {
            var isChanged = false;

            var parent = Parent;
            var parentIndex = 0;

            if (parent != null)
            {
                var parentCount = parent.Count;
                // The scan starts right after this separator's own index in the parent.
                var parentIndexSibling = parent.IndexOf(this) + 1;

                int index;
                var siblingsIndex = 0;
                for (index = parentIndexSibling; index < parentCount; index++)
                {
                    var node = parent[index] as IUnit;
                    // Nodes that are not IUnit are skipped and do not count toward the
                    // position.
                    if (node == null)
                        continue;

                    if (node is SeparateUnit)
                    {
                        // The next separator ends this group and is kept in _SiblingSeparator.
                        _SiblingSeparator = node as SeparateUnit;
                        break;
                    }
                    else
                    {
                        if (!isChanged)
                        {
                            var siblingsCount = _SiblingItems.Count;
                            var siblingsPosition = siblingsIndex;

                            // Once one position differs, isChanged stays true and all later units
                            // are added without comparison.
                            if (siblingsPosition >= siblingsCount || node != _SiblingItems[siblingsPosition])
                            {
                                for (int i = siblingsCount - 1; i >= siblingsPosition; i--)
                                {
                                    RemoveSiblingItem(_SiblingItems[i]);
                                }

                                isChanged = true;
                            }
                        }

                        if (isChanged)
                            AddSiblingItem(node);

                        siblingsIndex++;
                    }
                }

                // Number of units scanned. Anything still listed past this count lies beyond the
                // group and is removed below. With no parent it stays 0, so every sibling is
                // removed.
                parentIndex = siblingsIndex;
            }

            for (int i = _SiblingItems.Count - 1; i >= parentIndex; i--)
            {
                RemoveSiblingItem(_SiblingItems[i]);
                isChanged = true;
            }

            if (isChanged)
                OnIsActiveGroupChanged();
        }
        /// <summary>
        /// IsVisibleGroup is true when any sibling's IsEditable output has a value, and
        /// IsActiveGroup is true when any such sibling is also active; with no siblings, both are
        /// false. The parent's group manager is notified only when one of the setters reports a
        /// change.
        /// </summary>
        private void OnIsActiveGroupChanged()
        {
            var isVisibleChanged = SetPropertyValue("IsVisibleGroup",
                !_SiblingItems.TrueForAll(x => !x.IsEditable.ValueOut.Data.HasValue), ref _IsVisibleGroup);

            var isActiveChanged = SetPropertyValue("IsActiveGroup",
                !_SiblingItems.TrueForAll(x => !x.IsActive || !x.IsEditable.ValueOut.Data.HasValue), ref _IsActiveGroup);

            if ((isVisibleChanged || isActiveChanged))
                UpdateGroupManager(Parent);
        }

        private void Parent_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateSiblingItems();
        }
        private void SiblingItem_IsActiveChanged(object sender, System.EventArgs e)
        {
            OnIsActiveGroupChanged();
        }
        private void SiblingItemIsEditable_ValueOutChanged(object sender, ValueOutArgs e)
        {
            OnIsActiveGroupChanged();
        }

        #endregion

        #region property
        public bool IsActiveGroup
        {
            get
            {
                // Each group getter calls UpdateGroup first, so reading any of them starts
                // tracking lazily.
                UpdateGroup();
                return _IsActiveGroup;
            }
        }

        public bool IsVisibleGroup
        {
            get
            {
                UpdateGroup();
                return _IsVisibleGroup;
            }
        }
        public bool IsFirstActiveGroup
        {
            get
            {
                UpdateGroup();
                return _IsFirstActiveGroup;
            }
            set
            {
                SetProperty("IsFirstActiveGroup", value, ref _IsFirstActiveGroup);
            }
        }

        #endregion

        #region methods
        public void UpdateGroup()
        {
            if (!_IsGroupInitialized)
            {
                // The flag is set before UpdateState so that property reads raised while it runs
                // do not start a second initialization, and later parent changes go through
                // OnParentChanging.
                _IsGroupInitialized = true;
                UpdateState(null, Parent);
            }
        }
        #endregion
    }
}
