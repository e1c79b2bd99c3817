/*
 * Evaluates piecewise characteristic formulas over x and turns them into plotted points and
 * tolerance bands. Each formula is a list of CharacteristicItemData pieces, and each piece has a
 * Diapason range and a formula. GetY picks, among the pieces whose range contains x, the smallest
 * non-negative value. Its dictionary overload picks the container with the smallest such value.
 * ForEachFormulaPoint samples a Range and feeds each x to GetY, and GetFormula and GetDeviations
 * collect those points. GetCharacteristicFormula clips several containers' formulas to their x
 * limits and merges them, while ExtractComplexTolerance joins the containers' tolerances at the x
 * values where the winning container changes.
 */
namespace Ralvevel.Frameworks.Relay.Models.Characteristics
{
    using Ralvevel.Frameworks.Relay.Collections;
    using Ralvevel.Frameworks.Relay.Formula;
    using Ralvevel.Frameworks.Relay.Models.Ranges;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers;
    using Ralvevel.Frameworks.Relay.Text;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Models.Graphs;
    using Models.Tolerances;

    /// <summary>
    /// Класс расширения реализующий просчет формулировок характеристик.
    /// </summary>
    public static class CharacteristicHelper
    {
        /// <summary>
        /// Fits the range.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="range">The range.</param>
        /// <returns>The items limited to the range.</returns>
        public static IList<CharacteristicItemData> ApplyRange(IList<CharacteristicItemData> source, Range range)
        {
            List<CharacteristicItemData> result = new List<CharacteristicItemData>();

            int count = source.Count;
            for (int i = 0; i < count; i++)
            {
                CharacteristicItemData data = source[i];
                Range diapason = data.Diapason;
                // Pieces that do not meet the range are dropped, and the others are clipped to it.
                // For example, a piece over [0,10] with range [5,20] becomes [5,10] and keeps its
                // formula.
                if (diapason.IntersectWith(range))
                    result.Add(new CharacteristicItemData(Range.Normal(Math.Max(range.Min, diapason.Min), Math.Min(range.Max, diapason.Max)), data.Formula));
            }
            // A null source throws on Count. The result is a new read-only list, never the source.
            return result.AsReadOnly();
        }

        /// <summary>
        /// Reduces the specified table.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="rangeFactor">The range factor.</param>
        /// <param name="variables">The variables.</param>
        /// <returns>IList&lt;CharacteristicItemData&gt;.</returns>
        public static IList<CharacteristicItemData> Reduce(IList<CharacteristicItemData> source, double rangeFactor, Dictionary<string, object> variables)
        {
            List<CharacteristicItemData> result = new List<CharacteristicItemData>();
            int count = source.Count;
            for (int i = 0; i < count; i++)
            {
                CharacteristicItemData data = source[i];
                // Each range is copied with rangeFactor, and the formula text is passed with the
                // variables to StringHelper.FormatData. Count and order are kept.
                result.Add(new CharacteristicItemData(data.Diapason.Copy(rangeFactor), StringHelper.FormatData(data.Formula, variables)));
            }
            return result.AsReadOnly();
        }

