using System;
using CM = System.Numerics;

namespace Sequencer.ViewModel.RLModel
{
    /// <summary>
    /// ViewModel для комплексного сопротивления
    /// </summary>
    public class ComplexVM : BaseVM
    {
        #region Поля

        /// <summary>
        /// Комплексное число
        /// </summary>
        private CM.Complex _cm;
        public CM.Complex Mdl
        {
            get { return _cm; }
            set
            {
                if (_cm != value)
                {
                    _cm = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }

        /// <summary>
        /// Свойство для Real
        /// </summary>
        private FieldVM r;
        public FieldVM R
        {
            get { return r; }
            set
            {
                if (r != value)
                {
                    r = value;
                    RaisePropertyChanged("R");
                }
            }
        }

        /// <summary>
        /// Свойство для Imaginary
        /// </summary>
        private FieldVM x;
        public FieldVM X
        {
            get { return x; }
            set
            {
                if (x != value)
                {
                    x = value;
                    RaisePropertyChanged("X");
                }
            }
        }



        #endregion Поля





        #region События

        /// <summary>
        /// Событие по изменению значений
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnChanged(object sender, EventArgs e)
        {
            // Both parts are rebuilt from the two fields on any change, so the complex value
            // always matches R and X.
            Mdl = new CM.Complex(R.Value, X.Value);
            // Listeners receive this view model as the sender, not the field that changed.
            base.OnChanged(this, e);
        }
        #endregion События

        #region Методы
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ComplexVM()
        {
            // Определить поля
            R = new FieldVM() { Name = "R" };
            R.Changed += this.OnChanged;
            X = new FieldVM() { Name = "X" };
            X.Changed += this.OnChanged;
        }

        /// <summary>
        /// Загрузить данные из модели
        /// </summary>
        /// <param name="mdl"></param>
        public void LoadFromModel(CM.Complex mdl)
        {
            // Each assignment can raise Changed on its own, so Mdl briefly holds the new real part
            // with the old imaginary part until the second line runs.
            R.Value = mdl.Real;
            X.Value = mdl.Imaginary;

        }

        #endregion Методы


    }
}
