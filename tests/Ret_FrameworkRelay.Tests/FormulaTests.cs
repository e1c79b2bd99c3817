/*
 * Evaluates literal formulas with FormulaEvaluator. The checks cover operator precedence,
 * parentheses, function calls, the conditional operator, brace links and stacked prefix operators.
 * Malformed input must give an invalid result rather than an exception. Calc evaluates with the
 * functions of a two-type catalog. UseTestFunctions installs the same factory as FunctionFactory's
 * default for other test classes.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Formula;
using Ralvevel.Frameworks.Relay.Formula.Functions;
using Ralvevel.Frameworks.Relay.Formula.Functions.Math;
using Xunit;

namespace Ret_FrameworkRelay.Tests
{
    public class FormulaTests
    {
        // The functions as NodeFactory.Init collects them (MEF exports), taken from a type catalog:
        // Mono cannot scan the WPF assembly as a whole. It also stands as the default factory that
        // node formulas use when Init has not run.
        internal static readonly FunctionFactory Functions = new FunctionFactory(new TypeCatalog(typeof(FunctionMax), typeof(FunctionPow)));

        internal static void UseTestFunctions()
        {
            // Writes the private static _Default by reflection; the change is process-wide and
            // stays for the rest of the run.
            typeof(FunctionFactory).GetField("_Default", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, Functions);
        }

        static IOut Calc(string formula, Func<string, IOut> links = null)
        {
            // links resolves {name} references and may be null when the formula has none.
            return FormulaEvaluator.Calculate(formula, links, Functions.Evaluate);
        }

        [Fact]
        public void CalculatesOperatorsFunctionsConditionsAndLinks()
        {
            Assert.Equal(14.0, Convert.ToDouble(Calc("2+3*4").Data));
            Assert.Equal(20.0, Convert.ToDouble(Calc("(2+3)*4").Data));
            Assert.Equal(8.0, Convert.ToDouble(Calc("Math.Max(1,Math.Pow(2,3))").Data));
            Assert.Equal("b", Calc("1 > 2 ? 'a' : 'b'").Data);
            // The link function returns 21 for key a, so {a}*2 evaluates to 42.
            Assert.Equal(42.0, Convert.ToDouble(Calc("{a}*2", key => new Out<object>(key == "a" ? 21.0 : 0.0)).Data));
        }

        [Fact]
        public void AppliesStackedPrefixOperatorsToTheirOperand()
        {
            // --2 is negation applied twice, not a decrement, so the result is 2.
            Assert.Equal(2.0, Convert.ToDouble(Calc("--2").Data));
            Assert.Equal(true, Calc("!!true").Data);
        }

        [Fact]
        public void ReportsErrorsInsteadOfThrowing()
        {
            // A trailing operator, an unclosed parenthesis and an unknown function each give
            // IsValid false.
            Assert.False(Calc("2+").IsValid);
            Assert.False(Calc("(1+2").IsValid);
            Assert.False(Calc("Math.Nothing(1)").IsValid);
        }
    }
}
