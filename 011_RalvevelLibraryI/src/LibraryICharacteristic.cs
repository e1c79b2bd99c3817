/*
 * Holds a static catalogue of time-delay curves for the I(t) function. Each CharacteristicItem
 * gets an id, an English name with a "ru-RU" translation where one is given, a null third argument
 * and a formula string. In each formula {x} is the variable on the curve's X axis, {I} is the
 * current setting and {T} is the time setting. Most curves depend on the ratio {x}/{I}. Formulas
 * with ({x}/{I})^k-1 in the denominator are undefined when x equals I, and they give positive
 * times only above I.
 */
using System;

using Ralvevel;
using Ralvevel.Frameworks.Relay.Models.Characteristics;
using Ralvevel.Frameworks.Relay.Models.Measures;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable;

namespace Ralvevel.Library.I
{
	/// <summary>
	/// Библиотека кривых выдержки времени для функции I(t)
	/// </summary>
	public static class LibraryICharacteristic
    {
		/// <summary>
		/// Стандартные кривые выдержки времени
		/// </summary>
        public static CharacteristicItem[] Items;

		/// <summary>
		/// Runs once, before Items is first accessed, so the array is already filled whenever other
		/// code reads it.
		/// </summary>
		static LibraryICharacteristic()
		{
			// As a worked example, NormalInverse with x/I = 2 and T = 1 gives 2^0.02 ≈ 1.01396, so
			// the result is 0.14/0.01396 ≈ 10.03. In the IEC and IEE entries, {T} is divided by
			// the curve's own value at x/I = 10. For example, 0.14/(10^0.02-1) ≈ 2.97 and
			// 13.5/(10-1) = 1.5, so at ten times the setting the time equals T. RT80 and RTV1 add
			// {T} instead of multiplying by it, and RD uses Math.Log with base Math.E().
			Items = new CharacteristicItem[] {
                new CharacteristicItem("NormalInverse", new LocalString("Normal inverse"){ { "ru-RU", "Нормально инверсная" } }, null, "0.14/(({x}/{I})^0.02-1)*{T}"),
                new CharacteristicItem("StronglyInverse", new LocalString("Strongly inverse"){ { "ru-RU", "Сильно инверсная" } }, null, "13.5/({x}/{I}-1)*{T}"),
                new CharacteristicItem("ExtraInverse", new LocalString("Extra inverse"){ { "ru-RU", "Чрезвычайно инверсная" } }, null, "80/(({x}/{I})^2-1)*{T}"),
                new CharacteristicItem("IECStandartInverse", new LocalString("IEC standart inverse"){ { "ru-RU", "МЭК стандартно инверсная" } }, null, "0.14/(({x}/{I})^0.02-1)*({T}/2.97)"),
                new CharacteristicItem("IECVeryInverse", new LocalString("IEC very inverse"){ { "ru-RU", "МЭК очень инверсная" } }, null, "13.5/(({x}/{I})-1)*({T}/1.5)"),
                new CharacteristicItem("IECLongTimeInverse", new LocalString("IEC long time inverse"){ { "ru-RU", "МЭК длительно инверсная" } }, null, "120/(({x}/{I})-1)*({T}/13.33)"),
                new CharacteristicItem("IECExtremelyInverse", new LocalString("IEC extremely inverse"){ { "ru-RU", "МЭК очень длительно инверсная" } }, null, "80/(({x}/{I})^2-1)*({T}/0.808)"),
                new CharacteristicItem("IECUltraInverse", new LocalString("IEC ultra inverse"){ { "ru-RU", "МЭК ультра инверсная" } }, null, "315.2/(({x}/{I})^2.5-1)*{T}"),
                new CharacteristicItem("IECRI", new LocalString("IEC RI"){ { "ru-RU", "МЭК RI" } }, null, "1/(0.339-0.236*({I}/{x}))*({T}/3.1706)"),
                new CharacteristicItem("IEEModeratelyInverse", new LocalString("IEE moderately inverse"){ { "ru-RU", "IEE нормально инверсная" } }, null, "(0.0103/(({x}/{I})^0.02-1)+0.0228)*({T}/0.241)"),
                new CharacteristicItem("IEEVeryInverse", new LocalString("IEE very inverse"){ { "ru-RU", "IEE очень инверсная" } }, null, "(3.922/(({x}/{I})^2-1)+0.0982)*({T}/0.138)"),
                new CharacteristicItem("IEEExtremelyInverse", new LocalString("IEE extremely inverse"){ { "ru-RU", "IEE черезвычайно инверсная" } }, null, "(5.64/(({x}/{I})^2-1)+0.02434)*({T}/0.081)"),
                new CharacteristicItem("IEEIndependentInverse", new LocalString("IEE independent inverse"){ { "ru-RU", "IEE независимо инверсная" } }, null, "(0.4797/(({x}/{I})^1.5625-1)+0.21359)*{T}"),
                new CharacteristicItem("IACInverse", new LocalString("IAC inverse"){ { "ru-RU", "IAC инверсная" } }, null, "(0.208+0.863/(({x}/{I})-0.8)-0.418/(({x}/{I})-0.8)^2+0.195/(({x}/{I})-0.8)^3)*({T}/0.297)"),
                new CharacteristicItem("IACVeryInverse", new LocalString("IAC very inverse"){ { "ru-RU", "IAC очень инверсная" } }, null, "(0.09+0.795/(({x}/{I})-0.1)-1.288/(({x}/{I})-0.1)^2+7.958/(({x}/{I})-0.1)^3)*({T}/0.165)"),
                new CharacteristicItem("IACExtremelyInverse", new LocalString("IAC extremely inverse"){ { "ru-RU", "IAC черезвычайно инверсная" } }, null, "(0.004+0.638/(({x}/{I})-0.62)+1.787/(({x}/{I})-0.62)^2+0.246/(({x}/{I})-0.62)^3)*({T}/0.092)"),
                new CharacteristicItem("ANSINormalInverse", new LocalString("ANSI normal inverse"){ { "ru-RU", "ANSI нормально инверсная" } }, null, "{T}*(2.2614/({x}/{I}-0.3)-4.1899/({x}/{I}-0.3)^2+9.1272/({x}/{I}-0.3)^3+0.0274)"),
                new CharacteristicItem("ANSIInverse", new LocalString("ANSI inverse"){ { "ru-RU", "ANSI инверсная" } }, null, "{T}*(0.6791/({x}/{I}-0.8)-0.08/({x}/{I}-0.8)^2+0.1271/({x}/{I}-0.8)^3+0.1735)"),
                new CharacteristicItem("ANSIVeryInverse", new LocalString("ANSI very inverse"){ { "ru-RU", "ANSI очень инверсная" } }, null, "{T}*(0.7989/({x}/{I}-0.34)+0.284/({x}/{I}-0.34)^2+4.0505/({x}/{I}-0.34)^3+0.0615)"),
                new CharacteristicItem("ANSIExtremelyInverse", new LocalString("ANSI extremely inverse"){ { "ru-RU", "ANSI черезвычайно инверсная" } }, null, "{T}*(0.2294/({x}/{I}-0.5)+3.0094/({x}/{I}-0.5)^2+0.7222/({x}/{I}-0.5)^3+0.0399)"),
                new CharacteristicItem("I2t", new LocalString("I2t"), null, "{T}*(100/({x}/{I})^2)"),
                new CharacteristicItem("RI", new LocalString("RI"), null, "{T}/(0.339-0.236*{I}/{x})"),
                new CharacteristicItem("RD", new LocalString("RD"), null, "5.8-1.35*Math.Log({x}/({I}*{T}),Math.E())"),
                new CharacteristicItem("RT80", new LocalString("RT-80"){ { "ru-RU", "РТ-80" } }, null, "1/(20*(({x}/{I}-1)/6)^1.8)+{T}"),
                new CharacteristicItem("RTV1", new LocalString("RTV-I"){ { "ru-RU", "РТВ-I" } }, null, "1/(30*({x}/{I}-1)^3)+{T}")
            };

		}
	}
}
