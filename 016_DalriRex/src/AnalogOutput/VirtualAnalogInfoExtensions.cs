/*
 * Builds derived virtual analog channels from a set of real phase channels: symmetrical sequence
 * components, and channels for three-phase, two-phase and single-phase-to-neutral shorts. Each
 * builder walks the input once per channel type: 0 gets names starting with I, and 1 gets names
 * starting with U. It creates VirtualAnalogInfoEx objects that point at one another through
 * Data1..Data3 and attaches the matching A, B, C and N inputs as PhaseA, PhaseB, PhaseC and
 * Phase0. The first matched input seeds each virtual channel's Magnitude, Phase and Freq ranges
 * through SetMinMax or SetMinMaxX2, and later inputs only widen them through CorrectMinMax or
 * CorrectMinMaxX2. Afterwards each builder writes frequency, amplitude and angle values, in
 * several builders into the attached input channels as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using DalriRex.AnalogOutput.Base;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;

namespace DalriRex.AnalogOutput
{
    /// <summary>
    /// Stateless extension methods on IVirtualAnalogChanel and on sequences of them. Every effect
    /// lands on the channel objects passed in or created here, and the builders depend on the four
    /// range helpers at the top running in a fixed order: one seeding call first, then only
    /// widening calls.
    /// </summary>
    public static class VirtualAnalogInfoExtensions
    {
        /// <summary>
        /// Seeds parent's Magnitude, Phase and Freq limits and current values from source. It
        /// returns parent so that calls can be chained. Each of parent's three AnalogInfo parts
        /// must really be an AnalogData, or the cast throws InvalidCastException. The builders call
        /// it once per type for the first matching input and call CorrectMinMax for every later
        /// one, so swapping the two would discard the limits gathered so far.
        /// </summary>
        public static IVirtualAnalogChanel SetMinMax(this IVirtualAnalogChanel parent, IVirtualAnalogChanel source)
        {
            ((AnalogData)parent.AnalogInfo.Magnitude).Min = source.AnalogInfo.Magnitude.Min;
            ((AnalogData)parent.AnalogInfo.Magnitude).Max = source.AnalogInfo.Magnitude.Max;
            // Two-step transfer: source's live Amp is first stored into its own Magnitude.Value
            // and only then copied to parent. Parent therefore receives the channel's present
            // amplitude rather than a stale Value, and source is modified as well as parent.
            source.AnalogInfo.Magnitude.Value = source.Amp;
            ((AnalogData)parent.AnalogInfo.Magnitude).Value = source.AnalogInfo.Magnitude.Value;

            ((AnalogData)parent.AnalogInfo.Phase).Min = source.AnalogInfo.Phase.Min;
            ((AnalogData)parent.AnalogInfo.Phase).Max = source.AnalogInfo.Phase.Max;
            // The same two-step transfer for the angle: source.Angle becomes source's Phase.Value,
            // and that value is then copied into parent's Phase.Value.
            source.AnalogInfo.Phase.Value = source.Angle;
            ((AnalogData)parent.AnalogInfo.Phase).Value = source.AnalogInfo.Phase.Value;

            ((AnalogData)parent.AnalogInfo.Freq).Min = source.AnalogInfo.Freq.Min;
            ((AnalogData)parent.AnalogInfo.Freq).Max = source.AnalogInfo.Freq.Max;
            // The same transfer for frequency: source.Freq is stored in source's Freq.Value and
            // then copied to parent. After this, parent's three Values mirror source's Amp, Angle
            // and Freq.
            source.AnalogInfo.Freq.Value = source.Freq;
            ((AnalogData)parent.AnalogInfo.Freq).Value = source.AnalogInfo.Freq.Value;

            // The same object that came in as parent is returned, not a new channel.
            return parent;
        }

        /// <summary>
        /// Seeding variant used for line-to-line voltage channels. Magnitude limits are doubled,
        /// while phase and frequency limits are copied unchanged. Example: a source Magnitude of
        /// 0..120 gives parent 0..240, and a Phase of −π..π stays −π..π. Unlike SetMinMax it copies
        /// no Value fields and leaves source untouched, so parent's current values stay as they
        /// were before the call.
        /// </summary>
        public static IVirtualAnalogChanel SetMinMaxX2(this IVirtualAnalogChanel parent, IVirtualAnalogChanel source)
        {
            ((AnalogData)parent.AnalogInfo.Magnitude).Min = 2* source.AnalogInfo.Magnitude.Min;
            ((AnalogData)parent.AnalogInfo.Magnitude).Max = 2* source.AnalogInfo.Magnitude.Max;

            ((AnalogData)parent.AnalogInfo.Phase).Min = source.AnalogInfo.Phase.Min;
            ((AnalogData)parent.AnalogInfo.Phase).Max = source.AnalogInfo.Phase.Max;

            ((AnalogData)parent.AnalogInfo.Freq).Min = source.AnalogInfo.Freq.Min;
            ((AnalogData)parent.AnalogInfo.Freq).Max = source.AnalogInfo.Freq.Max;

            // Returning parent allows the same chaining as SetMinMax.
            return parent;
        }

        /// <summary>
        /// Widens each of parent's three ranges so that it also covers source's range, and leaves a
        /// bound alone when it already reaches further. Example: parent Magnitude 0..100 and source
        /// 10..150 end as 0..150. Repeated calls over several inputs therefore give the union of
        /// all their ranges. Parent's Values are not touched apart from the frequency handoff at
        /// the end.
        /// </summary>
        public static IVirtualAnalogChanel CorrectMinMax(this IVirtualAnalogChanel parent, IVirtualAnalogChanel source)
        {
            // A lower minimum in source pulls parent's minimum down. An equal or higher minimum
            // changes nothing, so the order of inputs does not affect the final bounds.
            if (parent.AnalogInfo.Magnitude.Min > source.AnalogInfo.Magnitude.Min)
            {
                ((AnalogData)parent.AnalogInfo.Magnitude).Min = source.AnalogInfo.Magnitude.Min;
            }
            // The maximum is raised only when source reaches above it. Together with the check
            // above, this means parent's magnitude range can only grow here, never shrink.
            if (parent.AnalogInfo.Magnitude.Max < source.AnalogInfo.Magnitude.Max)
            {
                ((AnalogData)parent.AnalogInfo.Magnitude).Max = source.AnalogInfo.Magnitude.Max;
            }

            // Phase limits are merged on the same rule as magnitude, with no scaling.
            if (parent.AnalogInfo.Phase.Min > source.AnalogInfo.Phase.Min)
            {
                ((AnalogData)parent.AnalogInfo.Phase).Min = source.AnalogInfo.Phase.Min;
            }
            if (parent.AnalogInfo.Phase.Max < source.AnalogInfo.Phase.Max)
            {
                ((AnalogData)parent.AnalogInfo.Phase).Max = source.AnalogInfo.Phase.Max;
            }

            // Frequency limits are merged the same way. Example: parent 45..55 and source 40..60
            // give 40..60.
            if (parent.AnalogInfo.Freq.Min > source.AnalogInfo.Freq.Min)
            {
                ((AnalogData)parent.AnalogInfo.Freq).Min = source.AnalogInfo.Freq.Min;
            }
            // After this last bound check, parent's Freq.Value is copied back into source's
            // Freq.Value. That is the only assignment in this method that runs from parent to
            // source, and it requires source's Freq to be an AnalogData. When several virtual
            // channels are corrected from the same input in turn, the last one called decides the
            // value the input keeps.
            if (parent.AnalogInfo.Freq.Max < source.AnalogInfo.Freq.Max)
            {
                ((AnalogData)parent.AnalogInfo.Freq).Max = source.AnalogInfo.Freq.Max;
            }
            ((AnalogData)source.AnalogInfo.Freq).Value = parent.AnalogInfo.Freq.Value;

            // Parent is returned for chaining, as in the other helpers.
            return parent;
        }

        /// <summary>
        /// Widening counterpart of SetMinMaxX2. Source's magnitude limits are doubled before each
        /// comparison, while phase and frequency are compared as they are. Example: parent
        /// Magnitude 0..200 and source 0..120 give 0..240, because 2 × 120 exceeds 200. It keeps
        /// the doubled magnitude scale that SetMinMaxX2 started with.
        /// </summary>
        public static IVirtualAnalogChanel CorrectMinMaxX2(this IVirtualAnalogChanel parent, IVirtualAnalogChanel source)
        {
            // Both the comparison and the assignment use the doubled minimum, so the stored bound
            // stays on the doubled scale. Comparing against the single value would mix two scales
            // in one range.
            if (parent.AnalogInfo.Magnitude.Min > 2 * source.AnalogInfo.Magnitude.Min)
            {
                ((AnalogData)parent.AnalogInfo.Magnitude).Min = 2 * source.AnalogInfo.Magnitude.Min;
            }
            // The doubled maximum replaces parent's maximum only when it is larger. Example:
            // parent max 240 and source max 100 leave 240, since 200 is below it.
            if (parent.AnalogInfo.Magnitude.Max < 2 * source.AnalogInfo.Magnitude.Max)
            {
                ((AnalogData)parent.AnalogInfo.Magnitude).Max = 2 * source.AnalogInfo.Magnitude.Max;
            }

            // Phase limits are not doubled. Only magnitude follows the doubled scale of line
            // channels.
            if (parent.AnalogInfo.Phase.Min > source.AnalogInfo.Phase.Min)
            {
                ((AnalogData)parent.AnalogInfo.Phase).Min = source.AnalogInfo.Phase.Min;
            }
            if (parent.AnalogInfo.Phase.Max < source.AnalogInfo.Phase.Max)
            {
                ((AnalogData)parent.AnalogInfo.Phase).Max = source.AnalogInfo.Phase.Max;
            }

            // Frequency limits are merged unscaled, exactly as in CorrectMinMax.
            if (parent.AnalogInfo.Freq.Min > source.AnalogInfo.Freq.Min)
            {
                ((AnalogData)parent.AnalogInfo.Freq).Min = source.AnalogInfo.Freq.Min;
            }
            // As in CorrectMinMax, the statement after this check hands parent's Freq.Value back
            // to source, and source's Freq must be an AnalogData for that cast.
            if (parent.AnalogInfo.Freq.Max < source.AnalogInfo.Freq.Max)
            {
                ((AnalogData)parent.AnalogInfo.Freq).Max = source.AnalogInfo.Freq.Max;
            }
            ((AnalogData)source.AnalogInfo.Freq).Value = parent.AnalogInfo.Freq.Value;

            // Parent is returned unchanged in identity.
            return parent;
        }

        /// <summary>
        /// Builds three linked sequence channels for each type found in the input: I1/I2/I0 for
        /// type 0 and U1/U2/U0 for type 1. It attaches the inputs to phase slots, merges their
        /// ranges, chooses one frequency and spreads it to every channel involved. It then fills
        /// the sequence channels' Amp and Angle from three GarsaVex conversions. Empty input
        /// returns an empty sequence. A type with no inputs contributes nothing, so the result
        /// holds 0, 3 or 6 channels.
        /// </summary>
        public static IEnumerable<IVirtualAnalogChanel> Symmetrical(this IEnumerable<IVirtualAnalogChanel> parent)
        {
            // The result starts empty and is extended with Concat for each type, so current
            // channels come before voltage channels. The channel objects themselves are created
            // during this call, not when the result is enumerated.
            IEnumerable<IVirtualAnalogChanel> result = Enumerable.Empty<IVirtualAnalogChanel>();

            // Count() walks the whole input. Together with the two loops per type, the input is
            // enumerated up to five times per call, so a lazily computed input is evaluated again
            // on each pass.
            if (parent.Count() < 1)
            {
                // Empty input returns the empty sequence and creates no channel objects.
                return result;
            }

            // any stays null for the whole method, and it is the argument from which every
            // VirtualAnalogInfoEx below is constructed.
            IVirtualAnalogChanel any = null;

            // проверяем наличие токов и напряжений
            for (int type = 0; type < 2; type++)
            {
                // Set when at least one input has the Type of the current pass. Inputs with a Type
                // other than 0 or 1 are never matched by either pass and are ignored throughout.
                bool any_channel = false;  // признак того, что в коллекции есть элементы данного типа
                // смотрим наличие данного типа
                foreach (IVirtualAnalogChanel item in parent)
                {
                    // Only existence matters, so the scan stops at the first input of this type.
                    if (item.Type == type)
                    {
                        any_channel = true;
                        break;
                    }
                }
                // A type with no inputs skips all channel creation, and nothing is added to the
                // result for it.
                if (any_channel)  // если элемент с таким типом есть
                {
                    // All three channels carry the same Type and the Symmetrical short-circuit
                    // kind. Only VirtualType and Name tell which sequence each one holds.
                    VirtualAnalogInfoEx parent1 =  // для тока 1, для напряжения 1
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.Symmetrical1,
                            Type = type,
                            Name = type == 0 ? "I1" : "U1",
                            ShortCircuitType = ShortCircuitEnum.Symmetrical
                        };
                    // Negative-sequence holder, which receives the second conversion's result
                    // through Data2.
                    VirtualAnalogInfoEx parent2 =  // для тока 2, для напряжения 2
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.Symmetrical2,
                            Type = type,
                            Name = type == 0 ? "I2" : "U2",
                            ShortCircuitType = ShortCircuitEnum.Symmetrical
                        };
                    // Zero-sequence holder, which receives the third conversion's result through
                    // Data3.
                    VirtualAnalogInfoEx parent3 =  // для тока 0, для напряжения 0
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.Symmetrical0,
                            Type = type,
                            Name = type == 0 ? "I0" : "U0",
                            ShortCircuitType = ShortCircuitEnum.Symmetrical
                        };
                    // Each of the three channels gets the same Data1/Data2/Data3 triple, including
                    // a link to itself. From any one of them the positive, negative and zero
                    // channels can be reached, and the conversion results below are stored through
                    // these links.
                    parent1.Data1 = parent1;
                    parent1.Data2 = parent2;
                    parent1.Data3 = parent3;

                    // Same triple for the negative-sequence channel.
                    parent2.Data1 = parent1;
                    parent2.Data2 = parent2;
                    parent2.Data3 = parent3;

                    // Same triple for the zero-sequence channel.
                    parent3.Data1 = parent1;
                    parent3.Data2 = parent2;
                    parent3.Data3 = parent3;

                    // The channels join the result before their phase slots are filled. They are
                    // the same objects, so later assignments are visible through the returned
                    // sequence.
                    result = result.Concat(new [] 
                    {
                        parent1,
                        parent2,
                        parent3
                    });

                    // first is reset for each type, so the first matching current seeds the
                    // current ranges and the first matching voltage seeds the voltage ranges, each
                    // on its own.
                    bool first = false;  // признак того, что первый установлен для текущего типа 
                    foreach (IVirtualAnalogChanel item in parent)
                    {
                        // Only inputs of the current pass are handled. Phase A, B, C or N selects
                        // the PhaseA, PhaseB, PhaseC or Phase0 slot, and an input with any other
                        // Phase is skipped without touching the ranges.
                        if (item.Type == type && item != null)
                        {
                            // токи фаза A
                            if (item.Type == 0 && item.Phase == Phase.A) 
                            {
                                // All three sequence channels share one phase input. When two
                                // inputs have the same phase, the later one wins the slot,
                                // although both have taken part in the range merge.
                                parent1.PhaseA = item;
                                parent2.PhaseA = item;
                                parent3.PhaseA = item;

                                // The first matched input of the type seeds the ranges, whatever
                                // its phase.
                                if (!first)
                                {
                                    // The first input's limits and its current Amp, Angle and Freq
                                    // become the starting values of all three channels. Example:
                                    // input A with Magnitude 0..10 followed by B with 0..20 leaves
                                    // each channel at 0..20 once CorrectMinMax has run for B.
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    // Later inputs only widen the ranges. Because CorrectMinMax
                                    // also copies each channel's Freq.Value back to the input, the
                                    // call for parent3 runs last and decides the value the input
                                    // keeps.
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // токи фаза B
                            else if (item.Type == 0 && item.Phase == Phase.B) 
                            {
                                // Phase B input fills the B slot of all three channels, with the
                                // same seed-or-widen rule.
                                parent1.PhaseB = item;
                                parent2.PhaseB = item;
                                parent3.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // токи фаза C
                            else if (item.Type == 0 && item.Phase == Phase.C) 
                            {
                                // Phase C input fills the C slot the same way.
                                parent1.PhaseC = item;
                                parent2.PhaseC = item;
                                parent3.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // токи нейтраль
                            else if (item.Type == 0 && item.Phase == Phase.N) 
                            {
                                // The N input occupies the Phase0 slot and is passed as the fourth
                                // argument to each conversion below.
                                parent1.Phase0 = item;
                                parent2.Phase0 = item;
                                parent3.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }

                            // напряжения фаза A
                            if (item.Type == 1 && item.Phase == Phase.A) 
                            {
                                // The voltage tests form a separate if chain, not an else of the
                                // current chain. Because item.Type must equal the pass type, at
                                // most one of the two chains can match a given item.
                                parent1.PhaseA = item;
                                parent2.PhaseA = item;
                                parent3.PhaseA = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза B
                            else if (item.Type == 1 && item.Phase == Phase.B) 
                            {
                                // The B voltage fills the B slot of all three voltage sequence
                                // channels.
                                parent1.PhaseB = item;
                                parent2.PhaseB = item;
                                parent3.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза C
                            else if (item.Type == 1 && item.Phase == Phase.C) 
                            {
                                // The C voltage fills the C slot of all three.
                                parent1.PhaseC = item;
                                parent2.PhaseC = item;
                                parent3.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // напряжения нейтраль
                            else if (item.Type == 1 && item.Phase == Phase.N) 
                            {
                                // The N voltage goes to Phase0, as the N current does on the
                                // current pass.
                                parent1.Phase0 = item;
                                parent2.Phase0 = item;
                                parent3.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                        }
                    }

                    // parent1 was created just above and is never null here, so this block runs on
                    // every pass that created channels.
                    if (parent1 != null)
                    {
                        // The default of 50.0 remains only when no phase slot is filled, that is,
                        // when no input of this type had Phase A, B, C or N.
                        double freq = 50.0;
                        // синхронизируем или получаем частоту для элемента и проигрываемого набора
                        if (parent1.PhaseA != null)
                        {
                            // Priority is A, then B, then C, then N, and the first filled slot
                            // supplies the frequency. Example: inputs B at 49.9 and C at 50.1 with
                            // no A give 49.9.
                            freq = parent1.PhaseA.Freq;
                        }
                        else if (parent1.PhaseB != null)
                        {
                            freq = parent1.PhaseB.Freq;
                        }
                        else if (parent1.PhaseC != null)
                        {
                            freq = parent1.PhaseC.Freq;
                        }
                        else if (parent1.Phase0 != null)
                        {
                            freq = parent1.Phase0.Freq;
                        }

                        // One frequency is written to all three sequence channels of this type.
                        parent1.Freq = freq;
                        parent2.Freq = freq;
                        parent3.Freq = freq;

                        // The same frequency is written back into every attached input channel, so
                        // after this call the phases and their derived components all carry one
                        // frequency.
                        if (parent1.PhaseA != null) parent1.PhaseA.Freq = freq;
                        if (parent1.PhaseB != null) parent1.PhaseB.Freq = freq;
                        if (parent1.PhaseC != null) parent1.PhaseC.Freq = freq;
                        if (parent1.Phase0 != null) parent1.Phase0.Freq = freq;

                        // Each conversion receives the four slots as complex numbers. Amp is the
                        // modulus and Angle the argument in radians, as
                        // Complex.FromPolarCoordinates takes them, and null stands for an empty
                        // slot. How the components are formed is decided inside GarsaVex.
                        if (parent1.Data1 != null)
                        {
                            Complex value = GarsaVex.FromPhaseToSymmetrical1(
                                parent1.PhaseA != null 
                                    ? Complex.FromPolarCoordinates(parent1.PhaseA.Amp, parent1.PhaseA.Angle)
                                    : (Complex?)null,
                                parent1.PhaseB != null 
                                    ? Complex.FromPolarCoordinates(parent1.PhaseB.Amp, parent1.PhaseB.Angle)
                                    : (Complex?)null,
                                parent1.PhaseC != null 
                                    ? Complex.FromPolarCoordinates(parent1.PhaseC.Amp, parent1.PhaseC.Angle)
                                    : (Complex?)null,
                                parent1.Phase0 != null 
                                    ? Complex.FromPolarCoordinates(parent1.Phase0.Amp, parent1.Phase0.Angle)
                                    : (Complex?)null);

                            // Data1 is parent1, so the first result lands in parent1 itself.
                            // Complex.Phase returns an angle between −π and π, so the stored Angle
                            // is in that range whatever the inputs were. Example: a result at 3π/2
                            // is stored as −π/2.
                            parent1.Data1.Amp = value.Magnitude;
                            parent1.Data1.Angle = value.Phase;
                        }
                        // The same four inputs go to the second conversion, whose result is stored
                        // in parent2 through Data2.
                        if (parent1.Data2 != null)
                        {
                            Complex value = GarsaVex.FromPhaseToSymmetrical2(
                                parent1.PhaseA != null 
                                    ? Complex.FromPolarCoordinates(parent1.PhaseA.Amp, parent1.PhaseA.Angle)
                                    : (Complex?)null,
                                parent1.PhaseB != null 
                                    ? Complex.FromPolarCoordinates(parent1.PhaseB.Amp, parent1.PhaseB.Angle)
                                    : (Complex?)null,
                                parent1.PhaseC != null 
                                    ? Complex.FromPolarCoordinates(parent1.PhaseC.Amp, parent1.PhaseC.Angle)
                                    : (Complex?)null,
                                parent1.Phase0 != null 
                                    ? Complex.FromPolarCoordinates(parent1.Phase0.Amp, parent1.Phase0.Angle)
                                    : (Complex?)null);

                            // Magnitude and Phase give the polar form back, matching the Amp and
                            // Angle convention of the inputs.
                            parent1.Data2.Amp = value.Magnitude;
                            parent1.Data2.Angle = value.Phase;
                        }
                        // Third conversion, whose result is stored in parent3 through Data3. Each
                        // of the three calls rebuilds the four complex values on its own from the
                        // current slot values.
                        if (parent1.Data3 != null)
                        {
                            Complex value = GarsaVex.FromPhaseToSymmetrical0(
                                parent1.PhaseA != null 
                                    ? Complex.FromPolarCoordinates(parent1.PhaseA.Amp, parent1.PhaseA.Angle)
                                    : (Complex?)null,
                                parent1.PhaseB != null 
                                    ? Complex.FromPolarCoordinates(parent1.PhaseB.Amp, parent1.PhaseB.Angle)
                                    : (Complex?)null,
                                parent1.PhaseC != null 
                                    ? Complex.FromPolarCoordinates(parent1.PhaseC.Amp, parent1.PhaseC.Angle)
                                    : (Complex?)null,
                                parent1.Phase0 != null 
                                    ? Complex.FromPolarCoordinates(parent1.Phase0.Amp, parent1.Phase0.Angle)
                                    : (Complex?)null);

                            parent1.Data3.Amp = value.Magnitude;
                            parent1.Data3.Angle = value.Phase;
                        }
                    }
                }
            }

            // At most six channels: a current triple followed by a voltage triple.
            return result;
        }

        /// <summary>
        /// Builds one channel per type found, Iabc or Uabc, for a three-phase short. Inputs are
        /// attached and ranges merged as in Symmetrical. Then every attached input has its
        /// amplitude zeroed and its angle set to the balanced positions 0, −2π/3 and +2π/3, with 0
        /// for N, and all of them share one frequency. The result holds 0, 1 or 2 channels.
        /// </summary>
        public static IEnumerable<IVirtualAnalogChanel> ShortABC(this IEnumerable<IVirtualAnalogChanel> parent)
        {
            // Currents come first in the result, then voltages, as in the other builders.
            IEnumerable<IVirtualAnalogChanel> result = Enumerable.Empty<IVirtualAnalogChanel>();

            // Empty input returns at once with nothing created.
            if (parent.Count() < 1)
            {
                return result;
            }

            // Stays null and is passed to every constructor below, as in Symmetrical.
            IVirtualAnalogChanel any = null;

            // проверяем наличие токов и напряжений
            for (int type = 0; type < 2; type++)
            {
                // Set when any input carries the Type of this pass.
                bool any_channel = false;  // признак того, что в коллекции есть элементы данного типа
                // смотрим наличие данного типа
                foreach (IVirtualAnalogChanel item in parent)
                {
                    if (item.Type == type)
                    {
                        any_channel = true;
                        break;
                    }
                }
                if (any_channel)  // если элемент с таким типом есть
                {
                    // A single channel holds all phases of the type. Its VirtualType and
                    // ShortCircuitType are both ABC.
                    VirtualAnalogInfoEx parent1 =  // для токов и напряжений
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.ABC,
                            Type = type,
                            Name = type == 0 ? "Iabc" : "Uabc",
                            ShortCircuitType = ShortCircuitEnum.ABC
                        };

                    // Only Data1 is set here, pointing back to the channel itself. Data2 and Data3
                    // are not assigned in this method.
                    parent1.Data1 = parent1;

                    // The channel joins the result before its slots are filled. It is the same
                    // object, so the later assignments are seen through the result.
                    result = result.Concat(new[] 
                    {
                        (IVirtualAnalogChanel)parent1
                    });

                    // Reset for each type, so currents and voltages are seeded separately.
                    bool first = false;  // признак того, что первый установлен для текущего типа 
                    // NaN means no frequency has been taken yet. The first input that matches a
                    // phase of this type supplies it, and later inputs leave it alone. If no input
                    // of the type has Phase A, B, C or N, freq is still NaN when it is written
                    // below.
                    double freq = double.NaN;
                    foreach (IVirtualAnalogChanel item in parent)
                    {
                        // Every phase test here is a plain if. Phase can hold only one value,
                        // however, so at most one block runs for each item.
                        if (item.Type == type && item != null)
                        {
                            // токи фаза A
                            if (item.Type == 0 && item.Phase == Phase.A) 
                            {
                                // Input order decides, not the phase letter. Example: C at 50.2
                                // listed before A at 49.8 gives freq 50.2.
                                if (double.IsNaN(freq)) 
                                {
                                    freq = item.Freq;
                                }
                                // A later input with the same phase replaces this slot, but its
                                // limits have still been merged.
                                parent1.PhaseA = item;

                                if (!first)
                                {
                                    // First matched input of the type: its limits and current
                                    // values seed the channel.
                                    parent1.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    // Later inputs widen the range and take the channel's
                                    // Freq.Value back.
                                    parent1.CorrectMinMax(item);
                                }
                            }
                            // токи фаза B
                            if (item.Type == 0 && item.Phase == Phase.B) 
                            {
                                if (double.IsNaN(freq)) 
                                {
                                    freq = item.Freq;
                                }
                                // Phase B input, handled like A: freq if still unset, slot, then
                                // seed or widen.
                                parent1.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                }
                            }
                            // токи фаза C
                            if (item.Type == 0 && item.Phase == Phase.C) 
                            {
                                if (double.IsNaN(freq)) 
                                {
                                    freq = item.Freq;
                                }
                                // Phase C input, same steps.
                                parent1.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                }
                            }
                            // токи нейтраль
                            if (item.Type == 0 && item.Phase == Phase.N) 
                            {
                                if (double.IsNaN(freq)) 
                                {
                                    freq = item.Freq;
                                }
                                // N input, which fills Phase0.
                                parent1.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                }
                            }

                            // напряжения фаза A
                            if (item.Type == 1 && item.Phase == Phase.A) 
                            {
                                if (double.IsNaN(freq)) 
                                {
                                    freq = item.Freq;
                                }
                                // Voltage inputs take the same path as currents. In this method
                                // the range helpers are the plain ones for both types.
                                parent1.PhaseA = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза B
                            if (item.Type == 1 && item.Phase == Phase.B) 
                            {
                                if (double.IsNaN(freq)) 
                                {
                                    freq = item.Freq;
                                }
                                // B voltage, same steps.
                                parent1.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза C
                            if (item.Type == 1 && item.Phase == Phase.C) 
                            {
                                if (double.IsNaN(freq)) 
                                {
                                    freq = item.Freq;
                                }
                                // C voltage, same steps.
                                parent1.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                }
                            }
                            // напряжения нейтраль
                            if (item.Type == 1 && item.Phase == Phase.N) 
                            {
                                if (double.IsNaN(freq)) 
                                {
                                    freq = item.Freq;
                                }
                                // N voltage, same steps.
                                parent1.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                }
                            }
                        }
                    }

                    // parent1 was created just above, so this block runs for every type that
                    // produced a channel.
                    if (parent1 != null)
                    {
                        // After this, parent1 and every attached input carry the same frequency,
                        // taken from the first matched input.
                        parent1.Freq = freq;  // это сохраняет один и тот же результат для всех элементов, для одного типа
                        // синхронизируем или получаем частоту для элемента и проигрываемого набора
                        if (parent1.PhaseA != null)
                        {
                            // The attached input objects themselves are changed. A gets zero
                            // amplitude and a 0 rad reference angle.
                            parent1.PhaseA.Freq = freq;
                            parent1.PhaseA.Amp = 0.0;
                            parent1.PhaseA.Angle = 0.0;
                        }
                        if (parent1.PhaseB != null)
                        {
                            // −2π/3 rad is −120°, which puts B 120° behind A.
                            parent1.PhaseB.Freq = freq;
                            parent1.PhaseB.Amp = 0.0;
                            parent1.PhaseB.Angle = -Math.PI*2/3;
                        }
                        if (parent1.PhaseC != null)
                        {
                            // +2π/3 rad is +120°, which puts C 120° ahead of A and completes the
                            // balanced set.
                            parent1.PhaseC.Freq = freq;
                            parent1.PhaseC.Amp = 0.0;
                            parent1.PhaseC.Angle = Math.PI*2/3;
                        }
                        if (parent1.Phase0 != null) 
                        {
                            // The N input is zeroed at angle 0 with the shared frequency.
                            parent1.Phase0.Freq = freq;
                            parent1.Phase0.Amp = 0.0;
                            parent1.Phase0.Angle = 0.0;
                        }
                    }
                }
            }

            // One channel per type that was present.
            return result;
        }

        /// <summary>
        /// Two-phase AB short. For each type found it builds a line channel (Ia(-Ib) or Uab) and a
        /// companion for the remaining phase C (Ic or Uc). For voltages the line channel gets
        /// doubled magnitude limits through the X2 helpers while the C channel keeps single limits;
        /// currents use single limits for both. The C channel is returned only when a phase-C input
        /// was attached, and otherwise it is disposed.
        /// </summary>
        public static IEnumerable<IVirtualAnalogChanel> ShortAB(
            this IEnumerable<IVirtualAnalogChanel> parent)
        {
            // Filled per type with one or two channels, currents before voltages.
            IEnumerable<IVirtualAnalogChanel> result = Enumerable.Empty<IVirtualAnalogChanel>();

            // Empty input returns at once.
            if (parent.Count() < 1)
            {
                return result;
            }

            // Null for the whole method and passed to both constructors.
            IVirtualAnalogChanel any = null;

            // проверяем наличие токов и напряжений
            for (int type = 0; type < 2; type++)
            {
                // Set when any input has this pass's Type.
                bool any_channel = false;  // признак того, что в коллекции есть элементы данного типа
                // смотрим наличие данного типа
                foreach (IVirtualAnalogChanel item in parent)
                {
                    if (item.Type == type)
                    {
                        any_channel = true;
                        break;
                    }
                }
                if (any_channel)  // если элемент с таким типом есть
                {
                    // The line channel has VirtualType LineAB and short-circuit kind AB.
                    VirtualAnalogInfoEx parent1 =  // для тока IA и UA и так далее
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.LineAB,
                            Type = type,
                            Name = type == 0 ? "Ia(-Ib)" : "Uab",
                            ShortCircuitType = ShortCircuitEnum.AB
                        };
                    // The companion channel for phase C shares the AB short-circuit kind.
                    VirtualAnalogInfoEx parent2 =  // для тока IC и UC - здесь хранятся и амплитуда, и начальный угол 
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.PahseC,
                            Type = type,
                            Name = type == 0 ? "Ic" : "Uc",
                            ShortCircuitType = ShortCircuitEnum.AB
                        };

                    // Both channels share the same links: Data1 is the line channel and Data2 the
                    // C companion. Data3 is left unset.
                    parent1.Data1 = parent1;
                    parent2.Data1 = parent1;

                    parent1.Data2 = parent2;
                    parent2.Data2 = parent2;

                    // One flag serves both channels, so the same first input seeds both of them.
                    bool first = false;  // признак того, что первый установлен для текущего типа 
                    foreach (IVirtualAnalogChanel item in parent)
                    {
                        if (item.Type == type && item != null)
                        {
                            // токи фаза A
                            if (item.Type == 0 && item.Phase == Phase.A) 
                            {
                                // Both channels see the same A input. A later A input replaces it.
                                parent1.PhaseA = item;
                                parent2.PhaseA = item;

                                if (!first)
                                {
                                    // For currents both channels are seeded with single-scale
                                    // limits and the input's current values.
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    // Both widen on the single scale.
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // токи фаза B
                            if (item.Type == 0 && item.Phase == Phase.B) 
                            {
                                // B current, same pattern as A.
                                parent1.PhaseB = item;
                                parent2.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // токи фаза C
                            if (item.Type == 0 && item.Phase == Phase.C) 
                            {
                                // C current. Filling this slot is what later keeps the companion
                                // in the result.
                                parent1.PhaseC = item;
                                parent2.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // токи нейтраль
                            if (item.Type == 0 && item.Phase == Phase.N) 
                            {
                                // N current fills Phase0 of both channels.
                                parent1.Phase0 = item;
                                parent2.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }

                            // напряжения фаза A
                            if (item.Type == 1 && item.Phase == Phase.A) 
                            {
                                // For voltages the line channel and the companion follow different
                                // scales from here on.
                                parent1.PhaseA = item;
                                parent2.PhaseA = item;

                                if (!first)
                                {
                                    // The line channel gets doubled magnitude limits and no
                                    // Values, while the companion is seeded normally. Example: a
                                    // phase input with Magnitude 0..120 gives Uab 0..240 and Uc
                                    // 0..120.
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    // Widening keeps the same split: doubled for the line channel,
                                    // single for the companion.
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза B
                            if (item.Type == 1 && item.Phase == Phase.B) 
                            {
                                // B voltage, same split of scales.
                                parent1.PhaseB = item;
                                parent2.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза C
                            if (item.Type == 1 && item.Phase == Phase.C) 
                            {
                                // C voltage. It fills the slot that decides whether Uc is
                                // returned.
                                parent1.PhaseC = item;
                                parent2.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // напряжения нейтраль
                            if (item.Type == 1 && item.Phase == Phase.N) 
                            {
                                // N voltage, same split of scales.
                                parent1.Phase0 = item;
                                parent2.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                        }
                    }

                    // The companion's C slot can be filled only by an input with Phase C of this
                    // type, and that decides whether the companion is returned.
                    if (parent2.PhaseC != null)  // если установлен один из трёх этих элементов
                    {
                        // Both channels go into the result, line channel first.
                        result = result.Concat(new[] 
                        {
                            parent1,
                            (IVirtualAnalogChanel)parent2
                        });
                    }
                    else
                    {
                        // Without a C input only the line channel is returned. parent2 is disposed
                        // and set to null, so the value block below skips it.
                        result = result.Concat(new[]
                        {
                            (IVirtualAnalogChanel)parent1
                        }); ;
                        parent2.Dispose();
                        parent2 = null;
                    }
                    // parent1 is never null here, so the fixed values are always applied to it.
                    if (parent1 != null) 
                    {
                        // The line channel starts at zero amplitude and angle with a fixed 50.0
                        // frequency, whatever the inputs' frequencies are. The attached inputs are
                        // not changed in this method.
                        parent1.Amp = 0.0;
                        parent1.Angle = 0.0;
                        parent1.Freq = 50.0;
                    }
                    // Runs only when the companion was kept.
                    if (parent2 != null) 
                    {
                        // π/2 rad is 90°. A voltage companion gets amplitude 100/√3 ≈ 57.735, and
                        // a current companion gets 0.0.
                        parent2.Angle = Math.PI*0.5;
                        parent2.Amp = parent2.Type == 0 ? 0.0 : 100.0/Math.Sqrt(3.0);
                        parent2.Freq = 50.0;
                    }
                }
            }

            // One or two channels per type present, up to four in all.
            return result;
        }

        /// <summary>
        /// Two-phase BC short built on the ShortAB scheme. The line channel is Ib(-Ic) or Ubc, and
        /// the companion covers phase A (Ia or Ua). Unlike ShortAB, the fixed amplitude, angle and
        /// frequency are written before the keep-or-dispose decision, and the companion is kept
        /// only when a phase-A input was attached.
        /// </summary>
        public static IEnumerable<IVirtualAnalogChanel> ShortBC(this IEnumerable<IVirtualAnalogChanel> parent)
        {
            // Currents first, then voltages.
            IEnumerable<IVirtualAnalogChanel> result = Enumerable.Empty<IVirtualAnalogChanel>();

            // Empty input returns at once.
            if (parent.Count() < 1)
            {
                return result;
            }

            // Null and passed to both constructors.
            IVirtualAnalogChanel any = null;

            // проверяем наличие токов и напряжений
            for (int type = 0; type < 2; type++)
            {
                // Set when any input has this pass's Type.
                bool any_channel = false;  // признак того, что в коллекции есть элементы данного типа
                // смотрим наличие данного типа
                foreach (IVirtualAnalogChanel item in parent)
                {
                    if (item.Type == type)
                    {
                        any_channel = true;
                        break;
                    }
                }
                if (any_channel)  // если элемент с таким типом есть
                {
                    // The line channel has VirtualType LineBC and short-circuit kind BC.
                    VirtualAnalogInfoEx parent1 =  // для тока IЭНЕ и UЭНЕ и так далее
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.LineBC,
                            Type = type,
                            Name = type == 0 ? "Ib(-Ic)" : "Ubc",
                            ShortCircuitType = ShortCircuitEnum.BC
                        };
                    // The companion for phase A, with the same BC kind.
                    VirtualAnalogInfoEx parent2 =  // для тока IA и UA - здесь хранятся и амплитуда, и начальный угол 
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.PahseA,
                            Type = type,
                            Name = type == 0 ? "Ia" : "Ua",
                            ShortCircuitType = ShortCircuitEnum.BC
                        };

                    // Same shared links as in ShortAB: Data1 is the line channel and Data2 the
                    // companion.
                    parent1.Data1 = parent1;
                    parent2.Data1 = parent1;

                    parent1.Data2 = parent2;
                    parent2.Data2 = parent2;

                    // A single seed flag for both channels of this type.
                    bool first = false;  // признак того, что первый установлен для текущего типа 
                    foreach (IVirtualAnalogChanel item in parent)
                    {
                        if (item.Type == type && item != null)
                        {
                            // токи фаза A
                            if (item.Type == 0 && item.Phase == Phase.A) 
                            {
                                // The A slot also decides whether the companion is returned at the
                                // end.
                                parent1.PhaseA = item;
                                parent2.PhaseA = item;

                                if (!first)
                                {
                                    // Both channels are seeded on the single scale for currents.
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    // Both widen on the single scale.
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // токи фаза B
                            if (item.Type == 0 && item.Phase == Phase.B) 
                            {
                                // B current, same pattern.
                                parent1.PhaseB = item;
                                parent2.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // токи фаза C
                            if (item.Type == 0 && item.Phase == Phase.C) 
                            {
                                // C current, same pattern.
                                parent1.PhaseC = item;
                                parent2.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // токи нейтраль
                            if (item.Type == 0 && item.Phase == Phase.N) 
                            {
                                // N current fills Phase0.
                                parent1.Phase0 = item;
                                parent2.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }

                            // напряжения фаза A
                            if (item.Type == 1 && item.Phase == Phase.A) 
                            {
                                // The A voltage fills the slot that keeps Ua in the result.
                                parent1.PhaseA = item;
                                parent2.PhaseA = item;

                                if (!first)
                                {
                                    // The line channel takes doubled magnitude limits and the
                                    // companion single ones. Example: 0..100 gives Ubc 0..200 and
                                    // Ua 0..100.
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    // Widening on the matching scales.
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза B
                            if (item.Type == 1 && item.Phase == Phase.B) 
                            {
                                // B voltage, same split of scales.
                                parent1.PhaseB = item;
                                parent2.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза C
                            if (item.Type == 1 && item.Phase == Phase.C) 
                            {
                                // C voltage, same split of scales.
                                parent1.PhaseC = item;
                                parent2.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // напряжения нейтраль
                            if (item.Type == 1 && item.Phase == Phase.N) 
                            {
                                // N voltage, same split of scales.
                                parent1.Phase0 = item;
                                parent2.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                        }
                    }

                    // Both channels were created just above, so the fixed values are written to
                    // both. The companion gets them even when it is disposed right after.
                    if (parent1 != null)
                    {
                        if (parent1 != null) 
                        {
                            // Zero amplitude and angle at 50.0 for the line channel. The inputs
                            // keep their own values.
                            parent1.Amp = 0.0;
                            parent1.Angle = 0.0;
                            parent1.Freq = 50.0;
                        }
                        if (parent2 != null) 
                        {
                            // 90° angle. The amplitude is 100/√3 ≈ 57.735 for voltage and 0.0 for
                            // current.
                            parent2.Angle = Math.PI*0.5;
                            parent2.Amp = parent2.Type == 0 ? 0.0 : 100.0/Math.Sqrt(3.0);
                            parent2.Freq = 50.0;
                        }
                    }
                    // The companion is returned only when a phase-A input of this type was
                    // attached.
                    if (parent2.PhaseA != null)  // если установлен один из трёх этих элементов
                    {
                        result = result.Concat(new[] 
                        {
                            parent1,
                            (IVirtualAnalogChanel)parent2
                        });
                    }
                    else
                    {
                        // Only the line channel is returned.
                        result = result.Concat(new[] 
                        {
                            (IVirtualAnalogChanel)parent1
                        });
                        // The companion is disposed after it has already received its fixed
                        // values.
                        parent2.Dispose();
                        parent2 = null;
                    }
                }
            }

            // One or two channels per type present.
            return result;
        }

        /// <summary>
        /// Two-phase CA short built on the ShortAB scheme. The line channel is Ic(-Ia) or Uca, and
        /// the companion covers phase B (Ib or Ub). It also picks a frequency from the attached
        /// inputs and writes it into the inputs in the A, C and N slots before the fixed values are
        /// applied to the virtual channels.
        /// </summary>
        public static IEnumerable<IVirtualAnalogChanel> ShortCA(this IEnumerable<IVirtualAnalogChanel> parent)
        {
            // Currents first, then voltages.
            IEnumerable<IVirtualAnalogChanel> result = Enumerable.Empty<IVirtualAnalogChanel>();

            // Empty input returns at once.
            if (parent.Count() < 1)
            {
                return result;
            }

            // Null and passed to both constructors.
            IVirtualAnalogChanel any = null;

            // проверяем наличие токов и напряжений
            for (int type = 0; type < 2; type++)
            {
                // Set when any input has this pass's Type.
                bool any_channel = false;  // признак того, что в коллекции есть элементы данного типа
                // смотрим наличие данного типа
                foreach (IVirtualAnalogChanel item in parent)
                {
                    if (item.Type == type)
                    {
                        any_channel = true;
                        break;
                    }
                }
                if (any_channel)  // если элемент с таким типом есть
                {
                    // The line channel has VirtualType LineCA and short-circuit kind CA.
                    VirtualAnalogInfoEx parent1 =  // для тока IЭНЕ и UЭНЕ и так далее
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.LineCA,
                            Type = type,
                            Name = type == 0 ? "Ic(-Ia)" : "Uca",
                            ShortCircuitType = ShortCircuitEnum.CA
                        };
                    // The companion for phase B, with the same CA kind.
                    VirtualAnalogInfoEx parent2 =  // для тока IA и UA - здесь хранятся и амплитуда, и начальный угол 
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.PahseB,
                            Type = type,
                            Name = type == 0 ? "Ib" : "Ub",
                            ShortCircuitType = ShortCircuitEnum.CA
                        };

                    // Shared links: Data1 is the line channel and Data2 the companion. Data3 is
                    // unset.
                    parent1.Data1 = parent1;
                    parent2.Data1 = parent1;

                    parent1.Data2 = parent2;
                    parent2.Data2 = parent2;

                    // A single seed flag for both channels of this type.
                    bool first = false;  // признак того, что первый установлен для текущего типа 
                    foreach (IVirtualAnalogChanel item in parent)
                    {
                        if (item.Type == type && item != null)
                        {
                            // токи фаза A
                            if (item.Type == 0 && item.Phase == Phase.A) 
                            {
                                // Both channels receive the A input.
                                parent1.PhaseA = item;
                                parent2.PhaseA = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // токи фаза B
                            if (item.Type == 0 && item.Phase == Phase.B) 
                            {
                                // The B current fills the slot that keeps the companion.
                                parent1.PhaseB = item;
                                parent2.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // токи фаза C
                            if (item.Type == 0 && item.Phase == Phase.C) 
                            {
                                // C current, same pattern.
                                parent1.PhaseC = item;
                                parent2.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // токи нейтраль
                            if (item.Type == 0 && item.Phase == Phase.N) 
                            {
                                // N current fills Phase0.
                                parent1.Phase0 = item;
                                parent2.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }

                            // напряжения фаза A
                            if (item.Type == 1 && item.Phase == Phase.A) 
                            {
                                // A voltage: doubled magnitude limits for the line channel, single
                                // for the companion.
                                parent1.PhaseA = item;
                                parent2.PhaseA = item;

                                if (!first)
                                {
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза B
                            if (item.Type == 1 && item.Phase == Phase.B) 
                            {
                                // The B voltage fills the slot that keeps Ub in the result.
                                parent1.PhaseB = item;
                                parent2.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза C
                            if (item.Type == 1 && item.Phase == Phase.C) 
                            {
                                // C voltage, same split of scales.
                                parent1.PhaseC = item;
                                parent2.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                            // напряжения нейтраль
                            if (item.Type == 1 && item.Phase == Phase.N) 
                            {
                                // N voltage, same split of scales.
                                parent1.Phase0 = item;
                                parent2.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMaxX2(item);
                                    parent2.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMaxX2(item);
                                    parent2.CorrectMinMax(item);
                                }
                            }
                        }
                    }

                    // The companion is returned only when a phase-B input of this type was
                    // attached.
                    if (parent2.PhaseB != null)  // если установлен один из трёх этих элементов
                    {
                        result = result.Concat(new[] 
                        {
                            parent1,
                            (IVirtualAnalogChanel)parent2
                        });
                    }
                    else
                    {
                        // Only the line channel is returned. The companion is disposed and set to
                        // null, so the last block skips it.
                        result = result.Concat(new[] 
                        {
                            (IVirtualAnalogChanel)parent1
                        });
                        parent2.Dispose();
                        parent2 = null;
                    }
                    // parent1 is never null here, so the frequency is always chosen and spread.
                    if (parent1 != null)
                    {
                        // Priority here is A, then C, then B, then N, which differs from
                        // Symmetrical. The default 50.0 remains when no slot is filled. Example: C
                        // at 49.5 and B at 50.5 with no A give 49.5.
                        double Freq = 50.0;
                        // синхронизируем или получаем частоту для элемента и проигрываемого набора
                        if (parent1.PhaseA != null)
                        {
                            Freq = parent1.PhaseA.Freq;
                        }
                        else if (parent1.PhaseC != null)
                        {
                            Freq = parent1.PhaseC.Freq;
                        }
                        else if (parent1.PhaseB != null)
                        {
                            Freq = parent1.PhaseB.Freq;
                        }
                        else if (parent1.Phase0 != null)
                        {
                            Freq = parent1.Phase0.Freq;
                        }
                        // parent1.Freq holds this value only until the next block writes 50.0. The
                        // inputs in the A, C and N slots keep the chosen frequency, and the B slot
                        // is not written in this step.
                        parent1.Freq = Freq;
                        if (parent1.PhaseA != null) parent1.PhaseA.Freq = Freq;
                        if (parent1.PhaseC != null) parent1.PhaseC.Freq = Freq;
                        if (parent1.Phase0 != null) parent1.Phase0.Freq = Freq;
                    }
                    // Fixed values for the line channel: zero amplitude and angle at 50.0.
                    if (parent1 != null) 
                    {
                        parent1.Amp = 0.0;
                        parent1.Angle = 0.0;
                        parent1.Freq = 50.0;
                    }
                    // Applies only to a companion that was kept.
                    if (parent2 != null) 
                    {
                        // 90°, with 100/√3 ≈ 57.735 for voltage and 0.0 for current.
                        parent2.Angle = Math.PI*0.5;
                        parent2.Amp = parent2.Type == 0 ? 0.0 : 100.0/Math.Sqrt(3.0);
                        parent2.Freq = 50.0;
                    }
                }
            }
            // One or two channels per type present.
            return result;
        }

        /// <summary>
        /// Single-phase-to-neutral short. For each type found it builds three phase channels,
        /// Ia/Ib/Ic or Ua/Ub/Uc, each with its Phase set and the given ShortCircuitType. After
        /// inputs are attached and ranges merged, AN, BN or CN set the faulted phase's amplitude to
        /// 0 and the others to 0 for currents or 100/√3 for voltages, with balanced angles and
        /// 50.0. Those values are copied into the matching input. Other ShortCircuitType values
        /// leave Amp, Angle and Freq unassigned by this method. Three channels are returned per
        /// type present.
        /// </summary>
        public static IEnumerable<IVirtualAnalogChanel> ShortXN(
            this IEnumerable<IVirtualAnalogChanel> parent, ShortCircuitEnum ShortCircuitType)
        {
            // Currents first, then voltages.
            IEnumerable<IVirtualAnalogChanel> result = Enumerable.Empty<IVirtualAnalogChanel>();

            // Empty input returns at once. This guarantee also makes the First() call below safe
            // from an empty sequence.
            if (parent.Count() < 1)
            {
                return result;
            }

            // Null and passed to all three constructors.
            IVirtualAnalogChanel any = null;

            // проверяем наличие токов и напряжений
            for (int type = 0; type < 2; type++)
            {
                // Set when any input has this pass's Type.
                bool any_channel = false;  // признак того, что в коллекции есть элементы данного типа
                // смотрим наличие данного типа
                foreach (IVirtualAnalogChanel item in parent)
                {
                    if (item.Type == type)
                    {
                        any_channel = true;
                        break;
                    }
                }
                if (any_channel)  // если элемент с таким типом есть
                {
                    // Unlike the other builders, each channel here also gets an explicit Phase,
                    // and the short-circuit kind comes from the caller.
                    VirtualAnalogInfoEx parent1 =  // для тока IA и UA и так далее
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.PahseA,
                            Phase = Phase.A,
                            Type = type,
                            Name = type == 0 ? "Ia" : "Ua",
                            ShortCircuitType = ShortCircuitType
                        };
                    // Only the first input of the whole collection is inspected, whatever its
                    // Type. When its AnalogInfo is an AnalogOutputInfo, its SystemOscillator is
                    // copied to parent1 alone. The cast on parent1's AnalogInfo throws
                    // InvalidCastException if that is not an AnalogOutputInfo.
                    if (parent.First().AnalogInfo is AnalogOutputInfo)
                    {
                        ((AnalogOutputInfo)parent1.AnalogInfo).SystemOscillator = ((AnalogOutputInfo)parent.First().AnalogInfo).SystemOscillator;
                    }
                    // The B channel is set to Phase B and VirtualType PahseB.
                    VirtualAnalogInfoEx parent2 =  // для тока IB и UB и так далее
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.PahseB,
                            Phase = Phase.B,
                            Type = type,
                            Name = type == 0 ? "Ib" : "Ub",
                            ShortCircuitType = ShortCircuitType
                        };
                    // The C channel is set to Phase C and VirtualType PahseC.
                    VirtualAnalogInfoEx parent3 =  // для тока IC и UC и так далее
                        new VirtualAnalogInfoEx(any) 
                        {
                            VirtualType = VirtualTypeEnum.PahseC,
                            Phase = Phase.C,
                            Type = type,
                            Name = type == 0 ? "Ic" : "Uc",
                            ShortCircuitType = ShortCircuitType
                        };

                    // Every channel gets the same A/B/C triple, including itself, as in
                    // Symmetrical.
                    parent1.Data1 = parent1;
                    parent1.Data2 = parent2;
                    parent1.Data3 = parent3;

                    parent2.Data1 = parent1;
                    parent2.Data2 = parent2;
                    parent2.Data3 = parent3;

                    parent3.Data1 = parent1;
                    parent3.Data2 = parent2;
                    parent3.Data3 = parent3;

                    // Reset for each type, so currents and voltages are seeded separately.
                    bool first = false;  // признак того, что первый установлен для текущего типа 
                    foreach (IVirtualAnalogChanel item in parent)
                    {
                        if (item.Type == type && item != null)
                        {
                            // токи фаза A
                            if (item.Type == 0 && item.Phase == Phase.A) 
                            {
                                // All three channels share the A input. A later A input replaces
                                // it.
                                parent1.PhaseA = item;
                                parent2.PhaseA = item;
                                parent3.PhaseA = item;

                                if (!first)
                                {
                                    // The first matched input seeds all three channels with
                                    // single-scale limits.
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    // Later inputs widen the ranges. parent3 is corrected last, so
                                    // its Freq.Value is the one handed back to the input.
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // токи фаза B
                            if (item.Type == 0 && item.Phase == Phase.B) 
                            {
                                // B current, same pattern.
                                parent1.PhaseB = item;
                                parent2.PhaseB = item;
                                parent3.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // токи фаза C
                            if (item.Type == 0 && item.Phase == Phase.C) 
                            {
                                // C current, same pattern.
                                parent1.PhaseC = item;
                                parent2.PhaseC = item;
                                parent3.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // токи нейтраль
                            if (item.Type == 0 && item.Phase == Phase.N) 
                            {
                                // N current fills Phase0.
                                parent1.Phase0 = item;
                                parent2.Phase0 = item;
                                parent3.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }

                            // напряжения фаза A
                            if (item.Type == 1 && item.Phase == Phase.A) 
                            {
                                // Voltages use the plain helpers here too, with no doubled scale.
                                parent1.PhaseA = item;
                                parent2.PhaseA = item;
                                parent3.PhaseA = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза B
                            if (item.Type == 1 && item.Phase == Phase.B)  
                            {
                                // B voltage, same pattern.
                                parent1.PhaseB = item;
                                parent2.PhaseB = item;
                                parent3.PhaseB = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // напряжения фаза C
                            if (item.Type == 1 && item.Phase == Phase.C) 
                            {
                                // C voltage, same pattern.
                                parent1.PhaseC = item;
                                parent2.PhaseC = item;
                                parent3.PhaseC = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                            // напряжения нейтраль
                            if (item.Type == 1 && item.Phase == Phase.N) 
                            {
                                // N voltage fills Phase0.
                                parent1.Phase0 = item;
                                parent2.Phase0 = item;
                                parent3.Phase0 = item;

                                if (!first)
                                {
                                    parent1.SetMinMax(item);
                                    parent2.SetMinMax(item);
                                    parent3.SetMinMax(item);
                                    first = true;
                                }
                                else
                                {
                                    parent1.CorrectMinMax(item);
                                    parent2.CorrectMinMax(item);
                                    parent3.CorrectMinMax(item);
                                }
                            }
                        }
                    }

                    // Only the three single-phase kinds have a branch. Any other value passes
                    // through the switch with no assignment.
                    switch (ShortCircuitType)
                    {
                        case (ShortCircuitEnum.AN):
                        case (ShortCircuitEnum.BN):
                        case (ShortCircuitEnum.CN):
                        {
                            // parent1 is never null at this point, so this always runs for the
                            // handled kinds.
                            if (parent1 != null)
                            {
                                // The nested conditional sets A to 0 when A is the faulted phase.
                                // Otherwise currents get 0.0 and voltages 100/√3 ≈ 57.735.
                                // Example: BN on type 1 gives Ua 57.735, Ub 0 and Uc 57.735, and
                                // on type 0 all three are 0.
                                parent1.Amp = ShortCircuitType == ShortCircuitEnum.AN ? 0 : parent1.Type == 0 ? 0.0 : 100.0/Math.Sqrt(3.0);
                                parent1.Angle = 0.0;
                                parent1.Freq = 50.0;
                                // The virtual values are pushed into the attached A input, so the
                                // real channel matches the virtual one.
                                if (parent1.PhaseA != null)
                                {
                                    parent1.PhaseA.Amp = parent1.Amp;
                                    parent1.PhaseA.Angle = parent1.Angle;
                                    parent1.PhaseA.Freq = parent1.Freq;
                                }
                            }
                            if (parent2 != null)
                            {
                                // B follows the same rule, with BN as its faulted case.
                                parent2.Amp = ShortCircuitType == ShortCircuitEnum.BN ? 0 : parent2.Type == 0 ? 0.0 : 100.0/Math.Sqrt(3.0);
                                // −2π/3 rad is −120°, which puts B 120° behind A's 0 reference.
                                parent2.Angle = 0.0 - Math.PI*2/3;
                                parent2.Freq = 50.0;
                                // The virtual values are mirrored into the attached B input.
                                if (parent2.PhaseB != null)
                                {
                                    parent2.PhaseB.Amp = parent2.Amp;
                                    parent2.PhaseB.Angle = parent2.Angle;
                                    parent2.PhaseB.Freq = parent2.Freq;
                                }
                            }
                            if (parent3 != null)
                            {
                                // C follows the same rule, with CN as its faulted case.
                                parent3.Amp = ShortCircuitType == ShortCircuitEnum.CN ? 0 : parent3.Type == 0 ? 0.0 : 100.0/Math.Sqrt(3.0);
                                // +2π/3 rad is +120°, which completes the balanced angle set.
                                parent3.Angle = Math.PI*2/3;
                                parent3.Freq = 50.0;
                                // The virtual values are mirrored into the attached C input. The N
                                // input is never written in this method.
                                if (parent3.PhaseC != null)
                                {
                                    parent3.PhaseC.Amp = parent3.Amp;
                                    parent3.PhaseC.Angle = parent3.Angle;
                                    parent3.PhaseC.Freq = parent3.Freq;
                                }
                            }
                        }
                        break;
                    }
                    // All three channels are returned whether or not their slots were filled,
                    // unlike the two-phase builders, which drop an unused companion.
                    result = result.Concat(new[] 
                    {
                        parent1,
                        parent2,
                        (IVirtualAnalogChanel)parent3
                    });
                }
            }

            // Three channels per type present, so 3 or 6 in all.
            return result;
        }
    }
}
