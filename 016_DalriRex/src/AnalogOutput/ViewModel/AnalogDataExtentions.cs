using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Numerics;
using QuaneDor.Info;
using Info = QuaneDor.Info;

namespace DalriRex.AnalogOutput.ViewModel
{
    /// <summary>
    /// Groups built by earlier calls stay reachable through the static _propertyStore and through
    /// the event subscriptions made on their members.
    /// </summary>
    static class AnalogDataExtentions
    {
        /// <summary>
        /// Returns a new list with one power channel per (Parent, ChanelType) key, in the order
        /// each key first appears in the input. A null input gives null and an empty input gives an
        /// empty list. An input that is neither Current nor Voltage still creates or widens a
        /// group, but it is never attached to the group or stored.
        /// </summary>
        public static IList<DalriRex.AnalogOutput.Base.IVirtualAnalogChanel> ToPower(this IEnumerable<DalriRex.AnalogOutput.Base.IVirtualAnalogChanel> parent)
        {
            if (parent == null)
            {
                return null;
            }
            var result = new ObservableCollection<AnalogInfoToo>();
            foreach (var p in parent)
            {
                AnalogInfoToo a = null;
                // Each input scans all groups built so far. A group matches when its current or
                // voltage member has the same Parent and ChanelType as p, so voltage A and current
                // A of one parent end up in the same group.
                foreach (var item in result)
                {
                    if(item.IChanel != null && item.IChanel.AnalogInfo.Parent == p.AnalogInfo.Parent && item.IChanel.AnalogInfo.ChanelType == p.AnalogInfo.ChanelType)
                    {
                        a = item;
                        break;
                    }
                    if (item.UChanel != null && item.UChanel.AnalogInfo.Parent == p.AnalogInfo.Parent && item.UChanel.AnalogInfo.ChanelType == p.AnalogInfo.ChanelType)
                    {
                        a = item;
                        break;
                    }
                }

                if (a == null)
                {
                    // The magnitude range starts at 1..1 so that the multiplications below leave
                    // the product of the member ranges: voltage 0..100 and current 0..5 give
                    // 0..500. Phase and frequency start from p's range and are widened below.
                    a = new AnalogInfoToo(p.AnalogInfo.Parent) 
                    { 
                        AnalogInfo = new AnalogOutputInfo()
                        {
                            SourceType = Info.Base.SourceTypeEnum.Power
                        }, 
                        SourceType = Info.Base.SourceTypeEnum.Power
                    };
                    a.AnalogInfo.Magnitude.Min = 1;
                    a.AnalogInfo.Magnitude.Max = 1;
                    a.AnalogInfo.Phase.Min = p.AnalogInfo.Phase.Min;
                    a.AnalogInfo.Phase.Max = p.AnalogInfo.Phase.Max;
                    a.AnalogInfo.Freq.Min = p.AnalogInfo.Freq.Min;
                    a.AnalogInfo.Freq.Max = p.AnalogInfo.Freq.Max;
                    // The name depends only on the channel type; a type other than A, B, C or N
                    // leaves Name unset.
                    switch (p.AnalogInfo.ChanelType)
                    {
                        case Info.Base.AnalogChanelIDEnum.A:
                            a.Name = "Sa";
                            break;
                        case Info.Base.AnalogChanelIDEnum.B:
                            a.Name = "Sb";
                            break;
                        case Info.Base.AnalogChanelIDEnum.C:
                            a.Name = "Sc";
                            break;
                        case Info.Base.AnalogChanelIDEnum.N:
                            a.Name = "So";
                            break;
                        default:
                            break;
                    }
                    result.Add(a);
                }

                // Assigning replaces any earlier member of the same kind in this group. The
                // subscription and the store entry are added for each input.
                if (p.AnalogInfo.SourceType == Info.Base.SourceTypeEnum.Current)
                {
                    a.IChanel = p;
                    a.IChanel.ValueChange += IChanel_ValueChangeEvent;
                    // This entry is what lets the handlers map the sender back to this group. An
                    // entry for p written by an earlier ToPower or ToImpedance call is
                    // overwritten, so every subscription of p then updates this latest group.
                    _propertyStore[p] = a;
                }
                else if (p.AnalogInfo.SourceType == Info.Base.SourceTypeEnum.Voltage)
                {
                    a.UChanel = p;
                    a.UChanel.ValueChange += UChanel_ValueChangeEvent;
                    _propertyStore[p] = a;
                }


                // Runs for every input, matched or new. Magnitude ranges multiply across members,
                // while phase and frequency ranges take the union.
                a.AnalogInfo.Magnitude.Min *= p.AnalogInfo.Magnitude.Min;
                a.AnalogInfo.Magnitude.Max *= p.AnalogInfo.Magnitude.Max;
                a.AnalogInfo.Phase.Min = Math.Min(a.AnalogInfo.Phase.Min, p.AnalogInfo.Phase.Min);
                a.AnalogInfo.Phase.Max = Math.Max(a.AnalogInfo.Phase.Max, p.AnalogInfo.Phase.Max);
                a.AnalogInfo.Freq.Min = Math.Min(a.AnalogInfo.Freq.Min, p.AnalogInfo.Freq.Min);
                a.AnalogInfo.Freq.Max = Math.Max(a.AnalogInfo.Freq.Max, p.AnalogInfo.Freq.Max);

                // The initial value is set only once both members are present, as the product of
                // the phasors. For example, U 100 at 0.5 rad times I 2 at 0.2 rad gives Amp 200
                // and Angle 0.7. Complex.Phase lies in (−π, π], so angle sums past π wrap: 3 + 1
                // rad gives about −2.28.
                if (a.UChanel != null && a.IChanel != null)
                {
                    var power = System.Numerics.Complex.FromPolarCoordinates(a.UChanel.Amp, a.UChanel.Angle) * System.Numerics.Complex.FromPolarCoordinates(a.IChanel.Amp, a.IChanel.Angle);

                    a.Amp = power.Magnitude;
                    a.Angle = power.Phase;
                }

            }



            // Copies the groups into a List typed as the channel interface; the
            // ObservableCollection itself is not returned.
            return result.ToList<DalriRex.AnalogOutput.Base.IVirtualAnalogChanel>();
        }

