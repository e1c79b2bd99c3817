/*
 * Lists the short-circuit kinds that fit the channels on offer. It marks which of phases 0 to 2
 * have a channel of Type 0 and which have one of Type 1, then narrows a fixed list of kinds
 * according to which phases have both. A null channel collection yields only Singl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using QuaneDor.Info.Base;
using QuaneDor.Info;
using DranoVan.Windows.Base;
using RetBase.Sequencer;
using DalriRex.AnalogOutput.ViewModel;
using DalriRex.AnalogOutput.Base;

namespace DalriRex.AnalogOutput.Converters
{
    [ValueConversion(typeof(IEnumerable<IAnalogChanel>), typeof(IEnumerable <ShortCircuitEnum>))]
    public class ImpendanceShortCircuitConverter : ConvertorBase
    {


        /// <summary>
        /// Enum.GetValues runs once per type; the Where filter is deferred and is evaluated each
        /// time a result is enumerated. NotDefined and Symmetrical are never offered.
        /// </summary>
        private static IEnumerable<ShortCircuitEnum> sh_list = Enum.GetValues(typeof(ShortCircuitEnum)).Cast<ShortCircuitEnum>().Where(p => p != ShortCircuitEnum.NotDefined && p != ShortCircuitEnum.Symmetrical);

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            IEnumerable<IAnalogChanel> values = (IEnumerable<IAnalogChanel>)value;

            // With no channels, Singl is the only choice.
            if (values == null)
                return sh_list.Where(p=>p== ShortCircuitEnum.Singl);

            bool sA = false;
            bool sB = false;
            bool sC = false;
            bool ufA = false;
            bool ufB = false;
            bool ufC = false;



            // Only channel types 0 and 1 on phases 0 to 2 set a flag; any other type or phase,
            // such as the neutral or DC phases, is ignored.
            foreach (IAnalogChanel aI in values)
            {
                switch (aI.Type)
                {
                    case 0:
                        switch (aI.Phase)
                        {
                            case 0: sA = true; break;
                            case 1: sB = true; break;
                            case 2: sC = true; break;
                        }
                        break;
                    case 1:

                        switch (aI.Phase)
                        {
                            case 0:
                                ufA = true;
                                break;
                            case 1:
                                ufB = true;
                                break;
                            case 2:
                                ufC = true;
                                break;
                        }
                        break;
                }
            }





            // The checks run from most complete to least, and the first match wins. For example,
            // Type 0 on A, B and C but Type 1 only on A and B skips the full list and takes the A
            // and B branch.
            if (sA && sB && sC && ufA && ufB && ufC)
                return sh_list;

            // With A and B complete, the kinds that involve phase C are removed: CN, BC and CA.
            if (sA && sB && ufA && ufB)
                return sh_list.Where(p => p != ShortCircuitEnum.CN && p != ShortCircuitEnum.BC && p != ShortCircuitEnum.CA);


            if (sA && sC && ufA && ufC)
                return sh_list.Where(p => p != ShortCircuitEnum.BN && p != ShortCircuitEnum.BC && p != ShortCircuitEnum.AB);

            if (sB && sC && ufB && ufC)
                return sh_list.Where(p => p != ShortCircuitEnum.AN && p != ShortCircuitEnum.CA && p != ShortCircuitEnum.AB);

            // When a single phase is complete, only the matching phase-to-neutral kind from the
            // list is kept.
            if (sA && ufA)
                return sh_list.Where(p => p == ShortCircuitEnum.AN || p == ShortCircuitEnum.NotDefined || p == ShortCircuitEnum.Symmetrical);

            if (sB && ufB)
                return sh_list.Where(p => p == ShortCircuitEnum.BN || p == ShortCircuitEnum.NotDefined || p == ShortCircuitEnum.Symmetrical);

            if (sC && ufC)
                return sh_list.Where(p => p == ShortCircuitEnum.CN || p == ShortCircuitEnum.NotDefined || p == ShortCircuitEnum.Symmetrical);

            // If no phase has both a Type 0 and a Type 1 channel, every kind in the list is
            // offered.
            return sh_list;
        }

    }
}
