/*
 * Extension methods that read and set measure prefixes across the descendants of a Node. Each
 * method finds the IMeasurable items among the child nodes enumerated with the true flag. It then
 * either merges what those items report or pushes one prefix to all of them. The reading side
 * packs the merged result into MeasureSelector objects, whose Unique flag records whether the
 * items agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvevel.Frameworks.Relay.Structure.Unitable;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units
{
    public static class MeasureObjectHelper
    {
        public static IEnumerable<IMeasurable> EnumerateMeasurable(this Node node)
        {
            return node.EnumerateChildNodes(true).OfType<IMeasurable>();
        }

        public static IEnumerable<Measure> GetGlobalMeasures(this Node node)
        {
            return node.EnumerateMeasurable().SelectMany(x => x.GetMeasures()).Distinct();
        }

        public static MeasureSelector GetGlobalMeasurePrefix(this Node node, Measure measure, bool? isPrimary)
        {
            // Unique is true when exactly one distinct prefix is found, and that prefix is used;
            // it is false when several are found and null when none are. In the last two cases
            // MeasureHelper.GetDefaultPrefix supplies the prefix, so Kilo and Kilo give Kilo with
            // true, while Kilo and Mega give the default with false.
            MeasurePrefix[] prefixes = node.EnumerateMeasurable().SelectMany(x => x.GetMeasurePrefixes(measure, isPrimary)).Distinct().ToArray();

            return new MeasureSelector(node, measure, prefixes.Length == 1 ? prefixes[0] : MeasureHelper.GetDefaultPrefix(measure), prefixes.Length == 1 ? true : (prefixes.Length > 1 ? false : null));
        }

        public static MeasureSelector[] GetGlobalMeasurePrefixes(this Node node, bool? isPrimary)
        {
            List<MeasureSelector> result = new List<MeasureSelector>();

            // Distinct drops the repeated values Enum.GetValues returns when two enum names share
            // a value.
            foreach (Measure measure in Enum.GetValues(typeof(Measure)).Cast<Measure>().Distinct())
            {
                if (MeasureHelper.HasPrefixes(measure))
                {
                    MeasureSelector measureSelector = node.GetGlobalMeasurePrefix(measure, isPrimary);
                    // A null Unique means no descendant reported a prefix for this measure, so
                    // that measure is left out of the result.
                    if (measureSelector.Unique != null)
                    {
                        result.Add(measureSelector);
                    }
                }
            }

            return result.ToArray();
        }

        public static void SetGlobalMeasurePrefix(this Node node, Measure measure, MeasurePrefix prefix, bool? isPrimary)
        {
            node.EnumerateChildNodes(true).OfType<IMeasurable>().SetCollectionGlobalMeasurePrefix(measure, prefix, isPrimary);
        }

        public static void SetCollectionGlobalMeasurePrefix(this IEnumerable<IMeasurable> collection, Measure measure, MeasurePrefix prefix, bool? isPrimary)
        {
            // Every item in the collection receives the same measure, prefix and isPrimary value.
            collection.ForEach(x => x.SetMeasurePrefix(measure, prefix, isPrimary));
        }

        public static void SetDefaultMeasurePrefix(this Node node)
        {
            node.ForEachHierarchicalChildNode(x =>
            {
                IMeasurable measurable = x as IMeasurable;
                if (measurable != null)
                {
                    // Applies fixed primary prefixes to each IMeasurable in the hierarchy: kilo
                    // for Amp and Volt, mega for Watt.
                    measurable.SetMeasurePrefix(Measure.Amp, MeasurePrefix.Kilo, true);
                    measurable.SetMeasurePrefix(Measure.Volt, MeasurePrefix.Kilo, true);
                    measurable.SetMeasurePrefix(Measure.Watt, MeasurePrefix.Mega, true);
                }
            },
            true);
        }
    }
}
