/*
 * Holds the mode flags of a unit in a tree of nodes and keeps them consistent across that tree.
 * The public setters work only on a root unit. Each change flows down through ForEachChildMode to
 * the managers of child units, which are reached through the context node's children. When the
 * context node is reparented, Context_ParentChanged recomputes the lock parent and copies the new
 * parent's flags, so a subtree takes the modes of the tree it joins. IsLocked and IsUserInstance
 * are derived from the constructor flag and the lock parent, and they are refreshed after either
 * one changes.
 */
using System;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    public class UnitableManagerObject : NotificationBaseObject
    {
        #region Vars

        /// <summary>
        /// The node where SetLockParent stopped climbing, or null when that node is not an
        /// IUnitable. It is also null while Evaluate runs.
        /// </summary>
        private IUnitable _LockParent;
        private Node Context;
        private bool _IsConstructor = true;
        private bool? _IsPlainMode = null;
        private bool _IsExpertMode = true;
        /// <summary>
        /// _IsPrimaryValue is the raw flag that is passed to children. _IsPrimaryValuePrevious is
        /// the masked IsPrimaryValue that was last announced.
        /// </summary>
        private bool _IsPrimaryValue = false;
        private bool _IsPrimaryValuePrevious = false;
        private bool _IsExtendedValueLogic = false;
        /// <summary>
        /// _IsUserInstance and _IsLocked only hold the last values passed to SetProperty; the
        /// getters compute their values fresh each time.
        /// </summary>
        private bool _IsUserInstance = false;
        private bool _IsLocked = false;
        #endregion

        #region Ctor

        public UnitableManagerObject(IUnitable context)
        {
            // The context must also be a Node, because its Parent, its children and its
            // ParentChanged event drive all propagation.
            this.Context = context as Node;
            Context.ParentChanged += Context_ParentChanged;
        }

        #endregion

        #region Properties

        public IUnitable LockParent
        {
            get { return this._LockParent; }
        }

        public bool IsLocked
        {
            // True only when a lock parent exists, that lock parent itself has a parent, and
            // IsUserInstance is false.
            get { return _LockParent != null && _LockParent.Parent != null && !this.IsUserInstance; }
        }

        public bool IsConstructor
        {
            get { return this._IsConstructor; }
            set 
            {
                CheckIsRoot();
                SetIsConstructor(value);
            }
        }

        public bool? IsPlainMode
        {
            get { return this._IsPlainMode; }
            set 
            {
                CheckIsRoot();
                SetIsPlainMode(value);
            }
        }

        public bool IsExpertMode
        {
            get { return this._IsExpertMode; }
            set 
            {
                CheckIsRoot();
                SetIsExpertMode(value);
            }
        }

        public bool IsPrimaryValue
        {
            // The raw flag is masked by extended logic. With _IsPrimaryValue true and
            // _IsExtendedValueLogic false, this returns false.
            get { return _IsExtendedValueLogic && this._IsPrimaryValue; }
            set 
            {
                CheckIsRoot();
                SetIsPrimaryValue(value);
            }
        }

        public bool IsExtendedValueLogic
        {
            get { return this._IsExtendedValueLogic; }
            set
            {
                CheckIsRoot();
                SetIsExtendedValueLogic(value);
                // Switching extended logic can change the masked IsPrimaryValue while the raw flag
                // stays the same. For example, with the raw flag true, turning logic on moves the
                // masked value from false to true, and this call raises the notification.
                SetIsPrimaryValue(_IsPrimaryValue);
            }
        }

        public bool IsUserInstance
        {
            // False whenever constructor mode is on, whatever the parent reports.
            get { return this._IsConstructor == false && IsUserInstanceData(); }
        }

        public event EventHandler IsPrimaryValueChanged;

        public event EventHandler IsExtendedValueLogicChanged;

        public event EventHandler IsConstructorChanged;

        #endregion

        #region Functions

        #region Internal functions

        public bool IsUserInstanceData()
        {
            IUnitable unitable = this.Context.Parent as IUnitable;
            if (unitable == null) return false;

            // The parent's IsEditableContent wins when it is set. When it is null, the result
            // falls back to not being in constructor mode.
            return unitable.IsEditableContent ?? this._IsConstructor == false;
        }

        #endregion

        #region Preprocessing

        /// <summary>
        /// Runs the action with the given constructor mode and no lock parent, so IsLocked is false
        /// while it runs. Both are restored afterwards, also when the action throws.
        /// </summary>
        public void Evaluate(bool isConstructor, Action action)
        {
            bool oldIsConstructor = this.IsConstructor;
            var lkParent = _LockParent;
            _LockParent = null;
            // force is needed because clearing _LockParent changes IsLocked even when the
            // constructor flag does not change. Forcing refreshes IsUserInstance and IsLocked
            // across the subtree.
            SetIsConstructor(isConstructor, true);
            try
            {
                action();
            }
            finally
            {
                _LockParent = lkParent;
                SetIsConstructor(oldIsConstructor, true);
            }
        }

        #endregion


        #region Pivote

        /// <summary>
        /// Walks up while the parent is still an IUnitable and keeps the topmost unit as the lock
        /// parent. It is recomputed whenever the unit itself is reparented; the children keep
        /// theirs, so the parts a block was built with stay locked under it.
        /// </summary>
        private void SetLockParent()
        {
            if (this._LockParent == null)
            {
                // Climbs while the next node up is an IUnitable; the direct parent itself is not
                // tested. Example: for this unit under A under R, where R's parent is not an
                // IUnitable, top moves from A to R and stops, so R becomes the lock parent.
                Node top = Context.Parent;
                while (top != null)
                {
                    Node temp = top.Parent;
                    if (temp is IUnitable == false) break;
                    top = temp;
                }
                _LockParent = top as IUnitable;
            }
        }

        protected void SetIsLocked()
        {
            SetProperty("IsLocked", this.IsLocked, ref this._IsLocked);
            ForEachChildMode(x => x.SetIsLocked());
        }

        protected void SetIsConstructor(bool value, bool force = false)
        {
            // SetIsConstructorBase pushes the flags down first, and one SetIsLocked pass over the
            // subtree follows. That way every IsLocked is computed after all units have their new
            // constructor flag.
            if ((SetIsConstructorBase(value, force)) || force)
                SetIsLocked();
        }

        protected bool SetIsConstructorBase(bool value, bool force = false)
        {
            bool result = SetPropertyValue("IsConstructor", value, ref this._IsConstructor);
            if (result)
            {
                if (this.IsConstructorChanged != null) this.IsConstructorChanged(this, EventArgs.Empty);
                // Children get the default force of false, so the walk stops at a child whose flag
                // already matches.
                ForEachChildMode(x => x.SetIsConstructorBase(value));
            }
            // IsUserInstance depends on the constructor flag and on the parent, so it is refreshed
            // after a change, or when forced after reparenting.
            if (result || force) SetProperty("IsUserInstance", IsUserInstance, ref _IsUserInstance);

            return result;
        }

        protected void SetIsExpertMode(bool value)
        {
            if (SetPropertyValue("IsExpertMode", value, ref this._IsExpertMode))
                ForEachChildMode(x => x.SetIsExpertMode(value));
        }

        protected void SetIsPlainMode(bool? value)
        {
            if (SetPropertyValue("IsPlainMode", value, ref this._IsPlainMode))
                ForEachChildMode(x => x.SetIsPlainMode(value));
        }

        protected void SetIsPrimaryValue(bool value)
        {
            // Enters when the raw flag changes, or when the masked value differs from the last one
            // announced, as happens after extended logic changes.
            if (value != this._IsPrimaryValue || this._IsPrimaryValuePrevious != IsPrimaryValue)
            {
                this._IsPrimaryValue = value;
                ForEachChildMode(x => x.SetIsPrimaryValue(value));
                // Notification fires only when the masked value changes. A raw change while
                // extended logic is off updates the children silently.
                if (IsPrimaryValue != this._IsPrimaryValuePrevious)
                {
                    this._IsPrimaryValuePrevious = IsPrimaryValue;
                    OnPropertyChanged("IsPrimaryValue");
                    if (this.IsPrimaryValueChanged != null) this.IsPrimaryValueChanged(this, EventArgs.Empty);
                }
            }
        }

        private void SetIsExtendedValueLogic(bool value)
        {
            if (SetPropertyValue("IsExtendedValueLogic", value, ref this._IsExtendedValueLogic))
            {
                ForEachChildMode(x => x.SetIsExtendedValueLogic(value));
                if (this.IsExtendedValueLogicChanged != null) this.IsExtendedValueLogicChanged(this, EventArgs.Empty);
            }
        }

        private void ForEachChildMode(Action<UnitableManagerObject> action)
        {
            // Visits only direct children that are IUnitable; each recursive Set call continues
            // the walk downward.
            int count = Context.Count;
            for (int i = 0; i < count; i++)
            {
                IUnitable unitable = Context[i] as IUnitable;
                if (unitable != null) action(unitable.Mode);
            }
        }

        private void CheckIsRoot()
        {
            // Non-root units get values only through propagation. The handler uses the protected
            // setters, which skip this check, because after reparenting the unit is no longer a
            // root.
            if (Context.Parent is IUnitable) throw new InvalidOperationException("Для установки свойства объект должен являтся корнем структуры");
        }

        #endregion
        #endregion

        #region Handlers

        private void Context_ParentChanged(object sender, NodeParentChangedArgs e)
        {
            IUnitable unitable = e.NewParent as IUnitable;
            UnitableManagerObject manager = unitable == null ? null : unitable.Mode;
            _LockParent = null;
            SetLockParent();
            // With no IUnitable parent, the unit keeps its own constructor flag but still forces a
            // refresh, since the new lock parent can change IsLocked.
            SetIsConstructor(manager == null ? this.IsConstructor : manager.IsConstructor, true);
            if (unitable != null)
            {
                SetIsPlainMode(manager.IsPlainMode);
                SetIsExpertMode(manager.IsExpertMode);
                SetIsExtendedValueLogic(manager.IsExtendedValueLogic);
                // Copies the raw field rather than the masked property, and does so after extended
                // logic is set, so the masked value matches the parent's.
                SetIsPrimaryValue(manager._IsPrimaryValue);
            }
        }
        #endregion

    }
}
