/*
 * Builds a fixed ladder of 300 ascending scale steps and moves a current Zoom along it. Each
 * decade holds eight steps, 1, 1.5, 2, 3, 4, 5, 6 and 8, starting at 1e-5. A Zoom keeps an archive
 * copy of its initial value, so a value changed with setVal reports ManualChanged until retriveVal
 * restores it. NextElementFor and PreviousElementFor return stored list entries, so callers share
 * those instances. For values between steps, they fall back to GetZoomByValue (round up) or
 * GetDownZoomByValue (step below).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DalriRex.VectorView
{
    public class Zoom
    {
        private double _value;
        /// <summary>
        /// Set to 5 by the value constructor and overwritten per step by Generate_sequence.
        /// </summary>
        public int Count_circle;
        private double _archivevalue;

        /// <summary>
        /// Leaves value, archive value and Count_circle at zero.
        /// </summary>
        public Zoom()
        { 
        }

        public Zoom(double d)
        {
            _value = d;
            _archivevalue = d;
            Count_circle = 5;
        }

       
        public double Value
        {
            get { return _value; }
        }


        public void setVal(double val)
        {
            _value = val;
        }

        public void retriveVal()
        {
            _value = _archivevalue;
        }
        public bool ManualChanged
        {
            // Exact comparison: any setVal to a different number makes this true until retriveVal
            // is called.
            get { return (_archivevalue != _value ) ; }
        }




    }

    public class ZoomCollection : CollectionBase
    {
        /// <summary>
        /// 300 = 37 full decades of 8 steps plus 4 more, so the top step is 3 × 1e32 = 3e32.
        /// </summary>
        private const int COUNT_LIST = 300;
        public ZoomCollection()
        {

            Generate_sequence();
        }

        #region Indexers

        public Zoom this[int index]
        {
            // Returns the stored Zoom reference, so setVal on it changes the list entry itself.
            get { return (Zoom)List[index]; }
            set { List[index] = value; }
        }
        #endregion
         
        #region Methods
        /// <summary>
        /// Индекс ближайшего масштаба.
        /// </summary>
        /// <param name="I">Произвольный модуль тока</param>
        /// <returns></returns>
        public Zoom GetZoomByValue(double I)
        {
            foreach (Zoom zoom in List)
            {
                if (I - 0.00000000001 <= zoom.Value || I + 0.00000000001 <= zoom.Value)
                {
                    return zoom;
                }
            }
            return null;
        }


        /// <summary>
        /// Индекс ближайшего снизу масштаба. Нужен для того, чтоб не было маленьких значениий в Currents.xaml, которые округляются до нуля.
        /// </summary>
        /// <param name="I">Произвольный модуль тока</param>
        /// <returns></returns>
        public Zoom GetDownZoomByValue(double I)
        {
            Zoom curr = (Zoom)List[0];
            foreach (Zoom zoom in List)
            {
                if (I <= zoom.Value)
                    return curr;
                
                curr = zoom;
            }
            return null;
        }

        /// <summary>
        /// Индекс масштаба
        /// </summary>
        /// <param name="value">Масштаб</param>
        /// <returns></returns>
        public int IndexOf(short value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// A manually set value snaps up to the nearest step, and its archive value is restored
        /// first. Otherwise the next step is returned. The last step stays where it is, and a value
        /// off the list is handled by GetZoomByValue.
        /// </summary>
        public Zoom NextElementFor(Zoom value)
        {
            if (value.ManualChanged)
            {
                // retriveVal mutates the caller's Zoom. The snap uses the manual value saved in
                // te.
                double te = value.Value;
                value.retriveVal();
                return GetZoomByValue(te);
            }
            int i = -1;
            int j = 0;
            foreach (Zoom zoom in List)
            {
                // No break here, so the last match within 1e-8 wins. That tolerance is well below
                // the gap between the smallest steps.
                if (Math.Abs(zoom.Value-value.Value) < 1e-8)
                    i = j;
                j++;
            }
            if (i == -1)
            {
                return GetZoomByValue(value.Value);
            }else if (i == COUNT_LIST-1)
            {
                return value;
            }
            else {
                return (Zoom)List[i + 1];
            }
        }

        public Zoom PreviousElementFor(Zoom value)
        {
            // A manual 2.5e-5 restores the archive value and returns 2e-5.
            if (value.ManualChanged)
            {
                double te = value.Value;
                value.retriveVal();
                return GetDownZoomByValue(te);
            }
            // i stays 0 both when there is no match and when the first step matches. Both cases go
            // to GetDownZoomByValue, which returns the first step for a value equal to it.
            int i = 0;
            int j = 0;
            foreach (Zoom zoom in List)
            {
                if (Math.Abs(zoom.Value - value.Value) < 1e-8)
                    i = j;
                j++;
            }
            if (i == 0)
            {
                return GetDownZoomByValue(value.Value); ;
            }else if (i <= 0)
            {
                return value;
            }
            else
            {
                return (Zoom)List[i - 1];
            }
        }


        /// <summary>
        /// Добавление масштаба в список
        /// </summary>
        /// <param name="value">Добавляемый масштаб</param>
        /// <returns></returns>
        public int Add(Zoom value)
        {
            return List.Add(value);
        }

        #region nstuff
        /// <summary>
        /// Clears the list and then appends 300 steps, so calling it again rebuilds rather than
        /// duplicates.
        /// </summary>
        public void Generate_sequence()
        {
            
            List.Clear();
            double one_element = 0;
            double tenPow = 0.00001;
            double tenPowcuur;
            int count = 0;

            for (int i = 0; i < COUNT_LIST; i++)
            {

                // The index modulo 8 picks the mantissa and its Count_circle: counts 5, 3, 4, 3,
                // 4, 5, 3, 4 for mantissas 1 to 8.
                switch (i%8)
                {
                    case 0:
                        one_element = 1;
                        count = 5;
                        break;
                    case 1:
                        one_element = 1.5;
                        count = 3;
                        break;
                    case 2:
                        one_element = 2;
                        count = 4;
                        break;
                    case 3:
                        one_element = 3;
                        count = 3;
                        break;
                    case 4:
                        one_element = 4;
                        count = 4;
                        break;
                    case 5:
                        one_element = 5;
                        count = 5;
                        break;
                    case 6:
                        one_element = 6;
                        count = 3;
                        break;
                    case 7:
                        one_element = 8;
                        count = 4;
                        break;
                }


                tenPowcuur = one_element * tenPow;
                Zoom zoom = new Zoom(tenPowcuur);
                zoom.Count_circle = count;
                List.Add(zoom );

                // After the eighth step of a decade the power rises tenfold, so i = 8 gives 1 ×
                // 1e-4.
                if (i % 8 == 7)
                    tenPow = tenPow * 10;
            }
        }
        #endregion
        #endregion
    }
}