        /// <summary>
        /// Handles changes on a voltage member. The group lock is checked first, so an event raised
        /// while the group is already being updated returns without recomputing. One such event is
        /// the one raised by the IChanel.Freq assignment below.
        /// </summary>
        static void UChanel_ValueChangeEvent(object sender, DalriRex.AnalogOutput.Base.ValueChangeEvent e)
        {
            var t = sender as DalriRex.AnalogOutput.Base.IVirtualAnalogChanel;
            if (t == null)
            {
                return;
            }

            // Channels absent from _propertyStore, such as ones never passed through ToPower or
            // ToImpedance, are ignored.
            var parent = GetAnalogInfoToo((DalriRex.AnalogOutput.Base.IVirtualAnalogChanel)sender);
            if (parent == null)
            {
                return;
            }
            if (parent.Lock) 
            {
                return;
            }

            parent.SetLock();
            // The formula is chosen by the group's SourceType, not by which member fired, so this
            // body matches IChanel_ValueChangeEvent.
            switch (parent.SourceType)
            {
                case Info.Base.SourceTypeEnum.Power:
                    {
                        if (e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Amp || e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Phase)
                        {
                            // Starts from One so that a missing member contributes a factor of 1.
                            // With only a voltage of 100 at 0.5 rad, Amp becomes 100 and Angle
                            // 0.5.
                            var tp = System.Numerics.Complex.One;
                            if (parent.UChanel != null)
                            {
                                tp *= System.Numerics.Complex.FromPolarCoordinates(parent.UChanel.Amp, parent.UChanel.Angle);
                            }
                            if (parent.IChanel != null)
                            {
                                tp *= System.Numerics.Complex.FromPolarCoordinates(parent.IChanel.Amp, parent.IChanel.Angle);
                            }
                            parent.Amp = tp.Magnitude;
                            parent.Angle =tp.Phase;
                        }
                        else if (e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Freq && parent.UChanel != null && parent.IChanel != null)
                        {
                            // This branch reads both UChanel and IChanel, so it runs only for a
                            // complete voltage/current pair. The voltage frequency wins and is
                            // copied to the current channel and to the derived channel.
                            parent.IChanel.Freq = parent.UChanel.Freq;
                            parent.Freq = parent.UChanel.Freq;
                        }
                    }
                    break;
                case Info.Base.SourceTypeEnum.Impedance:
                    {
                        if (e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Amp || e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Phase)
                        {
                            // Divides the voltage phasor by the current phasor: U 100 at 0.5 rad
                            // over I 2 at 0.2 rad gives Amp 50 and Angle 0.3. With no current
                            // member, the result is U itself.
                            System.Numerics.Complex tp = System.Numerics.Complex.One;
                            if (parent.UChanel != null)
                            {
                                tp *= System.Numerics.Complex.FromPolarCoordinates(parent.UChanel.Amp, parent.UChanel.Angle);
                            }
                            if (parent.IChanel != null)
                            {
                                tp /= System.Numerics.Complex.FromPolarCoordinates(parent.IChanel.Amp, parent.IChanel.Angle);
                            }                           

                            parent.Amp = tp.Magnitude;
                            parent.Angle = tp.Phase;
                        }
                        else if (e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Freq && parent.UChanel != null && parent.IChanel != null)
                        {
                            // Same voltage-wins frequency copy as in the power case.
                            parent.IChanel.Freq = parent.UChanel.Freq;
                            parent.Freq = parent.UChanel.Freq;
                        }
                    }
                    break;
                default:
                    break;
            }
            // Released only after all derived values are written, so events raised by those
            // assignments during the switch are dropped by the lock check.
            parent.ReleaseLock();
        }

