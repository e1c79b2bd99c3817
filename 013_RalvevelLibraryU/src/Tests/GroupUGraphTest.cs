/*
 * Defines a test that steps U between a start and an end value and records time T against it as
 * the GraphTfromU graph. FillMode creates AnalogLogic and AnalogType, and FillAnalog later binds
 * CharacteristicGroup to them, so FillMode has to run first. FillAnalog builds the sweep units and
 * ties the group's X range to them. FillTime caps the group's Y axis. FillInterpretation reads the
 * group too, so both must come after FillAnalog. FillTestDataConverter sends the chosen values
 * under GraphTfromU keys.
 */
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Schemes;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.Tests;
using System.Collections.Generic;

namespace Ralvevel.Library.U.Tests
{
    [System.ComponentModel.Composition.Export(typeof(Node))]
    public class GroupUGraphTest : GroupUBaseTest
	{
		#region Properties

		// Свойства режима неисправностей
		public EnumUnit AnalogLogic { get; private set; }

		public EnumUnit AnalogType { get; private set; }
		
		// Свойства зависимостей
		public CharacteristicGroupUnit CharacteristicGroup { get; private set; }

		#endregion

		#region Ctors

		public GroupUGraphTest() : this("GroupUGraphTest") { }

		/// <summary>
		/// Null description arguments fall back to the caption "T=f(U)" and the base characteristic
		/// text, so a caller can pass only an id.
		/// </summary>
		public GroupUGraphTest(string id, LocalString description = null, LocalString descriptionExtended = null)
			: base(id, description ?? (LocalString)"T=f(U)", descriptionExtended ?? LibraryLocalization.Characteristic.Base)
		{ }

		#endregion

		#region Members

		protected override void FillMode()
		{
			AnalogLogic = LibraryHelper.AddUnit(Parameters, LibraryFactory.Mode.AnalogLogic());
			AnalogType = LibraryHelper.AddUnit(Parameters, LibraryUFactory.Mode.AnalogType());
			
			// Замер
			_Fault = LibraryHelper.AddUnit(Parameters, LibraryUFactory.Mode.Fault());
			_Fault.SetFormula("U.FaultConvert(", AnalogType, ")");
			_Fault.IsEditable.SetFormula("(", AnalogType, " != 'DC_Uab')||(", AnalogType, " != 'ACUab180')");
			// When the analog type is anything but DC_Uab, the DC_Uab fault value is hidden; when
			// it is DC_Uab, '!DC_Uab' is hidden instead.
			_Fault.HiddenItems.SetFormula(AnalogType, " != 'DC_Uab' ? 'DC_Uab' : '!DC_Uab'");
			Scheme.EnumLimiter.Add(SchemeItem.System("U_DC_Uab", LibraryLocalization.Scheme.U_DC_Uab));
			// The U_DC_Uab scheme, registered on the line above, is picked only for a DC_Uab
			// fault; any other fault gets an empty scheme.
			Scheme.SetFormula(_Fault, " != 'DC_Uab' ? '' : 'U_DC_Uab'");
		}
		
		protected override void FillAnalog()
		{
            // The unit is kept in the property because FillTime and FillInterpretation read it
            // after this method returns.
            CharacteristicGroup = LibraryHelper.AddUnit(Parameters, LibraryUFactory.Mode.CharacteristicGroup("Characteristic", true));

			base.FillAnalog();

            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.NL(null, false, 0), RatingU, TransformerU);

            // The sweep start and end default to 0 and 10 and are scaled by RatingU and
            // TransformerU. The locals are kept because the wrapper and the characteristic bounds
            // both refer to them.
            NumericUnit xinitial = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCstart(null, true, 0), RatingU, TransformerU);
            NumericUnit xfinal = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.SCfinish(null, true, 10), RatingU, TransformerU);

            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("GroupUSC", xinitial, xfinal));

            // With the defaults the sweep runs from 0 to 10 with a step count of 10, and these are
            // later sent as Init, Finish and Npoints.
            LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Common.StepCount("UStepCount", true, 10));

            // Формулируем зависимости
            CharacteristicGroup.XMeasure.AnalogTransformer.SetFormula(TransformerU);
            CharacteristicGroup.AnalogType.SetFormula(AnalogType);
            CharacteristicGroup.AnalogLogic.SetFormula(AnalogLogic);
            // The characteristic's X range follows the sweep range, so changing the start or
            // finish moves the graph bounds with it.
            CharacteristicGroup.XMin.SetFormula(xinitial);
            CharacteristicGroup.XMax.SetFormula(xfinal);
        }
		
		protected override void FillTime()
		{
            NumericUnit tnl = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.NL(), RatingT, null, null, @"{[@]Parameters.TNL}");
            // TSC has a default of 100 and no derived formula. It caps the characteristic's Y axis
            // through YMax below and is sent as GraphTfromU_Formula.
            NumericUnit tsc = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.SC(null, false, 100), RatingT);
            NumericUnit tpause = LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.T.Pause(), RatingT, null, null, @"{[@]Parameters.TPause}");

            LibraryHelper.AddUnit(Parameters, LibraryFactory.Wrapper.Numeric("WrapperT", tnl, tsc, tpause));

            // Формулируем зависимости
            
            // Результаты теста. Уставки
            CharacteristicGroup.YMax.SetFormula(tsc);
		}
		
		protected override void FillOutContacts()
		{
			LibraryHelper.AddUnit(Parameters, new OutContactUnit("OutContact", isEditable: true));
		}
		
		protected override void FillInterpretation()
		{
            // U is measured in transformer voltage units and T in seconds, and both are drawn from
            // CharacteristicGroup.
            LibraryTestHelper.FillInterpretationMultiComplexGraph(this, CharacteristicGroup, "U", Measure.TransformerVoltageMeasure, "T", Measure.SecondTimeMeasure, "");
		}
		
		protected override void FillTestResults(XMLTestResults results)
		{
            LibraryTestHelper.FillResultCartesianMultiComplexGraph(this, results, "GraphTfromU", ConvertFault, "");
		}

        protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            // Base entries are written first. The indexer lookups below throw KeyNotFoundException
            // if the dictionary lacks TSC, USCstart, USCfinish, UStepCount or TNL.
            base.FillTestDataConverter(data, parameters, results);

            data.Settings.Add("GraphTfromU_Formula", parameters["TSC"]);

            data.Parameters.Add("GraphTfromU@CheckTest", "ON");
            data.Parameters.Add("GraphTfromU@Init", parameters["USCstart"]);
            data.Parameters.Add("GraphTfromU@Finish", parameters["USCfinish"]);
            data.Parameters.Add("GraphTfromU@Npoints", parameters["UStepCount"]);
            data.Parameters.Add("GraphTfromU@TimeNoLoad", parameters["TNL"]);          
        }

        #endregion
    }
}
