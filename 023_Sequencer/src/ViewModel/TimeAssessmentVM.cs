/*
 * Keeps a TimeAssessment model editable from the UI and measures an elapsed time from a recorded
 * RetomEvents list. A start event and a later stop event are found according to the start and stop
 * condition view models, and their time difference is stored in the model's result. Every setter
 * for a value that affects the measurement (events, analysis bank, conditions, T and its
 * tolerances) calls UpdateResult(true), which reruns the search and then raises change
 * notifications for the result properties. The search runs in order: ResultTime picks the first
 * list position to scan, StartTime moves that position to the matched start event, and StopTime
 * scans only from there, so the stop event never lies earlier in the list than the start event. A
 * failed search yields -1, which the display properties turn into empty text.
 */
namespace Sequencer.ViewModel
{
    using System;
    using System.Linq;
    using Model;
    using RetBase.Log;

    /// <summary>
    /// View model over one TimeAssessment; every notification goes through BaseVM's
    /// RaisePropertyChanged.
    /// </summary>
    public class TimeAssessmentVM : BaseVM
    {
        #region Поля
        /// <summary>
        /// Recorded events the measurement is computed from; while null or empty, a recomputation
        /// from events marks the result as unavailable (Res.Type = -1).
        /// </summary>
        private RetomEvents _eventsFromResult;
        /// <summary>
        /// Wrapped model; most getters read straight from it, so it must be non-null before bound
        /// properties are read. Every constructor sets it.
        /// </summary>
        public TimeAssessment _mdl;

        /// <summary>
        /// Condition view models whose own _mdl objects are assigned into the model's
        /// StartCondition and StopCondition; the parameterless and events-only constructors leave
        /// them null until they are set through the properties or LoadFromModel.
        /// </summary>
        public TimeAssessmentConditionVM _startCondition;
        public TimeAssessmentConditionVM _stopCondition;
        #endregion

        #region Свойства
        public RetomEvents EventsFromResult
        {
            get
            {
                return _eventsFromResult;
            }
            set
            {
                // Setting the same reference again is ignored, so no recomputation happens.
                if (_eventsFromResult == value)
                {
                    return;
                }

                _eventsFromResult = value;
                // Recomputes before notifying, so bindings read the updated result.
                UpdateResult(true);
                RaisePropertyChanged("EventsFromResult");
            }
        }

        public TimeAssessment Mdl
        {
            get
            {
                return _mdl;
            }
            set
            {
                // Replaces the model without rebuilding the condition view models or recomputing;
                // LoadFromModel does both.
                if (_mdl == value)
                {
                    return;
                }

                _mdl = value;
                RaisePropertyChanged("Mdl");
            }
        }

        /// <summary>
        /// Read-only access to the same model instance as Mdl.
        /// </summary>
        public TimeAssessment GetMdl
        {
            get
            {
                return _mdl;
            }
        }

        public string Name
        {
            get
            {
                return _mdl.Name;
            }
            set
            {
                // Compares against the current model value through the getter; the name does not
                // affect the result, so no recomputation follows.
                if(Name == value)
                {
                    return;
                }

                _mdl.Name = value;
                RaisePropertyChanged("Name");
            }
        }

        public int StartAnalysingBankIndex
        {
            get
            {
                return _mdl.StartAnalysingBankIndex;
            }
            set
            {
                if (StartAnalysingBankIndex == value)
                {
                    return;
                }

                // Values below 1 make ResultTime scan from the first event; otherwise it starts at
                // the first event whose BankIndex is this value minus one.
                _mdl.StartAnalysingBankIndex = value;
                UpdateResult(true);
                RaisePropertyChanged("StartAnalysingBankIndex");
            }
        }

        /// <summary>
        /// Display-only name held in the view model; it is not written to the model and not used in
        /// the calculation.
        /// </summary>
        private string _startAnalysingBankName;

        public string StartAnalysingBankName
        {
            get
            {
                return _startAnalysingBankName;
            }
            set
            {
                if (_startAnalysingBankName == value)
                {
                    return;
                }

                _startAnalysingBankName = value;
                RaisePropertyChanged("StartAnalysingBankName");
            }
        }

        public TimeAssessmentConditionVM StartCondition
        {
            get
            {
                return _startCondition;
            }
            set
            {
                if (_startCondition == value)
                {
                    return;
                }

                _startCondition = value;
                // Points the model at the same condition object the condition view model edits, so
                // later edits through that view model reach the model.
                _mdl.StartCondition = _startCondition._mdl;
                UpdateResult(true);
                RaisePropertyChanged("StartCondition");
            }
        }

