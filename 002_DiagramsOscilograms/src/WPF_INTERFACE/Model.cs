/*
 * Holds the data for a WPF signal view. Model keeps an observable list of signal groups, and each
 * group keeps an observable list of signals with a phase, name, WPF color and visibility flag.
 * Adding or removing items raises collection notifications.
 */
using System;

namespace DiagramsOscilograms.WPF_INTERFACE
{
    class Model
    {
        public System.Collections.ObjectModel.ObservableCollection<SignalsGroup> SignalsGroupList_ = new System.Collections.ObjectModel.ObservableCollection<SignalsGroup>();
        public class SignalsGroup
        {
            public enum Type { I, U, Cin, Cout, RmsI, RmsU };
            public System.Collections.ObjectModel.ObservableCollection<Signal> Signals_ = new System.Collections.ObjectModel.ObservableCollection<Signal>();
            public class Signal
            {
                public enum Phase { A, B, C, N };
                /// <summary>
                /// These are plain auto-properties and the class implements no change notification,
                /// so edits to them are not announced to bindings.
                /// </summary>
                public Phase phase_ { get; set; }
                public String name_ { get; set; }
                public System.Windows.Media.Color color_ { get; set; }
                public bool visible_ { get; set; }

            }
        }
    }
}
