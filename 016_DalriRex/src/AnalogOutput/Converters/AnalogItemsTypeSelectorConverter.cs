/*
 * Builds the list of AnalogItem entries for a multibinding from three values: a channel
 * collection, a source type and a short-circuit kind. Each call first disposes the items built by
 * the previous call, which are held in _list, and then fills a new list. The source type decides
 * how many passes run: one for Current or Voltage, and two (Current, then Voltage) for the two
 * special types. In each pass the short-circuit kind decides which items are made: one per phase,
 * three cross-linked symmetrical items, a line item plus the phases outside it, or a single ABC
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RetBase.Sequencer;

using DalriRex.AnalogOutput.ViewModel;
using DalriRex.AnalogOutput.Base;



namespace DalriRex.AnalogOutput.Converters
{
    using QuaneDor.Info.Base;
    using DranoVan.Windows.Base;



    public class AnalogItemsTypeSelectorConverter : MultiConvertorBase
    {
        /// <summary>
        /// Keeps the result of the last conversion so that the next call can dispose its items; it
        /// is shared by every binding that uses this converter instance.
        /// </summary>
        private IList<AnalogItem> _list;

        internal IList<AnalogItem> Convert(object[] values, Type targetType, object parameter)
        {
            // The list cleared here is the same object the previous call returned, so a binding
            // still holding that result sees it emptied and its items disposed.
            if (_list != null)
            {
                foreach (AnalogItem item in _list)
                    item.Dispose();
                _list.Clear();
                _list = null;
            }
            _list = new List<AnalogItem>();

            // Fewer than two bound values throws NotImplementedException rather than returning an
            // empty list.
            if (values.Count() < 2)
                throw new NotImplementedException();

            // DependencyProperty.UnsetValue marks a binding that has no value yet, so an empty
            // list is returned until all inputs resolve.
            foreach (object o in values)
                if (o == DependencyProperty.UnsetValue)
                    return _list;

            IEnumerable<IAnalogChanel> lst = (IEnumerable<IAnalogChanel>)values[0];
            SourceTypeEnum st = (SourceTypeEnum)values[1];      // Current or Voltage

            ShortCircuitEnum selected = ShortCircuitEnum.Singl;

            // A short-circuit kind is required: if there is no third value, or it is null, the
            // empty list is returned.
            if (values.Count() >= 3 && values[2] != null)
                selected = (ShortCircuitEnum)values[2];
            else
                return _list;

            if (lst == null)
                return _list;

            List<SourceTypeEnum> mylist = new List<SourceTypeEnum>();

            // Any other source type leaves mylist empty, so no pass runs and the result is empty.
            // For example, ImpendanceAutoCalibrovka with Singl and channels on phases 0 and 1 runs
            // two passes and yields four items: A and B for Current, then A and B for Voltage.
            if (st == SourceTypeEnum.Current || st == SourceTypeEnum.Voltage)
                mylist.Add(st);

            // The two test modes get both a current and a voltage set of items, so every case below
            // runs twice for them.
            if (st == SourceTypeEnum.ImpendanceAutoCalibrovka || st == SourceTypeEnum.PowerPhaseCorrection) // special condition enum types.
                mylist.AddRange(new SourceTypeEnum[] { SourceTypeEnum.Current, SourceTypeEnum.Voltage });

            foreach (var vt in mylist)
            {

                switch (selected)
                {
                    // Phases 0 to 3 map to the A, B, C and neutral items, and each of these items
                    // gets the whole channel list. Every phase -1 channel gets its own DC item
                    // that holds only that channel, so two DC channels give two items.
                    case ShortCircuitEnum.Singl:
                        if (lst.Where(p => p.Phase == 0).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.PahseA, vt, selected, lst, null));
                        if (lst.Where(p => p.Phase == 1).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.PahseB, vt, selected, lst, null));
                        if (lst.Where(p => p.Phase == 2).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.PahseC, vt, selected, lst, null));
                        if (lst.Where(p => p.Phase == 3).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.Pahse0, vt, selected, lst, null));
                        if (lst.Where(p => p.Phase == -1).Count() > 0)
                            foreach (IAnalogChanel chanel in lst.Where(p => p.Phase == -1))
                                _list.Add(new AnalogItem(VirtualTypeEnum.PhaseDC, vt, selected, new IAnalogChanel[] { chanel }, null));
                        break;

                    case ShortCircuitEnum.Symmetrical:
                        // The three symmetrical items are made whatever channels exist, and each
                        // is given references to all three, itself included.
                        AnalogItem fAanelOne = new AnalogItem(VirtualTypeEnum.Symmetrical1, vt, selected, lst, null); // pozitive
                        AnalogItem fAanelTwo = new AnalogItem(VirtualTypeEnum.Symmetrical2, vt, selected, lst, null); // negative
                        AnalogItem fAanelZero = new AnalogItem(VirtualTypeEnum.Symmetrical0, vt, selected, lst, null); // zero

                        // mutual linking :( 
                        fAanelOne.Summetrical1 = fAanelOne;
                        fAanelOne.Summetrical2 = fAanelTwo;
                        fAanelOne.Summetrical0 = fAanelZero;

                        fAanelTwo.Summetrical1 = fAanelOne;
                        fAanelTwo.Summetrical2 = fAanelTwo;
                        fAanelTwo.Summetrical0 = fAanelZero;

                        fAanelZero.Summetrical1 = fAanelOne;
                        fAanelZero.Summetrical2 = fAanelTwo;
                        fAanelZero.Summetrical0 = fAanelZero;

                        _list.Add(fAanelOne);
                        _list.Add(fAanelTwo);
                        _list.Add(fAanelZero);
                        break;

                    case ShortCircuitEnum.AB:  // A-B
                        // The A and B line item stays null unless it is created, and the C and
                        // neutral items get it through LineAB, so they may hold null.
                        AnalogItem fAfAB = null;
                        if (lst.Where(p => p.Phase == 0).Count() > 0 || lst.Where(p => p.Phase == 0).Count() > 0)
                        {
                            fAfAB = new AnalogItem(VirtualTypeEnum.LineAB, vt, selected, lst, null);
                            _list.Add(fAfAB);
                        }

                        if (lst.Where(p => p.Phase == 2).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.PahseC, vt, selected, lst, null) { LineAB = fAfAB });
                        if (lst.Where(p => p.Phase == 3).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.Pahse0, vt, selected, lst, null) { LineAB = fAfAB });
                        break;

                    case ShortCircuitEnum.BC: // B-C
                        // When it is created, the B and C line item is passed to the A and neutral
                        // items through LineBC; otherwise they get null.
                        AnalogItem fAfBC = null;
                        if (lst.Where(p => p.Phase == 1).Count() > 0 || lst.Where(p => p.Phase == 0).Count() > 2)
                        {
                            fAfBC = new AnalogItem(VirtualTypeEnum.LineBC, vt, selected, lst, null);
                            _list.Add(fAfBC);
                        }

                        if (lst.Where(p => p.Phase == 0).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.PahseA, vt, selected, lst, null) { LineBC = fAfBC });
                        if (lst.Where(p => p.Phase == 3).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.Pahse0, vt, selected, lst, null) { LineBC = fAfBC });
                        break;

                    case ShortCircuitEnum.CA: // C-A
                        // The C and A line item, if created, is linked to the B and neutral items
                        // through LineCA; otherwise they get null.
                        AnalogItem fAfCA = null;
                        if (lst.Where(p => p.Phase == 0).Count() > 0 || lst.Where(p => p.Phase == 2).Count() > 2)
                        {
                            fAfCA = new AnalogItem(VirtualTypeEnum.LineCA, vt, selected, lst, null);
                            _list.Add(fAfCA);
                        }

                        if (lst.Where(p => p.Phase == 1).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.PahseB, vt, selected, lst, null) { LineCA = fAfCA });
                        if (lst.Where(p => p.Phase == 3).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.Pahse0, vt, selected, lst, null) { LineCA = fAfCA });
                        break;

                    case ShortCircuitEnum.ABC:
                        // ABC gives one item per pass, whichever channels are present.
                        _list.Add(new AnalogItem(VirtualTypeEnum.ABC, vt, selected, lst, null));
                        break;
                    case ShortCircuitEnum.AN:
                    case ShortCircuitEnum.BN:
                    case ShortCircuitEnum.CN:
                        // The three single-phase-to-neutral kinds all build the same set: one item
                        // per phase 0 to 3 that has a channel, with no DC items.
                        if (lst.Where(p => p.Phase == 0).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.PahseA, vt, selected, lst, null));
                        if (lst.Where(p => p.Phase == 1).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.PahseB, vt, selected, lst, null));
                        if (lst.Where(p => p.Phase == 2).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.PahseC, vt, selected, lst, null));
                        if (lst.Where(p => p.Phase == 3).Count() > 0)
                            _list.Add(new AnalogItem(VirtualTypeEnum.Pahse0, vt, selected, lst, null));
                        break;
                }
            }
            return _list;
        }



        /// <summary>
        /// Forwards to the internal overload; the culture is not used.
        /// </summary>
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert(values, targetType, parameter);
        }

        /// <summary>
        /// Converting back is left entirely to the base class.
        /// </summary>
        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return base.ConvertBack(value, targetTypes, parameter, culture);
        }
    }




}