        /// <summary>
        /// Mirror of UChanel_ValueChangeEvent for current members. Both handlers recompute from
        /// both members, so which member fired only affects the lookup.
        /// </summary>
        static void IChanel_ValueChangeEvent(object sender, DalriRex.AnalogOutput.Base.ValueChangeEvent e)
        {
            var t = sender as DalriRex.AnalogOutput.Base.IVirtualAnalogChanel;
            if (t == null)
            {
                return;
            }
            
            var parent = GetAnalogInfoToo((DalriRex.AnalogOutput.Base.IVirtualAnalogChanel)sender);
            if (parent == null)
            {
                return;
            }
            if (parent.Lock) 
            {
                return;
            }
           
            parent.SetLock();
            switch (parent.SourceType)
            {
                case Info.Base.SourceTypeEnum.Power:
                    {
                        if (e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Amp || e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Phase)
                        {
                            System.Numerics.Complex tp = System.Numerics.Complex.One;
                            if (parent.UChanel != null)
                            {
                                tp *= System.Numerics.Complex.FromPolarCoordinates(parent.UChanel.Amp, parent.UChanel.Angle);
                            }
                            if (parent.IChanel != null)
                            {
                                tp *= System.Numerics.Complex.FromPolarCoordinates(parent.IChanel.Amp, parent.IChanel.Angle);
                            }
                            parent.Amp = tp.Magnitude;
                            parent.Angle = tp.Phase;
                        }
                        else if (e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Freq && parent.UChanel != null && parent.IChanel != null)
                        {
                            // On a current frequency change, the current member's new frequency is
                            // replaced by the voltage frequency, so the pair ends on the voltage
                            // value.
                            parent.IChanel.Freq = parent.UChanel.Freq;
                            parent.Freq = parent.UChanel.Freq;
                        }
                    }
                    break;
                case Info.Base.SourceTypeEnum.Impedance:
                    {
                        if (e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Amp || e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Phase)
                        {
                            System.Numerics.Complex tp = System.Numerics.Complex.One;
                            if (parent.UChanel != null)
                            {
                                tp *= System.Numerics.Complex.FromPolarCoordinates(parent.UChanel.Amp, parent.UChanel.Angle);
                            }
                            if (parent.IChanel != null)
                            {
                                // Same quotient as for a voltage change. With no voltage member
                                // the result is 1/I: I 2 at 0.2 rad gives Amp 0.5 and Angle −0.2.
                                tp /= System.Numerics.Complex.FromPolarCoordinates(parent.IChanel.Amp, parent.IChanel.Angle);
                            }
                           

                            parent.Amp = tp.Magnitude;
                            parent.Angle = tp.Phase;          
                        }
                        else if (e.ValueType == DalriRex.AnalogOutput.Base.ValueChangeEvent.Type.Freq && parent.UChanel != null && parent.IChanel != null)
                        {
                            parent.IChanel.Freq = parent.UChanel.Freq;
                            parent.Freq = parent.UChanel.Freq;
                        }
                    }
                    break;
                default:
                    break;
            }
            parent.ReleaseLock();
        }

