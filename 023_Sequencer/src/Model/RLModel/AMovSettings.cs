namespace Sequencer.Model.RLModel
{
	using System;
	using System.Xml.Linq;
	using System.Linq;
	using System.Globalization;

	using RetBase.Log;
	using System.ComponentModel.Design;

	/// <summary>
	/// Class, аварийного сброса
	/// </summary>
	public class AMovSettings
	{
		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public AMovSettings()
		{
			// Defaults are T = 1 s and Tau = 0 s.
			this.SetDefaultValues();
		}

		/// <summary>
		/// Copy-constructor
		/// </summary>
		/// <param name="val">copy-object</param>
		public AMovSettings(AMovSettings val)
		{
			// Copies only T and Tau. A null argument throws.
			this.T = val.T;
			this.Tau = val.Tau;
		}
		#endregion

		#region Public Fields
		/// <summary>
		/// Gets or sets time [sec]
		/// </summary>
		public double T { get; set; }

		/// <summary>
		/// Gets or sets time-constant [sec]
		/// </summary>
		public double Tau { get; set; }
		#endregion

		#region Override Comparisions
		/// <summary>
		/// Override method of comparison
		/// </summary>
		/// <param name="obj">compare-object</param>
		/// <returns>result</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (!(obj is AMovSettings))
				return false;
			// Values within 1e-10 s count as equal, so T = 1.0 and T = 1.00000000005 match.
			if (Math.Abs(((AMovSettings)obj).T - this.T) > 0.0000000001)
				return false;
			if (Math.Abs(((AMovSettings)obj).Tau - this.Tau) > 0.0000000001)
				return false;
			return true;
		}

		/// <summary>
		/// Hashcode
		/// </summary>
		/// <returns>hahscode</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Comparison
		/// </summary>
		/// <param name="val1">comparable object</param>
		/// <param name="val2">comparable object</param>
		/// <returns>result</returns>
		public static bool operator ==(AMovSettings val1, AMovSettings val2)
		{
			// Both null or the same reference counts as equal. A null left side against a non-null
			// right side is unequal, and a null right side is handled by Equals.
			if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || ReferenceEquals(val1, val2))
				return true;
			if (ReferenceEquals(val1, null))
				return false;
			return val1.Equals(val2);
		}

		/// <summary>
		/// Comparison
		/// </summary>
		/// <param name="val1">comparable object</param>
		/// <param name="val2">comparable object</param>
		/// <returns>result</returns>
		public static bool operator !=(AMovSettings val1, AMovSettings val2)
		{
			if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
				return false;
			if (ReferenceEquals(val1, null))
				return true;
			return !val1.Equals(val2);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Setting the default-values
		/// </summary>
		private void SetDefaultValues()
		{
			this.T = 1;
			this.Tau = 0;
		}
		#endregion

		#region Serialization and Desirialization
		/// <summary>
		/// XML-elelement from current object
		/// </summary>
		public XElement GetXElement
		{
			get
			{
				try
				{
					// Invariant culture writes a '.' decimal separator whatever the system locale,
					// so the values read back with LoadFromXElement.
					XElement el = new XElement("AMovSettings",
							new XAttribute("T", this.T.ToString(CultureInfo.InvariantCulture)),
							new XAttribute("Tau", this.Tau.ToString(CultureInfo.InvariantCulture)));
					return el;
				}
				catch (Exception ex)
				{
					Logging.LogWriteException(ex);
					return null;
				}
			}
		}

		/// <summary>
		/// Loading values from XML-element to current object
		/// </summary>
		/// <param name="el">inputed XML-element</param>
		/// <returns>is assert</returns>
		public bool LoadFromXElement(XElement el)
		{
			try
			{
				// A null or differently named element resets both values to defaults.
				if (el == null || el.Name != "AMovSettings")
				{
					this.SetDefaultValues();
					return false;
				}

				double tempRead;

				XAttribute attr = el.Attribute("T");
				// Each attribute falls back to its own default (T 1, Tau 0) when missing or
				// unparsable, and the other attribute is still read.
				this.T = attr != null && (double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out tempRead)) ? tempRead : 1;

				attr = el.Attribute("Tau");
				this.Tau = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out tempRead) ? tempRead : 0;

				return true;
			}
			catch (Exception ex)
			{
				Logging.LogWriteException(ex);
				this.SetDefaultValues();
				return false;
			}
		}
		#endregion
	}
}
