using Ralvevel.Frameworks.Relay;
using Ralvevel.Frameworks.Relay.Collections;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.Graphs;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Ralvevel.Frameworks.Relay.Numeric;
using Ralvevel.Frameworks.Relay.Structure;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;


namespace Ralvevel.Library
{
    public static class LibraryHelper
    {
        /// <summary>
        /// Marks every fault in the collection as enabled in the parameter dictionary.
        /// </summary>
        public static void FillFaults(this Dictionary<string, object> parameters, EnumCollection faults)
        {
            // Adds one "Fault@Fault<Id>" = "ON" entry per fault. Dictionary.Add throws if a key is
            // already present, so calling this twice on the same dictionary, or passing duplicate
            // Ids, fails.
            faults.ForEach(x => parameters.Add("Fault@Fault" + x.Id, "ON"));
        }

         /// <summary>
         /// Applies only the settings that were supplied, and null arguments leave the unit's
         /// current values untouched.
         /// </summary>
         private static void FillUnit(IUnit unit, object isEditableFormula = null, string derivedFormula = null, bool? stayActiveOnDerived = null)
        {
           // A single formula part is wrapped into a one-element array, and an object[] is passed
           // through as the full list of parts. The same pattern is used for every SetFormula call
           // in this class.
           if (isEditableFormula != null)
               unit.IsEditable.SetFormula(isEditableFormula as object[] ?? new object[] { isEditableFormula });
            // Null leaves StayActiveOnDerived as it is on the unit, and only an explicit true or
            // false changes it.
            if (stayActiveOnDerived != null)
                unit.StayActiveOnDerived = stayActiveOnDerived.Value;
            // An empty derived formula is treated like null, so an existing DerivedFormula cannot
            // be cleared through these helpers.
            if (!string.IsNullOrEmpty(derivedFormula))
                unit.DerivedFormula = derivedFormula;
        }

        /// <summary>
        /// Chama o método "Add" da coleção do container e seta alguns parâmetros sobre esta unidade.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="container">Node (Container).</param>
        /// <param name="unit">Unidade a ser adicionada.</param>
        /// <param name="isEditableFormula">Fórmula da propriedade IsEditable.</param>
        /// <param name="derivedFormula">Fórmula da propriedade DerivedFormula.</param>
        /// <param name="stayActiveOnDerived">Valor da propriedade StayActiveOnDerivedFormula.</param>
        /// <returns>Retorna a nova unidade editada.</returns>
        public static T AddUnit<T>(this Node container, T unit, object isEditableFormula = null, string derivedFormula = null, bool? stayActiveOnDerived = null) where T : IUnit
        {
            // The unit is added to the container before its formulas are set, so references that
            // the formulas resolve through the tree can reach the unit's parent.
            container.Add(unit as Node);
            FillUnit(unit, isEditableFormula, derivedFormula, stayActiveOnDerived);
            return unit;
        }

        /// <summary>
        /// Chama o método "Insert" da coleção do container e seta alguns parâmetros sobre esta unidade.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element">Elemento de referência da posição para inserir o novo.</param>
        /// <param name="container">Node (Container).</param>
        /// <param name="unit">Unidade a ser inserida.</param>
        /// <param name="isEditableFormula">Fórmula da propriedade IsEditable.</param>
        /// <param name="derivedFormula">Fórmula da propriedade DerivedFormula.</param>
        /// <param name="stayActiveOnDerived">Valor da propriedade StayActiveOnDerivedFormula.</param>
        /// <returns>Retorna a nova unidade editada.</returns>
        public static T AddUnitBefore<T>(this Node container, IUnit element, T unit, object isEditableFormula = null, string derivedFormula = null, bool? stayActiveOnDerived = null) where T : IUnit
        {
            // The new unit takes the index of element and moves element one position down. The
            // reference element is expected to be a child of the container.
            container.Insert(container.IndexOf(element as Node), unit as Node);
            FillUnit(unit, isEditableFormula, derivedFormula, stayActiveOnDerived);
            return unit;
        }

