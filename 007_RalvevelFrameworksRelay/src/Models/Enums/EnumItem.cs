/*
 * Defines a selectable, hideable enumeration entry that is a Node, read-only by default, and equal
 * to another entry only through its Id. Setting IsSelected raises IsSelectedChanged only when
 * SetPropertyValue reports a change. An identifier change is passed on as StructureChanged, so
 * listeners can react to renames. Clone builds a new item from the Id and copies of both
 * descriptions, so the new item starts with IsSelected and IsHidden false.
 */
using System;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Models.Enums
{
    [Export(typeof(Node))]
    [System.ComponentModel.TypeConverter(typeof(EnumItemTypeConverter))]
    public class EnumItem : Node, IStructure, IEqualsUniversal
    {
        #region Members

        #region Property Accessor Fields

        private bool            _IsSelected;
        private bool            _IsHidden;

        #endregion

        #endregion

        #region Events

        /// <summary>Occurs after IsSelected has changed.</summary>
        public event EventHandler IsSelectedChanged;

        #endregion

        #region Constructors

        public EnumItem()
            : this(null, null, null)
        {
        }

        /// <summary>
        /// A null description falls back to the common localized EnumItem text, and _IsReadOnly is
        /// set after the base constructor runs, which makes plain items read-only.
        /// </summary>
        public EnumItem(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description ?? BaseLocalization.Common.EnumItem(), descriptionExtended)
        {
            _IsReadOnly = true;
        }

        #endregion  

        #region Properties

        public Boolean IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // The event fires only when SetPropertyValue returns true, so assigning the
                // current value again raises nothing.
                if (this.SetPropertyValue("IsSelected", value, ref _IsSelected) && IsSelectedChanged != null)
                    IsSelectedChanged(this, EventArgs.Empty);
            }
        }

        public bool IsHidden
        {
            get { return _IsHidden; }
            set { this.SetProperty("IsHidden", value, ref _IsHidden); }
        }

        #endregion

        #region Methods

        protected override void OnIdentiferChanged()
        {
            base.OnIdentiferChanged();
            OnStructureChanged();
        }

        public override Object Clone()
        {
            return new EnumItem(Id, _Description.Copy(), _DescriptionExtended.Copy());
        }

        #endregion

        #region Event Handlers

        protected virtual void OnStructureChanged()
        {
            if (StructureChanged != null)
                StructureChanged(this, new EventArgs());
        }
                
        /// <summary>Occurs after the structure has changed.</summary>
        public event EventHandler StructureChanged;

        public bool EqualsUniversal(object obj)
        {
            // Compares the Id with obj only when obj is a string. Any other argument becomes null,
            // so the result is false unless Id is null too.
            return Equals(Id, obj as String);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
                return false;
            if (ReferenceEquals(obj, this))
                return true;
            // The runtime types must match exactly, so an EnumItem and a SchemeItem with the same
            // Id are unequal, and the cast below cannot yield null.
            if (!Equals(obj.GetType(), GetType()))
                return false;

            return (obj as EnumItem).Id == Id;
        }

        #endregion
    }
}
