/*
 * Holds shared display switches for the unit tree in one static VisualData instance, so every
 * reader sees the same flags. VisualData derives from NotificationBaseObject, and each setter goes
 * through SetProperty with the property's name given as a string literal. The defaults differ by
 * flag. IsAdvanced, IsHiddenDataVisible, IsStop, IsCompactUnits and IsCollapsedTables start true,
 * and every other flag starts false.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    public static class UnitableMode
    {
        /// <summary>
        /// Being static readonly fixes only the reference; the flags inside stay mutable and are
        /// shared by everything that reads Visual.
        /// </summary>
        public static readonly VisualData Visual = new VisualData();

        /// <summary>
        /// Every property follows one pattern: a backing field holding its default, a getter, and a
        /// setter that calls SetProperty with the name, the new value and the field by reference.
        /// </summary>
        public class VisualData : NotificationBaseObject
        {
            private bool _IsAdvanced = true;
            public bool IsAdvanced
            {
                get { return _IsAdvanced; }
                // The compiler does not check the literal name, so renaming a property without
                // updating its string makes the name passed to SetProperty differ from the
                // property.
                set { SetProperty("IsAdvanced", value, ref _IsAdvanced); }
            }

            private bool _IsProtocolEmptyBlocksVisible;
            public bool IsProtocolEmptyBlocksVisible
            {
                get { return _IsProtocolEmptyBlocksVisible; }
                set { SetProperty("IsProtocolEmptyBlocksVisible", value, ref _IsProtocolEmptyBlocksVisible); }
            }


            private bool _IsEditor;
            public bool IsEditor
            {
                get { return _IsEditor; }
                set { SetProperty("IsEditor", value, ref _IsEditor); }
            }

            private bool _IsHiddenDataVisible = true;
            public bool IsHiddenDataVisible
            {
                get { return _IsHiddenDataVisible; }
                set { SetProperty("IsHiddenDataVisible", value, ref _IsHiddenDataVisible); }
            }

            /// <summary>
            /// Starts true like IsAdvanced, so a fresh VisualData begins with this flag on rather
            /// than off.
            /// </summary>
            private bool _IsStop = true;
            public bool IsStop
            {
                get { return _IsStop; }
                set { SetProperty("IsStop", value, ref _IsStop); }
            }

            private bool _IsSeparatorExtendedVisible;
            public bool IsSeparatorExtendedVisible
            {
                get { return _IsSeparatorExtendedVisible; }
                set { SetProperty("IsSeparatorExtendedVisible", value, ref _IsSeparatorExtendedVisible); }
            }

            private bool _IsIdentiferVisible;
            public bool IsIdentiferVisible
            {
                get { return _IsIdentiferVisible; }
                set { SetProperty("IsIdentiferVisible", value, ref _IsIdentiferVisible); }
            }

            private bool _IsCompact;
            public bool IsCompact
            {
                get { return _IsCompact; }
                set { SetProperty("IsCompact", value, ref _IsCompact); }
            }

            private bool _IsCompactUnits = true;
            public bool IsCompactUnits
            {
                get { return _IsCompactUnits; }
                set { SetProperty("IsCompactUnits", value, ref _IsCompactUnits); }
            }

            private bool _IsCollapsedTables = true;
            public bool IsCollapsedTables
            {
                get { return _IsCollapsedTables; }
                set { SetProperty("IsCollapsedTables", value, ref _IsCollapsedTables); }
            }


            private bool _EnableLocalMeasurePrefixes;
            public bool EnableLocalMeasurePrefixes
            {
                get { return _EnableLocalMeasurePrefixes; }
                // The setter is private, so only VisualData itself can change this flag; other
                // code can read it but cannot assign it.
                private set { SetProperty("EnableLocalMeasurePrefixes", value, ref _EnableLocalMeasurePrefixes); }
            }


            private bool _ShowResultCounters;
            public bool ShowResultCounters
            {
                get { return _ShowResultCounters; }
                set { SetProperty("ShowResultCounters", value, ref _ShowResultCounters); }
            }

            private bool _IsDebug;
            public bool IsDebug
            {
                get { return _IsDebug; }
                set { SetProperty("IsDebug", value, ref _IsDebug); }
            }

            private bool _IsFullTemplateView;
            public bool IsFullTemplateView
            {
                get { return _IsFullTemplateView; }
                set { SetProperty("IsFullTemplateView", value, ref _IsFullTemplateView); }
            }
        }
    }
}
