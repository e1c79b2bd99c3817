/*
 * Selects a SchemeItem either from its own SchemeGroup limiter or from the scheme templates of the
 * root container it sits under. UserSchemes follows the node's position in the hierarchy and moves
 * its CollectionChanged subscription when replaced. Both a replacement and any change in that
 * collection raise OnValueOutChanged. ConvertToExistItem looks the Id up in UserSchemes first, so
 * a template with the same Id wins over a limiter item.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    using Ralvevel.Frameworks.Relay.Models.Schemes;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Limiters;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
    using System.Collections.Specialized;
    using System.ComponentModel.Composition;

    [Export(typeof(Node))]
    public partial class SchemeUnit : EnumItemBaseUnit<SchemeItem>
    {
        public SchemeUnit()
            : this(null) { }

        #region Fields

        SchemeGroup _UserSchemes;

        #endregion Fields

        #region Properties

        public SchemeGroup UserSchemes
        {
            get { return _UserSchemes; }
            private set
            {
                // The old collection is unhooked before the new one is hooked, so only the current
                // collection notifies this unit.
                if (_UserSchemes != value)
                {
                    if (_UserSchemes != null)
                        _UserSchemes.CollectionChanged -= UserSchemes_CollectionChanged;
                    _UserSchemes = value;
                    if (_UserSchemes != null)
                        _UserSchemes.CollectionChanged += UserSchemes_CollectionChanged;
                    OnPropertyChanged(nameof(UserSchemes));
                    OnValueOutChanged();
                }
            }
        }

        #endregion Properties

        #region Methods

        public override void UpdateLocalization()
        {
            base.UpdateLocalization();

            // Scheme items in the limiter refresh their own localization as well; other node types
            // are skipped.
            foreach (Node item in EnumLimiter)
            {
                if (item is SchemeItem schemeItem)
                    schemeItem.UpdateLocalization();
            }
        }

        protected override void OnHierarchicalPositionCurrentChanged(ref NodeHierarchicalPositionChangedArgs args)
        {
            base.OnHierarchicalPositionCurrentChanged(ref args);

            // When the root isn't an ITestableContainer, UserSchemes becomes null and the old
            // subscription is dropped.
            var rootContainer = GetRoot() as ITestableContainer;

            UserSchemes = rootContainer?.SchemeTemplates;
        }

        protected override EnumLimiter CreateLimiter(string id, LocalString description)
        {
            return new SchemeGroup(id, description);
        }

        protected override SchemeItem ConvertToExistItem(SchemeItem data)
        {
            // Unlike the base version, hidden items are not filtered out here.
            return data == null
                ? null
                : (_UserSchemes?[data.Id] as SchemeItem) ?? _EnumLimiter[data.Id] as SchemeItem;
        }

        private void UserSchemes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnValueOutChanged();
        }

        #endregion Methods
    }
}
