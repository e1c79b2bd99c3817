/*
 * Builds in-memory descriptions of several hardware variants, each held as a Retom object with
 * analog outputs, analog inputs, an auxiliary DC channel, digital inputs, digital outputs and an
 * oscillator list. Static getters create bare Retom instances that carry only a serial of -1, a
 * type value and the Associated flag, and a fixed list keeps one such instance per type for
 * GetRetom to look up. The SetRetomType extension empties an instance's collections and refills
 * them with the channel layout of the requested type. The range lists that channels select from
 * are built on the first configuration of a type and are then shared by every Retom configured as
 * that type.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info.Base;

#endregion

namespace QuaneDor.Info
{
    /// <summary>
    /// The class is static and holds both the lookup members and the extension method. The `this`
    /// modifier on SetRetomType needs a static, non-nested class, so callers can write
    /// retom.SetRetomType(type).
    /// </summary>
    public static class Retoms
    {
        /// <summary>
        /// Built once during type initialization by calling each of the seven getters below, so it
        /// holds seven separate instances, one per type, in the order 51, 52, 54, 61, 62, 71,
        /// 61850. GetRetom reads entries by fixed position, so position is the only link between an
        /// enum value and its entry here. Inserting, removing or reordering items changes which
        /// instance GetRetom returns for a negative serial.
        /// </summary>
        private static IList<Retom> _retomsList = new List<Retom> {Retom51, Retom52, Retom54, Retom61, Retom62, Retom71, Retom61850};
				
				/// <summary>
				/// Returns the field itself, not a copy. Any change a caller makes to the list, or
				/// to a Retom inside it, is seen by every later GetRetom call that passes a
				/// negative serial.
				/// </summary>
				public static IList<Retom> RetomsList { get { return _retomsList; } }
				
        /// <summary>
        /// Maps a type and a serial to a Retom, and only the sign of the serial matters. A serial
        /// of zero or more returns a new instance from the matching getter, so two calls with SN 5
        /// give two different objects. A negative serial returns the shared entry from _retomsList,
        /// so every call with SN -1 for one type gives the same object. The serial value is not
        /// copied onto the result. An enum value with no case returns null, so callers must check
        /// the result.
        /// </summary>
        public static Retom GetRetom(RetomTypeEnum type, int RetomSN)
        {
            switch (type)
            {
                case RetomTypeEnum.Retom51:
                    // Example: GetRetom(RetomTypeEnum.Retom51, 0) builds a fresh object through
                    // the Retom51 getter, while GetRetom(RetomTypeEnum.Retom51, -1) returns
                    // _retomsList[0], the object made during type initialization. Index 0 is right
                    // only while Retom51 stays first in the list initializer.
                    return (RetomSN >= 0) ? Retom51 : _retomsList[0];
                case RetomTypeEnum.Retom52:
                    // Index 1 matches Retom52's second place in the _retomsList initializer. The
                    // cases below follow the same rule, with indices 2 through 6.
                    return (RetomSN >= 0) ? Retom52 : _retomsList[1];
                case RetomTypeEnum.Retom54:
                    return (RetomSN >= 0) ? Retom54 : _retomsList[2];
                case RetomTypeEnum.Retom61:
                    return (RetomSN >= 0) ? Retom61 : _retomsList[3];
                case RetomTypeEnum.Retom62:
                    return (RetomSN >= 0) ? Retom62 : _retomsList[4];
                case RetomTypeEnum.Retom71:
                    return (RetomSN >= 0) ? Retom71 : _retomsList[5];
                case RetomTypeEnum.Retom61850:
                    // Retom61850 is the seventh item in the list, index 6. A new type needs both a
                    // list item and a case here whose index matches that item's position.
                    return (RetomSN >= 0) ? Retom61850 : _retomsList[6];
                default:
                    // Reached for any enum value without a case. Unlike SetRetomType, which
                    // returns the instance it was given, this returns null.
                    return null;
            }
        }

        /// <summary>
        /// Each read constructs a new Retom, so the getter works as a factory rather than a cached
        /// singleton. Changing the returned object affects neither later reads nor the shared list
        /// entry. No channels are created here; the channel collections are filled only by
        /// SetRetomType.
        /// </summary>
        public static Retom Retom61
        {
            get
            {
                // Type is set directly in the initializer. SetRetomType returns early when
                // parent.Type already equals the requested type, so calling it on this object with
                // RetomTypeEnum.Retom61 leaves the collections exactly as construction left them.
                Retom parent = new Retom
                {
                    RetomSN = -1,
                    Type = QuaneDor.Info.Base.RetomTypeEnum.Retom61,
                    StatusFlags = RetomStatusFlags.Associated
                };
                return parent;
            }
        }

        /// <summary>
        /// Same construction as Retom61 but with the Retom62 type. This getter supplies _retomsList
        /// index 4 and every non-negative-serial Retom62 lookup.
        /// </summary>
        public static Retom Retom62
        {
            get
            {
                Retom parent = new Retom
                {
                    RetomSN = -1,
                    Type = QuaneDor.Info.Base.RetomTypeEnum.Retom62,
                    StatusFlags = RetomStatusFlags.Associated
                };
                return parent;
            }
        }

        /// <summary>
        /// Same construction with the Retom71 type. It supplies _retomsList index 5 and
        /// non-negative-serial lookups for that type.
        /// </summary>
        public static Retom Retom71
        {
            get
            {
                Retom parent = new Retom
                {
                    RetomSN = -1,
                    Type = QuaneDor.Info.Base.RetomTypeEnum.Retom71,
                    StatusFlags = RetomStatusFlags.Associated
                };
                return parent;
            }
        }

        /// <summary>
        /// Same construction with the Retom51 type. It supplies _retomsList index 0, the first item
        /// built when the class initializes.
        /// </summary>
        public static Retom Retom51
        {
            get
            {
                Retom parent = new Retom
                {
                    RetomSN = -1,
                    Type = QuaneDor.Info.Base.RetomTypeEnum.Retom51,
                    StatusFlags = RetomStatusFlags.Associated
                };
                return parent;
            }
        }

        /// <summary>
        /// Same construction with the Retom52 type. It supplies _retomsList index 1.
        /// </summary>
        public static Retom Retom52
        {
            get
            {
                Retom parent = new Retom
                {
                    RetomSN = -1,
                    Type = QuaneDor.Info.Base.RetomTypeEnum.Retom52,
                    StatusFlags = RetomStatusFlags.Associated
                };
                return parent;
            }
        }

        /// <summary>
        /// Same construction with the Retom54 type. It supplies _retomsList index 2.
        /// </summary>
        public static Retom Retom54
        {
            get
            {
                Retom parent = new Retom
                {
                    RetomSN = -1,
                    Type = QuaneDor.Info.Base.RetomTypeEnum.Retom54,
                    StatusFlags = RetomStatusFlags.Associated
                };
                return parent;
            }
        }

        /// <summary>
        /// Same construction with the Retom61850 type. It supplies _retomsList index 6, the last
        /// item.
        /// </summary>
        public static Retom Retom61850
        {
            get
            {
                Retom parent = new Retom
                {
                    RetomSN = -1,
                    Type = QuaneDor.Info.Base.RetomTypeEnum.Retom61850,
                    StatusFlags = RetomStatusFlags.Associated
                };
                return parent;
            }
        }

        /// <summary>
        /// Lazily built range caches, three per type: output current, output voltage and input
        /// voltage. Retom61850 has none because its channels get bounds directly instead of a range
        /// list. Each field starts null and is assigned on the first SetRetomType call for its
        /// type. From then on every channel of that type, on any Retom, refers to the same list
        /// objects, so editing a list or an AnalogRange inside it affects all of them.
        /// </summary>
        private static IList<AnalogRange> _retom_51_analogoutputs_current_range_list = null;
        private static IList<AnalogRange> _retom_51_analogoutputs_voltage_range_list = null;
        /// <summary>
        /// Input lists have their own null check, separate from the output pair, so an input list
        /// can be built on a call where the output pair already exists.
        /// </summary>
        private static IList<AnalogRange> _retom_51_analoginputs_voltage_range_list = null;
        private static IList<AnalogRange> _retom_52_analogoutputs_current_range_list = null;
        private static IList<AnalogRange> _retom_52_analogoutputs_voltage_range_list = null;
        private static IList<AnalogRange> _retom_52_analoginputs_voltage_range_list = null;
        private static IList<AnalogRange> _retom_54_analogoutputs_current_range_list = null;
        private static IList<AnalogRange> _retom_54_analogoutputs_voltage_range_list = null;
        private static IList<AnalogRange> _retom_54_analoginputs_voltage_range_list = null;
        private static IList<AnalogRange> _retom_61_analogoutputs_current_range_list = null;
        private static IList<AnalogRange> _retom_61_analogoutputs_voltage_range_list = null;
        private static IList<AnalogRange> _retom_61_analoginputs_voltage_range_list = null;
        private static IList<AnalogRange> _retom_62_analogoutputs_current_range_list = null;
        private static IList<AnalogRange> _retom_62_analogoutputs_voltage_range_list = null;
        private static IList<AnalogRange> _retom_62_analoginputs_voltage_range_list = null;
        private static IList<AnalogRange> _retom_71_analogoutputs_current_range_list = null;
        private static IList<AnalogRange> _retom_71_analogoutputs_voltage_range_list = null;
        private static IList<AnalogRange> _retom_71_analoginputs_voltage_range_list = null;

        /// <summary>
        /// Reconfigures parent in place for retomType and returns that same object, so the call can
        /// be chained. The steps run in order: reject null, skip if the type already matches, clear
        /// every channel collection and the oscillator list, add one fresh oscillator, then append
        /// the channel set of the chosen type. Each type branch only appends, so the clearing step
        /// decides what the final collections contain.
        /// </summary>
        public static Retom SetRetomType(this Retom parent, RetomTypeEnum retomType)
        {
            // A null parent gives null instead of an exception. A chained call such as
            // x.SetRetomType(t).Something therefore still needs its own null check.
            if (parent == null) return null;
            // A same-type request keeps the existing channels, their selected ranges and their
            // oscillators exactly as they are, including any values changed after the last
            // configuration.
            if (parent.Type == retomType) return parent;

            // Clearing first makes the rebuild a replacement. Without these calls the old type's
            // channels would stay in front of the new ones. The loops that start from
            // parent.RetomDigitalOutputs.Count or RetomDigitalInputs.Count would also begin past
            // the expected indices.
            parent.RetomAnalogOutputChanels.Clear();
            parent.RetomAnalogInputChanels.Clear();
            parent.RetomAuxDCChanels.Clear();
            parent.RetomDigitalInputs.Clear();
            parent.RetomDigitalOutputs.Clear();
						
						// The oscillator list is rebuilt as well, and transOscillator is its first
						// entry from here on. The Retom62 and Retom71 branches append a second
						// one. Every analog output of types 51 through 71 is tied to one of these
						// objects, so they must be created after the Clear and before the channels
						// that refer to them.
						parent.SystemOscillatorList.Clear();
						SystemOscillator transOscillator = new SystemOscillator();
						parent.SystemOscillatorList.Add(transOscillator);
						
            // A value with no case matches nothing. In that case all channel collections stay
            // empty, the oscillator list holds only transOscillator, and parent is still returned.
            switch (retomType)
            {
                case RetomTypeEnum.Retom51:
                    {
                        // Only the voltage list is tested, yet both output lists are assigned
                        // inside. Because they are always set together, a non-null voltage list
                        // means the current list is already built too.
                        if (_retom_51_analogoutputs_voltage_range_list == null)
                        {
                            // Each AnalogRange gets three AnalogRangeBase triples, an identifier
                            // string and a flag. The first list entry becomes SelectedRange for
                            // the outputs below. The second has a zero-width third triple (0, 0)
                            // and a true flag, and its first bound is Math.Truncate(20 *
                            // Math.Sqrt(2)): 20 × 1.41421 = 28.28, truncated to 28. The middle
                            // triple spans -2π to 2π with a step of 2π/360/1000, one thousandth of
                            // a degree in radians, about 1.745e-5. This second entry instead uses
                            // 0.000001 as the step of its first and middle triples.
                            _retom_51_analogoutputs_current_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 20, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 500, 0.001), "D781262E-D4BC-4D8B-8A66-1BC34A1A8C18", false), new AnalogRange(new AnalogRangeBase(0, Math.Truncate(20 * Math.Sqrt(2)), 0.000001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 0.000001), new AnalogRangeBase(0, 0, 0.001), "34238CA7-286F-4772-ADDB-3C6E0D7C13E7", true) };
                            // Same layout as the current list with 120 as the base bound. The
                            // second entry's bound is Math.Truncate(120 × 1.41421) =
                            // Math.Truncate(169.7) = 169, and both of its step values follow the
                            // first entry's pattern.
                            _retom_51_analogoutputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 120, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 500, 0.001), "D9337876-8394-4695-8193-74EBF08F8578", false), new AnalogRange(new AnalogRangeBase(0, Math.Truncate(120 * Math.Sqrt(2)), 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 0, 0.001), "698D1944-6BD0-4FCC-8210-CFE9E856F2F8", true) };
                        }

                        if (_retom_51_analoginputs_voltage_range_list == null)
                        {
                            // Four input ranges with symmetric bounds ±5, ±50, ±100 and ±500. Each
                            // has a 0 to 1000 third triple and a false flag.
                            _retom_51_analoginputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(-5, 5, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "86898737-FC19-42E2-B60F-BA8A060B3988", false), new AnalogRange(new AnalogRangeBase(-50, 50, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "E4C5EBFA-0B87-4A99-92F4-921F3E5EE1D2", false), new AnalogRange(new AnalogRangeBase(-100, 100, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "3CA8A6E8-E128-4897-B55F-362223CA4D26", false), new AnalogRange(new AnalogRangeBase(-500, 500, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "CFBA79DD-E1BC-4D7C-94FB-6F6FB1ED5169", false) };
                        }
												
												// The pre-increment ++index numbers every output in
												// this branch, so the current outputs get 0, 1, 2
												// and the voltage outputs 3, 4, 5. Reordering the
												// Add lines renumbers the channels.
												int index = -1;

                        // Each output is built with the shared current list, that list's first
                        // entry as SelectedRange, a sample rate of 10000 and transOscillator, and
                        // then SetFreqValue(50) is applied. Add receives the value SetFreqValue
                        // returns, not the constructed object directly.
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_51_analogoutputs_current_range_list, AnalogChanelIDEnum.A) { Name = "Ia", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_51_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_51_analogoutputs_current_range_list, AnalogChanelIDEnum.B) { Name = "Ib", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_51_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_51_analogoutputs_current_range_list, AnalogChanelIDEnum.C) { Name = "Ic", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_51_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        // The voltage outputs reuse channel IDs A, B and C from the current
                        // outputs. Only Name and SourceType tell them apart, so an ID alone does
                        // not pick out one entry in RetomAnalogOutputChanels.
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_51_analogoutputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "Ua", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_51_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_51_analogoutputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "Ub", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_51_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_51_analogoutputs_voltage_range_list, AnalogChanelIDEnum.C) { Name = "Uc", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_51_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        // Resetting to -1 numbers the analog inputs from 0, independently of the
                        // outputs. Without it the first input would get index 6.
                        index = -1;

                        // SelectedRange is the last range, in list order, whose IsDC is false.
                        // LINQ's Last() throws InvalidOperationException when no range qualifies,
                        // so the input list needs at least one non-DC entry. Both inputs end up
                        // selecting the same AnalogRange object.
                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_51_analoginputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "1", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_51_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });
                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_51_analoginputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "2", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_51_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });

                        // Eight digital inputs with constructor indices 0 to 7 and names "1" to
                        // "8". Each name is always its index plus one.
                        for (int i = 0; i < 8; i++)
                        {
                            DigitalInputInfo item = new DigitalInputInfo(i, parent, DigitalIOTypeEnum.Fast) { Name = (i + 1).ToString() };
                            parent.RetomDigitalInputs.Add(item);
                        }

                        // Four relay outputs, indices 0 to 3. This branch adds no auxiliary DC
                        // channel, so RetomAuxDCChanels stays empty after the Clear.
                        for (int i = 0; i < 4; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Relay };
                            parent.RetomDigitalOutputs.Add(item);
                        }
                        break;
                    }
                case RetomTypeEnum.Retom52:
                    {
                        if (_retom_52_analogoutputs_voltage_range_list == null)
                        {
                            // Retom52 uses 36 as its current base, so the second entry's bound is
                            // Math.Truncate(36 × 1.41421 = 50.91) = 50. Its third triple runs from
                            // 1 to 500, as in Retom51.
                            _retom_52_analogoutputs_current_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 36, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 500, 0.001), "59F4CDD0-C8CC-4E3E-ACF5-2EE3BCAF7DC1", false), new AnalogRange(new AnalogRangeBase(0, Math.Truncate(36 * Math.Sqrt(2)), 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 0, 0.001), "564593BA-7731-4E7C-9A8B-494EB7B67B38", true) };
                            // The voltage list repeats Retom51's numbers (120, second bound 169)
                            // but is a separate list with its own identifier strings, so changing
                            // one type's ranges leaves the other's alone.
                            _retom_52_analogoutputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 120, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 500, 0.001), "49EA1035-2DB0-40B5-B071-FE3D3F9002CA", false), new AnalogRange(new AnalogRangeBase(0, Math.Truncate(120 * Math.Sqrt(2)), 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 0, 0.001), "BFA56DBE-55B3-4B31-974E-D4788E773083", true) };
                        }

                        if (_retom_52_analoginputs_voltage_range_list == null)
                        {
                            // The same four symmetric input ranges as Retom51, held in Retom52's
                            // own list object.
                            _retom_52_analoginputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(-5, 5, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "B69E7D23-80C4-46EC-8ED2-FFEF91B45A5D", false), new AnalogRange(new AnalogRangeBase(-50, 50, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "70EFFF20-4D78-460B-A23B-415FBED54C1D", false), new AnalogRange(new AnalogRangeBase(-100, 100, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "3486BF71-25D6-413D-9860-7DC24F614BFE", false), new AnalogRange(new AnalogRangeBase(-500, 500, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "9468A122-EFB4-48D6-AF8E-A8C8A4B239C7", false) };
                        }
												
												// Output numbering again starts at 0, giving Ia
												// through Uc indices 0 to 5.
												int index = -1;

                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_52_analogoutputs_current_range_list, AnalogChanelIDEnum.A) { Name = "Ia", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_52_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_52_analogoutputs_current_range_list, AnalogChanelIDEnum.B) { Name = "Ib", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_52_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_52_analogoutputs_current_range_list, AnalogChanelIDEnum.C) { Name = "Ic", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_52_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_52_analogoutputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "Ua", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_52_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_52_analogoutputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "Ub", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_52_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_52_analogoutputs_voltage_range_list, AnalogChanelIDEnum.C) { Name = "Uc", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_52_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        index = -1;

                        // The same last-non-DC selection rule as Retom51. Both inputs share one
                        // selected range object.
                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_52_analoginputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "1", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_52_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });
                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_52_analoginputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "2", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_52_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });

                        // Eight fast digital inputs, indices 0 to 7.
                        for (int i = 0; i < 8; i++)
                        {
                            DigitalInputInfo item = new DigitalInputInfo(i, parent, DigitalIOTypeEnum.Fast) { Name = (i + 1).ToString() };
                            parent.RetomDigitalInputs.Add(item);
                        }

                        // Four relay outputs, indices 0 to 3, come first.
                        for (int i = 0; i < 4; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Relay };
                            parent.RetomDigitalOutputs.Add(item);
                        }

                        // Starting at 4 continues the numbering without a gap, so the two fast
                        // outputs get indices 4 and 5 and names "5" and "6", for six outputs in
                        // total.
                        for (int i = 4; i < 6; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Fast };
                            parent.RetomDigitalOutputs.Add(item);
                        }
                        break;
                    }
                case RetomTypeEnum.Retom54:
                    {
                        if (_retom_54_analogoutputs_voltage_range_list == null)
                        {
                            // Retom54's current ranges use base 36 and a third triple of 1 to 1000
                            // with step 0.0001. The second entry's bound is 50, as in Retom52.
                            _retom_54_analogoutputs_current_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 36, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 1000, 0.0001), "10D769BA-FF88-4BDC-B610-B0CC1FAD97AC", false), new AnalogRange(new AnalogRangeBase(0, Math.Truncate(36 * Math.Sqrt(2)), 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 0, 0.0001), "9B9E894C-7902-4406-BA77-3505D347F4A5", true) };
                            // Voltage base 135 with a 1 to 2100 third triple. The second entry's
                            // bound is Math.Truncate(135 × 1.41421 = 190.92) = 190.
                            _retom_54_analogoutputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 135, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 2100, 0.0001), "F35DD407-7659-443A-80E4-84C96D3D0F21", false), new AnalogRange(new AnalogRangeBase(0, Math.Truncate(135 * Math.Sqrt(2)), 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 0, 0.0001), "402984C2-658A-4B21-BCFA-906CAE11B836", true) };
                        }

                        if (_retom_54_analoginputs_voltage_range_list == null)
                        {
                            // Only two input ranges, ±5 and ±500, unlike the four in Retom51,
                            // Retom52 and Retom61.
                            _retom_54_analoginputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(-5, 5, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "EC7EDBAA-EAA6-4C2D-915B-C936F3ABA644", false), new AnalogRange(new AnalogRangeBase(-500, 500, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "BC764322-79A5-4758-B798-D8538B1A2775", false) };
                        }
												
												// The seven outputs below get indices 0 to 6.
												int index = -1;

                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_54_analogoutputs_current_range_list, AnalogChanelIDEnum.A) { Name = "Ia", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_54_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_54_analogoutputs_current_range_list, AnalogChanelIDEnum.B) { Name = "Ib", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_54_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_54_analogoutputs_current_range_list, AnalogChanelIDEnum.C) { Name = "Ic", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_54_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_54_analogoutputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "Ua", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_54_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_54_analogoutputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "Ub", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_54_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_54_analogoutputs_voltage_range_list, AnalogChanelIDEnum.C) { Name = "Uc", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_54_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        // The seventh output, U4, has channel ID A2 and the voltage range list. It
                        // shares transOscillator with the three-phase group.
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_54_analogoutputs_voltage_range_list, AnalogChanelIDEnum.A2) { Name = "U4", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_54_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        index = -1;

                        // With only two input ranges, Last() picks the later of the two entries
                        // that pass the IsDC filter.
                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_54_analoginputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "1", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_54_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });
                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_54_analoginputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "2", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_54_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });

                        // Sixteen fast digital inputs, indices 0 to 15.
                        for (int i = 0; i < 16; i++)
                        {
                            DigitalInputInfo item = new DigitalInputInfo(i, parent, DigitalIOTypeEnum.Fast) { Name = (i + 1).ToString() };
                            parent.RetomDigitalInputs.Add(item);
                        }

                        // Four relay outputs, indices 0 to 3.
                        for (int i = 0; i < 4; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Relay };
                            parent.RetomDigitalOutputs.Add(item);
                        }

                        // Four fast outputs, indices 4 to 7, continue the numbering, for eight
                        // digital outputs in total.
                        for (int i = 4; i < 8; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Fast };
                            parent.RetomDigitalOutputs.Add(item);
                        }
                    }
                    // This line sits after the case's inner block but before break, so it runs
                    // only for Retom54. The channel gets a null range list, magnitude bounds 130
                    // to 264, phase and frequency both fixed at 0 to 0, and IsEnabled false, and
                    // SetMagnitudeValue(220) then sets a value inside those bounds. Its Index is 0
                    // because it lives in its own collection.
                    parent.RetomAuxDCChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.DC) { Name = @"DC", Index = 0, SourceType = SourceTypeEnum.Voltage, IsAuxDCChanel = true, IsEnabled = false }.InitMagnitudeMinMax(130, 264).InitPhaseMinMax(0.0, 0.0).InitFreqMinMax(0.0, 0.0).SetMagnitudeValue(220));
                    break;
                case RetomTypeEnum.Retom61:
                    {
                        if (_retom_61_analogoutputs_voltage_range_list == null)
                        {
                            // Retom61's current base is 15, so the second entry's bound is
                            // Math.Truncate(15 × 1.41421 = 21.21) = 21. Its third triple runs from
                            // 1 to 1000 with step 0.001.
                            _retom_61_analogoutputs_current_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 15, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 1000, 0.001), "D8D172A9-788A-409D-843B-BB8DC832960D", false), new AnalogRange(new AnalogRangeBase(0, Math.Truncate(15 * Math.Sqrt(2)), 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 0, 0.001), "F02BB8BE-5D1A-4020-80B9-CEC416874406", true) };
                            // Voltage base 135, second bound 190, third triple 1 to 2100, with
                            // steps of 0.001 rather than the 0.0001 used by Retom54 and Retom62.
                            _retom_61_analogoutputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 135, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 2100, 0.001), "4188972A-B7C6-4E0E-B8DA-2EB13CD37217", false), new AnalogRange(new AnalogRangeBase(0, Math.Truncate(135 * Math.Sqrt(2)), 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 0, 0.001), "BC67EFDD-D321-4FEA-BD8D-D129A3A0C1E3", true) };
                        }

                        if (_retom_61_analoginputs_voltage_range_list == null)
                        {
                            // Four symmetric input ranges, ±5 to ±500, as in Retom51 and Retom52.
                            _retom_61_analoginputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(-5, 5, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "C2D0D79D-5850-4928-9629-AEC7E7BC7045", false), new AnalogRange(new AnalogRangeBase(-50, 50, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "D256E4DC-4D7B-41B2-BE08-255A776E089E", false), new AnalogRange(new AnalogRangeBase(-100, 100, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "AFFA8E82-AC43-4F11-97AE-F5AC33B7DE00", false), new AnalogRange(new AnalogRangeBase(-500, 500, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "063F3DC9-65AA-49EB-ACD3-5DD378A8CDBB", false) };
                        }
												
												// Ten outputs follow: Ia to Ic at 0 to 2, Ua to Uc
												// at 3 to 5, Ia1 to Ic1 at 6 to 8, and U4 at 9.
												int index = -1;

                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_61_analogoutputs_current_range_list, AnalogChanelIDEnum.A) { Name = "Ia", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_61_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_61_analogoutputs_current_range_list, AnalogChanelIDEnum.B) { Name = "Ib", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_61_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_61_analogoutputs_current_range_list, AnalogChanelIDEnum.C) { Name = "Ic", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_61_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_61_analogoutputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "Ua", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_61_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_61_analogoutputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "Ub", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_61_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_61_analogoutputs_voltage_range_list, AnalogChanelIDEnum.C) { Name = "Uc", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_61_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        // The second current group reuses the same current list and its first
                        // entry. All ten outputs in this branch use transOscillator, unlike
                        // Retom62 and Retom71, where the second group has its own oscillator.
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_61_analogoutputs_current_range_list, AnalogChanelIDEnum.A2) { Name = "Ia1", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_61_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_61_analogoutputs_current_range_list, AnalogChanelIDEnum.B2) { Name = "Ib1", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_61_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_61_analogoutputs_current_range_list, AnalogChanelIDEnum.C2) { Name = "Ic1", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_61_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        // U4 shares AnalogChanelIDEnum.A2 with Ia1. SourceType is what separates
                        // the two.
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_61_analogoutputs_voltage_range_list, AnalogChanelIDEnum.A2) { Name = "U4", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_61_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        index = -1;

                        // Inputs are numbered 0 and 1 after the reset above.
                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_61_analoginputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "1", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_61_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });
                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_61_analoginputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "2", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_61_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });

                        // Thirty-two fast digital inputs, indices 0 to 31.
                        for (int i = 0; i < 32; i++)
                        {
                            DigitalInputInfo item = new DigitalInputInfo(i, parent, DigitalIOTypeEnum.Fast) { Name = (i + 1).ToString() };
                            parent.RetomDigitalInputs.Add(item);
                        }

                        // Twenty-four relay outputs, indices 0 to 23. This branch adds no fast
                        // digital outputs.
                        for (int i = 0; i < 24; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Relay };
                            parent.RetomDigitalOutputs.Add(item);
                        }
                    }
                    // Runs only for Retom61. The aux DC bounds are 176 to 264, and no
                    // SetMagnitudeValue call follows, unlike the Retom54, Retom62 and Retom71
                    // branches, which set 220.
                    parent.RetomAuxDCChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.DC) { Name = @"DC", Index = 0, SourceType = SourceTypeEnum.Voltage, IsAuxDCChanel = true, IsEnabled = false }.InitMagnitudeMinMax(176, 264).InitPhaseMinMax(0.0, 0.0).InitFreqMinMax(0.0, 0.0));
                    break;
                case RetomTypeEnum.Retom62:
                    {
                        if (_retom_62_analogoutputs_voltage_range_list == null)
                        {
                            // Retom62's output ranges have the same numbers as Retom54's: current
                            // 36 with second bound 50, voltage 135 with second bound 190, steps
                            // 0.0001. They are still distinct list objects with their own
                            // identifier strings.
                            _retom_62_analogoutputs_current_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 36, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 1000, 0.0001), "A3D4595B-DA82-4C82-8587-3FF33A497321", false), new AnalogRange(new AnalogRangeBase(0, Math.Truncate(36 * Math.Sqrt(2)), 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 0, 0.0001), "942EDA40-017E-46AC-A148-3F0D06EA203D", true) };
                            _retom_62_analogoutputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 135, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 2100, 0.0001), "AE6E6E67-D9D9-4BDD-87EB-4706494BC6A9", false), new AnalogRange(new AnalogRangeBase(0, Math.Truncate(135 * Math.Sqrt(2)), 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 0, 0.0001), "0173412D-BB7D-4B99-B71F-6738E3ADEE54", true) };
                        }

                        if (_retom_62_analoginputs_voltage_range_list == null)
                        {
                            // Two input ranges, ±5 and ±500, as in Retom54.
                            _retom_62_analoginputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(-5, 5, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "56B06200-7C9B-4C5C-8D8F-B4824DAB09BE", false), new AnalogRange(new AnalogRangeBase(-500, 500, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "42879D86-1B8A-4498-B86B-79BCDB6E6DAC", false) };
                        }

                        // A second oscillator, constructed with false, is added after
                        // transOscillator. Outputs 6 to 9 below are tied to it, while outputs 0 to
                        // 5 stay on transOscillator, so the two groups refer to different
                        // oscillator objects.
                        SystemOscillator auxOscillator = new SystemOscillator(false);
                        parent.SystemOscillatorList.Add(auxOscillator);
												
												int index = -1;

                        // Ia to Uc take indices 0 to 5 and use transOscillator.
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_62_analogoutputs_current_range_list, AnalogChanelIDEnum.A) { Name = "Ia", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_62_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_62_analogoutputs_current_range_list, AnalogChanelIDEnum.B) { Name = "Ib", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_62_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_62_analogoutputs_current_range_list, AnalogChanelIDEnum.C) { Name = "Ic", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_62_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_62_analogoutputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "Ua", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_62_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_62_analogoutputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "Ub", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_62_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_62_analogoutputs_voltage_range_list, AnalogChanelIDEnum.C) { Name = "Uc", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_62_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        // Ia1 to Ic1 (IDs A2 to C2, indices 6 to 8) and U4 (ID A2, index 9) are
                        // all tied to auxOscillator.
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_62_analogoutputs_current_range_list, AnalogChanelIDEnum.A2) { Name = "Ia1", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_62_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = auxOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_62_analogoutputs_current_range_list, AnalogChanelIDEnum.B2) { Name = "Ib1", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_62_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = auxOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_62_analogoutputs_current_range_list, AnalogChanelIDEnum.C2) { Name = "Ic1", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_62_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = auxOscillator }.SetFreqValue(50));

                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_62_analogoutputs_voltage_range_list, AnalogChanelIDEnum.A2) { Name = "U4", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_62_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = auxOscillator }.SetFreqValue(50));

                        index = -1;

                        // Both inputs select the same last non-DC range from the two-entry list.
                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_62_analoginputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "1", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_62_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });
                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_62_analoginputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "2", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_62_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });

                        // Sixteen fast digital inputs, indices 0 to 15.
                        for (int i = 0; i < 16; i++)
                        {
                            DigitalInputInfo item = new DigitalInputInfo(i, parent, DigitalIOTypeEnum.Fast) { Name = (i + 1).ToString() };
                            parent.RetomDigitalInputs.Add(item);
                        }

                        // Four relay outputs, indices 0 to 3.
                        for (int i = 0; i < 4; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Relay };
                            parent.RetomDigitalOutputs.Add(item);
                        }

                        // Four fast outputs, indices 4 to 7, giving eight in total.
                        for (int i = 4; i < 8; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Fast };
                            parent.RetomDigitalOutputs.Add(item);
                        }
                    }
                    // Runs only for Retom62. It uses the same aux DC settings as Retom54: bounds
                    // 130 to 264, zero-width phase and frequency, disabled, magnitude 220.
                    parent.RetomAuxDCChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.DC) { Name = @"DC", Index = 0, SourceType = SourceTypeEnum.Voltage, IsAuxDCChanel = true, IsEnabled = false }.InitMagnitudeMinMax(130, 264).InitPhaseMinMax(0.0, 0.0).InitFreqMinMax(0.0, 0.0).SetMagnitudeValue(220));
                    break;
                case RetomTypeEnum.Retom71:
                    {
                        if (_retom_71_analogoutputs_voltage_range_list == null)
                        {
                            // Retom71's second current entry takes the literal 15 instead of a
                            // √2-derived value, so its first bound (15) is lower than the first
                            // entry's 20. Its third triple runs from 1 to 1000 with step 0.0001.
                            _retom_71_analogoutputs_current_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 20, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 1000, 0.0001), "5FF39399-83D4-4B86-A5AD-0571ADED110E", false), new AnalogRange(new AnalogRangeBase(0, 15, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 0, 0.0001), "B10878CA-CA18-4AB0-ADF5-7478922CB746", true) };
                            // The voltage entries use the literals 140 and 195, again with no
                            // truncated product involved.
                            _retom_71_analogoutputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(0, 140, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(1, 2100, 0.0001), "BBB3BDAD-7108-4379-ADE5-751CA542D7C5", false), new AnalogRange(new AnalogRangeBase(0, 195, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 0, 0.0001), "0009F452-CF61-4929-BC45-954322EBB727", true) };
                        }

                        if (_retom_71_analoginputs_voltage_range_list == null)
                        {
                            // Two input ranges, ±5 and ±500.
                            _retom_71_analoginputs_voltage_range_list = new List<AnalogRange> { new AnalogRange(new AnalogRangeBase(-5, 5, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "8D36156F-8639-451C-8533-1C6D88D5804A", false), new AnalogRange(new AnalogRangeBase(-500, 500, 0.001), new AnalogRangeBase(-2 * Math.PI, 2 * Math.PI, 2 * Math.PI / 360 / 1000), new AnalogRangeBase(0, 1000, 0.001), "C6954B5D-95CF-4658-8A97-FF60A8C52BD2", false) };
                        }

                        // As in Retom62, a second oscillator constructed with false is appended.
                        // Six of the twelve outputs below are tied to it.
                        SystemOscillator auxOscillator = new SystemOscillator(false);
                        parent.SystemOscillatorList.Add(auxOscillator);

                        // Twelve outputs follow: indices 0 to 5 on transOscillator and 6 to 11 on
                        // auxOscillator.
                        int index = -1;

                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_current_range_list, AnalogChanelIDEnum.A) { Name = "Ia", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_71_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_current_range_list, AnalogChanelIDEnum.B) { Name = "Ib", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_71_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_current_range_list, AnalogChanelIDEnum.C) { Name = "Ic", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_71_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "Ua", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_71_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "Ub", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_71_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_voltage_range_list, AnalogChanelIDEnum.C) { Name = "Uc", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_71_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = transOscillator }.SetFreqValue(50));

                        // Ia1 to Ic1 take IDs A2 to C2 and indices 6 to 8.
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_current_range_list, AnalogChanelIDEnum.A2) { Name = "Ia1", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_71_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = auxOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_current_range_list, AnalogChanelIDEnum.B2) { Name = "Ib1", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_71_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = auxOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_current_range_list, AnalogChanelIDEnum.C2) { Name = "Ic1", SourceType = SourceTypeEnum.Current, SelectedRange = _retom_71_analogoutputs_current_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = auxOscillator }.SetFreqValue(50));

                        // Ua1 to Uc1 reuse IDs A2 to C2 from the current group and take indices 9
                        // to 11. SourceType separates them from Ia1 to Ic1.
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_voltage_range_list, AnalogChanelIDEnum.A2) { Name = "Ua1", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_71_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = auxOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_voltage_range_list, AnalogChanelIDEnum.B2) { Name = "Ub1", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_71_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = auxOscillator }.SetFreqValue(50));
                        parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, _retom_71_analogoutputs_voltage_range_list, AnalogChanelIDEnum.C2) { Name = "Uc1", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_71_analogoutputs_voltage_range_list[0], Index = ++index, SampleRate = 10000, SystemOscillator = auxOscillator }.SetFreqValue(50));

                        index = -1;

                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_71_analoginputs_voltage_range_list, AnalogChanelIDEnum.A) { Name = "1", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_71_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });
                        parent.RetomAnalogInputChanels.Add(new AnalogInputInfo(parent, _retom_71_analoginputs_voltage_range_list, AnalogChanelIDEnum.B) { Name = "2", SourceType = SourceTypeEnum.Voltage, SelectedRange = _retom_71_analoginputs_voltage_range_list.Where(x=>!x.IsDC).Last(), Index = ++index, SampleRate = 10000 });

                        // Sixteen fast digital inputs, indices 0 to 15.
                        for (int i = 0; i < 16; i++)
                        {
                            DigitalInputInfo item = new DigitalInputInfo(i, parent, DigitalIOTypeEnum.Fast) { Name = (i + 1).ToString() };
                            parent.RetomDigitalInputs.Add(item);
                        }

                        // Eight relay outputs, indices 0 to 7.
                        for (int i = 0; i < 8; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Relay };
                            parent.RetomDigitalOutputs.Add(item);
                        }

                        // The loop starts at the current Count, which is 8 here because the
                        // collection was emptied at the start and then received eight relays. That
                        // gives fast outputs 8 to 15 named "9" to "16". If the relay count
                        // changes, the fast count shifts by the same amount and the total stays
                        // 16.
                        for (int i = parent.RetomDigitalOutputs.Count; i < 16; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Fast };
                            parent.RetomDigitalOutputs.Add(item);
                        }
                    }
                    // Runs only for Retom71. Its aux DC bounds are 5 to 264 and its magnitude is
                    // set to 220.
                    parent.RetomAuxDCChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.DC) { Name = @"DC", Index = 0, SourceType = SourceTypeEnum.Voltage, IsAuxDCChanel = true, IsEnabled = false }.InitMagnitudeMinMax(5, 264).InitPhaseMinMax(0.0, 0.0).InitFreqMinMax(0.0, 0.0).SetMagnitudeValue(220));
                    break;
                case RetomTypeEnum.Retom61850:
                    {
												// Retom61850 uses no range lists and assigns no
												// SystemOscillator to its outputs. Each output
												// passes null for the list and gets bounds directly
												// from the Init calls. The index keeps counting
												// through all ten loop passes.
												int index = -1;
                        // The loop variable is not used inside the body, so each of the ten passes
                        // appends the same eight-channel group, for 80 outputs indexed 0 to 79.
                        // For example, in the pass with i = 2, Ia gets index 16 and U0 gets 23.
                        // Names repeat every eight entries, so Index, not Name, identifies a
                        // channel.
                        for (int i = 0; i < 10; i++)
                        {
                            // Current outputs get magnitude bounds 0 to 36, phase -2π to 2π,
                            // frequency 1 to 1000, and a frequency value of 50. SelectedRange is
                            // not assigned.
                            parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.A) { Name = "Ia", SourceType = SourceTypeEnum.Current, Index = ++index, SampleRate = 10000}.InitMagnitudeMinMax(0, 36).InitPhaseMinMax(-2 * Math.PI, 2 * Math.PI).InitFreqMinMax(1, 1000).SetFreqValue(50));
                            parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.B) { Name = "Ib", SourceType = SourceTypeEnum.Current, Index = ++index, SampleRate = 10000}.InitMagnitudeMinMax(0, 36).InitPhaseMinMax(-2 * Math.PI, 2 * Math.PI).InitFreqMinMax(1, 1000).SetFreqValue(50));
                            parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.C) { Name = "Ic", SourceType = SourceTypeEnum.Current, Index = ++index, SampleRate = 10000}.InitMagnitudeMinMax(0, 36).InitPhaseMinMax(-2 * Math.PI, 2 * Math.PI).InitFreqMinMax(1, 1000).SetFreqValue(50));
                            // The fourth current channel of each group uses ID N and the name I0.
                            parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.N) { Name = "I0", SourceType = SourceTypeEnum.Current, Index = ++index, SampleRate = 10000}.InitMagnitudeMinMax(0, 36).InitPhaseMinMax(-2 * Math.PI, 2 * Math.PI).InitFreqMinMax(1, 1000).SetFreqValue(50));

                            // Voltage outputs get magnitude bounds 0 to 135. Their phase and
                            // frequency bounds match the current outputs.
                            parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.A) { Name = "Ua", SourceType = SourceTypeEnum.Voltage, Index = ++index, SampleRate = 10000}.InitMagnitudeMinMax(0, 135).InitPhaseMinMax(-2 * Math.PI, 2 * Math.PI).InitFreqMinMax(1, 1000).SetFreqValue(50));
                            parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.B) { Name = "Ub", SourceType = SourceTypeEnum.Voltage, Index = ++index, SampleRate = 10000}.InitMagnitudeMinMax(0, 135).InitPhaseMinMax(-2 * Math.PI, 2 * Math.PI).InitFreqMinMax(1, 1000).SetFreqValue(50));
                            parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.C) { Name = "Uc", SourceType = SourceTypeEnum.Voltage, Index = ++index, SampleRate = 10000}.InitMagnitudeMinMax(0, 135).InitPhaseMinMax(-2 * Math.PI, 2 * Math.PI).InitFreqMinMax(1, 1000).SetFreqValue(50));
                            // The fourth voltage channel of each group uses ID N and the name U0.
                            parent.RetomAnalogOutputChanels.Add(new AnalogOutputInfo(parent, null, AnalogChanelIDEnum.N) { Name = "U0", SourceType = SourceTypeEnum.Voltage, Index = ++index, SampleRate = 10000}.InitMagnitudeMinMax(0, 135).InitPhaseMinMax(-2 * Math.PI, 2 * Math.PI).InitFreqMinMax(1, 1000).SetFreqValue(50));
                        }

                        // Two fast digital inputs, indices 0 and 1.
                        for (int i = 0; i < 2; i++)
                        {
                            DigitalInputInfo item = new DigitalInputInfo(i, parent, DigitalIOTypeEnum.Fast) { Name = (i + 1).ToString() };
                            parent.RetomDigitalInputs.Add(item);
                        }

                        // Starting from Count, which is 2, adds virtual inputs 2 to 129 named "3"
                        // to "130". That is 128 virtual inputs, for a total of 130.
                        for (int i = parent.RetomDigitalInputs.Count; i < 130; i++)
                        {
                            DigitalInputInfo item = new DigitalInputInfo(i, parent, DigitalIOTypeEnum.Virtual) { Name = (i + 1).ToString() };
                            parent.RetomDigitalInputs.Add(item);
                        }

                        // Two fast digital outputs, indices 0 and 1.
                        for (int i = 0; i < 2; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Fast };
                            parent.RetomDigitalOutputs.Add(item);
                        }

                        // Count is 2 here, so this adds two relay outputs with indices 2 and 3.
                        for (int i = parent.RetomDigitalOutputs.Count; i < 4; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Relay };
                            parent.RetomDigitalOutputs.Add(item);
                        }

                        // Count is 4 here, so this adds virtual outputs 4 to 131. That is 128
                        // virtual outputs, for a total of 132.
                        for (int i = parent.RetomDigitalOutputs.Count; i < 132; i++)
                        {
                            DigitalOutputInfo item = new DigitalOutputInfo(i, parent) { Name = (i + 1).ToString(), ChanelType = DigitalIOTypeEnum.Virtual };
                            parent.RetomDigitalOutputs.Add(item);
                        }
                    }
                    // Retom61850 gets no auxiliary DC channel, so RetomAuxDCChanels stays empty.
                    break;
            }
            // The same reference that was passed in comes back, now holding the new channel
            // layout, so it can be used in a chain.
            return parent;
        }
    }
}
