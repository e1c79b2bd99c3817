/*
 * Backs the analog output tab. It exposes the model's virtual analog output channels and two
 * commands that edit them in place. One command gives a group of outputs the system oscillator of
 * the first output in the group, then prunes each parent's oscillator list to match. The other
 * rebuilds a parent channel's name from its source type, its phase and its child channels. Both
 * commands do nothing when the parameter has the wrong type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using DranoVan.Windows.Base;
using QuaneDor.Info.ViewModel;
using System.Collections.Specialized;

namespace DranoVan.RetomConfig.ViewModel
{
    /// <summary>
    /// Базовая ViewModel по напряжению или току
    /// </summary>
    internal class AnalogOutputsViewModel : ChanelsBaseViewModel<QuaneDor.Info.VirtualAnalogOutputInfo>
    {
        #region Fields

        /// <summary>
        /// Both commands are created on first access to their properties and then cached here, so
        /// the view always binds to the same instance.
        /// </summary>
        RelayCommand _phaseTypeChangeCommand;
        RelayCommand _changeSystemOscillatorComand;

        #endregion Fields

        #region Commands

        /// <summary>
        /// Изменение системы векторов по каналу
        /// </summary>
        public ICommand ChangeSystemOscillatorCommand
        {
            get
            {
                if (_changeSystemOscillatorComand == null)
                    _changeSystemOscillatorComand = new RelayCommand((param) => this.DoChangeSystemOscillator(param));
                return _changeSystemOscillatorComand;
            }
        }

        /// <summary>
        ///Изменение типа фазы сохранения по каналу
        /// </summary>
        public ICommand PhaseTypeChangeCommand
        {
            get
            {
                if (_phaseTypeChangeCommand == null)
                    _phaseTypeChangeCommand = new RelayCommand((param) => this.DoChangePhaseTypeCommand(param));
                return _phaseTypeChangeCommand;
            }
        }

        #endregion Commands

        #region override properties

        public override IInfo InfoModel
        {
            get { return base.InfoModel; }
        }

        #endregion override properties

        #region Construction

        public AnalogOutputsViewModel()
            : base()
        {
        }

        #endregion Construction

        #region ViewModel implementation

        private void DoChangeSystemOscillator(object parameter)
        {
            // Expects a retom paired with its list of analog channels; any other parameter makes
            // the command do nothing.
            var _parameter = parameter as Tuple<QuaneDor.Info.Retom, IList<IAnalogInfo>>;
            if (_parameter == null)
                return;

            // This query is deferred, so Count, First, the loop and the Any check below each
            // re-run it; channels that are not outputs are skipped.
            var outputs = (from item in _parameter.Item2
                           where item is AnalogOutputInfo
                           select (AnalogOutputInfo)item);

            if (outputs.Count() <= 0)
                return;

            // The first output's oscillator becomes the shared value; for example, outputs holding
            // X, Y and X all end up holding X.
            var systemOscillator = outputs.First().SystemOscillator;
            foreach (var item in outputs)
            {
                item.SystemOscillator = systemOscillator;

                var _parent = item.Parent;
                if (_parent != null)
                {
                    #region Установка фазового типа в виртуальней модели

                    if (!_parent.SystemOscillatorList.Contains(systemOscillator))
                        _parent.SystemOscillatorList.Add(systemOscillator);
                    // Collects every non-null entry that differs from the new oscillator and is
                    // held by no output. Since every output now holds the same oscillator, only
                    // that one stays in the list. ToList materializes the result so the removals
                    // below do not change the list while it is being enumerated.
                    var _temp = _parent.SystemOscillatorList.Where(x => x != null
                        && !(x.Equals(systemOscillator))
                        && !(outputs.Any(p => p != null && p.SystemOscillator != null &&
                            p.SystemOscillator.Equals(x)))).ToList();
                    if (_temp.Count > 0)
                        foreach (var it in _temp)
                        {
                            _parent.SystemOscillatorList.Remove(it);
                        }

                    #endregion Установка фазового типа в виртуальней модели
                }

            }
        }

        private void DoChangePhaseTypeCommand(object param)
        {
            var _param = param as AnalogOutputInfo;
            if (_param == null)
                return;

            // Copies the only child's name when the child's default type equals the parent's type,
            // or when its numeric value minus 4 equals the parent's type.
            if (_param.Count == 1 && ((_param[0].ChanelTypeDefault == _param.ChanelType) ||
                ((int)_param[0].ChanelTypeDefault - 4 == (int)_param.ChanelType)))
            {
                //Если в канале только один внутренний канала и он соответствует типу родительского
                //то в тест наименования родительского канала вставляем тест дочернего
                _param.Name = _param[0].Name;
            }
            else
            {
                //Формирование нового имени родительского канала, по всем подчиненным каналам
                var name = "";
                // The name is built as source letter, phase suffix and child names. For example, a
                // current source on phase A with children P1 and P2 gives Ia(P1;P2). Enum values
                // not listed here add nothing.
                switch (_param.SourceType)//вклад в имя
                {
                    case SourceTypeEnum.Current:
                        name += "I"; break;
                    case SourceTypeEnum.Voltage:
                        name += "U"; break;
                }

                switch (_param.ChanelType)//вклад в имя
                {
                    case AnalogChanelIDEnum.DC:
                        name += "dc"; break;
                    case AnalogChanelIDEnum.A:
                        name += "a"; break;
                    case AnalogChanelIDEnum.B:
                        name += "b"; break;
                    case AnalogChanelIDEnum.C:
                        name += "c"; break;
                    case AnalogChanelIDEnum.N:
                        name += "n"; break;
                }

                // With no children the parentheses are left out, giving for example Ua.
                if (_param.Count > 0)
                {
                    name += "(";
                    foreach (var chanel in _param)
                    {
                        name += chanel.Name;
                        // A separator is added after every child except the last element, so the
                        // name has no trailing semicolon.
                        if (_param.Last() != chanel)
                            name += ";";
                    }
                    name += ")";
                }
                _param.Name = name;
            }
        }

        #endregion ViewModel implementation

        #region ViewModel specific content

        /// <summary>
        /// Shared by all instances and returned while no model is loaded, so bindings get an empty
        /// list instead of null.
        /// </summary>
        private static List<AnalogOutputInfo> _emptyList = new List<AnalogOutputInfo>();

        public IList<AnalogOutputInfo> Items
        {
            get
            {
                if (_retominfomodel != null)
                    return _retominfomodel.VirtualAnalogOutputChanels;
                return _emptyList;
            }
        }

        /// <summary>
        /// Raising a change for Items makes bound views read the collection from the model again.
        /// </summary>
        private void AnalogOutputsViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("Items");
        }

        #endregion ViewModel specific content
    }
}
