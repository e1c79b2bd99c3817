/*
 * Turns one analog column of the shared sample list into plot points. LoadChannel steps through a
 * time window at a fixed rate. For each time, GetValue finds the two samples around it, CalcValue
 * draws a straight line between them, and GetRealValue applies the channel's scaling. SetSamples
 * must be called before LoadChannel, and the _nPredIndex cursor only moves forward, so lookups
 * within one load must come in rising time order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace ComtradeLib
{
    public class AnalogChannel
    {
        List<Sample> _lstSamples;
        /// <summary>
        /// Sample position where the last lookup stopped; each search resumes here, and LoadChannel
        /// resets it to 0.
        /// </summary>
        Int32 _nPredIndex;
        


        public int Index { get; set; }

        public AnalogChannelConfig Config { get; set; }  
        public List<PointF> Data { get; set; }

        public AnalogChannel(Int32 idx, AnalogChannelConfig cfg)
        {
            Index = idx;
            Config = new AnalogChannelConfig(cfg);
            Data = new List<PointF>();
        }


        public string Name
        {
            get
            {
                    return Config == null ? String.Empty : String.Format("{0},{1},{2},{3}", Config.Id, Config.Phase, Config.CCBM, Config.Unit);
            }
        }

        public String ChannelInfo
        {
            get
            {
                return Config.ToString();                
            }
        }


        internal void SetSamples(List<Sample> samples)
        {
            _lstSamples = samples;
        }


        private void ResetChannelFactor()
        {
            if (Data != null && Data.Count > 0)
            {
                // Chooses A so the largest absolute Y maps to 32700; for Y from -650 to 327, A
                // becomes 650/32700. An empty Data leaves A unchanged.
                Config.A = Math.Max(Math.Abs(Data.Min(p => p.Y)), Math.Abs(Data.Max(p => p.Y))) / 32700;
            }
        }


        private double CalcValue(double time, int pointIndx)
        {
            try
            {
                double t1 = _lstSamples[pointIndx].Time;
                double t2 = _lstSamples[pointIndx + 1].Time;
                double y1 = _lstSamples[pointIndx].analogValues[Index];
                double y2 = _lstSamples[pointIndx + 1].analogValues[Index];
                // Straight line through the two neighbouring samples: with (0.001, 10) and (0.002,
                // 20), k is 10000 and time 0.0015 gives 15. Any exception, such as an index past
                // the end, gives 0.
                double k = (y2 - y1) / (t2 - t1);
                return k * time + y1 - k * t1;
            }
            catch (Exception)
            {
                return 0;
            }
        }


        private Double GetRealValue(double value)
        {
            // Raw 100 with A 0.5, B 1 and MulFactor 2 gives (50 + 1) * 2 = 102.
            return (value * Config.A + Config.B) * Config.MulFactor;
        }


        private Double GetValue(double time)
        {
            try
            {
                // Skew is in microseconds, so a skew of 250 looks up the value 0.00025 s earlier.
                time -= Config.Skew * 1E-06;
                if (time < 0 || time > _lstSamples.Last().Time)
                    return 0;

                int j = _nPredIndex;
                while (_lstSamples[j].Time < time)
                {
                    j++;
                    if (j >= _lstSamples.Count)
                    {
                        j = _lstSamples.Count - 1;
                        break;
                    }
                }

                _nPredIndex = j;                                 
                // j ends on the first sample not earlier than time, so the pair is j-1 and j; when
                // j is 0, the first raw sample is used without interpolation.
                return j < 1 ? GetRealValue(_lstSamples[0].analogValues[Index] ) : GetRealValue(CalcValue(time, j - 1));
            }
            catch
            {
                return 0;
            }
        }


        public List<PointF> LoadChannel(double tStart, double tStop, double sampleRate, Double kTrans = 1.0)
        {
            try
            {
                this.Data = new List<PointF>();
                this._nPredIndex = 0;

                UInt32 uiShag = 1;
                Double curr_time = tStart;
                while ( curr_time < tStop)
                {
                     Data.Add(new PointF( (float)(curr_time - tStart), (float)( kTrans * GetValue(curr_time) ) ));
                     // Each time is computed from tStart and the step count rather than by adding
                     // 1/sampleRate repeatedly, so rounding does not build up; at 1000 per second
                     // from 0.2, X runs 0, 0.001, 0.002.
                     curr_time = tStart + uiShag++ / sampleRate;
                }
                return this.Data;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

}
