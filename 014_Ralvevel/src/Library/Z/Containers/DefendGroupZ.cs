/*
 * Builds the group-level container for Z defends. The parameterless constructor chains with the
 * fixed name "GroupZ". FillTemplate extends the base template with Settings and Parameters units.
 * GenerateDefaultItems fills Defends with DefendZ children. Many units declared here also appear
 * per defend in DefendZ, including frequency, line angle, precise-work current, the Z, time and
 * angle tolerances, and the short-circuit current and times.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;

using Ralvevel.Library;
using Ralvevel.Library.Z.Tests;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Specialized;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Xrio;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;

namespace Ralvevel.Library.Z.Containers
{
    [Description("Group")]
    [Category("Common")]
    [Export(typeof(Node))]
    public partial class DefendGroupZ : DefendGroupContainer
    {
        #region Constructors

        /// <summary>
        /// Chains to another constructor with the name "GroupZ", two nulls and true, so every
        /// instance created through the export gets the same fixed name.
        /// </summary>
        public DefendGroupZ()
            : this("GroupZ", null, null, true)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Units are appended in call order, and each group unit is added just ahead of the units
        /// of its section, so keep new units next to their section's group call.
        /// </summary>
        protected override void FillTemplate()
        {
            // The base template is filled first, and everything below is appended after what it
            // adds.
            base.FillTemplate();

            //analogVoltage
            this.RatingU.IsActive = true;
            // The voltage rating is switched on and its data replaced by a NumericRange built from
            // 0, 57.73 and 1E-3.
            this.RatingU.Data = new NumericRange(0, 57.73, 1E-3);

            //analogValues
            this.Settings.AddUnit(LibraryFactory.Group.AnalogValues);

            this.Settings.AddNumericUnit(LibraryFactory.F.Base(), this.RatingF);
            // LineLength is created inline as a length-measured numeric unit with a ru-RU display
            // name and is added with a null rating, unlike its neighbours.
            this.Settings.AddNumericUnit(new NumericUnit("LineLength", new LocalString("LineLength") { { "ru-RU", "Длина линии" } }, null, Measure.Length, true, 0), null);

            this.Settings.AddNumericUnit(LibraryFactory.Phi.Line());
            this.Settings.AddNumericUnit(LibraryFactory.I.PreciseWork(), this.RatingI, this.TransformerI);

            //earthCoefficient
            this.Settings.AddUnit(LibraryFactory.Group.EarthCoefficient);
            // The flag is false here, while DefendZ passes true when it adds its own
            // earth-coefficient units.
            LibraryZFactory.AddEarthCoefficient(this.Settings, false);

            // ArcSelection is a boolean setting with a ru-RU label, placed in the
            // earth-coefficient section.
            this.Settings.AddUnit(new BooleanUnit("ArcSelection", new LocalString("ArcSelection") { { "ru-RU", "Выделять сопротивление дуги" } }, null, true, true));

            //tolerances
            this.Settings.AddUnit(LibraryFactory.Group.Tolerances);

            // Only the impedance tolerance is bound to a transformer (TransformerZ); the other
            // four tolerances get none.
            this.Settings.AddToleranceUnit(LibraryFactory.Z.Tolerance(), this.TransformerZ);
            this.Settings.AddToleranceUnit(LibraryFactory.Z.EccentricityTolerance());
            this.Settings.AddToleranceUnit(LibraryFactory.Z.OffsetTolerance());
            this.Settings.AddToleranceUnit(LibraryFactory.T.Tolerance());
            this.Settings.AddToleranceUnit(LibraryFactory.Phi.Tolerance());
            
            //outContacts
            this.Settings.AddUnit(LibraryFactory.Group.OutContacts);
            this.Settings.AddUnit(LibraryFactory.Contacts.InCollection());

            //analogValues
            this.Parameters.AddUnit(LibraryFactory.Group.AnalogValues);
            
            // The short-circuit current is scaled by the same current rating and transformer as
            // the precise-work current in Settings.
            this.Parameters.AddNumericUnit(LibraryFactory.I.SC(), this.RatingI, this.TransformerI);

            //times
            this.Parameters.AddUnit(LibraryFactory.Group.Times);
            this.Parameters.AddNumericUnit(LibraryFactory.T.NL(), this.RatingT);
            this.Parameters.AddNumericUnit(LibraryFactory.T.Pause(), this.RatingT);
        }

        protected override void GenerateDefaultItems(bool setData)
        {
            // Fills Defends with default items of type DefendZ and passes setData through
            // unchanged.
            UnitableContainer.GenerateDefault(this.Defends, true, setData, typeof(DefendZ));
        }

        #endregion
    }
}
