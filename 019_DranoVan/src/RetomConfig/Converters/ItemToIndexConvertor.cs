/*
 * Finds the position of an item within a sequence, and also offers a Freezable proxy with one Data
 * property. The converter expects exactly two values, the sequence first and then the item. It
 * returns -1 for missing input or when nothing matches.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DranoVan.Windows.Base;

// ReSharper disable once CheckNamespace

namespace DranoVan.RetomConfig.Converters
{
    [ValueConversion(typeof(IEnumerable), typeof(int))]
    internal class ItemToIndexConverter : MultiConvertorBase
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null)
            {
                return -1;
            }

            if (values.Count() != 2)
            {
                return -1;
            }
            if (!(values[0] is IEnumerable))
            {
                return -1;
            }
            var listValue = (IEnumerable)values[0];

            if (listValue == null)
            {
                return -1;
            }

            var index = 0;
            // A linear scan that returns the first match: for ["a", "b", "b"] and "b" the result
            // is 1, and a null item matches a null entry.
            foreach (var item in listValue)
            {
                // Object.Equals compares values, so boxed numbers and equal but distinct
                // strings match as well.
                if (Equals(item, values[1]))
                {
                    return index;
                }
                index++;
            }

            return -1;


        }

    }

    /// <summary>
    /// Has the same shape as BindingProxy and holds an arbitrary object in its Data dependency
    /// property.
    /// </summary>
    internal class ItemToIndexConverterDataProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(ItemToIndexConverterDataProxy), new PropertyMetadata(null));

        protected override Freezable CreateInstanceCore()
        {
            return new ItemToIndexConverterDataProxy();
        }

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }  
}
