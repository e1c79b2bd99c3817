/*
 * Builds the template for a single Z defend and for a plain variant of it. DefendZ.FillTemplate
 * adds a zone-form unit, then settings for analog values, earth coefficient, operate time,
 * tolerances and contacts. It also adds parameters for fault mode, currents and times, and links
 * several units through formulas. GenerateDefaultItems seeds Tests with three Z test types.
 * DefendZ_Plain reuses that template, switches to plain mode, widens the Z and time ratings and
 * adds eight tests directly, each one also in plain mode.
 */
using System;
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
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Models.Xrio;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;

namespace Ralvevel.Library.Z.Containers
{
    [Export(typeof(Node))]
    [Category("Common")]
    [Description("Defend")]
    public partial class DefendZ : DefendContainer
    {
        #region Constructors

        /// <summary>
        /// Chains to the four-argument constructor with three nulls and true, the same flag value
        /// DefendGroupZ passes.
        /// </summary>
        public DefendZ()
            : this(null, null, null, true)
        {
        }

        #endregion

        #region Overrides

        protected override void FillTemplate()
        {
            base.FillTemplate();

            //Zone
            ZoneFormUnit zoneForm = this.Settings.AddUnit(new ZoneFormUnit("ZoneForm", new LocalString("ZoneForm") { { "ru-RU", "Характеристика зоны" } }, null, true, new XrioData.Zone()));
            // The expression is built from text around the zoneForm unit itself. It reads
            // !Z.Get_Param(zoneForm,'polygon') ? true : null, so it yields true when that call is
            // false for 'polygon' and null otherwise. The eccentricity, offset and angle
            // tolerances below share this one array.
            object[] zoneDependencies = new object[]
            {
                "!Z.Get_Param(", zoneForm, ",'polygon') ? true : null"
            };

            //analogValues
            this.Settings.AddUnit(LibraryFactory.Group.AnalogValues);
            // The last argument is a reference string of the form {[@]Settings.Name}. The same
            // form recurs below for tolerances, contacts and parameters.
            this.Settings.AddNumericUnit(LibraryFactory.F.Base(), this.RatingF, null, null, "{[@]Settings.Freq}");
            this.Settings.AddNumericUnit(LibraryFactory.I.PreciseWork(), this.RatingI, this.TransformerI);
            this.Settings.AddNumericUnit(LibraryFactory.Phi.Line(), null, null, null, "{[@]Settings.Phi}");

            //earthCoefficient
            this.Settings.AddUnit(LibraryFactory.Group.EarthCoefficient);
            LibraryZFactory.AddEarthCoefficient(this.Settings, true);

            //times
            this.Settings.AddUnit(LibraryFactory.Group.Times);
            // tOperate is kept in a local because the short-circuit time formula further down is
            // built from it.
            NumericUnit tOperate = this.Settings.AddNumericUnit(LibraryFactory.T.Operate(), this.RatingT);

            //tolerances
            this.Settings.AddUnit(LibraryFactory.Group.Tolerances);

            // zTolerance is kept so that the zone form's tolerance can be bound to it at the end
            // of the method.
            ToleranceUnit zTolerance = this.Settings.AddToleranceUnit(LibraryFactory.Z.Tolerance(), this.TransformerZ, null, "{[@]Settings.dZ}");

            this.Settings.AddToleranceUnit(LibraryFactory.Z.EccentricityTolerance(), null, zoneDependencies, "{[@]Settings.dZeks}");

            this.Settings.AddToleranceUnit(LibraryFactory.Z.OffsetTolerance(), null, zoneDependencies, "{[@]Settings.dZoffs}");

            this.Settings.AddToleranceUnit(LibraryFactory.T.Tolerance(), null, null, "{[@]Settings.dT}");

            this.Settings.AddToleranceUnit(LibraryFactory.Phi.Tolerance(), null, zoneDependencies, "{[@]Settings.dPhi}");

            //outContacts
            this.Settings.AddUnit(LibraryFactory.Group.OutContacts);
            // The in-contacts collection gets a reference string but a null second argument.
            this.Settings.AddUnit(LibraryFactory.Contacts.InCollection(), null, "{[@]Settings.InContacts}");
            this.Settings.AddUnit(LibraryFactory.Group.InContact);
            this.Settings.AddUnit(LibraryFactory.Contacts.Out());

            //parameters
            //modes
            this.Parameters.AddUnit(LibraryFactory.Group.Mode);
            // Fault mode comes from LibraryZFactory, unlike the other parameter units, which come
            // from LibraryFactory.
            this.Parameters.AddUnit(LibraryZFactory.Mode.Fault());

            //analogValues
            this.Parameters.AddUnit(LibraryFactory.Group.AnalogValues);

            this.Parameters.AddNumericUnit(LibraryFactory.I.SC(), this.RatingI, this.TransformerI, null, "{[@]Parameters.ISC}");
            this.Parameters.AddToleranceUnit(LibraryFactory.I.TolerancePreciseWork(), this.TransformerI);

            //times
            this.Parameters.AddUnit(LibraryFactory.Group.Times);
            this.Parameters.AddNumericUnit(LibraryFactory.T.NL(), this.RatingT, null, null, "{[@]Parameters.TNL}");
            NumericUnit tov = this.Parameters.AddNumericUnit(LibraryFactory.T.SC(), this.RatingT);
            // The short-circuit time follows the formula 1.2 × tOperate + 0.1. For an operate time
            // of 0.5 it gives 0.7.
            ItemHelper.SetFormula(tov, new object[] { "1.2*", tOperate, "+0.1" });
            this.Parameters.AddNumericUnit(LibraryFactory.T.Pause(), this.RatingT, null, null, "{[@]Parameters.TPause}");

            // These bindings must come after zTolerance exists. The zone form's measure
            // transformer follows TransformerZ, and its tolerance follows zTolerance.
            ItemHelper.SetFormula(zoneForm.MeasureData.AnalogTransformer, new object[] { this.TransformerZ });
            ItemHelper.SetFormula(zoneForm.Tolerance, new object[] { zTolerance });
        }

