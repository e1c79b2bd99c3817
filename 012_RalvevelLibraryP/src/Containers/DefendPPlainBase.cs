/*
 * Provides an abstract base for plain-mode P elements that passes false for isEditableTests, names
 * DefendGroupP as the derived parent type and adjusts the inherited template. FillTemplate has to
 * call base.FillTemplate first, because the units it changes, such as Freq, Kreset, dK, dU and dI,
 * are only assigned there.
 */
namespace Ralvevel.Library.P.Containers
{
	public abstract class DefendPPlainBase : DefendP
	{
		#region ConstructorS

		public DefendPPlainBase() : this(null)
		{ }

		public DefendPPlainBase(
			string id,
			LocalString description = null,
			LocalString descriptionExtended = null)
			: base(id, description, descriptionExtended, false)
		{
			DerivedParentType = typeof(DefendGroupP);
		}

		#endregion

		#region Overrides

		#region Container

		protected override void FillTemplate()
		{
			base.FillTemplate();

			SetPlainMode();

			// These ranges replace the base ones: voltage runs from 0 to 1000 and time from 0 to
			// 360000, with 1E-5 and 1E-4 as the third arguments.
			RatingU.Data = new Frameworks.Relay.Numeric.NumericRange(0, 1000, 1E-5);
			RatingT.Data = new Frameworks.Relay.Numeric.NumericRange(0, 360000, 1E-4);
			Frameworks.Relay.Structure.Nodable.ItemHelper.SetData(Freq.IsEditable, null);
			Frameworks.Relay.Structure.Nodable.ItemHelper.SetData(Freq, 50d);
			// Overrides the 0.6 default that the base template gives Kreset.
			Frameworks.Relay.Structure.Nodable.ItemHelper.SetData(Kreset, 0.9);
			dK.IsActive = true;
			Frameworks.Relay.Structure.Nodable.ItemHelper.SetData(dU.IsEditable, null);
			Frameworks.Relay.Structure.Nodable.ItemHelper.SetData(dI.IsEditable, null);

			Tests.PBaseTest[] tests = new Tests.PBaseTest[] { new Tests.PoperateTest(),
				                              new Tests.PToperateTest(),
				                              new Tests.PresetTest(), 
												new Tests.PTresetTest(),
				                              new Tests.PPhiTest(),
				                              new Tests.PIsamTest(),
				                              new Tests.PresetInvTest(),
				                              new Tests.PTreorTest(),
				                              new Tests.PUsamTest(),
				                              new Tests.PVibrTest(),
			};

			// Each test is switched to plain mode before it is added to Tests.
			System.Array.ForEach(tests, test => 
			{ 
				test.SetPlainMode();
				Tests.Add(test); });
		}

		#endregion

		#endregion
	}
}