        public TimeAssessmentConditionVM StopCondition
        {
            get
            {
                return _stopCondition;
            }
            set
            {
                if (_stopCondition == value)
                {
                    return;
                }

                _stopCondition = value;
                _mdl.StopCondition = _stopCondition._mdl;
                UpdateResult(true);
                RaisePropertyChanged("StopCondition");
            }
        }

        public double T
        {
            get
            {
                return _mdl.T;
            }
            set
            {
                if(T == value)
                {
                    return;
                }

                // Nominal time; TResDev is the measured time minus this value.
                _mdl.T = value;
                UpdateResult(true);
                RaisePropertyChanged("T");
            }
        }

        public double TdevMinus
        {
            get
            {
                return _mdl.TdevMinus;
            }
            set
            {
                if (TdevMinus == value)
                {
                    return;
                }

                // Stored as a positive magnitude; IsResOk negates it for the lower bound.
                _mdl.TdevMinus = value;
                UpdateResult(true);
                RaisePropertyChanged("TdevMinus");
            }
        }

        public double TdevPlus
        {
            get
            {
                return _mdl.TdevPlus;
            }
            set
            {
                if (TdevPlus == value)
                {
                    return;
                }

                _mdl.TdevPlus = value;
                UpdateResult(true);
                RaisePropertyChanged("TdevPlus");
            }
        }

        public double TRes
        {
            get
            {
                // Type -1 means no events were available, so -1 is reported whatever Res.T holds.
                if (_mdl.Res.Type == -1)
                {
                    return -1;
                }

                return _mdl.Res.T;
            }

            set
            {
                if(TRes == value)
                {
                    return;
                }

                _mdl.Res.T = value;
                // TResStr is derived from Res.T, so it is notified together with TRes.
                RaisePropertyChanged("TResStr");
                RaisePropertyChanged("TRes");
            }
        }

        public string TResStr
        {
            get
            {
                // A negative measured time shows as empty text; otherwise three decimals with the
                // current culture's separator, e.g. 0.04512 shows as 0.045.
                return _mdl.Res.T < 0 ? string.Empty : string.Format("{0:0.000}", _mdl.Res.T);
            }
        }

        public double TResDev
        {
            get
            {
                return _mdl.Res.Type == -1 ? -1 : _mdl.Res.Tdev;
            }
            set
            {
                if (TResDev == value)
                {
                    return;
                }

                // Written by UpdateResult as measured time minus T, or -1 when there is no time.
                _mdl.Res.Tdev = value;
                RaisePropertyChanged("TResDevStr");
                RaisePropertyChanged("TResDev");
            }
        }

        public string TResDevStr
        {
            get
            {
                // Emptiness is decided by the measured time, not the deviation, so a negative
                // deviation still shows, e.g. T 0.5 and measured 0.46 give -0.040.
                return _mdl.Res.T < 0 ? string.Empty : string.Format("{0:0.000}", _mdl.Res.Tdev);
            }
        }

        /// <summary>
        /// Status code: -1 when no events, 2 when Res.Type is 1, 1 when the deviation is within
        /// tolerance, 0 otherwise.
        /// </summary>
        public int IsResOk
        {   
            get
            {
                if (_mdl.Res.Type == -1)
                {
                    return -1;
                }

                if(_mdl.Res.Type == 1)
                {
                    return 2;
                }

                // Inclusive band from -TdevMinus to TdevPlus. With T 0.5, TdevMinus 0.02, TdevPlus
                // 0.03: measured 0.51 gives Tdev 0.01 and status 1; measured 0.46 gives Tdev
                // -0.04, below -0.02, and status 0. When no time was found Tdev is -1, which lies
                // outside the band unless TdevMinus is at least 1.
                if (_mdl.Res.Tdev >= _mdl.TdevMinus * -1 && _mdl.Res.Tdev <=_mdl.TdevPlus)
                {
                    return 1;
                }

                return 0;
            }
        }
        #endregion

        #region Конструкторы
        public TimeAssessmentVM()
        {
            _eventsFromResult = null;
            _mdl = new TimeAssessment();
        }

        public TimeAssessmentVM(RetomEvents events)
        {
            _eventsFromResult = events;
            _mdl = new TimeAssessment();
        }

        /// <summary>
        /// Wraps an existing model and builds condition view models around its conditions;
        /// recomputes from events only when events were given, otherwise just refreshes deviation
        /// and status from the stored result.
        /// </summary>
        public TimeAssessmentVM(TimeAssessment mdl, RetomEvents events)
        {
            _eventsFromResult = events;
            _mdl = mdl;
            _startCondition = new TimeAssessmentConditionVM(mdl.StartCondition);
            _stopCondition = new TimeAssessmentConditionVM(mdl.StopCondition);
            UpdateResult(events != null);
        }
        #endregion

        #region Методы

