/*
 * Checks whether a set of selected input contacts held the expected states during the time windows
 * of a recorded run that belong to one settings bank. Setting EventsFromResult loads contact
 * states from the events and builds index ranges, each from a switch to BankIndex up to the next
 * bank switch or process stop. It then calls UpdateResult, which writes one success or failure
 * code per range into ResOfCycles. Contacts are wrapped as InContactVM objects; enabling one or
 * changing its type re-syncs the model's enabled list and masks and recomputes the results. The
 * model must be loaded through LoadFromModel or the parameterised constructor before events,
 * ignore times or contacts are touched, because those paths read _mdl directly.
 */
using RetBase.Log;
using Sequencer.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Numerics;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// ViewModel оценки состояний
    /// </summary>
    public class StateAssessmentVM : BaseVM
    {
        #region Поля

        /// <summary>
        /// Список для хранения временных интервалов анализа
        /// (временные интервалы между событиями переключения банка уставок или остановки процесса)
        /// </summary>
        List<Tuple<int, int>> _analysingIdexRanges;

        /// <summary>
        /// Состояния контактов по событиям
        /// </summary>
        private ContactsStatesFromEvents _contStates;

        #endregion Поля

        #region Данные

        /// <summary>
        /// События из результата
        /// </summary>
        private RetomEvents _eventsFromResult;

        /// <summary>
        /// Инициализировать диапазоны анализа
        /// </summary>
        private void InitializeEventIndexes()
        {
            try
            {
                // The list is rebuilt on every call. With no events it stays empty, and
                // UpdateResult then clears the results. Any exception is logged and also leaves
                // the list empty.
                _analysingIdexRanges = new List<Tuple<int, int>>();
                if (_eventsFromResult == null || _eventsFromResult.EventsList == null || _eventsFromResult.EventsList.Count < 1) return;
                // Отобрать события
                List<RetomEvent> events =
                    _eventsFromResult.EventsList.Where(ev => (ev.RetomIndex == 0) && (ev.IsBankSwitching || ev.IsStopProcess)).ToList();
                // Only events at RetomIndex 0 that switch banks or stop the process are kept. Each
                // switch into BankIndex opens a range that ends at the next kept event, and both
                // ends are stored as indexes into the full EventsList. For example, kept events
                // switch-to-1, switch-to-2, stop with BankIndex 2 give one range, from the second
                // switch to the stop.
                foreach (var ev in events.Where(ev => (ev.IsBankSwitching) && (ev.BankIndex == BankIndex)))
                {
                    _analysingIdexRanges.Add(new Tuple<int, int>(_eventsFromResult.EventsList.IndexOf(ev), _eventsFromResult.EventsList.IndexOf(events[events.IndexOf(ev) + 1])));
                }
            }
            catch (Exception ex) { Logging.LogWriteException(ex); _analysingIdexRanges = new List<Tuple<int, int>>(); }
        }

        /// <summary>
        /// Свойство для события из результата
        /// </summary>
        public RetomEvents EventsFromResult
        {
            get { return _eventsFromResult; }
            set
            {
                if (_eventsFromResult != value)
                {
                    _eventsFromResult = value;
                    // _contStates is created once and reloaded for each new event set. The order
                    // matters, because UpdateResult needs both the contact states and the ranges
                    // built next. _mdl.Retom is read here, so the model must already be set.
                    if (_contStates == null) _contStates = new ContactsStatesFromEvents();
                    _contStates.LoadInContactsFromEvents(_mdl.Retom, _eventsFromResult);
                    InitializeEventIndexes();
                    UpdateResult();
                    RaisePropertyChanged("EventsFromResult");
                }
            }
        }

        private int bankIndex;
        public int BankIndex
        {
            get { return bankIndex; }
            set
            {
                // Changing the bank does not rebuild the ranges by itself. Ranges are built from
                // the value in place when EventsFromResult is next assigned.
                if (bankIndex != value)
                {
                    bankIndex = value;
                    RaisePropertyChanged("BankIndex");
                }
            }
        }

        /// <summary>
        /// Модель оценки состояния
        /// </summary>
        public StateAssessment _mdl;
        public StateAssessment Mdl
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
        /// Модель оценки состояния (синхронизация и сброс)
        /// </summary>
        public StateAssessment GetMdl
        {
            get
            {
                // Each read rebuilds the model's enabled contact list and masks from the current
                // contact view models and copies the current results into it. A null ResOfCycles
                // becomes a null ResultsList.
                ResetEnabledContactsMdl();
                _mdl.ResultsList = ResOfCycles?.ToList();
                return _mdl;
            }
        }

        /// <summary>
        /// Контакты
        /// </summary>
        private ObservableCollection<InContactVM> _contacts;
        public ObservableCollection<InContactVM> Contacts
        {
            get { return _contacts; }
            set
            {
                if (_contacts != value)
                {
                    // Both flags are recomputed from the new collection. LoadContactsFromModel
                    // assigns the field directly and does not pass through this setter.
                    _contacts = value;
                    UpdateIsContactsSelect();
                    UpdateIsActive();
                    RaisePropertyChanged("Contacts");
                }
            }
        }

        /// <summary>
        /// Признак, что оценка состояние активна
        /// (выбраны входные контакты и есть результаты работы шаблонов)
        /// </summary>
        private bool isActive;
        public bool IsActive
        {
            get { return isActive; }
            private set
            {
                if (isActive != value)
                {
                    isActive = value;
                    RaisePropertyChanged("IsActive");
                }
            }
        }

        /// <summary>
        /// Признак, что хотя бы есть выбранные контакты
        /// </summary>
        private bool isContactsSelect;
        public bool IsContactsSelect
        {
            get { return isContactsSelect; }
            private set
            {
                if (isContactsSelect != value)
                {
                    isContactsSelect = value;
                    RaisePropertyChanged("IsContactsSelect");
                }
            }
        }

        /// <summary>
        /// Свойство для имени
        /// </summary>
        public string Name
        {
            // With no model, the name reads as empty. The setter compares through the getter and
            // writes into _mdl, so it needs a loaded model.
            get { return _mdl == null ? string.Empty : _mdl.Name; }
            set
            {
                if (Name != value)
                {
                    _mdl.Name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Свойство для игнорирования временного интервала с начала переключения банка уставок
        /// </summary>
        public double IgnoreTimeFromStart
        {
            get { return _mdl.IgnoreTimeFromStart; }
            set 
            { 
                // The new margin is stored in the model and reported through OnChanged with this
                // view model as sender. The results are then recomputed, because the checked
                // window changes.
                if (IgnoreTimeFromStart != value)
                {
                    _mdl.IgnoreTimeFromStart = value;
                    OnChanged(this, null);
                    UpdateResult();
                    RaisePropertyChanged("IgnoreTimeFromStart"); 
                }
            }
        }
        /// <summary>
        /// Свойство для игнорирования временного интервала с конца события (переключение банка уставок, остановка процесса)
        /// </summary>
        public double IgnoreTimeFromStop
        {
            get { return _mdl.IgnoreTimeFromStop; }
            set
            {
                if (IgnoreTimeFromStop != value)
                {
                    _mdl.IgnoreTimeFromStop = value;
                    OnChanged(this, null);
                    UpdateResult();
                    RaisePropertyChanged("IgnoreTimeFromStop");
                }
            }
        }

        ObservableCollection<int> _resOfCycles;
        public ObservableCollection<int> ResOfCycles
        {
            get { return _resOfCycles; }
            set
            {
                if (_resOfCycles != value)
                {
                    _resOfCycles = value;
                    RaisePropertyChanged("ResOfCycles");
                    // Res is derived here: -1 when there are no results, 0 when any entry equals
                    // 0, otherwise 1; for example [1, 0, 1] gives 0. The value is written to the
                    // field directly, not through the Res setter, and then announced by name.
                    if ((_resOfCycles == null) || (_resOfCycles.Count < 1)) _res = -1;
                    else
                    {
                        _res = 1;
                        foreach(var r in _resOfCycles)
                        {
                            if(r == 0) { _res = 0; break; }
                        }
                    }
                    RaisePropertyChanged("Res");
                    // IsActive depends on the result list being non-empty, so it is refreshed
                    // after every replacement.
                    UpdateIsActive();
                }
            }
        }

        private int _res;
        public int Res
        {
            get { return _res; }
            private set
            {
                if (_res != value)
                {
                    _res = value;
                    RaisePropertyChanged("Res");
                    RaisePropertyChanged("Res");
                }
            }
        }
        #endregion Данные

        #region Расчетные свойства

        /// <summary>
        /// Объединение контактов блока, разрешенных модели 
        /// </summary>
        private List<InContact> UnionOfContacts
        {
            get
            {
                // The model's enabled contacts come first. Where IndexComparer treats a virtual
                // contact of the Retom as equal to one of them, the enabled one is kept, since
                // Union yields the first occurrence. The merged list is then sorted with
                // CompareByIndex.
                var cts = _mdl.EnabledContactsList.Union
                    (VirtualInContactsOfRetom(_mdl.Retom), new IndexComparer<InContact>()).ToList();
                cts.Sort(this.CompareByIndex);
                return cts;
            }
        }

        /// <summary>
        /// Выбранные входные контакты
        /// </summary>
        public ObservableCollection<InContactVM> SelectedInContacts
        {
            get
            {
                return new ObservableCollection<InContactVM>(_contacts.Where(cont => cont.IsEnabled));
            }
        }

        #endregion Расчетные свойства

        #region Конструкторы

        /// <summary>
        /// Конструктор с параметрами
        /// </summary>
        /// <param name="mdl"></param>
        public StateAssessmentVM(StateAssessment mdl, int bkIndex)
        {
            // BankIndex is stored before the model is loaded. The ranges that use it are built
            // only once EventsFromResult is set.
            BankIndex = bkIndex;
            LoadFromModel(mdl);
        }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public StateAssessmentVM() { }

        #endregion Конструкторы

        #region Методы

        /// <summary>
        /// Сброс списка разрешенных входных контактов в модели
        /// </summary>
        private void ResetEnabledContactsMdl()
        {
            // The list is cleared even when there are no contacts. SetContactsMask runs only when
            // at least one contact view model exists, so otherwise the masks are left as they
            // were.
            _mdl.EnabledContactsList.Clear();
            if ((_contacts != null) && (_contacts.Count > 0))
            {
                foreach (var ct in _contacts.Where(ct => ct.IsEnabled == true))
                {
                    var ctmdl = ct.GetMdl;
                    _mdl.EnabledContactsList.Add(ctmdl);
                }
                _mdl.SetContactsMask();
            }
        }

        /// <summary>
        /// Загрузка параметров из модели для входных контактов
        /// </summary>
        /// <param name="contacts"></param>
        private void LoadContactsFromModel(List<InContact> contacts)
        {
            // Each view model gets both its enabled and type events routed to OnContactChanged.
            // Ticking a contact or changing its kind therefore re-syncs the model and recomputes
            // the results.
            List<InContactVM> contsVM = new List<InContactVM>();
            foreach (var cont in contacts)
            {
                var c = new InContactVM(cont);
                c.EnabledEventHandler += this.OnContactChanged;
                c.TypeEventHandler += this.OnContactChanged;
                contsVM.Add(c);
            }
            // The field is set directly, so no Contacts notice is raised and UpdateIsActive is not
            // run here. LoadResultsFromModel, which LoadFromModel calls next, refreshes IsActive
            // when the result list reference changes.
            _contacts = new ObservableCollection<InContactVM>(contsVM);
            UpdateIsContactsSelect();
            RaisePropertyChanged("SelectedInContacts");
        }

        /// <summary>
        /// Загрузка результатов из модели
        /// </summary>
        /// <param name="res"></param>
        private void LoadResultsFromModel(List<int> res)
        {
            // The list is copied into a new collection and assigned through ResOfCycles, so Res
            // and IsActive follow.
            ResOfCycles = res == null ? null : new ObservableCollection<int>(res);
        }

        /// <summary>
        /// Загрузить параметры из модели
        /// </summary>
        /// <param name="mdl"></param>
        public void LoadFromModel(StateAssessment mdl)
        {
            // _mdl must be set first, because UnionOfContacts reads its enabled contacts and
            // Retom.
            _mdl = mdl;
            RaisePropertyChanged("Name");
            LoadContactsFromModel(UnionOfContacts);
            LoadResultsFromModel(mdl.ResultsList);
        }

        /// <summary>
        /// Проверка равенства битовых массивов
        /// </summary>
        /// <param name="arr1"></param>
        /// <param name="arr2"></param>
        /// <returns></returns>
        private bool IsEqualsBitArrays(BitArray arr1, BitArray arr2)
        {
            // A null on either side or a length difference counts as unequal; otherwise the bits
            // are compared one by one.
            if ((arr1 == null) || (arr2 == null)) return false;
            if (arr1.Length != arr2.Length) return false;
            for (int i = 0; i < arr1.Length; i++)
            {
                if (arr1[i] != arr2[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// Проверка, что состояние удовлетворяет условиям успеха (все НО замкнуты, НЗ разомкнуты)
        /// </summary>
        /// <param name="Status"></param>
        /// <returns></returns>
        private bool IsStatusSuccess(BitArray Status)
        {
            // BitArray.And and Not change the array they are called on, so each test works on a
            // fresh copy of Status. The first test passes when every bit set in the NO mask is
            // also set in Status. The second passes when every bit set in the NC mask is clear in
            // Status. For example, Status 0110 with NO mask 0100 and NC mask 0001 passes both.
            var cpyStatus = new BitArray(Status);
            if (!IsEqualsBitArrays(cpyStatus.And(_mdl.NOContactsMask), _mdl.NOContactsMask))
                return false;
            cpyStatus = new BitArray(Status);
            if (!IsEqualsBitArrays(cpyStatus.Not().And(_mdl.NCContactsMask), _mdl.NCContactsMask))
                return false;
            return true;
        }

        /// <summary>
        /// Обновить список результатов 
        /// </summary>
        public void UpdateResult()
        {
            try
            {
                // Without events, ranges or loaded contact states there is nothing to evaluate,
                // and the results are cleared.
                if (EventsFromResult == null || EventsFromResult.EventsList == null || EventsFromResult.EventsList.Count < 1
                    || _analysingIdexRanges == null || _analysingIdexRanges.Count < 1 || 
                    _contStates == null || !_contStates.IsExistData)
                    ResOfCycles = null;
                else
                {
                    List<int> resOfCycles = new List<int>(); // Список результатов
                    // Анализировать состояния контактов для временных интервалов событий
                    foreach (var range in _analysingIdexRanges)
                    {
                        var time0 = EventsFromResult.EventsList[range.Item1].Time;
                        var time1 = EventsFromResult.EventsList[range.Item2].Time;
                        // Состояния до интервала
                        var statesBefore = _contStates.ContStates.Where(st => st.Time < time0).ToList();
                        // Состояния в интервале анализа
                        var statesOfInterval = _contStates.ContStates.Where(st => (st.Time >= time0) && (st.Time <= time1)).ToList();
                        // The last state before the interval is the one in force at its start. It
                        // is prepended whenever at least one earlier state exists.
                        if (statesBefore.Count > 0) statesOfInterval.Insert(0, statesBefore.Last());

                        // No state at all counts as success, and a single state decides the
                        // outcome on its own.
                        if (statesOfInterval.Count < 1) resOfCycles.Add((int)emAssessmentResultType.Success);
                        else if (statesOfInterval.Count < 2)
                        {
                            resOfCycles.Add(IsStatusSuccess(statesOfInterval[0].Status) ? (int)emAssessmentResultType.Success : (int)emAssessmentResultType.Failed);
                        }
                        else
                        {
                            // With two or more states, a closing state at time1 that carries the
                            // last status is appended, so the checks always reach the end of the
                            // interval. The checked window runs from time0 plus
                            // IgnoreTimeFromStart to time1 minus IgnoreTimeFromStop.
                            statesOfInterval.Add(new ContactsStateFromEvent(time1, statesOfInterval.Last().Status));
                            double timeMax = EventsFromResult.EventsList[range.Item1].Time + IgnoreTimeFromStart;
                            double timeMin = EventsFromResult.EventsList[range.Item2].Time - IgnoreTimeFromStop;
                            // If the two margins overlap, nothing is left to check. For example,
                            // time0 2.0 and time1 5.0 with both margins 0.5 give timeMax 2.5 and
                            // timeMin 4.5. Margins of 2.0 each would give 4.0 against 1.0, which
                            // is an immediate success.
                            if (timeMax > timeMin) resOfCycles.Add((int)emAssessmentResultType.Success);
                            else
                            {
                                // prevState tracks the state in force at timeMax, and states
                                // before timeMax only move it forward. The first state at or after
                                // timeMax checks prevState once and then clears it. Later states
                                // are then judged on their own status until one falls after
                                // timeMin, which ends the range as a success. With states at 1.0,
                                // 3.0 and the closing 5.0 in the example above, 1.0 is checked as
                                // the state in force, 3.0 is checked itself, and 5.0 ends in
                                // success.
                                ContactsStateFromEvent prevState = statesOfInterval[0];
                                foreach (var st in statesOfInterval)
                                {
                                    if (st.Time < timeMax) prevState = st;
                                    else
                                    {
                                        if ((prevState != null) && (!IsStatusSuccess(prevState.Status)))
                                        {
                                            resOfCycles.Add((int)emAssessmentResultType.Failed);
                                            break;
                                        }
                                        else
                                        {
                                            if (st.Time > timeMin)
                                            {
                                                resOfCycles.Add((int)emAssessmentResultType.Success);
                                                break;
                                            }
                                            else
                                            {
                                                if (!IsStatusSuccess(st.Status))
                                                {
                                                    resOfCycles.Add((int)emAssessmentResultType.Failed);
                                                    break;
                                                }
                                            }
                                        }
                                        prevState = null;
                                    }
                                }
                                // A range whose loop finished without a break has not yet added a
                                // code. This is detected by comparing the count with the range's
                                // position, and the range is then counted as a success.
                                if (resOfCycles.Count <= _analysingIdexRanges.IndexOf(range))
                                    resOfCycles.Add((int)emAssessmentResultType.Success);
                            }
                        }
                    }
                    // A new collection is always assigned, so ResOfCycles raises its notices and
                    // refreshes Res and IsActive.
                    ResOfCycles = new ObservableCollection<int>(resOfCycles);
                }
            }
            catch (Exception ex)
            {
                // Any failure during evaluation is logged and clears the results rather than
                // leaving a partial list.
                Logging.LogWriteException(ex);
                ResOfCycles = null;
            }
        }

        /// <summary>
        /// Обновить признак, что хотя бы есть выбранные контакты
        /// </summary>
        public void UpdateIsContactsSelect()
        {
            try
            {
                // True only when at least one contact is enabled; a null collection gives false.
                IsContactsSelect = (_contacts == null) ? false : (_contacts.Count((ct) => ct.IsEnabled == true) > 0) ? true : false;
                RaisePropertyChanged("IsContactsSelect");
            }
            catch (Exception ex) { IsContactsSelect = false; Logging.LogWriteException(ex); }
        }

        /// <summary>
        /// Обновить признак активности оценки состояния
        /// </summary>
        public void UpdateIsActive()
        {
            try
            {
                // Being active requires at least one enabled contact and a non-empty result list.
                // Whether those results are successes does not matter.
                IsActive = ((_contacts == null) || (_contacts.Count((ct) => ct.IsEnabled == true) < 1) ||
                    (_resOfCycles == null) || (_resOfCycles.Count < 1)) ?
                    false : true;
                RaisePropertyChanged("IsActive");
            }
            catch (Exception ex) { IsActive = false; Logging.LogWriteException(ex); }
        }

        /// <summary>
        /// На изменение входного контакта
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnContactChanged(object sender, EventArgs e)
        {
             // The model's enabled list and masks are rebuilt first, because UpdateResult checks
             // states against those masks. After that, the change is reported, the selection flag
             // is refreshed and the results are recomputed.
             ResetEnabledContactsMdl();
            // Изменён флаг разрешения или тип
            OnChanged(this, null);
            UpdateIsContactsSelect();
            UpdateResult();
        }
        #endregion Методы
    }
}
