/*
 * Builds a protection container that MEF exports as a Node: FillTemplate fills its Settings and
 * Parameters with units and links them by formulas, and GenerateDefaultItems adds five default
 * tests. Units are added in dependency order, because a unit must exist before a later condition
 * or formula can refer to it. The condition arrays combine AnalogLogic with Characteristic, so one
 * settings unit can affect many others. The characteristic is then tied to the operate current and
 * time, and Parameters derive the test factors from the current tolerance and AnalogLogic.
 */
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using Ralvevel.Frameworks.Relay.Models.Contacts;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Library.I.Tests;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace Ralvevel.Library.I.Containers
{
    [Export(typeof(Frameworks.Relay.Structure.Nodable.Node)), Description("Defend"), Category("I")]
    public class DefendI : DefendContainer, ICharacteristicDefendContainer
    {
        /// <summary>
        /// MEF builds exported parts through this parameterless constructor: no id and no
        /// descriptions, with isEditableTests set to true.
        /// </summary>
        public DefendI() : base(null, null, null, true) { }

        public DefendI(string id, LocalString description = null, LocalString descriptionExtended = null, bool? isEditableTests = null)
            : base(id, description, descriptionExtended, isEditableTests) { }

        protected EnumUnit TestAlgorithm, Direction;
        public EnumUnit AnalogLogic { get; private set; } 
        public EnumUnit AnalogType { get; private set; } 
        protected NumericUnit Freq, Ireset, Kreset;
        protected InContactCollectionUnit InContacts;
        protected NumericUnit UCheck;
        protected EnumCollectionUnit Fault;

        protected NumericUnit INL;
        protected ToleranceUnit dI, dK;
        protected NumericUnit kIoperateMin, kIoperateMax;
        protected NumericUnit kIresetMin, kIresetMax;

        /// <summary>
        /// Its X axis takes the operate current and its Y axis the operate time; both are bound
        /// near the end of FillTemplate.
        /// </summary>
        public CharacteristicUnit Characteristic { get; private set; } 

        /// <summary>
        /// Calls base.FillTemplate first, so Settings, Parameters and the rating and transformer
        /// units it refers to already exist.
        /// </summary>
        protected override void FillTemplate() {
            base.FillTemplate();

            // Settings
            
            AnalogLogic = this.Settings.AddUnit(LibraryFactory.Mode.AnalogLogic(null, false));
            AnalogType = this.Settings.AddUnit(LibraryIFactory.Mode.AnalogType());
            Direction = this.Settings.AddUnit(LibraryIFactory.Mode.Direction("Direction", true));
            // The characteristic unit gets the expression AnalogLogic != 'Min' ? true : null, so
            // it applies only when the logic isn't Min.
            Characteristic = this.Settings.AddUnit(LibraryIFactory.Mode.Characteristic("Characteristic", true), new object[] { AnalogLogic, " != 'Min' ? true : null" });
            // Each array is joined into one expression that yields true or null. IMin holds when
            // the logic is Min or the characteristic is independent; IMax holds when the logic is
            // Max and the characteristic isn't independent. Characteristic must already exist
            // here.
            object[] IMin = new object[] { AnalogLogic, @" == 'Min' || ", Characteristic, " == 'IndependentMin' || ", Characteristic, " == 'IndependentMax' ? true : null" }, IMax = new object[] { AnalogLogic, @" == 'Max' && ", Characteristic, " != 'IndependentMin' && ", Characteristic, " != 'IndependentMax' ? true : null" };
            // Gives true only when a direction is set, so it ties the voltage and angle units to
            // Direction.
            var forDirection = new object[] { Direction, " != 'None' ? true : null" };
            
            this.Settings.AddUnit(LibraryFactory.Group.AnalogValues);
                Freq = this.Settings.AddNumericUnit(LibraryFactory.F.Base(null, false, 50), RatingF, null, null, "{[@]Settings.Freq}", true);
                this.Settings.AddNumericUnit(LibraryFactory.U.PowerDirection(null, true, 1), RatingU, TransformerU, forDirection, "{[@]Settings.Upd}");
                NumericUnit IOperate = this.Settings.AddNumericUnit(LibraryFactory.I.Operate(null, true, 5), RatingI, TransformerI);
                this.Ireset = this.Settings.AddNumericUnit(LibraryFactory.I.Reset(null, null, false, 5), RatingI, TransformerI, IMin);
                this.Kreset =  this.Settings.AddNumericUnit(LibraryFactory.Kr.Reset(null, true, 0.95), null, null, IMin);
                // Back direction turns the angle by 180 degrees, wrapped into 0 to 359. For
                // example, 70 gives 250, and 200 gives 380 % 360 = 20.
                this.Settings.AddNumericUnit(LibraryFactory.Phi.MCh(null, true, 70), null, null, forDirection, "({[@]Settings.Phi} + ({[Settings]Direction} == 'Back' ? 180 : 0)) % 360");
                this.Settings.AddNumericUnit(LibraryFactory.Phi.Sector(null, true, 180), null, null, forDirection, "{[@]Settings.PhiSector}");
                // Ireset follows Kreset times IOperate, so with the defaults 0.95 * 5 it is 4.75.
                // This formula is set only after both units exist.
                this.Ireset.SetFormula(this.Kreset, "*", IOperate);                
            this.Settings.AddUnit(LibraryFactory.Group.Times);             
                NumericUnit TOperate = this.Settings.AddNumericUnit(LibraryFactory.T.Operate(null, true, 0.05), RatingT);
                this.Settings.AddNumericUnit(LibraryFactory.T.Reset(null, null, true, 0.05), RatingT, null, IMin);
            this.Settings.AddUnit(LibraryFactory.Group.Tolerances);
                this.dI = this.Settings.AddToleranceUnit(LibraryFactory.I.Tolerance(null, true, null), TransformerI, IMin, "{[@]Settings.dI}");
                this.Settings.AddToleranceUnit(LibraryFactory.T.Tolerance(null, true, null), null, IMin, "{[@]Settings.dT}");
                // Only this time-current tolerance uses IMax; it is later linked to the
                // characteristic's Tolerance.
                ToleranceUnit dTI = this.Settings.AddToleranceUnit(LibraryFactory.I.ToleranceTI(null, true, null), null, IMax, "{[@]Settings.dTI}");
                this.dK = this.Settings.AddToleranceUnit(LibraryFactory.Kr.Tolerance(null, false, null), null, IMin, "{[@]Settings.dK}", true);                
            this.Settings.AddUnit(LibraryFactory.Group.OutContacts);
                this.InContacts = this.Settings.AddUnit(LibraryFactory.Contacts.InCollection(null, true, null), null, "{[@]Settings.InContacts}");
            this.Settings.AddUnit(LibraryFactory.Group.InContact);
            this.Settings.AddUnit(LibraryFactory.Contacts.Out(null, true, null));            

            // Converts the X axis through the current transformer, so the X values scale like the
            // other current settings.
            this.Characteristic.XMeasure.AnalogTransformer.SetFormula(TransformerI);
                this.Characteristic.XMeasure.Description.Data = "I";
                this.Characteristic.XMeasure.Type.Data = Measure.Current;
                this.Characteristic.XConstance.Data = "I";
                this.Characteristic.XValue.SetFormula(IOperate);

                this.Characteristic.YMeasure.Description.Data = "T";
                this.Characteristic.YMeasure.Type.Data = Measure.Time;
                this.Characteristic.YConstance.Data = "T";
                this.Characteristic.YValue.SetFormula(TOperate);
            this.Characteristic.Tolerance.SetFormula(dTI);
            // The characteristic uses max logic whenever AnalogLogic isn't Min, which matches its
            // own condition at its creation.
            this.Characteristic.MaxLogic.SetFormula(AnalogLogic, "!= 'Min'");
            
            // Parameters

            this.Parameters.AddUnit(LibraryFactory.Group.Mode);
                this.TestAlgorithm = this.Parameters.AddUnit(LibraryFactory.Mode.TestAlgorithm(null, true, null), null, "{[@]Parameters.TestAlgorithm}");
                // Binding Fault to AnalogType works only because AnalogType was added to Settings
                // earlier.
                this.Fault = this.Parameters.AddUnit(LibraryIFactory.Mode.Fault()); LibraryIFactory.SetFaultBindings(this.Fault, this.AnalogType);

            this.Parameters.AddUnit(LibraryFactory.Group.AnalogValues);
                this.UCheck = this.Parameters.AddNumericUnit(LibraryFactory.U.CheckMin(null, true, 0), RatingU, TransformerU, null, "{[@]Parameters.Umin}");
                //formulas with min, max wrapper for Id name
                this.kIoperateMin = this.Parameters.AddNumericUnit(LibraryFactory.I.kOperateMin("kIoperateMin", true, 0.9, null));
                // The factor is 1 plus or minus twice the relative current tolerance, clamped at
                // 0. With a relative value of 0.05 and Max logic it gives 1 - 0.1 = 0.9, and the
                // Max unit gives 1.1. Under Min logic the signs swap, so Min gives 1.1 and Max
                // gives 0.9.
                this.kIoperateMin.SetFormula("Math.Max(0, 1 + (", AnalogLogic, @" == 'Min' ? 1 : -1) * Tolerance.Relative(", this.dI, ",", IOperate, ",0.05) * 2)");
                this.kIoperateMax = this.Parameters.AddNumericUnit(LibraryFactory.I.kOperateMax("kIoperateMax", true, 1.1, null));
                this.kIoperateMax.SetFormula("Math.Max(0, 1 + (", AnalogLogic, @" == 'Min' ? -1 : 1) * Tolerance.Relative(", this.dI, ",", IOperate, ",0.05) * 2)");
                this.Parameters.AddUnit(LibraryFactory.Wrapper.Numeric("WrapperKIoperate", this.kIoperateMin, this.kIoperateMax));
                this.kIresetMin = this.Parameters.AddNumericUnit(LibraryFactory.I.kResetMin("kIresetMin", true, 0.9, null));
                // Same form as the operate factors, but the tolerance is taken relative to Ireset
                // instead of IOperate.
                this.kIresetMin.SetFormula("Math.Max(0, 1 + (", AnalogLogic, @" == 'Min' ? 1 : -1) * Tolerance.Relative(", this.dI, ",", this.Ireset, @",0.05) * 2)");
                this.kIresetMax = this.Parameters.AddNumericUnit(LibraryFactory.I.kResetMax("kIresetMax", true, 1.1, null));
                this.kIresetMax.SetFormula("Math.Max(0, 1 + (", AnalogLogic, @" == 'Min' ? -1 : 1) * Tolerance.Relative(", this.dI, ",", this.Ireset, @",0.05) * 2)");
                this.Parameters.AddUnit(LibraryFactory.Wrapper.Numeric("WrapperKIreset", this.kIresetMin, this.kIresetMax));
            this.Parameters.AddUnit(LibraryFactory.Group.Times);
                this.Parameters.AddNumericUnit(LibraryFactory.T.NL(null, true, 0.2, null), RatingT, null, null, "{[@]Parameters.TNL}");
                NumericUnit TPause = this.Parameters.AddNumericUnit(LibraryFactory.T.Pause(null, true, 0.2, null), RatingT, null, null, "{[@]Parameters.TPause}");
                // Pause time gets the expression null for the NoPause algorithm and true
                // otherwise.
                TPause.IsEditable.SetFormula(TestAlgorithm, " == 'NoPause' ? null : true");
        }
        protected override void GenerateDefaultItems(bool setData) {
            // Fills Tests with the default operate, operate-time, reset, reset-time and graph
            // tests, and passes setData through.
            UnitableContainer.GenerateDefault(this.Tests, false, setData, typeof(IoperateTest), typeof(IToperateTest), typeof(IresetTest), typeof(ITresetTest), typeof(IGraphTest));
        }
    }
}
