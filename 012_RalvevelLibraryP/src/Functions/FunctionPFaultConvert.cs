/*
 * Exports, through MEF as a Function, a formula function named "P.FaultConvert" that maps an
 * analog type string to a fault key; PBaseTest binds its Fault unit to it.
 */
using System;
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Formula.Functions;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Library.P.Functions
{
    [Export(typeof(Function))]
    public sealed class FunctionPFaultConvert : Function<String>
    {
        public FunctionPFaultConvert() : base("P.FaultConvert", LocalString.Create("Returns the fault type for the analog type", "Возвращает вид КЗ по типу аналоговой величины")) { }

        protected override IOut EvaluateGeneric(String analogType)
        {
            switch (analogType)
            {
                case "Phase":
                    return new Out<String>("powerUabOutUcIc");
                case "U1":
                    return new Out<String>("ABC");
            }

            // Any other input, null included, matches no case and ends here with a null value
            // carrying ValueConvertionError.Default.
            return new Out<String>(null, ValueConvertionError.Default);
        }
    }
}