        /// <summary>
        /// Uses the same grouping, store and subscription steps as ToPower. The groups carry
        /// SourceType Impedance and the names Za, Zb, Zc and Zo, so their handlers take the
        /// impedance branch and divide voltage by current.
        /// </summary>
        public static IList<DalriRex.AnalogOutput.Base.IVirtualAnalogChanel> ToImpedance(this IEnumerable<DalriRex.AnalogOutput.Base.IVirtualAnalogChanel> parent)
        {
            if (parent == null)
            {
                return null;
            }
            var result = new ObservableCollection<AnalogInfoToo>();
            foreach (var p in parent)
            {
                AnalogInfoToo a = null;
                foreach (var item in result)
                {
                    if (item.IChanel != null && item.IChanel.AnalogInfo.Parent == p.AnalogInfo.Parent && item.IChanel.AnalogInfo.ChanelType == p.AnalogInfo.ChanelType)
                    {
                        a = item;
                        break;
                    }
                    if (item.UChanel != null && item.UChanel.AnalogInfo.Parent == p.AnalogInfo.Parent && item.UChanel.AnalogInfo.ChanelType == p.AnalogInfo.ChanelType)
                    {
                        a = item;
                        break;
                    }
                }

                if (a == null)
                {
                    a = new AnalogInfoToo(p.AnalogInfo.Parent){ AnalogInfo = new AnalogOutputInfo() {SourceType = Info.Base.SourceTypeEnum.Impedance}, SourceType = Info.Base.SourceTypeEnum.Impedance };
                    // Starts at 1..1 and is multiplied by each member's range below, the same way
                    // as in ToPower.
                    a.AnalogInfo.Magnitude.Min = 1;
                    a.AnalogInfo.Magnitude.Max = 1;
                    a.AnalogInfo.Phase.Min = p.AnalogInfo.Phase.Min;
                    a.AnalogInfo.Phase.Max = p.AnalogInfo.Phase.Max;
                    a.AnalogInfo.Freq.Min = p.AnalogInfo.Freq.Min;
                    a.AnalogInfo.Freq.Max = p.AnalogInfo.Freq.Max;
                    switch (p.AnalogInfo.ChanelType)
                    {
                        case Info.Base.AnalogChanelIDEnum.A:
                            a.Name = "Za";
                            break;
                        case Info.Base.AnalogChanelIDEnum.B:
                            a.Name = "Zb";
                            break;
                        case Info.Base.AnalogChanelIDEnum.C:
                            a.Name = "Zc";
                            break;
                        case Info.Base.AnalogChanelIDEnum.N:
                            a.Name = "Zo";
                            break;
                        default:
                            break;
                    }
                    result.Add(a);
                }

                if (p.AnalogInfo.SourceType == Info.Base.SourceTypeEnum.Current)
                {
                    a.IChanel = p;
                    a.IChanel.ValueChange += IChanel_ValueChangeEvent;
                    _propertyStore[p] = a;
                }
                else if (p.AnalogInfo.SourceType == Info.Base.SourceTypeEnum.Voltage)
                {
                    a.UChanel = p;
                    a.UChanel.ValueChange += UChanel_ValueChangeEvent;
                    _propertyStore[p] = a;
                }

                a.AnalogInfo.Magnitude.Min *= p.AnalogInfo.Magnitude.Min;
                a.AnalogInfo.Magnitude.Max *= p.AnalogInfo.Magnitude.Max;
                a.AnalogInfo.Phase.Min = Math.Min(a.AnalogInfo.Phase.Min, p.AnalogInfo.Phase.Min);
                a.AnalogInfo.Phase.Max = Math.Max(a.AnalogInfo.Phase.Max, p.AnalogInfo.Phase.Max);
                a.AnalogInfo.Freq.Min = Math.Min(a.AnalogInfo.Freq.Min, p.AnalogInfo.Freq.Min);
                a.AnalogInfo.Freq.Max = Math.Max(a.AnalogInfo.Freq.Max, p.AnalogInfo.Freq.Max);

                if (a.UChanel != null && a.IChanel != null)
                {
                    // A zero current amplitude skips the division and leaves tp at Zero, giving
                    // Amp 0 and Angle 0. Otherwise U 100 at 0.5 rad over I 2 at 0.2 rad gives Amp
                    // 50 and Angle 0.3.
                    System.Numerics.Complex tp = System.Numerics.Complex.Zero;
                    if (a.IChanel.Amp != 0)
                    {
                        tp = System.Numerics.Complex.FromPolarCoordinates(a.UChanel.Amp, a.UChanel.Angle) / System.Numerics.Complex.FromPolarCoordinates(a.IChanel.Amp, a.IChanel.Angle);
                    }
                    a.Amp = tp.Magnitude;
                    a.Angle =tp.Phase;
                }
            }



            return result.ToList<DalriRex.AnalogOutput.Base.IVirtualAnalogChanel>();
        }


        /// <summary>
        /// Returns the group that a voltage or current channel was last attached to by ToPower or
        /// ToImpedance. Returns null for a null channel or one never attached. The derived channels
        /// themselves are never keys.
        /// </summary>
        public static AnalogInfoToo GetAnalogInfoToo(this DalriRex.AnalogOutput.Base.IVirtualAnalogChanel phase)
        {
            if (phase == null)
            {
                return null;
            }
            AnalogInfoToo result = null;
            if (!_propertyStore.TryGetValue(phase, out result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Shared by every call of ToPower and ToImpedance and by both handlers. Entries are added
        /// or overwritten here and never removed.
        /// </summary>
        static Dictionary<DalriRex.AnalogOutput.Base.IVirtualAnalogChanel, AnalogInfoToo> _propertyStore = new Dictionary<DalriRex.AnalogOutput.Base.IVirtualAnalogChanel, AnalogInfoToo>();
    }
}
