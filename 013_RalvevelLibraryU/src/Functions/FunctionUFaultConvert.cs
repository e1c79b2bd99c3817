/*
 * Maps an analog type id to the fault code it implies and is exported for lookup by the name
 * "U.FaultConvert". The input ids are those of LibraryUFactory.Mode.AnalogType. The outputs are
 * ids from LibraryUFactory.Mode.Fault.
 */
namespace Ralvevel.Library.U.Functions
{
    using Ralvevel.Frameworks.Relay;
    using Ralvevel.Frameworks.Relay.Formula.Functions;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using System.ComponentModel.Composition;

    [Export(typeof (Function))] public sealed class FunctionUFaultConvert : Function<string>
    {
        public FunctionUFaultConvert() : base("U.FaultConvert", LocalString.Create("Returns the fault type for the analog type", "Возвращает вид КЗ по типу аналоговой величины")) { }

        protected override IOut EvaluateGeneric(string analogType)
        {
            switch (analogType)
            {
                case "U1":
                    return new Out<string>("U1");

                case "U1lin":
                    return new Out<string>("U1lin");

                case "U2":
                    return new Out<string>("U2");
                
                // One of two renaming cases: "U0Sum" yields "U0", and "Phase" below yields
                // "ACUab180"; the other four ids pass through unchanged.
                case "U0Sum":
                    return new Out<string>("U0");
                
                case "Phase":
                    return new Out<string>("ACUab180");

                case "DC_Uab":
                    return new Out<string>("DC_Uab");

                // Any other string, including null (a null switch value falls to default in C#),
                // gives a null value with ValueConvertionError.Default.
                default:
                    return new Out<string>(null, ValueConvertionError.Default);
            }
        }
    }
}
