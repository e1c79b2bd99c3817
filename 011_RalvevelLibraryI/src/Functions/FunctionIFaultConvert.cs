/*
 * Formula function "I.FaultConvert", exported through MEF, that maps an analog type name to a
 * fault type string.
 */
using System;
using System.ComponentModel.Composition;

using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Formula.Functions;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Library.I.Functions
{
    [Export(typeof(Function))]
    public sealed class FunctionIFaultConvert : Function<String>
    {
        public FunctionIFaultConvert() : base("I.FaultConvert", LocalString.Create("Returns the fault type for the analog type", "Возвращает вид КЗ по типу аналоговой величины")) { }

        override protected IOut EvaluateGeneric(String analogType)
        {
            switch (analogType)
            {
                case "I1": return new Out<String>("I1");
                case "I2": return new Out<String>("I2");
                case "I30": return new Out<String>("I30");
                case "Phase": return new Out<String>("AN");
                case "Inphase": return new Out<String>("I216A");
                // Any other name, including null, gives a null value with
                // ValueConvertionError.Default. For example, "Phase" yields "AN", but "phase"
                // lands here because string matching in a switch is case-sensitive.
                default: return new Out<String>(null, ValueConvertionError.Default);
            }
        }
    }

}
