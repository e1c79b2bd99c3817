/*
 * Exposes a DistanceParameters model to the UI and edits it in place: the line impedance and the
 * ground compensation factor. Each complex value is split into a magnitude/angle pair or a
 * real/imaginary pair. Each setter rebuilds the complex value from the new part and the current
 * other part, converting degrees to radians with Account.GtoR and back with RtoG. LoadFromModel
 * must run first; it creates the ground factor when the model has none.
 */
using System;
using System.Numerics;
using Sequencer.Core;
using Sequencer.Model;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Параметры линии для режимов постоянного сопротивления: сопротивление линии и коэффициент
    /// компенсации земли. Углы показываются в градусах, модель хранит радианы.
    /// </summary>
    public class DistanceParametersVM : BaseVM
    {
        DistanceParameters _mdl;
        public DistanceParameters Mdl
        {
            get { return _mdl; }
            set
            {
                if (_mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }
        public DistanceParameters GetMdl
        {
            get { return _mdl; }
        }

        /// <summary>
        /// Модуль сопротивления линии, Ом
        /// </summary>
        public double LineAmp
        {
            get { return _mdl.Line.Magnitude; }
            // The current angle is kept. For example, a line of 5 Ω at 80° with LineAmp set to 10
            // becomes 10 Ω at 80°. Setting the magnitude to 0 loses the angle, because a complex
            // zero has phase 0, so a later non-zero magnitude comes back at 0°.
            set { SetLine(value, LineAngle); RaisePropertyChanged("LineAmp"); }
        }
        /// <summary>
        /// Угол сопротивления линии, град
        /// </summary>
        public double LineAngle
        {
            get { return Account.RtoG(_mdl.Line.Phase); }
            // The angle in degrees is converted to radians inside SetLine, and the current
            // magnitude is kept.
            set { SetLine(LineAmp, value); RaisePropertyChanged("LineAngle"); }
        }
        /// <summary>
        /// Способ задания коэффициента компенсации (emGroundingFactorType)
        /// </summary>
        public int GroundingFactorType
        {
            get { return _mdl.DGF.Type; }
            set
            {
                // Only this property checks for an unchanged value. The other setters always
                // write, notify and report a change.
                if (GroundingFactorType != value)
                {
                    _mdl.DGF.Type = value;
                    RaisePropertyChanged("GroundingFactorType");
                    OnChanged(this, null);
                }
            }
        }
        public double KlAmp
        {
            get { return _mdl.DGF.Kl.Magnitude; }
            // The phase is reused in radians as stored, so no degree conversion is needed when
            // only the magnitude changes. The same zero-magnitude rule as for the line applies.
            set { _mdl.DGF.Kl = Complex.FromPolarCoordinates(value, _mdl.DGF.Kl.Phase); RaisePropertyChanged("KlAmp"); OnChanged(this, null); }
        }
        public double KlAngle
        {
            get { return Account.RtoG(_mdl.DGF.Kl.Phase); }
            set { _mdl.DGF.Kl = Complex.FromPolarCoordinates(_mdl.DGF.Kl.Magnitude, Account.GtoR(value)); RaisePropertyChanged("KlAngle"); OnChanged(this, null); }
        }
        public double ReRl
        {
            get { return _mdl.DGF.ReRlXeXl.Real; }
            // ReRl and XeXl are the real and imaginary parts of one complex value, and setting one
            // keeps the other.
            set { _mdl.DGF.ReRlXeXl = new Complex(value, _mdl.DGF.ReRlXeXl.Imaginary); RaisePropertyChanged("ReRl"); OnChanged(this, null); }
        }
        public double XeXl
        {
            get { return _mdl.DGF.ReRlXeXl.Imaginary; }
            set { _mdl.DGF.ReRlXeXl = new Complex(_mdl.DGF.ReRlXeXl.Real, value); RaisePropertyChanged("XeXl"); OnChanged(this, null); }
        }
        public double Z0Z1Amp
        {
            get { return _mdl.DGF.Z0Z1.Magnitude; }
            // As with Kl, only the magnitude is replaced and the stored phase is kept.
            set { _mdl.DGF.Z0Z1 = Complex.FromPolarCoordinates(value, _mdl.DGF.Z0Z1.Phase); RaisePropertyChanged("Z0Z1Amp"); OnChanged(this, null); }
        }
        public double Z0Z1Angle
        {
            get { return Account.RtoG(_mdl.DGF.Z0Z1.Phase); }
            set { _mdl.DGF.Z0Z1 = Complex.FromPolarCoordinates(_mdl.DGF.Z0Z1.Magnitude, Account.GtoR(value)); RaisePropertyChanged("Z0Z1Angle"); OnChanged(this, null); }
        }

        void SetLine(double amp, double angle)
        {
            _mdl.Line = Complex.FromPolarCoordinates(amp, Account.GtoR(angle));
            OnChanged(this, null);
        }

        public void LoadFromModel(DistanceParameters mdl)
        {
            _mdl = mdl;
            // Creating a default ground factor here keeps the Kl, ReRl and Z0Z1 getters from
            // failing on a model loaded without one.
            if (_mdl.DGF == null)
                _mdl.DGF = new DistanceGroundingFactor();
            // An empty property name makes every bound field reread the new model.
            RaisePropertyChanged(string.Empty);
        }
    }
}
