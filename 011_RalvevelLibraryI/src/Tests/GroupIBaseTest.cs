using System;
using System.Collections.Generic;
using Ralvevel;

using Ralvevel.Frameworks.Relay.Models;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Basic;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Library.I.Containers;
using Ralvevel.Library.Tests;

namespace Ralvevel.Library.I.Tests
{
	/// <summary>
	/// Устройства группы I не имеют слоя GroupTest, поэтому был добавлен AnalogParameters, в который и включен этот
	/// Базовый класс с общими функциями для всех тестов группы I
	/// </summary>
    public abstract class GroupIBaseTest : StandartTest
    {
		/// <summary>
		/// План КЗ для теста
		/// </summary>
		protected EnumCollectionUnit _Fault;
		
		#region Constructor
		/// <summary>
		/// Chains to the main constructor with a null id.
		/// </summary>
		public GroupIBaseTest()
			: this(null)
		{ }

		public GroupIBaseTest(string id, LocalString description = null, LocalString descriptionExtended = null)
			: base(id, description, descriptionExtended)
		{
			DerivedParentType = typeof(DefendGroupI);
		}
		#endregion

		#region Fill
		protected override void FillMode()
		{
			// Keeps the unit in _Fault so that SetFaultScheme and ConvertFault can reach it later.
			_Fault = LibraryHelper.AddUnit<EnumCollectionUnit>(Parameters, LibraryIFactory.Mode.Fault(), derivedFormula: "{[@]Parameters.Fault}");

			LibraryIFactory.SetFaultScheme(_Fault, Scheme);
		}

		protected override void FillAnalog()
		{
			LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.F.Base(), RatingF, derivedFormula: "{[@]Settings.Freq}");
			// The voltage is tied to Parameters.Umin and scaled by RatingU and TransformerU.
			LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.U.Base(), RatingU, TransformerU, derivedFormula: "{[@]Parameters.Umin}");
			LibraryHelper.AddNumericUnit(Parameters, LibraryFactory.Phi.UI(), derivedFormula: "{[@]Settings.Phi}");
		}
		#endregion

		#region Converter
		protected override string GetReleName()
		{
			return "ReleI";
		}

		protected override void FillTestDataConverter(XMLTestConverter data, Dictionary<string, object> parameters, Dictionary<string, object> results)
        {
            // Calls the base first, so the keys below are added after the base entries.
            base.FillTestDataConverter(data, parameters, results);

			// KMode
			data.Settings.Add("Freq", parameters["Freq"]); 
			// If the "Fault" entry is not an EnumCollection, the as-cast passes null to
			// FillFaults.
			LibraryHelper.FillFaults(data.Parameters, parameters["Fault"] as EnumCollection);        
			data.Parameters.Add("@NoLoadFaultABC", "OFF");			
			// KAnalog
			data.Settings.Add("kUmax", "1");
			// The same "U" value is used both as the no-load voltage and, below, as
			// Penable@UFault.
			data.Settings.Add("UNoLoad", parameters["U"]);
			data.Settings.Add("Penable@CheckP", "ON");
			data.Settings.Add("Penable@UFault", parameters["U"]);
			data.Settings.Add("Penable@PhiP", parameters["Phi"]);
		}
		#endregion

		protected LocalString ConvertFault(string key)
		{
			// Depends on _Fault, so FillMode must have run before this method is used.
			return LibraryTestHelper.ConvertFault(_Fault, key);
		}
	}
}