        #region Загрузка из модели

        /// <summary>
        /// UpdateResult without the flag keeps the model's stored measured time and only recomputes
        /// deviation and status; no change notification for Mdl or the other model properties is
        /// raised here.
        /// </summary>
        public void LoadFromModel(TimeAssessment mdl)
        {
            _mdl = mdl;
            _startCondition = new TimeAssessmentConditionVM(mdl.StartCondition);
            _stopCondition = new TimeAssessmentConditionVM(mdl.StopCondition);
            UpdateResult();
        }
        #endregion

        #region Результат
        /// <summary>
        /// Finds the first bank-switching event for the start condition's bank at or after
        /// eventStartIndex, moves eventStartIndex to it and returns its time; -1 when the list is
        /// empty, nothing matches or an exception is logged.
        /// </summary>
        private double BankStartTime(ref int eventStartIndex)
        {
            try
            {
                var startIndex = eventStartIndex;
                if (EventsFromResult == null || EventsFromResult.EventsList == null || EventsFromResult.EventsList.Count < 1)
                {
                    return -1;
                }

                // Positions come from IndexOf on the full list, so the filter compares list
                // positions, not positions within the filtered sequence.
                var evBank =
                    EventsFromResult.EventsList.Where(
                        ev => ev.IsBankSwitching && ev.BankIndex == _startCondition.Mdl.BankIndex && EventsFromResult.EventsList.IndexOf(ev) >= startIndex).FirstOrDefault();
                if (evBank == null)
                {
                    return -1;
                }

                eventStartIndex = EventsFromResult.EventsList.IndexOf(evBank);
                return evBank.Time;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return -1;
            }
        }

        private double InContactStartTime(ref int eventStartIndex)
        {
            try
            {
                var strartIndex = eventStartIndex;
                // Only input-contact events are compared, so bank-switching events in between are
                // skipped.
                var eventsMeet = EventsFromResult.EventsList.Where(ev => ev.IsInContacts && EventsFromResult.EventsList.IndexOf(ev) >= strartIndex).ToList();
                if (eventsMeet == null || eventsMeet.Count < 1)
                {
                    return -1;
                }

                // The contact index is checked only against the first matched event's bit array;
                // out of range gives -1.
                if (_startCondition.Mdl.Contact.Index >= eventsMeet[0].InContactsBitArray.Length)
                {
                    return -1;
                }

                for (var i = 1; i < eventsMeet.Count; i++)
                {
                    // XOR is true only when the contact bit differs between two consecutive
                    // matched events.
                    if (eventsMeet[i - 1].InContactsBitArray[_startCondition.Mdl.Contact.Index] ^ eventsMeet[i].InContactsBitArray[_startCondition.Mdl.Contact.Index])
                    {
                        // With Contact.Type 1 the bit must change from set to clear; with any
                        // other type, from clear to set. Example: bits false, false, true at list
                        // positions 3, 4, 7 and type 0 return the time of position 7 and set
                        // eventStartIndex to 7.
                        if (eventsMeet[i - 1].InContactsBitArray[_startCondition.Mdl.Contact.Index] == (_startCondition.Mdl.Contact.Type == 1))
                        {
                            var evInContact = eventsMeet[i];
                            eventStartIndex = EventsFromResult.EventsList.IndexOf(evInContact);
                            return evInContact.Time;
                        }
                    }
                }

                return -1;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return -1;
            }
        }

        /// <summary>
        /// Start condition Type 0 gives -1 and so no result; 1 searches bank switching; any other
        /// value searches a contact change.
        /// </summary>
        private double StartTime(ref int eventStartIndex)
        {
            if (_startCondition.Mdl.Type == 0)
            {
                return -1;
            }

            if (_startCondition.Mdl.Type == 1)
            {
                return BankStartTime(ref eventStartIndex);
            }

            return InContactStartTime(ref eventStartIndex);
        }


        /// <summary>
        /// The scan includes eventStartIndex itself, so when start and stop select the same bank
        /// switch the stop time equals the start time and the difference is 0.
        /// </summary>
        private double BankStopTime(ref int eventStartIndex)
        {
            try
            {
                var startIndex = eventStartIndex;
                if (EventsFromResult == null || EventsFromResult.EventsList == null || EventsFromResult.EventsList.Count < 1)
                {
                    return -1;
                }

                var evBank =
                    EventsFromResult.EventsList.Where(
                        ev => ev.IsBankSwitching && ev.BankIndex == _stopCondition.Mdl.BankIndex && EventsFromResult.EventsList.IndexOf(ev) >= startIndex).FirstOrDefault();
                if (evBank == null)
                {
                    return -1;
                }
                eventStartIndex = EventsFromResult.EventsList.IndexOf(evBank);

                return evBank.Time;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return -1;
            }
        }

