/*
 * Models three-phase current and voltage groups, each made of four analog channels: A, B, C and N.
 * N is either independent or derived. When IsDependentNullChannel is set, N is the phasor sum of
 * A, B and C times NullChannelFactor. It is recomputed through Changed handlers on the three phase
 * channels. ThreePhaseSystem pairs one current group and one voltage group under an index.
 */
using System;
using Sequencer.Core;
using System.Numerics;
using RetBase.Log;


namespace Sequencer.Model
{
    class ThreePhaseSystem
    {
        public Int32 Index { get; set; }
        public ThreePhaseSystemIU I { get; set; }
        public ThreePhaseSystemIU U { get; set; }

        public ThreePhaseSystem()
        {
            SetDefaultValues();
        }
        public ThreePhaseSystem(Int32 index)
            : this()
        {
            Index = index;
        }
        /// <summary>
        /// Makes a deep copy through ThreePhaseSystemIU's copy constructor, so the copy's channels
        /// are new objects.
        /// </summary>
        public ThreePhaseSystem(ThreePhaseSystem val)
        {
            Index = val.Index;
            I = new ThreePhaseSystemIU(val.I);
            U = new ThreePhaseSystemIU(val.U);
        }

        private void SetDefaultValues()
        {
            Index = 0;
            // By default the current group has channel type 0 and amplitude 0, and the voltage
            // group has type 1 and amplitude Constants.cstUxx.
            I = new ThreePhaseSystemIU(0, 0);
            U = new ThreePhaseSystemIU(1, Constants.cstUxx);
        }
    }


    public class ThreePhaseSystemIU
    {
        protected const Int32 cstChannelsMaxCount = 4;

        protected AnalogChannel[] analogChannels;

        #region Поля и свойства
        public Int32 ChannelType { get; set; }
        public Boolean IsDependentNullChannel { get; set; }
        public Double NullChannelFactor { get; set; }
        #endregion Поля и свойства

        #region Конструкторы
        public ThreePhaseSystemIU()
        {
            SetDefaultValues();
        }
        public ThreePhaseSystemIU(Int32 type, Double value)
        {
            ChannelType = type;
            // The phases must exist before N: the loop leaves i at 3, and NullAnalogOutput reads
            // A, B and C to build a dependent N. Handlers are attached only afterwards, so setting
            // Amp in the initializer cannot trigger a recompute.
            analogChannels = new AnalogChannel[cstChannelsMaxCount];
            IsDependentNullChannel = true;
            NullChannelFactor = 1.0;
            Int32 i;
            for (i = 0; i < analogChannels.Length - 1; i++)
                analogChannels[i] = new AnalogChannel(i, ChannelType, i) { Amp = value };
            analogChannels[i] = NullAnalogOutput;

            AddEventHandlers();
        }

        public ThreePhaseSystemIU(AnalogChannel phaseAVal, AnalogChannel phaseBVal, AnalogChannel phaseCVal, AnalogChannel phaseNVal)
        {
            // The given channels are copied and N is independent. No Changed handlers are
            // attached, so later edits to a phase leave N untouched.
            ChannelType = phaseAVal.Type;
            IsDependentNullChannel = false;
            NullChannelFactor = 1.0;
            analogChannels = new AnalogChannel[cstChannelsMaxCount];
            analogChannels[0] = new AnalogChannel(phaseAVal);
            analogChannels[1] = new AnalogChannel(phaseBVal);
            analogChannels[2] = new AnalogChannel(phaseCVal);
            analogChannels[3] = new AnalogChannel(phaseNVal);
        }
        public ThreePhaseSystemIU(ThreePhaseSystemIU val)
        {
            ChannelType = val.ChannelType;
            // The array length follows the source rather than the constant, and handlers are
            // attached again to the copied phases.
            analogChannels = new AnalogChannel[val.analogChannels.Length];
            IsDependentNullChannel = val.IsDependentNullChannel;
            NullChannelFactor = val.NullChannelFactor;
            for (int i = 0; i < analogChannels.Length; i++)
                analogChannels[i] = new AnalogChannel(val.analogChannels[i]);
            AddEventHandlers();
        }
        #endregion Конструкторы

