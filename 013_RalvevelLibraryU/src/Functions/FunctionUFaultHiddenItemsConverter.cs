/*
 * Returns, for an analog type, a semicolon-separated string of fault ids. It is exported as
 * "U.FaultHiddenItemsConvert" and follows the same cases as FunctionUFaultConvert.
 */
namespace Ralvevel.Library.U.Functions
{
    using Ralvevel.Frameworks.Relay;
    using Ralvevel.Frameworks.Relay.Formula.Functions;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using System.ComponentModel.Composition;

    [Export(typeof (Function))] public sealed class FunctionUFaultHiddenItemsConverter : Function<string>
    {
        public FunctionUFaultHiddenItemsConverter() : base("U.FaultHiddenItemsConvert", LocalString.Create("Returns the fault types hidden for the analog type", "Возвращает виды КЗ, скрытые для типа аналоговой величины")) { }

        protected override IOut EvaluateGeneric(string analogType)
        {
            switch (analogType)
            {
                // The first entry is "!" followed by the code FunctionUFaultConvert returns for
                // the same input, here "!U1". "U1" adds AN;BN;CN and "U1lin" adds AB;BC;CA; all of
                // these are ids from LibraryUFactory.Mode.Fault.
                case "U1":
                    return new Out<string>("!U1;AN;BN;CN");

                case "U1lin":
                    return new Out<string>("!U1lin;AB;BC;CA");

                case "U2":
                    return new Out<string>("!U2");

                case "U0Sum":
                    return new Out<string>("!U0");

                case "Phase":
                    return new Out<string>("!ACUab180");

                case "DC_Uab":
                    return new Out<string>("!DC_Uab");

                // Unknown or null ids give a null value with ValueConvertionError.Default,
                // matching FunctionUFaultConvert.
                default:
                    return new Out<string>(null, ValueConvertionError.Default);
            }
        }
    }
}
