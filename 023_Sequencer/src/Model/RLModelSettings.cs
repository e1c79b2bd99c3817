/*
 * Holds the settings of an RL line model and up to six output channels that are filled from the
 * model's results. Each AccountAndSetChannelValues call builds a new AccountRLModel from Settings,
 * computes it, and writes the fault vectors, frequency, peak and RMS into the channels. Only
 * Settings are saved; channels are rebuilt from the device on load and then recalculated.
 * ModelIndex links each channel to its sample series in the model, which GetSamples and
 * GetRetomXElement read. Any change to Settings needs a recalculation before Account, or the
 * channel values, reflect it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using Sequencer.Core;
using Sequencer.Model.RLModel;

namespace Sequencer.Model
{
    /// <summary>
    /// Настройки RL-модели линии и рассчитанные по ней каналы: три тока (фазы A, B, C) и три
    /// напряжения. Сохраняется элементом "RLModel" с вложенными "Settings".
    /// </summary>
    public class RLModelSettings
    {
        public RLModelSettings() : this(Info.GetInfo())
        {
        }

        /// <summary>
        /// Order matters: channels must exist before the calculation writes into them.
        /// </summary>
        public RLModelSettings(Info retom)
        {
            Retom = retom;
            Settings = new Settings();
            CreateChannels(retom);
            AccountAndSetChannelValues();
        }

        /// <summary>
        /// Channels are deep-copied and Account is recalculated from the copied settings rather
        /// than shared.
        /// </summary>
        public RLModelSettings(RLModelSettings val)
        {
            Retom = val.Retom;
            Settings = new Settings(val.Settings);
            Channels = new List<AnalogChannel>(val.Channels.Select(ch => new AnalogChannel(ch)));
            AccountAndSetChannelValues();
        }

        /// <summary>
        /// Source of the virtual output list that channel indices refer to.
        /// </summary>
        public Info Retom { get; set; }
        public Settings Settings { get; set; }
        public List<AnalogChannel> Channels { get; set; }
        /// <summary>
        /// Расчёт модели по текущим настройкам
        /// </summary>
        public AccountRLModel Account { get; private set; }

        /// <summary>
        /// Первые три фазных тока и три фазных напряжения среди включённых виртуальных выходов.
        /// </summary>
        private void CreateChannels(Info retom)
        {
            Channels = new List<AnalogChannel>();
            if (retom == null || retom.VirtualAnalogOutputChanels == null) return;
            // Only enabled outputs of phase A, B or C qualify, in device order.
            var enabled = retom.VirtualAnalogOutputChanels.Where(ch => (ch.IsEnabled ?? false)
                && (ch.ChanelType == AnalogChanelIDEnum.A || ch.ChanelType == AnalogChanelIDEnum.B || ch.ChanelType == AnalogChanelIDEnum.C)).ToList();
            // Up to three current outputs and then up to three voltage outputs. A device with
            // fewer gives fewer channels.
            foreach (var ch in enabled.Where(ch => ch.SourceType == SourceTypeEnum.Current).Take(3)
                .Concat(enabled.Where(ch => ch.SourceType == SourceTypeEnum.Voltage).Take(3)))
            {
                Channels.Add(new AnalogChannel(ch, BaseAnalogChannel.ChanelIndex(retom, ch)));
            }
        }

        /// <summary>
        /// Номер канала в расчёте модели: 0..2 - токи, 3..5 - напряжения.
        /// </summary>
        private static int ModelIndex(AnalogChannel ch)
        {
            // Example: a voltage channel on phase 1 maps to 3 + 1 = 4. A Type of 0 counts as
            // current; any other value counts as voltage.
            return (ch.Type == 0 ? 0 : 3) + ch.Phase;
        }

        /// <summary>
        /// Пересчитывает модель и записывает в каналы аварийные векторы, действующие и пиковые
        /// значения.
        /// </summary>
        public void AccountAndSetChannelValues()
        {
            try
            {
                // A new model is built on every call, so Account always matches the current
                // Settings once this succeeds.
                Account = new AccountRLModel(Settings);
                Account.AccountValues();
                foreach (var ch in Channels)
                {
                    // Only phases 0 to 2 have model vectors. Other channels keep their values.
                    if (ch.Phase < 0 || ch.Phase > 2) continue;
                    // IFP holds the phase current vectors and UFP the phase voltage vectors, both
                    // indexed by phase.
                    var val = ch.Type == 0 ? Account.IFP[ch.Phase] : Account.UFP[ch.Phase];
                    ch.SetAmplitudeAngle(val);
                    ch.Freq = Settings.NetSets.Freq;
                    var pts = Account.GetSamples(ModelIndex(ch));
                    if (pts == null || pts.Count < 1) continue;
                    // The peak is the largest absolute sample over the whole series, including
                    // negative times.
                    ch.MaxPeakValue = pts.Max(pt => Math.Abs(pt.Y));
                    // RMS uses only samples at time 0 or later. Example: Y values 1 and -1 give a
                    // mean square of 1 and an RMS of 1. With no such samples, DefaultIfEmpty
                    // supplies a zero point and the RMS is 0.
                    ch.RMS = (float)Math.Sqrt(pts.Where(pt => pt.X >= 0).DefaultIfEmpty().Average(pt => (double)pt.Y * pt.Y));
                }
            }
            catch (Exception ex)
            {
                // After an exception the channels may be partly updated, and Account may already
                // be replaced.
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Resets the settings only. The channel set is kept and recalculated.
        /// </summary>
        public void SetDefaultValues()
        {
            Settings = new Settings();
            AccountAndSetChannelValues();
        }

        public XElement GetXElement
        {
            get
            {
                try
                {
                    // Channels are not saved, because they depend on the device and the model.
                    return new XElement("RLModel", Settings.GetXElement);
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Принимает "RLModel" (или "Outputs" с DataType RL-модели) с вложенным "Settings".
        /// </summary>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                Retom = retom;
                // Channels are rebuilt for the given device before the settings load, so indices
                // match that device.
                CreateChannels(retom);
                // With a null element the result is false, yet the model is still recalculated
                // with the current settings.
                bool res = el != null && Settings.LoadFromXElement(el.Element("Settings"));
                AccountAndSetChannelValues();
                return res;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Каналы выводятся выборками, рассчитанными моделью.
        /// </summary>
        public XElement GetRetomXElement(Retom retom)
        {
            try
            {
                if (retom == null || Channels == null || Channels.Count < 1) return null;
                var xe = new XElement("Outputs");
                foreach (var vCh in Retom.VirtualAnalogOutputChanels.Where(ch => ch.IsContainsRetomAndEnabled(retom)))
                {
                    // Channels are matched by position in the Retom property's output list, and
                    // only outputs of the given device are written.
                    var ch = Channels.FirstOrDefault(c => c.Index == Retom.VirtualAnalogOutputChanels.IndexOf(vCh));
                    if (ch == null) continue;
                    // A copy of the channel writes the model's sample series for this channel at
                    // the default rate.
                    var el = new AnalogChannel(ch).GetSamplesXElement(Account.GetSamples(ModelIndex(ch)));
                    if (el != null) xe.Add(el);
                }
                return xe;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        public List<List<PointF>> GetSamples(double sampleRate = -1.0)
        {
            try
            {
                // One series per channel, in Channels order. A sampleRate of -1 is passed on to
                // the model unchanged.
                return Channels.Select(ch => Account.GetSamples(ModelIndex(ch), sampleRate)).ToList();
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is RLModelSettings)) return false;
            // Only Settings are compared; channels, Retom and Account are not.
            return ((RLModelSettings)obj).Settings == Settings;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static bool operator ==(RLModelSettings val1, RLModelSettings val2)
        {
            if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2)) return true;
            if (ReferenceEquals(val1, null)) return false;
            return val1.Equals(val2);
        }
        public static bool operator !=(RLModelSettings val1, RLModelSettings val2)
        {
            return !(val1 == val2);
        }
    }
}