        protected override void GenerateDefaultItems(bool setData)
        {
            // The default tests are ZoperateTest, ZToperateTest and ZGraphTest; DefendGroupZ
            // passes true where this call passes false.
            UnitableContainer.GenerateDefault(this.Tests, false, setData, typeof(ZoperateTest), typeof(ZToperateTest), typeof(ZGraphTest));
        }

        #endregion
    }

    public partial class DefendZ_Plain : DefendZ
    {
        #region Constructors

        /// <summary>
        /// Chains to a three-argument constructor with every argument null.
        /// </summary>
        public DefendZ_Plain()
            : this(null, null, null)
        {
        }

        #endregion

        #region Overrides

        protected override void FillTemplate()
        {
            base.FillTemplate();

            // Plain mode is switched on only after base.FillTemplate has built the full DefendZ
            // template.
            this.SetPlainMode();

            // Both ratings get new data: Z a range built from 0, 1E+6 and 1E-5, and T one built
            // from 0, 360000 and 1E-4.
            this.RatingZ.Data = new NumericRange(0, 1E+6, 1E-5);
            this.RatingT.Data = new NumericRange(0, 360000, 1E-4);

            // Eight tests are added here rather than through GenerateDefaultItems. The list
            // includes five types that the DefendZ default list lacks, such as ZEksTest and
            // ZPhiTest.
            Array.ForEach(new ZBaseTest[]
                {
                    new ZoperateTest(),
                    new ZToperateTest(),
                    new ZGraphTest(),
                    new ZEksTest(),
                    new ZGraphFromPointsTest(),
                    new ZItpTest(),
                    new ZoffTest(),
                    new ZPhiTest()
                }, test =>
                {
                    // Each test is put in plain mode before it joins Tests, matching the
                    // container's own mode.
                    test.SetPlainMode();
                    this.Tests.Add(test);
                });
        }

        #endregion
    }
}
