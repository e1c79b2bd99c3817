/*
 * Turns one binary column of the shared sample list into a step plot. LoadChannel walks the
 * samples once and emits a point at the window start, at each time the bit changes, and at the
 * window end. Each point has the value 0 or kTrans. SetSamples must supply the list first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace ComtradeLib
{
    public class BinaryChannel
    {      
        List<Sample> _lstSamples;
        Int32 _nPredIndex;

        public int Index { get; set; }
        public BinaryChannelConfig Config { get; set; }
        public List<PointF> Data { get; set; }

        public BinaryChannel(Int32 idx, BinaryChannelConfig hdr)
        {
            Index = idx;
            Config = new BinaryChannelConfig(hdr);
            Data = new List<PointF>();
        }


        public string Name
        {
            get
            {
               return Config == null ? String.Empty : String.Format("{0},{1}", Config.Id, Config.CCBM);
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

        private float Bool2Float(bool val)
        {
            if (!val) return 0f;
            return 1f;
        }


        public List<PointF> LoadChannel(double tStart, double tStop, double kTrans = 1.0)
        {
            try
            {
                Boolean firstlogged = true;
                Boolean lastSampl;
                Boolean currSampl;
                                
                lastSampl = _lstSamples[0].binaryValues[Index];
                Data = new List<PointF>();
                _nPredIndex = 0;

                foreach (Sample s in _lstSamples)
                {
                    currSampl = s.binaryValues[Index];
                    // Samples before tStart only update lastSampl, so a change just inside the
                    // window is still compared with the state before it.
                    if (s.Time < tStart)
                    { // before
                        lastSampl = currSampl;
                        continue;
                    }
                    // The first sample at or after tStart sets the opening point, placed at tStart
                    // rather than at the sample's own time.
                    if (firstlogged)
                    {
                        Data.Add(new PointF( (float)tStart, (float)(Bool2Float(currSampl) * kTrans)));
                        firstlogged = false;
                    }
                    // The first sample past tStop closes the series at tStop with that sample's
                    // value and ends the walk.
                    if (s.Time > tStop)
                    {  // after                        
                        Data.Add(new PointF((float)tStop, (float)(Bool2Float(currSampl) * kTrans)));
                        break;
                    }
                    if(lastSampl != currSampl)
                        Data.Add(new PointF((float)s.Time, (float)(Bool2Float(currSampl) * kTrans)));
                    lastSampl = currSampl;
                }
                // When the walk ran out before passing tStop, a closing point at tStop holds the
                // last state; a last point within 1 µs of tStop counts as closing already. If no
                // sample reached tStart, Data is empty, Last throws and null is returned.
                if (Math.Abs(tStop - Data.Last().X) > 0.000001)
                    Data.Add(new PointF((float)tStop, (float)(Bool2Float(lastSampl) * kTrans)));

                return this.Data;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
