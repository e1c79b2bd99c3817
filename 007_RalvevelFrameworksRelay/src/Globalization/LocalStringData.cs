/*
 * Wraps a LocalString as a notifying structure node. Value reads and writes the text for the
 * current project culture, and LocalValue replaces the whole set of translations. Both raise
 * PropertyChanged and StructureChanged only when something really changes. UpdateLocalization must
 * be called after the project culture switches: it compares the text seen under the old culture
 * with the text under the new one, and reports a Value change only if they differ.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure;

namespace Ralvevel.Frameworks.Relay.Globalization
{
    [TypeConverter(typeof(LocalStringDataTypeConverter))]
    public class LocalStringData : NotificationBaseStructure, ILocalizable, ICloneable
    {
        public LocalStringData()
            : this(null)
        {
        }

        private LocalString _LocalValue;
        /// <summary>
        /// The culture whose text was last reported; UpdateLocalization compares it with
        /// ProjectCulture.Current.
        /// </summary>
        private CultureInfo _Culture = ProjectCulture.Current;

        public LocalStringData(LocalString data)
            : base()
        {
            // A null argument becomes an empty LocalString, so _LocalValue is never null and the
            // members below can dereference it without a check.
            this._LocalValue = data ?? new LocalString();
        }

        public LocalString LocalValue
        {
            get
            {
                return this._LocalValue;
            }
            set
            {
                // Null is normalized the same way. The comparison uses LocalString.Equals (same
                // invariant and same entries), so assigning an equal copy raises nothing.
                LocalString valueLocal = value ?? new LocalString();
                if (!object.Equals(this._LocalValue, valueLocal))
                {
                    // The old text is captured before the swap, so "Value" is raised only when the
                    // visible text changes, while "LocalValue" and StructureChanged are raised for
                    // any unequal replacement.
                    string OldValue = this._LocalValue.GetValue();
                    this._LocalValue = valueLocal;
                    if (!object.Equals(this._LocalValue.GetValue(), OldValue))
                    {
                        this.OnPropertyChanged("Value");
                    }
                    this.OnPropertyChanged("LocalValue");
                    this.OnStructureChanged();
                }
            }
        }

        public string Value
        {
            get
            {
                return this.LocalValue.GetValue();
            }
            set
            {
                // Compares with the current-culture text, which may be the invariant fallback.
                // SetValue then writes under the current culture's key: with only invariant "A"
                // under ru-RU, setting "B" adds an entry ru-RU = "B".
                if (!object.Equals(this.Value, value))
                {
                    this.LocalValue.SetValue(value);
                    this.OnValueChanged();
                }
            }
        }

        public void UpdateLocalization()
        {   // CultureChanged
            // Does nothing until the culture differs from the one remembered. If both cultures
            // fall back to the same invariant text, no event is raised, but the new culture is
            // still remembered.
            if (!object.Equals(this._Culture, ProjectCulture.Current))
            {
                if (!object.Equals(this._LocalValue.GetValue(), this._LocalValue.GetValue(this._Culture.Name)))
                {
                    this.OnValueChanged();
                }
                this._Culture = ProjectCulture.Current;
            }
        }

        private void OnValueChanged()
        {
            this.OnPropertyChanged("Value");
            this.OnStructureChanged();
        }

        public object Clone()
        {
            // Copy builds a new dictionary, so edits to the clone do not reach this instance; the
            // clone's remembered culture is whatever is current when it is created.
            return new LocalStringData(this._LocalValue.Copy());
        }
    }
}