        private double InContactStopTime(ref int eventStartIndex)
        {
            try
            {
                var strartIndex = eventStartIndex;
                // Unlike the start search, bank-switching events also take part, so their contact
                // bits can form either side of a transition.
                var eventsMeet =
                    EventsFromResult.EventsList.Where(
                        ev => (ev.IsInContacts || ev.IsBankSwitching)
                        && EventsFromResult.EventsList.IndexOf(ev) >= strartIndex)
                                  .ToList();
                if (eventsMeet == null || eventsMeet.Count < 1)
                {
                    return -1;
                }

                if (_stopCondition.Mdl.Contact.Index >= eventsMeet[0].InContactsBitArray.Length)
                {
                    return -1;
                }

                for (var i = 1; i < eventsMeet.Count; i++)
                {
                    if (eventsMeet[i - 1].InContactsBitArray[_stopCondition.Mdl.Contact.Index] ^ eventsMeet[i].InContactsBitArray[_stopCondition.Mdl.Contact.Index])
                    {
                        if (eventsMeet[i - 1].InContactsBitArray[_stopCondition.Mdl.Contact.Index] == (_stopCondition.Mdl.Contact.Type == 1))
                        {
                            var evInContact = eventsMeet[i];
                            eventStartIndex = EventsFromResult.EventsList.IndexOf(evInContact);
                            return evInContact.Time;
                        }
                    }
                }

                return -1;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return -1;
            }
        }

        /// <summary>
        /// Same dispatch as StartTime, applied to the stop condition.
        /// </summary>
        private double StopTime(ref int eventStartIndex)
        {
            if (_stopCondition.Mdl.Type == 0)
            {
                return -1;
            }

            if (_stopCondition.Mdl.Type == 1)
            {
                return BankStopTime(ref eventStartIndex);
            }

            return InContactStopTime(ref eventStartIndex);
        }

        /// <summary>
        ///     Рассчитать время срабатывания
        /// </summary>
        /// <returns>Рассчитанное время срабатывания</returns>
        private double ResultTime
        {
            get
            {
                // Example: StartAnalysingBankIndex 2 starts the scan at the first event whose
                // BankIndex is 1, say at position 5.
                int eventStartIndex;
                if (_mdl.StartAnalysingBankIndex < 1)
                {
                    eventStartIndex = 0;
                }
                else
                {
                    // Matches on BankIndex alone, not on IsBankSwitching; no such event means no
                    // result.
                    var ev = EventsFromResult.EventsList.Where(ev11 => ev11.BankIndex == _mdl.StartAnalysingBankIndex - 1).FirstOrDefault();
                    if (ev == null)
                    {
                        return -1;
                    }
                    eventStartIndex = EventsFromResult.EventsList.IndexOf(ev);
                }
                // StartTime moves eventStartIndex to the start event before StopTime uses it, so
                // the stop search begins at the start event.
                var tstart = StartTime(ref eventStartIndex);
                if (tstart < 0)
                {
                    return -1;
                }

                var tstop = StopTime(ref eventStartIndex);
                if (tstop < 0)
                {
                    return -1;
                }
                // Example: start at 0.100 and stop at 0.145 give 0.045.
                return tstop - tstart;
            }
        }

        /// <summary>
        ///     Обновляет результат на вкладках и компонентах
        /// </summary>
        public void UpdateResult(bool fromEvents = false)
        {
            try
            {
                #region Проверки

                // Without events a recomputation marks the result unavailable and notifies the
                // result properties, leaving Res.T untouched.
                if (fromEvents)
                {
                    if (EventsFromResult == null || EventsFromResult.EventsList == null || EventsFromResult.EventsList.Count < 1)
                    {
                        _mdl.Res.Type = -1;
                        RaisePropertyChanged("TRes");
                        RaisePropertyChanged("TResDev");
                        RaisePropertyChanged("IsResOk");
                        return;
                    }
                }

                if(_mdl == null)
                {
                    return;
                }

                if (_mdl.Res != null)
                {

                    // Type is reset to 0 first so the TRes getter returns Res.T again; the TRes
                    // setter stores the new time, including -1 when no time was found, and
                    // notifies TRes and TResStr.
                    if (fromEvents)
                    {
                        _mdl.Res.Type = 0;
                        TRes = ResultTime;
                    }
                }

                // Recomputed on every call, also when fromEvents is false, using the stored Res.T.
                TResDev = TRes < 0
                    ? -1
                    : _mdl.Res.T - _mdl.T;

                RaisePropertyChanged("IsResOk");

                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed; values already written stay as they are.
                Logging.LogWriteException(ex);
            }
        }

        #endregion
        #endregion
    }
}