        /// <summary>
        /// Chama o método "Add" da coleção do container e seta alguns parâmetros sobre esta unidade.
        /// </summary>
        /// <param name="container">Node (Container).</param>
        /// <param name="unit">Unidade a ser adicionada.</param>
        /// <param name="analogTransformer">Fórmula do conversor de dados.</param>
        /// <param name="isEditableFormula">Fórmula da propriedade IsEditable.</param>
        /// <param name="derivedFormula">Fórmula da propriedade DerivedFormula.</param>
        /// <param name="stayActiveOnDerived">Valor da propriedade StayActiveOnDerivedFormula.</param>
        /// <returns>Retorna a nova unidade editada.</returns>
        public static NumericUnit AddNumericUnit(this Node container, NumericUnit unit, object rangeSource = null, object analogTransformer = null, object isEditableFormula = null, string derivedFormula = null, bool? stayActiveOnDerived = null)
        {
            // The common properties are set through AddUnit first. The transformer and range are
            // applied afterwards to the unit that is already attached.
            container.AddUnit(unit, isEditableFormula, derivedFormula, stayActiveOnDerived);

            if (analogTransformer != null)
                unit.MeasureData.AnalogTransformer.SetFormula(analogTransformer as object[] ?? new object[] { analogTransformer });

            if (rangeSource != null)
            {
                // A ready NumericRange is passed as data, and anything else is treated as formula
                // parts.
                if(rangeSource is NumericRange)
                    unit.RangeLimiter.SetData(rangeSource);
                else
                    unit.RangeLimiter.SetFormula(rangeSource as object[] ?? new object[] { rangeSource });
            }

            return unit;
        }

        /// <summary>
        /// Chama o método "Add" da coleção do container e seta alguns parâmetros sobre esta unidade.
        /// </summary>
        /// <param name="container">Node (Container).</param>
        /// <param name="unit">Unidade a ser adicionada.</param>
        /// <param name="analogTransformer">Fórmula do conversor de dados.</param>
        /// <param name="isEditableFormula">Fórmula da propriedade IsEditable.</param>
        /// <param name="derivedFormula">Fórmula da propriedade DerivedFormula.</param>
        /// <param name="stayActiveOnDerived">Valor da propriedade StayActiveOnDerivedFormula.</param>
        /// <returns>Retorna a nova unidade editada.</returns>
        public static NumericRangeUnit AddNumericRangeUnit(this Node container, NumericRangeUnit unit, object analogTransformer = null, object isEditableFormula = null, string derivedFormula = null, bool? stayActiveOnDerived = null)
        {
            // Range units take no range source, only the converter formula after the common
            // properties.
            container.AddUnit(unit, isEditableFormula, derivedFormula, stayActiveOnDerived);

            if (analogTransformer != null)
                unit.MeasureData.AnalogTransformer.SetFormula(analogTransformer as object[] ?? new object[] { analogTransformer });

            return unit;
        }

        /// <summary>
        /// Chama o método "Add" da coleção do container e seta alguns parâmetros sobre esta unidade.
        /// </summary>
        /// <param name="container">Node (Container).</param>
        /// <param name="unit">Unidade a ser adicionada.</param>
        /// <param name="analogTransformer">Fórmula do conversor de dados.</param>
        /// <param name="isEditableFormula">Fórmula da propriedade IsEditable.</param>
        /// <param name="derivedFormula">Fórmula da propriedade DerivedFormula.</param>
        /// <param name="stayActiveOnDerived">Valor da propriedade StayActiveOnDerivedFormula.</param>
        /// <returns>Retorna a nova unidade editada.</returns>
        public static ToleranceUnit AddToleranceUnit(this Node container, ToleranceUnit unit, object analogTransformer = null, object isEditableFormula = null, string derivedFormula = null, bool? stayActiveOnDerived = null)
        {
            // Tolerance units take no range source, only the converter formula after the common
            // properties.
            container.AddUnit(unit, isEditableFormula, derivedFormula, stayActiveOnDerived);

            if (analogTransformer != null)
                unit.MeasureData.AnalogTransformer.SetFormula(analogTransformer as object[] ?? new object[] { analogTransformer });

            return unit;
        }
        