        /// <summary>
        /// Вычисляет результат ограничиваемой характеристики (тип характеристики - (MIN)).<para/>
        /// Необходим для вычисления характеристик, форма которых задана первая и является пороговым значением для второй,<para/>
        /// так как, в этом случае нужно найти минимальное положительное значение значения выражения.
        /// </summary>
        /// <param name="source">Источник данных.</param>
        /// <param name="x">Значение аргумента.</param>
        /// <param name="target">Целевой элемент.</param>
        /// <returns>Минимальное  возможное положительное значение результата или double.PositiveInfinity, если результат определить не возможно.</returns>
        public static double GetY(IList<CharacteristicItemData> source, double x, out CharacteristicItemData target)
        {
            target = null;

            // Positive infinity means no piece qualified, and target then stays null.
            double result = double.PositiveInfinity;

            int count = source.Count;
            for (int i = 0; i < count; i++)
            {
                CharacteristicItemData data = source[i];
                if (data.Diapason.Contains(x))
                {
                    List<Out<DataExpression>> item = data.FormulaPostfixExpression;
                    if (item != null)
                    {
                        // The variable "x" resolves to the argument. Any other variable resolves
                        // to 0 with an ObjectError attached, so a formula that uses it normally
                        // fails the validity check below.
                        IOut r = FormulaEvaluator.CalculateExpression(item, key => key == "x" ? new Out<double>(x) : new Out<double>(0, new ObjectError(null, null, null, null)), null);
                        double value;
                        // Negative results are ignored, and NaN fails the comparison. Because the
                        // test is strict, the first piece wins a tie. For example, pieces giving
                        // 5, -1 and 3 at this x yield 3.
                        if (r.IsValid && r.Data.TryConvert(out value) && value < result && value >= 0)
                        {
                            target = data;
                            result = value;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Вычисляет результат ограничиваемой характеристики (тип характеристики - (MIN)).<para/>
        /// Необходим для вычисления характеристик, форма которых задана первая и является пороговым значением для второй,<para/>
        /// так как, в этом случае нужно найти минимальное положительное значение значения выражения.
        /// </summary>
        /// <param name="source">Источник данных.</param>
        /// <param name="x">Значение аргумента.</param>
        /// <param name="target">Целевой элемент.</param>
        /// <returns>Минимальное  возможное положительное значение результата или double.NaN, если результат определить не возможно.</returns>
        public static double GetY(Dictionary<ICharacteristicDefendContainer, IList<CharacteristicItemData>> source, double x, out ICharacteristicDefendContainer target)
        {
            target = null;

            // NaN means no container produced a value, and target is then null.
            double result = double.NaN;

            foreach (var pair in source)
            {
                CharacteristicItemData currentTarget;
                var currentResult = GetY(pair.Value, x, out currentTarget);

                // Because of the strict test, on a tie the pair met first while enumerating the
                // dictionary keeps the result.
                if (currentTarget != null && !double.IsNaN(currentResult))
                    if (double.IsNaN(result) || currentResult < result)
                    {
                        target = pair.Key;
                        result = currentResult;
                    }
            }
            return result;
        }

        /// <summary>
        /// Foreaches the formula point.
        /// </summary>
        /// <param name="formula">The formula.</param>
        /// <param name="range">The range.</param>
        /// <param name="count">The count.</param>
        /// <param name="action">The action.</param>
        public static void ForEachFormulaPoint(IList<CharacteristicItemData> formula, Range range, uint count, Action<Point> action)
        {
            // A null range or formula, or a zero count, ends the call without invoking the action.
            if (range == null || count == 0 || formula == null)
                return;

            double actualY = double.NaN;

            range.ForEach(count, x =>
            {
                CharacteristicItemData target;
                var y = GetY(formula, x, out target);

                // When no piece covers x, the last found y is reused, so gaps are drawn flat.
                // Samples before the first covered x produce no point.
                if (target != null)
                    actualY = y;

                if (!double.IsNaN(actualY))
                    action(new Point(x, actualY));
            });
        }

        /// <summary>
        /// Gets the deviations.
        /// </summary>
        /// <returns></returns>
        public static PointsContainer[] GetDeviations(Range range, IList<CharacteristicItemData> formula, Tolerance tolerance, uint count = 200)
        {
            // Returns an empty array when either input is null or the range is empty.
            if (formula == null || tolerance == null || range.IsEmpty())
                return new PointsContainer[0];

            List<Point> lhs = new List<Point>();
            List<Point> rhs = new List<Point>();

            ForEachFormulaPoint(formula, range, count, point =>
            {
                // At each formula point, ToleranceHelper.GetAbsoluteRange gives the band. Its Min
                // goes to the first container and its Max to the second, so the result is [lower,
                // upper].
                var r = ToleranceHelper.GetAbsoluteRange(tolerance, point);

                lhs.Add(new Point(point.X, r.Min));
                rhs.Add(new Point(point.X, r.Max));
            });
            return new[] { new PointsContainer(lhs), new PointsContainer(rhs) };
        }

        /// <summary>
        /// Gets the formula.
        /// </summary>
        /// <returns></returns>
        public static PointsContainer GetFormula(Range range, IList<CharacteristicItemData> formula, uint count = 200)
        {
            List<Point> result = new List<Point>();

            // When no sample is covered, the container is built from an empty list.
            ForEachFormulaPoint(formula, range, count, result.Add);

            return new PointsContainer(result);
        }

        /// <summary>
        /// Gets the characteristic formula.
        /// </summary>
        /// <param name="items">Characteristics shaping formula.</param>
        /// <param name="range">Formula frame.</param>
        /// <param name="tolerance">Characteristic tolerance.</param>
        /// <param name="count">Character count.</param>
        public static List<CharacteristicItemData> GetCharacteristicFormula(List<ICharacteristicDefendContainer> items, Range range, out Tolerance tolerance, uint count = 200)
        {
            int length = items.Count;
            if (length > 0)
            {
                // A reversed range is swapped so that the Intersection calls below get Min not
                // above Max.
                if (range.Min > range.Max)
                    range = Range.Normal(range.Max, range.Min);

                Dictionary<ICharacteristicDefendContainer, IList<CharacteristicItemData>> sub = new Dictionary<ICharacteristicDefendContainer, IList<CharacteristicItemData>>();

                for (int i = 0; i < length; i++)
                {
                    ICharacteristicDefendContainer item = items[i];
                    // A container whose AnalogLogic Id is "Min" applies at x up to its XValue, and
                    // any other container applies from its XValue upward. For example, XValue 5
                    // with range [0,10] gives [0,5] for Min and [5,10] otherwise.
                    Range rangeData = item.AnalogLogic.Data.Id != "Min"
                                    ? Range.Normal(item.Characteristic.XValue.ValueOut.Data, double.PositiveInfinity)
                                    : Range.Normal(double.NegativeInfinity, item.Characteristic.XValue.ValueOut.Data);

                    var intersectRange = range.Intersection(rangeData);

                    // Containers whose limit misses the range are dropped. Dictionary.Add throws
                    // if the same container appears twice in items.
                    if (intersectRange != null)
                        sub.Add(item, ApplyRange(item.Characteristic.CharacheristicFormula, intersectRange));
                }

                // When every container was dropped, or items was empty, the method returns null
                // with a null tolerance.
                if (sub.Count > 0)
                {
                    // The tolerance is built from the clipped formulas before they are merged. The
                    // merged list holds the pieces in dictionary enumeration order.
                    tolerance = ExtractComplexTolerance(sub, range, count);

                    List<CharacteristicItemData> result = new List<CharacteristicItemData>();

                    foreach (var currentValue in sub.Values)
                    {
                        int l = currentValue.Count;
                        for (int i = 0; i < l; i++)
                            result.Add(currentValue[i]);
                    }
                    return result;
                }
            }
            tolerance = null;
            return null;
        }

        /// <summary>
        /// Extracts the complex tolerance.
        /// </summary>
        /// <returns></returns>
        private static Tolerance ExtractComplexTolerance(Dictionary<ICharacteristicDefendContainer, IList<CharacteristicItemData>> dic, Range range, uint count = 200)
        {
            ICharacteristicDefendContainer targetCurrent = null;
            double targetX = double.NaN;

            Tolerance result = new Tolerance();

            // Only switches of the winning container matter. A sample with no winner leaves the
            // current one in place.
            range.ForEach(count, x =>
            {
                ICharacteristicDefendContainer target;
                GetY(dic, x, out target);

                if (target != null && !ReferenceEquals(targetCurrent, target))
                {
                    if (targetCurrent != null)
                    {
                        // Closes the segment of the outgoing container from the previous switch
                        // point, or from negative infinity for the first winner, up to this x. For
                        // example, if A wins up to x=3 and B wins after it, A's items are clipped
                        // to (-inf,3].
                        Range rangeSource = Range.Normal(double.IsNaN(targetX) ? double.NegativeInfinity : targetX, x);

                        // The outgoing tolerance is mapped onto the XValue of the outgoing
                        // characteristic itself.
                        Tolerance item = ToleranceHelper.TransformDiapason(targetCurrent.Characteristic.Tolerance.ValueOut.Data, targetCurrent.Characteristic.XValue.ValueOut.Data);
                        int l = item.Count;
                        for (int i = 0; i < l; i++)
                        {
                            ToleranceItem currentItem = item[i];

                            Range r = currentItem.Diapason.Intersection(rangeSource);
                            if (r != null)
                                result.Add(new ToleranceItem(r, currentItem.Value, currentItem.IsRelativeValue));
                        }

                        // The next segment starts at this switch. A container that wins again
                        // later contributes a separate segment.
                        targetX = x;
                    }
                    targetCurrent = target;
                }
            });

            // The last winner's segment runs from the final switch point to positive infinity.
            // When no sample ever had a winner, the result is an empty Tolerance.
            if (targetCurrent != null)
            {
                Range rangeSource = Range.Normal(double.IsNaN(targetX) ? double.NegativeInfinity : targetX, double.PositiveInfinity);

                Tolerance item = ToleranceHelper.TransformDiapason(targetCurrent.Characteristic.Tolerance.ValueOut.Data, targetCurrent.Characteristic.XValue.ValueOut.Data);
                int l = item.Count;
                for (int i = 0; i < l; i++)
                {
                    ToleranceItem currentItem = item[i];

                    Range r = currentItem.Diapason.Intersection(rangeSource);
                    if (r != null)
                        result.Add(new ToleranceItem(r, currentItem.Value, currentItem.IsRelativeValue));
                }
            }
            return result;
        }
    }
}