        #region Методы
        private void SetDefaultValues()
        {
            ChannelType = 0;
            analogChannels = new AnalogChannel[cstChannelsMaxCount];
            IsDependentNullChannel = true;
            NullChannelFactor = 1.0;
            Int32 i;
            for (i = 0; i < analogChannels.Length - 1; i++)
                analogChannels[i] = new AnalogChannel(i, ChannelType, i);
            analogChannels[i] = NullAnalogOutput;

            AddEventHandlers();
        }

        public void SetAnalogChannels()
        {
        }

        public void OnChangePhaseValues(Object sender, EventArgs e)
        {
            // Assigns a new AnalogChannel each time, so a reference taken earlier from N no longer
            // reflects the current neutral.
            if (IsDependentNullChannel)
                N = SumOfPhases;
        }

        private void AddEventHandlers()
        {
            // Only the three phases are subscribed; a change to N itself never triggers a
            // recompute.
            for (int i = 0; i < 3; i++)
                analogChannels[i].Changed += OnChangePhaseValues;
        }

        #endregion Методы

        #region Свойства
        protected AnalogChannel NullAnalogOutput
        {
            get
            {
                Int32 nulIndex = 3;
                try
                {
                    // When dependent, N is the phase sum; otherwise it is a fresh channel in slot
                    // 3. A failure is logged and also falls back to the fresh channel.
                    return IsDependentNullChannel ? SumOfPhases : new AnalogChannel(nulIndex, ChannelType, nulIndex);
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return new AnalogChannel(nulIndex, ChannelType, nulIndex);
                }
            }
        }

        public AnalogChannel A
        {
            get
            {
                return analogChannels[(Int32)emPhase.A];
            }
            set
            {
                analogChannels[(Int32)emPhase.A] = value;
                // The new channel is subscribed so its later changes update N, but the assignment
                // itself does not recompute N.
                value.Changed += OnChangePhaseValues;
            }
        }
        public AnalogChannel B
        {
            get
            {
                return analogChannels[(Int32)emPhase.B];
            }
            set
            {
                analogChannels[(Int32)emPhase.B] = value;
                value.Changed += OnChangePhaseValues;
            }
        }
        public AnalogChannel C
        {
            get
            {
                return analogChannels[(Int32)emPhase.C];
            }
            set
            {
                analogChannels[(Int32)emPhase.C] = value;
                value.Changed += OnChangePhaseValues;
            }
        }
        public AnalogChannel N
        {
            get
            {
                return analogChannels[(Int32)emPhase.N];
            }
            set
            {
                // Unlike A, B and C, no handler is attached here, and a dependent N is overwritten
                // on the next phase change.
                analogChannels[(Int32)emPhase.N] = value;
            }
        }
        public AnalogChannel SumOfPhases
        {
            get
            {
                try
                {
                    // Amp and Angle are used as magnitude and angle in radians. With factor 1, A =
                    // 1∠0, B = 1∠0 and C = 0 give N = 2∠0, while three equal amplitudes 120° apart
                    // sum to 0.
                    Complex valueComplex = Complex.FromPolarCoordinates(A.Amp, A.Angle) + Complex.FromPolarCoordinates(B.Amp, B.Angle) + Complex.FromPolarCoordinates(C.Amp, C.Angle);
                    return new AnalogChannel(3, ChannelType, 3, valueComplex * new Complex(NullChannelFactor, 0));
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return new AnalogChannel(3, ChannelType, 3, Complex.Zero);
                }
            }
        }
        #endregion Свойства

        public void Rotate(Double angle, Boolean acw = true)
        {
            // Every channel in the array, N included, is rotated by the same angle in the same
            // direction.
            for (int i = 0; i < analogChannels.Length; i++)
                analogChannels[i].Rotate(angle, acw);
        }
    }
}
