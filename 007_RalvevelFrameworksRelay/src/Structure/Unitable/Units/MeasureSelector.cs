/*
 * View model for choosing one measure prefix across a node's subtree. Prefix validates the stored
 * value against the measure Type and raises a change only when the validated value moves.
 * PrefixInteractive and the lazily created command both push the current prefix to the subtree
 * through MeasureObjectHelper.SetGlobalMeasurePrefix.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using System;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units
{
    public class MeasureSelector : NotificationBaseObject
    {
        public MeasureSelector(Node node, Measure type, MeasurePrefix prefix = MeasurePrefix.Default, bool? unique = null)
        {
            this.Node = node;
            // Type is assigned before Prefix because the Prefix setter validates against Type.
            this.Type = type;
            this.Prefix = prefix;
            this.Unique = unique;
        }

        public Node Node
        {
            get; private set;
        }

        public Measure Type
        {
            get; private set;
        }

        private MeasurePrefix _PrefixCurrent;
        private MeasurePrefix _Prefix;
        public MeasurePrefix Prefix
        {
            get { return Ralvevel.Frameworks.Relay.Models.Measures.MeasureHelper.ValidatePrefix(Type, _Prefix); }
            set
            {
                if (!Object.Equals(value, _Prefix))
                {
                    _Prefix = value;

                    // The change notice tracks the validated value in _PrefixCurrent, so two raw
                    // values that validate to the same prefix raise no notice.
                    MeasurePrefix validValue = Prefix;
                    if (!Object.Equals(_PrefixCurrent, validValue))
                    {
                        _PrefixCurrent = validValue;

                        OnPropertyChanged("Prefix");
                    }
                }
            }
        }

        public MeasurePrefix PrefixInteractive
        {
            get
            {
                return Prefix;
            }
            set
            {
                // Compared with the validated Prefix, so picking the prefix already shown does not
                // touch the subtree.
                if (!Object.Equals(value, this.Prefix))
                {
                    this.Prefix = value;

                    SetGlobalMeasurePrefixesCommandEval();
                }
            }
        }

        public bool? Unique
        {
            get; private set;
        }

        private ICommand _SetGlobalMeasurePrefixesCommand;
        public ICommand SetGlobalMeasurePrefixesCommand
        {
            get
            {
                // Created on first access and reused afterwards; the command parameter is ignored.
                _SetGlobalMeasurePrefixesCommand = _SetGlobalMeasurePrefixesCommand ?? new RelayCommand(param => SetGlobalMeasurePrefixesCommandEval());

                return _SetGlobalMeasurePrefixesCommand;
            }
        }

        private void SetGlobalMeasurePrefixesCommandEval()
        {
            // This is read as (!Unique) ?? false, so only a false Unique, meaning the descendants
            // disagreed, becomes true; a null or true value stays unchanged.
            if (!Unique ?? false)
            {
                this.Unique = true;

                OnPropertyChanged("Unique");
            }

            // Passes null as isPrimary to SetMeasurePrefix on every IMeasurable descendant.
            MeasureObjectHelper.SetGlobalMeasurePrefix(this.Node, this.Type, this.Prefix, null);
        }
    }
}
