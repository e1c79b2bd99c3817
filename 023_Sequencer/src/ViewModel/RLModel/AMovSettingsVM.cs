/*
 * Lets an AMovSettings model be edited through two FieldVM editors, T and Tau, each created with
 * its own default, range and step. A change flows from an editor's Changed event into OnChanged.
 * OnChanged copies that editor's Value into the matching model property and then passes the event
 * on to the base class. LoadFromModel works the other way: it swaps in a model and pushes its
 * values into the editors.
 */
using Sequencer.Model.RLModel;
using System;

namespace Sequencer.ViewModel.RLModel
{
    /// <summary>
    /// ViewModel для AMovSettings
    /// </summary>
    public class AMovSettingsVM : BaseVM
    {
        #region Данные

        /// <summary>
        /// Модель
        /// </summary>
        private AMovSettings _mdl;
        public AMovSettings Mdl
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

        /// <summary>
        /// Свойство для параметра T
        /// </summary>
        private FieldVM t;
        public FieldVM T
        {
            get { return t; }
            set
            {
                if (t != value)
                {
                    t = value;
                    RaisePropertyChanged("T");
                }
            }
        }

        /// <summary>
        /// Свойство для параметра t
        /// </summary>
        private FieldVM tau;
        public FieldVM Tau
        {
            get { return tau; }
            set
            {
                if (tau != value)
                {
                    tau = value;
                    RaisePropertyChanged("Tau");
                }
            }
        }

        #endregion Данные

        #region События

        /// <summary>
        /// Свойство для события по изменению
        /// </summary>
        protected override void OnChanged(object sender, EventArgs e)
        {
            // The sender is matched by reference against the two editors, so only the field that
            // fired is written back. A sender that is neither leaves the model untouched but is
            // still passed to the base handler.
            if (sender == T) _mdl.T = T.Value;
            if (sender == Tau) _mdl.Tau = Tau.Value;
            base.OnChanged(sender, e);
        }

        #endregion События

        #region Методы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public AMovSettingsVM()
        {
            // The model must exist before InitializeValues runs, because the handlers it
            // subscribes write into _mdl.
            _mdl = new AMovSettings();
            InitializeValues();
        }

        /// <summary>
        /// Строковое представление объекта
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return nameof(AMovSettingsVM);
        }

        /// <summary>
        /// Функция для инициализации значений для полей
        /// </summary>
        private void InitializeValues()
        {
            T = new FieldVM()
            {
                Name = "T",
                Measurment = "с",
                ToolTip = "Период АХ",
                Value = 1.0, DefaultVal = 1.0, Min = 0.001, Max = 100, Increment = 0.1
            };
            // The handler is attached after the object initializer, so setting the starting Value
            // above does not reach OnChanged.
            T.Changed += this.OnChanged;

            Tau = new FieldVM()
            {
                Name = "τ",
                Measurment = "с",
                ToolTip = "Коэффициент затухания для входа в АХ",
                Value = 10.0,
                DefaultVal = 10.0,
                Min = 0,
                Max = 10000,
                Increment = 0.1
            };
            Tau.Changed += this.OnChanged;
        }

        /// <summary>
        /// Загрузка параметров из модели
        /// </summary>
        /// <param name="mdl"></param>
        public void LoadFromModel(AMovSettings mdl)
        {
            // The model is replaced first. If assigning Value raises Changed, OnChanged then
            // writes the same numbers into the new model rather than the previous one.
            _mdl = mdl;
            T.Value = mdl.T;
            Tau.Value = mdl.Tau;
        }
        #endregion Методы

    }
}
