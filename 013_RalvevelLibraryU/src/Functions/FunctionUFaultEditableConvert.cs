/*
 * Reports whether the fault type stays selectable for an analog type. It is exported as
 * "U.FaultEditableConvert".
 */
namespace Ralvevel.Library.U.Functions
{
    using Ralvevel.Frameworks.Relay;
    using Ralvevel.Frameworks.Relay.Formula.Functions;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using System.ComponentModel.Composition;

    [Export(typeof (Function))] public sealed class FunctionUFaultEditableConvert : Function<string>
    {
        public FunctionUFaultEditableConvert() : base("U.FaultEditableConvert", LocalString.Create("Returns whether the fault type can be chosen for the analog type", "Возвращает, можно ли выбрать вид КЗ для типа аналоговой величины")) { }

        /// <summary>
        /// The generic argument is the input type; the result is an Out&lt;bool&gt; even though the
        /// class derives from Function&lt;string&gt;.
        /// </summary>
        protected override IOut EvaluateGeneric(string analogType)
        {
            switch (analogType)
            {
                // These four analog types each map to a single fault code in
                // FunctionUFaultConvert. "U1", "U1lin" and any unknown or null id give true.
                case "U2":
                case "U0Sum":
                case "DC_Uab":
                case "Phase":
                    return new Out<bool>(false);

                default:
                    return new Out<bool>(true);
            }
        }
    }
}
