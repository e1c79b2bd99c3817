/*
 * Holds one piece of markup text in two versions, a system version and a user version, and exposes
 * whichever one IsUser selects as Content. The system version can follow another block through
 * DerivedBlock. The user version starts as a copy of the system version and can be put back to it
 * through ResetCommand. Both versions share this block's Context. A formatted display copy of
 * Content is built on first read and dropped whenever the active version changes. Only the user
 * version is written to or read from XML.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Text;
using System;
using System.Windows.Input;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Markup
{
    public class UnitableMarkupBlock : NotificationBaseStructure
    {
        #region Constructors
        /// <summary>
        /// Starts as an empty binder, and the Binder setter swaps null for a new empty one, so
        /// readers never get null.
        /// </summary>
        private UnitableMarkupBinder _Binder = UnitableMarkupBinder.Empty();
        /// <summary>
        /// The system content is only set when one is passed in; otherwise the SystemContent getter
        /// creates it empty on first read.
        /// </summary>
        public UnitableMarkupBlock(Node context, RichFormatedText systemContent = null)
        {
            _Context = context;
            if (systemContent != null) SetSystemContent(systemContent);
        }
        #endregion

        #region Properties
        private UnitableMarkupBlock _DerivedBlock;
        public UnitableMarkupBlock DerivedBlock
        {
            get { return _DerivedBlock; }
            set
            {
                if (_DerivedBlock != value)
                {
                    // The change handler is passed along so that later structure changes of the
                    // derived block can reach DerivedBlock_StructureChanged.
                    StructureHelper.SetValue(ref _DerivedBlock, DerivedBlock_StructureChanged, value, null);
                    // The system version takes the derived block's active Content as soon as it is
                    // linked. Clearing the link keeps the last copied text.
                    if (value != null)
                        SystemContent = value.Content;

                    OnPropertyChanged("DerivedBlock");
                }
            }
        }
        private Node _Context;
        public Node Context
        {
            get { return _Context; }
            set
            {
                if (this.SetPropertyValue("Context", value, ref _Context))
                {
                    // Both versions are updated, not just the active one, so switching IsUser
                    // later still gives text bound to the current node. Reading these properties
                    // may create the versions lazily.
                    SystemContent.Context = _Context;
                    UserContent.Context = _Context;
                    UpdateContentFormated();
                }
            }
        }
        public UnitableMarkupBinder Binder
        {
            get { return _Binder; }
            set { this.SetProperty<UnitableMarkupBinder>("Binder", value ?? UnitableMarkupBinder.Empty(), ref _Binder); }
        }
        private bool _IsUser = false;
        public bool IsUser
        {
            get { return _IsUser; }
            // OnContentPartChanged gets the new IsUser value, so its check always matches here and
            // Content, the formatted copy and the structure change are all raised.
            set { if (this.SetPropertyValue("IsUser", value, ref _IsUser))OnContentPartChanged(value, true); }
        }
        private RichFormatedText _UserContent;
        public RichFormatedText UserContent
        {
            get
            {
                // On first read the user version is seeded from the system version by
                // ResetCommandEval, which goes through the setter and so raises change
                // notifications.
                if (_UserContent == null)
                    ResetCommandEval();
                return _UserContent;
            }
            set
            {
                if (_UserContent != value)
                {
                    SetUserContent(value);
                    OnPropertyChanged("UserContent");
                    OnContentPartChanged(true, true);
                }
            }
        }
        private RichFormatedText _SystemContent = null;
        public RichFormatedText SystemContent
        {
            get
            {
                // SetSystemContent(null) goes through ParseContent, which builds an empty text
                // bound to Context.
                if (_SystemContent == null)
                    SetSystemContent(null);
                return _SystemContent;
            }
            set
            {
                if (_SystemContent != value)
                {
                    SetSystemContent(value);
                    OnPropertyChanged("SystemContent");
                    OnContentPartChanged(false, true);
                }
            }
        }
        /// <summary>
        /// Example: with IsUser false, edits to UserContent do not change what Content returns.
        /// </summary>
        public RichFormatedText Content
        {
            get
            {
                if (!IsUser)
                    return SystemContent;
                return UserContent;
            }
        }
        private RichFormatedText _ContentFormated = null;
        public RichFormatedText ContentFormated
        {
            get
            {
                // Cached until UpdateContentFormated clears it, so the display text is only
                // rebuilt when it is read again.
                if (_ContentFormated == null)
                    _ContentFormated = new RichFormatedText(GetDisplayData());
                return _ContentFormated;
            }
        }
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Content.Data); }
        }
        #endregion

        #region Updating methods
        public void UpdateContentFormated()
        {
            _ContentFormated = null;
            OnPropertyChanged("ContentFormated");
        }
        public void UpdateLocalization()
        {
            // Both versions are refreshed so that a later switch of IsUser also shows localized
            // text.
            UserContent.UpdateLocalization();
            SystemContent.UpdateLocalization();
            UpdateContentFormated();
        }
        public string GetDisplayData()
        {
            return Content.GetDisplayData();
        }
        #endregion

        #region Event handler methods
        private ICommand _ResetCommand = null;
        public ICommand ResetCommand
        {
            get
            {
                _ResetCommand = _ResetCommand == null ? new RelayCommand(new Action<object>((object param) => ResetCommandEval())) : _ResetCommand;
                return _ResetCommand;
            }
        }
        private void ResetCommandEval()
        {
            // The setter copies the text through ParseContent, so later edits to the user version
            // leave the system version unchanged.
            UserContent = SystemContent;
        }
        private void DerivedBlock_StructureChanged(object sender, EventArgs e)
        {
            // Keeps the system version in step with edits made in the derived block after it was
            // linked.
            SystemContent = _DerivedBlock.Content;
        }
        private void UserContent_StructureChanged(object sender, EventArgs e)
        {
            OnContentPartChanged(true, false);
        }
        private void SystemContent_StructureChanged(object sender, EventArgs e)
        {
            OnContentPartChanged(false, false);
        }
        #endregion

        #region Manipulation methods
        private void OnContentPartChanged(bool isUser, bool replace = false)
        {
            // Changes to the inactive version are ignored. Replace is true when a whole version
            // object was swapped, and only then is Content itself reported as changed.
            if (IsUser == isUser)
            {
                if (replace)
                    OnPropertyChanged("Content");
                UpdateContentFormated();
                OnStructureChanged();
            }
        }
        private RichFormatedText ParseContent(RichFormatedText value)
        {
            // A copy is stored, never the caller's instance, and null becomes an empty text. In
            // both cases the result is bound to this block's Context.
            RichFormatedText data = value != null ? value.Copy() : new RichFormatedText();
            data.Context = Context;
            return data;
        }
        private void SetSystemContent(RichFormatedText value)
        {
            StructureHelper.SetValue(ref _SystemContent, SystemContent_StructureChanged, value, ParseContent);
        }
        private void SetUserContent(RichFormatedText value)
        {
            StructureHelper.SetValue(ref _UserContent, UserContent_StructureChanged, value, ParseContent);
        }
        #endregion

        #region Serialization methods
        public void SetXml(XElement element)
        {
            // UserContent is set before IsUser, so the change notifications raised by IsUser
            // already see the loaded text. A null element turns IsUser off and keeps the user text
            // as it was.
            if (element != null) UserContent = ConvertionHelper.ConvertTo<RichFormatedText>(element, false, null);
            IsUser = element != null;
        }
        public XElement GetXml()
        {
            // This runs before the check on IsUser below, so the local data is only reset when the
            // user text is about to be written.
            if (IsUser && UserContent.LocalData.Count > 0) UserContent.LocalData.SetInvariantValue(null);
            // A block that shows its system version writes nothing, and SetXml reads a null
            // element as "not user".
            if (!IsUser) return null;
            return ConvertionHelper.ConvertToXElement(UserContent, false, null);
        }
        #endregion

    }
}