        /// <summary>
        /// Seta valores iniciais nas propriedades de uma unidade.
        /// </summary>
        /// <param name="container">Node (Container).</param>
        /// <param name="id">Id da unidade.</param>
        /// <param name="formula">Fórmula a ser atribuída a unidade.</param>
        /// <param name="isActive">Flag IsActive da unidade.</param>
        public static void SetUnit(this Node container, string id, object formula = null, bool? isActive = null)
        {
            // The id is expected to name an existing unit in the container. A missing id or a
            // non-unit node leaves unit null, and setting a formula or IsActive on it then fails.
            var unit = container[id] as IUnit;
            if (formula != null)
                unit.SetFormula(formula as object[] ?? new object[] { formula });
            if (isActive != null)
                unit.IsActive = isActive.Value;
        }

        /// <summary>
        /// Seta o passo de uma unidade numérica a partir de uma origem e um destino.
        /// </summary>
        /// <param name="step">Unidade do passo.</param>
        /// <param name="start">Unidade do inicio.</param>
        /// <param name="finish">Unidade do fim.</param>
        public static void SetAsStep(this NumericUnit step, NumericUnit start, NumericUnit finish)
        {
            // The step is a tenth of the span, e.g. start 2 and finish 7 give a step of 0.5. It
            // goes negative when finish is below start.
            step.SetFormula("(", finish, "-", start, ")/10");
            // Builds a range string "0;<finish-start>;0" by string concatenation inside the
            // formula, so the upper limit follows the current span of the two units.
            step.RangeLimiter.SetFormula("'0;'+(", finish, "-", start, ")+';0'");
        }

        public static void SetStepFromTolerance(NumericUnit step, NumericUnit start, NumericUnit finish, NumericUnit setting, ToleranceUnit tolerance)
        {
            // The step is half the absolute tolerance computed from the setting and the span
            // between finish and start.
            step.SetFormula("Tolerance.Absolute(", tolerance, ",", setting, ",", finish, "-", start, ")/2");
            // Unlike SetAsStep, the limit uses Math.Abs of the span, so a reversed start and
            // finish still gives a positive upper bound, and the third field is 0.001 rather than
            // 0.
            step.RangeLimiter.SetFormula("'0;'+Math.Abs(", finish, "-", start, ")+';0.001'");
        }

        /// <summary>
        /// Retorna uma coleção de pontos equivalente a uma string de pontos.
        /// </summary>
        /// <param name="str">String com pontos separados por ponto-e-virgula (;).</param>
        /// <returns>A coleção de pontos.</returns>
        public static double[] GetPoints(string str)
        {
            // Drops the last character before splitting, so the input is expected to end with a
            // trailing ';' (e.g. "1;2;3;" gives 1, 2 and 3). An empty string throws here, and
            // without the trailing separator the last digit of the final value is lost.
            var arrayStr = str.Substring(0, str.Length - 1).Split(new[] { ';' });
            // Each field is converted with ConvertTo<double>, so an empty field, as from ";;",
            // reaches the converter as an empty string.
            return arrayStr.Select(x => x.ConvertTo<double>()).ToArray();
        }

        /// <summary>
        /// Retorna uma coleção de pontos equivalente às duas coleções de double informadas.
        /// </summary>
        /// <param name="x">Coleção dos pontos X.</param>
        /// <param name="y">Coleção dos pontos Y.</param>
        /// <returns>A coleção de pontos.</returns>
        public static PointsContainer GetPointCollection(double[] x, double[] y)
        {
            var points = new List<Point>();
            // Pairs x[i] with y[i] for every index of x, so y must be at least as long as x; extra
            // y values are ignored and a shorter y throws.
            for (var i = 0; i < x.Length; i++) points.Add(new Point(x[i], y[i]));
            return new PointsContainer(points.ToArray());
        }
    }
}
