/*
 * Progress report holding a finished flag, a percentage, elapsed time and full process time.
 * ToXElement writes one child element per value using XmlConvert, and FromXElement reads those
 * children back by case-insensitive name. Deserialize builds an instance through the private
 * constructor and fills it from the element.
 */
using System;
using System.Xml.Linq;
using System.Xml;

namespace QuaneDor.Driver {
	public class ProgressChangedEventArgs : EventArgs {
		private const string TagName = "ProgressChangedEventArgs";
		private const string AttributeKey = "Key";
		private const string AttributeValue = "Value";

		private bool _isFinished;
		public bool IsFinished { get { return _isFinished; } }

		/// <summary>
		/// NaN marks an unknown value, so an instance built by Deserialize keeps NaN for any
		/// element missing from the XML.
		/// </summary>
		private double _progressPercentage = double.NaN;
		private double _progressTime = double.NaN;
		private double _fullTimeProcess = double.NaN;

		public double ProgressPercentage { get { return _progressPercentage; } }
		public double ProgressTime { get { return _progressTime; } }
		public double FullTimeProcess { get { return _fullTimeProcess; } }

		private ProgressChangedEventArgs() {
		}

		public ProgressChangedEventArgs(bool isFinished, double progressPercentage, double progressTime, double fullTimeProcess) {
			_isFinished = isFinished;
			_progressPercentage = progressPercentage;
			_progressTime = progressTime;
			_fullTimeProcess = fullTimeProcess;
		}

		public virtual XElement ToXElement() {
			return new XElement(TagName,
				new XElement("IsFinished", XmlConvert.ToString(_isFinished)),
				new XElement("ProgressPercentage", XmlConvert.ToString(_progressPercentage)),
				new XElement("ProgressTime", XmlConvert.ToString(_progressTime)),
				new XElement("FullTimeProcess", XmlConvert.ToString(_fullTimeProcess)));
		}

		public virtual void FromXElement(XElement root) {
			if (root == null || root.Name != TagName) return;

			// Unknown children are ignored, and missing ones keep their current value.
			foreach (var element in root.Elements()) {
				switch (element.Name.LocalName.ToLower()) {
					case "isfinished":
						// Empty text resets the value to false or NaN. Malformed text makes
						// XmlConvert throw a FormatException, which leaves this method.
						if (string.IsNullOrEmpty(element.Value)) _isFinished = false;
						else _isFinished = XmlConvert.ToBoolean(element.Value);
						break;
					case "progresspercentage":
						if (string.IsNullOrEmpty(element.Value)) _progressPercentage = double.NaN;
						else _progressPercentage = XmlConvert.ToDouble(element.Value);
						break;
					case "progresstime":
						if (string.IsNullOrEmpty(element.Value)) _progressTime = double.NaN;
						else _progressTime = XmlConvert.ToDouble(element.Value);
						break;
					case "fulltimeprocess":
						if (string.IsNullOrEmpty(element.Value)) _fullTimeProcess = double.NaN;
						else _fullTimeProcess = XmlConvert.ToDouble(element.Value);
						break;
				}
			}
		}

		public static ProgressChangedEventArgs Deserialize(XElement root) {
			// A null root or one with another name gives null rather than an empty object.
			if (root == null || root.Name != TagName) return null;
			var result = new ProgressChangedEventArgs();
			result.FromXElement(root);
			return result;
		}
	}
}
