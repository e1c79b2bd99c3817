/*
 * Holds a pair of decimal factors K and B, stored as "K;B" text and compared within a tolerance of
 * 0.00000001.
 */
using System;
using System.Globalization;

namespace IECForm
{
	public class ChanelFactors
	{
		public decimal K { get; set; }
		public decimal B { get; set; }

		public ChanelFactors()
			: this(1, 0)
		{
		}

		public ChanelFactors(decimal k, decimal b)
		{
			K = k;
			B = b;
		}

		private const char cstSplitter = ';';

		public ChanelFactors(string val)
		{
			// The input must contain ';', otherwise reading s[1] throws; any text after a second
			// ';' is ignored.
			var s = val.Split(cstSplitter);
			decimal val1;
			// Commas become dots and parsing is culture-invariant, so "1,5;2" and "1.5;2" give the
			// same factors; an unparsable part falls back to 1 or 0.
			K = decimal.TryParse(s[0].Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out val1) ? val1 : 1;
			B = decimal.TryParse(s[1].Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out val1) ? val1 : 0;
		}

		public override string ToString()
		{
			// The default factors give "1.00000000;0.00000000", which the string constructor reads
			// back.
			return (K.ToString("0.00000000") + cstSplitter + B.ToString("0.00000000")).Replace(',', '.');
		}

		public ChanelFactors(ChanelFactors obj)
		{
			K = obj.K; B = obj.B;
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (!(obj is ChanelFactors)) return false;
			if (Math.Abs(((ChanelFactors)obj).K - K) > 0.00000001m) return false;
			if (Math.Abs(((ChanelFactors)obj).B - B) > 0.00000001m) return false;
			return true;
		}

		public override int GetHashCode()
		{
			return 0;
		}

		public static bool operator ==(ChanelFactors val1, ChanelFactors val2)
		{
			// Two nulls are equal; a null and an instance are not.
			if (ReferenceEquals(val1, null)) return ReferenceEquals(val2, null);
			return val1.Equals(val2);
		}
		public static bool operator !=(ChanelFactors val1, ChanelFactors val2)
		{
			return !(val1 == val2);
		}

	}
}
