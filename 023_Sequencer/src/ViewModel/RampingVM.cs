/*
 * Lets a user edit a ramp between a start bank and a stop bank, with an optional pre-bank and
 * post-bank, and turns those settings into a chained list of concrete banks. LoadFromModel wraps
 * the four Bank models of a Ramping in BankVM objects and builds a separate Ramping from the
 * loaded model for rollback. It also wires the OK and Cancel commands and subscribes to start and
 * stop bank events, so that types and fault settings stay matched between the two ends. GetMdl
 * writes the BankVM state back into the shared Ramping before that model is compared, saved or
 * expanded. GetBanks, through GetRampBank, interpolates each step linearly and numbers the banks
 * consecutively from an index the caller supplies. OnExit uses a Yes/No/Cancel prompt to decide
 * whether edits are kept, rolled back from the saved copy, or the close is aborted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Sequencer.Helpers;
using RetBase.Log;
using System.Collections.ObjectModel;
using Sequencer.Model;
using DiagramsOscilograms;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Вюшка для настроек плавного изменения тока/напряжения
    /// </summary>
    public class RampingVM : BaseVM
    {

        #region Поля

        /// <summary>
        /// Модель для сохранения настроек плавного изменения
        /// при нажатии кнопки отмены
        /// </summary>
        private Ramping modelSave;

        /// <summary>
        /// Настройки плавного изменения тока/напряжения
        /// </summary>
        private Ramping _mdl;

        /// <summary>
        /// Предпусковое состояние
        /// </summary>
        private BankVM _predBank;

        /// <summary>
        /// Стартовое состояние
        /// </summary>
        private BankVM _startBank;

        /// <summary>
        /// Конечное состояние
        /// </summary>
        private BankVM _stopBank;

        /// <summary>
        /// Состояние после окончания программы
        /// </summary>
        private BankVM _postBank;

        /// <summary>
        /// Команда закрытия ОКНА с сохранением всех введенных значений
        /// </summary>
        private RelayCommand _okCommand;

        /// <summary>
        /// Команда закрытия ОКНА без сохранения всех введенных значений
        /// </summary>
        private RelayCommand _cancelCommand;

        /// <summary>
        /// Параметры обработки
        /// </summary>
        private Sequencer.ViewModel.ProcessParametersVM procParams;

        /// <summary>
        /// Имена банков
        /// </summary>
        private ObservableCollection<string> _bankNames;

        #endregion

        #region Команды

        /// <summary>
        /// Команда закрытия ОКНА с сохранением всех введенных значений
        /// </summary>
        public RelayCommand OKCommand
        {
            get { return _okCommand; }
            set
            {
                // The equality guard keeps a repeated assignment of the same command from raising
                // PropertyChanged; the command objects themselves are created by AssotiateCommands
                // during LoadFromModel.
                if (_okCommand != value)
                {
                    _okCommand = value;
                    RaisePropertyChanged("OKCommand");
                }
            }
        }

        /// <summary>
        /// Команда закрытия ОКНА без сохранения всех введенных значений
        /// </summary>
        public RelayCommand CancelCommand
        {
            get { return _cancelCommand; }
            set
            {
                if (_cancelCommand != value)
                {
                    _cancelCommand = value;
                    RaisePropertyChanged("CancelCommand");
                }
            }
        }

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор
        /// </summary>
        public RampingVM()
        {

        }

        #endregion

        #region Свойства

        /// <summary>
        /// Параметры обработки
        /// </summary>
        public ProcessParametersVM ProcParams
        {
            get
            {
                return procParams;
            }
            set
            {
                // Only a different reference raises the notification; the parameters reach the
                // bank view models through SetProcessParams, not through this setter.
                if (procParams != value)
                {
                    procParams = value;
                    RaisePropertyChanged("ProcParams");
                }
            }
        }

        /// <summary>
        /// Данные, введенные пользователем изменены
        /// </summary>
        private bool IsChangeData
        {
            get
            {
                // Reading GetMdl first copies every non-null BankVM into _mdl, so the comparison
                // sees the current edits; the result depends on how Ramping defines !=, and after
                // OnOK sets modelSave to the object GetMdl returns, both sides are the same
                // instance.
                return modelSave != GetMdl;
            }
        }

        /// <summary>
        /// Настройки плавного изменения тока/напряжения
        /// </summary>
        public Ramping Mdl
        {
            get
            {
                return _mdl;
            }
            set
            {
                // Uses Ramping's == operator, so assigning a value that operator considers equal
                // raises no notification; this setter does not rebuild the BankVM wrappers, which
                // only LoadFromModel does.
                if (!(_mdl == value))
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }

        /// <summary>
        /// Модель состояний плавного изменения входных сигналов
        /// </summary>
        public Ramping GetMdl
        {
            get
            {
                // Each BankVM that is present overwrites the matching Bank in _mdl with its own
                // model, so reading this getter changes the shared Ramping every time; a null
                // BankVM, as before LoadFromModel runs, leaves the stored bank untouched.
                if (PredBank != null)
                {
                    _mdl.PredBank = PredBank.GetMdl;
                }
                if (StartBank != null)
                {
                    _mdl.StartBank = StartBank.GetMdl;
                }
                if (StopBank != null)
                {
                    _mdl.StopBank = StopBank.GetMdl;
                }
                if (PostBank != null)
                {
                    _mdl.PostBank = PostBank.GetMdl;
                }
                // Returns the very instance held in _mdl, not a copy, so a caller that keeps the
                // reference sees later edits.
                return _mdl;
            }
        }

        /// <summary>
        /// сколько банков будет задействовано в итоге
        /// (Предустановка + Шаг1 + Шаг2 + . . . + ШагN) +
        /// (Пост-установка + Шаг1 + Шаг2 + . . . + ШагN)
        /// </summary>
        private int EnabledBanksCount
        {
            get
            {
                // Counts the banks of one GetBanks iteration: one ramp bank plus one each for an
                // enabled pre-bank and post-bank, multiplied by the StepsCount + 1 iterations.
                // With both enabled and StepsCount 3 this gives 3 * 4 = 12; with neither enabled
                // and StepsCount 0 it gives 1. It reads _mdl directly, so a model must already be
                // loaded.
                int comp = 1;
                if (_mdl.PredBank.IsEnabled)
                {
                    comp++;
                }
                if (_mdl.PostBank.IsEnabled)
                {
                    comp++;
                }
                return comp * (_mdl.StepsCount + 1);
            }
        }
        /// <summary>
        /// Получить банк плавного изменения
        /// </summary>
        /// <param name="step">Номер шага</param>
        /// <param name="nextBankIndex">Индекс следующего банка</param>
        /// <param name="endPocessBankIndex">Индекс банка после окончания обработки</param>
        /// <returns>Банк плавного изменения</returns>
        private Bank GetRampBank(int step, int nextBankIndex, int endPocessBankIndex)
        {
            // Both ends of the interpolation are read from _mdl, so the current BankVM edits are
            // included only if GetMdl has been read beforehand; neither this method nor GetBanks
            // reads it.
            Bank sBank = _mdl.StartBank;//Стартовое состояние
            Bank eBank = _mdl.StopBank;

            // The step starts as a copy of the start bank; its index is set one below
            // nextBankIndex, so it sits just before the bank its time transition points to.
            Bank step0 = new Bank(_mdl.StartBank);//Первый шаг
            step0.Index = nextBankIndex - 1;

            //если не первый шаг, то пересчитать!
            if (step > 0)
            {
                // Step 0 keeps the start bank values. For later steps each quantity becomes start
                // + (stop - start) * step / StepsCount, so step StepsCount reproduces the stop
                // bank: start 10, stop 20, StepsCount 4 and step 2 give 10 + 10 * 2 / 4 = 15. The
                // division is reached only for step > 0, which GetBanks produces only when
                // StepsCount is at least 1. The case is chosen by the start bank's data type, and
                // any other type leaves the copy unchanged.
                switch (sBank.AnalogValues.DataType)
                {
                    case (int)emBankType.Independent:
                        // The loop runs over the copy's channel list but indexes the start and
                        // stop lists with the same i, so the stop bank needs at least as many
                        // channels; an index out of range throws, and GetBanks catches and logs
                        // it. Amplitude, angle and frequency are interpolated independently.
                        for (int i = 0; i < step0.AnalogValues.IndependendValues.Channels.Count; i++)
                        {
                            step0.AnalogValues.IndependendValues.Channels[i].Amp = sBank.AnalogValues.IndependendValues.Channels[i].Amp + (eBank.AnalogValues.IndependendValues.Channels[i].Amp - sBank.AnalogValues.IndependendValues.Channels[i].Amp) * step / _mdl.StepsCount;
                            step0.AnalogValues.IndependendValues.Channels[i].Angle = sBank.AnalogValues.IndependendValues.Channels[i].Angle + (eBank.AnalogValues.IndependendValues.Channels[i].Angle - sBank.AnalogValues.IndependendValues.Channels[i].Angle) * step / _mdl.StepsCount;
                            step0.AnalogValues.IndependendValues.Channels[i].Freq = sBank.AnalogValues.IndependendValues.Channels[i].Freq + (eBank.AnalogValues.IndependendValues.Channels[i].Freq - sBank.AnalogValues.IndependendValues.Channels[i].Freq) * step / _mdl.StepsCount;
                        }
                        break;
                    case (int)emBankType.Fault:
                        for (int i = 0; i < step0.AnalogValues.FaultValues.FaultsList.Count; i++)
                        {
                            // For every fault, the current amplitude and angle and the voltage
                            // amplitude and angle are interpolated separately, each with the same
                            // step fraction.
                            step0.AnalogValues.FaultValues.FaultsList[i].FaultI.Amp = sBank.AnalogValues.FaultValues.FaultsList[i].FaultI.Amp + (eBank.AnalogValues.FaultValues.FaultsList[i].FaultI.Amp - sBank.AnalogValues.FaultValues.FaultsList[i].FaultI.Amp) * step / _mdl.StepsCount;
                            step0.AnalogValues.FaultValues.FaultsList[i].FaultI.Angle = sBank.AnalogValues.FaultValues.FaultsList[i].FaultI.Angle + (eBank.AnalogValues.FaultValues.FaultsList[i].FaultI.Angle - sBank.AnalogValues.FaultValues.FaultsList[i].FaultI.Angle) * step / _mdl.StepsCount;
                            step0.AnalogValues.FaultValues.FaultsList[i].FaultU.Amp = sBank.AnalogValues.FaultValues.FaultsList[i].FaultU.Amp + (eBank.AnalogValues.FaultValues.FaultsList[i].FaultU.Amp - sBank.AnalogValues.FaultValues.FaultsList[i].FaultU.Amp) * step / _mdl.StepsCount;
                            step0.AnalogValues.FaultValues.FaultsList[i].FaultU.Angle = sBank.AnalogValues.FaultValues.FaultsList[i].FaultU.Angle + (eBank.AnalogValues.FaultValues.FaultsList[i].FaultU.Angle - sBank.AnalogValues.FaultValues.FaultsList[i].FaultU.Angle) * step / _mdl.StepsCount;

                            // After its four raw values change, the fault recalculates its channel
                            // values from them, so the channel figures follow the interpolated
                            // fault.
                            step0.AnalogValues.FaultValues.FaultsList[i].CalcChannelValues();
                        }
                        break;

                    case (int)emBankType.ZIConst:
                        for (int i = 0; i < step0.AnalogValues.ZIConstValues.ZList.Count; i++)
                        {
                            // Entries that are not ZIConst are skipped and keep the start bank
                            // values. Impedance amplitude and angle are written straight to the
                            // fields, while the test current goes through the ITest property.
                            ZIConst z = step0.AnalogValues.ZIConstValues.ZList[i] as ZIConst;
                            if (z != null)
                            {
                                z._zTestAmp = sBank.AnalogValues.ZIConstValues.ZList[i]._zTestAmp + (eBank.AnalogValues.ZIConstValues.ZList[i]._zTestAmp - sBank.AnalogValues.ZIConstValues.ZList[i]._zTestAmp) * step / _mdl.StepsCount;
                                z._zTestAngle = sBank.AnalogValues.ZIConstValues.ZList[i]._zTestAngle + (eBank.AnalogValues.ZIConstValues.ZList[i]._zTestAngle - sBank.AnalogValues.ZIConstValues.ZList[i]._zTestAngle) * step / _mdl.StepsCount;
                                z.ITest = sBank.AnalogValues.ZIConstValues.ZList[i]._iTest + (eBank.AnalogValues.ZIConstValues.ZList[i]._iTest - sBank.AnalogValues.ZIConstValues.ZList[i]._iTest) * step / _mdl.StepsCount;
                            }
                        }
                        break;

                    case (int)emBankType.ZUConst:
                        for (int i = 0; i < step0.AnalogValues.ZUConstValues.ZList.Count; i++)
                        {
                            // Same pattern as the ZIConst case, with the test voltage set through
                            // the UTest property.
                            ZUConst z = step0.AnalogValues.ZUConstValues.ZList[i] as ZUConst;
                            if (z != null)
                            {
                                z._zTestAmp = sBank.AnalogValues.ZUConstValues.ZList[i]._zTestAmp + (eBank.AnalogValues.ZUConstValues.ZList[i]._zTestAmp - sBank.AnalogValues.ZUConstValues.ZList[i]._zTestAmp) * step / _mdl.StepsCount;
                                z._zTestAngle = sBank.AnalogValues.ZUConstValues.ZList[i]._zTestAngle + (eBank.AnalogValues.ZUConstValues.ZList[i]._zTestAngle - sBank.AnalogValues.ZUConstValues.ZList[i]._zTestAngle) * step / _mdl.StepsCount;
                                z.UTest = sBank.AnalogValues.ZUConstValues.ZList[i]._uTest + (eBank.AnalogValues.ZUConstValues.ZList[i]._uTest - sBank.AnalogValues.ZUConstValues.ZList[i]._uTest) * step / _mdl.StepsCount;
                            }
                        }
                        break;

                    case (int)emBankType.ZPerIConst:
                        for (int i = 0; i < step0.AnalogValues.ZPerIConstValues.ZList.Count; i++)
                        {
                            // Same pattern for the ZPerIConst list: impedance fields are written
                            // directly and the test current is set through ITest.
                            ZPerIConst z = step0.AnalogValues.ZPerIConstValues.ZList[i] as ZPerIConst;
                            if (z != null)
                            {
                                z._zTestAmp = sBank.AnalogValues.ZPerIConstValues.ZList[i]._zTestAmp + (eBank.AnalogValues.ZPerIConstValues.ZList[i]._zTestAmp - sBank.AnalogValues.ZPerIConstValues.ZList[i]._zTestAmp) * step / _mdl.StepsCount;
                                z._zTestAngle = sBank.AnalogValues.ZPerIConstValues.ZList[i]._zTestAngle + (eBank.AnalogValues.ZPerIConstValues.ZList[i]._zTestAngle - sBank.AnalogValues.ZPerIConstValues.ZList[i]._zTestAngle) * step / _mdl.StepsCount;
                                z.ITest = sBank.AnalogValues.ZPerIConstValues.ZList[i]._iTest + (eBank.AnalogValues.ZPerIConstValues.ZList[i]._iTest - sBank.AnalogValues.ZPerIConstValues.ZList[i]._iTest) * step / _mdl.StepsCount;
                            }
                        }
                        break;

                    case (int)emBankType.ZPerUConst:
                        for (int i = 0; i < step0.AnalogValues.ZPerUConstValues.ZList.Count; i++)
                        {
                            // Same pattern for the ZPerUConst list: impedance fields are written
                            // directly and the test voltage is set through UTest.
                            ZPerUConst z = step0.AnalogValues.ZPerUConstValues.ZList[i] as ZPerUConst;
                            if (z != null)
                            {
                                z._zTestAmp = sBank.AnalogValues.ZPerUConstValues.ZList[i]._zTestAmp + (eBank.AnalogValues.ZPerUConstValues.ZList[i]._zTestAmp - sBank.AnalogValues.ZPerUConstValues.ZList[i]._zTestAmp) * step / _mdl.StepsCount;
                                z._zTestAngle = sBank.AnalogValues.ZPerUConstValues.ZList[i]._zTestAngle + (eBank.AnalogValues.ZPerUConstValues.ZList[i]._zTestAngle - sBank.AnalogValues.ZPerUConstValues.ZList[i]._zTestAngle) * step / _mdl.StepsCount;
                                z.UTest = sBank.AnalogValues.ZPerUConstValues.ZList[i]._uTest + (eBank.AnalogValues.ZPerUConstValues.ZList[i]._uTest - sBank.AnalogValues.ZPerUConstValues.ZList[i]._uTest) * step / _mdl.StepsCount;
                            }
                        }
                        break;
                }                
            }
            //Стандартный переход:
            step0.SwitchConditions.TimeSwitchCondition.NextBankIndex = nextBankIndex;
            //При определенной команде выключения - завершить обработку
            foreach (ContactSwitchCondition condition in step0.SwitchConditions.ContactConditions)
            {
                // endPocessBankIndex lies just past the last bank GetBanks generates, so a contact
                // trigger during any ramp step skips all the remaining pre-banks, ramp banks and
                // post-banks.
                condition.NextBankIndex = endPocessBankIndex;
            }

            return step0;
        }

        /// <summary>
        /// Возвращает список всех банков
        /// с просчитанными плавными изменениями тока/напряжения
        /// </summary>
        /// <param name="startIndex">Индекс 1 элемента в общем списке банков</param>
        /// <returns>Список с просчитанными плавными изменениями тока/напряжения</returns>
        public List<Bank> GetBanks(int startIndex)
        {
            // For each of the StepsCount + 1 iterations, banks are added in the order pre-bank,
            // ramp bank, post-bank, with indices consecutive from startIndex and each time
            // transition pointing to the bank that follows.
            List<Bank> retList = new List<Bank>();
            try
            {
                Bank bk;
                // For example, with startIndex 5, both extra banks enabled and StepsCount 1, six
                // banks get indices 5 to 10, endPocessBankIndex is 11, and 11 is also the time
                // target of the last bank.
                int endPocessBankIndex = EnabledBanksCount + startIndex;//Индекс банка после окончания обработки
                // currentIndex starts at 1 and is advanced by a postfix increment after each bank,
                // so a bank gets index startIndex + currentIndex - 1 and points to startIndex +
                // currentIndex. Starting from 5, the pre-bank is 5 pointing to 6, the ramp bank 6
                // pointing to 7, and the post-bank 7 pointing to 8.
                int currentIndex = 1;//Текущий индекс для подсчета следующего банка
                for (int i = 0; i < _mdl.StepsCount + 1; i++)
                {
                    // The enable flags are read from _mdl on every iteration; they must match what
                    // EnabledBanksCount saw, or endPocessBankIndex will not fall just past the
                    // last bank.
                    if (_mdl.PredBank.IsEnabled)
                    {
                        // The pre-bank and post-bank are new copies of the same model on every
                        // iteration, named with the 1-based iteration number, such as Pred1 and
                        // Pred2.
                        bk = new Bank(_mdl.PredBank);
                        bk.Index = startIndex + currentIndex - 1;
                        bk.Name = "Pred" + (i + 1).ToString();
                        //Стандартный переход:
                        bk.SwitchConditions.TimeSwitchCondition.NextBankIndex = startIndex + currentIndex++;
                        retList.Add(bk);
                    }
                    // The postfix increment passes the index the ramp bank should jump to, and
                    // GetRampBank takes that value minus one as the bank's own index.
                    bk = GetRampBank(i, startIndex + currentIndex++, endPocessBankIndex);
                    bk.Name = "Ramp" + (i + 1).ToString();
                    retList.Add(bk);
                    if (_mdl.PostBank.IsEnabled)
                    {
                        bk = new Bank(_mdl.PostBank);
                        bk.Index = startIndex + currentIndex - 1;
                        bk.Name = "Post" + (i + 1).ToString();
                        //Стандартный переход:
                        bk.SwitchConditions.TimeSwitchCondition.NextBankIndex = startIndex + currentIndex++;
                        retList.Add(bk);
                    }
                }
                //После окончания последнего банка уже работа всей программы закончится
                //ничего не указываем (!)
            }
            catch (Exception ex)
            {
                // Any exception, such as a list-length mismatch in GetRampBank, is logged and the
                // banks built so far are returned, so the list can be shorter than
                // EnabledBanksCount.
                Logging.LogWriteException(ex);
            }
            return retList;
        }

        /// <summary>
        /// Расширенный режим последовательности (всегда нет)
        /// </summary>
        public bool IsAdvancedSeqMode
        {
            get { return false; }
        }


        /// <summary>
        /// Имена банков
        /// </summary>
        public ObservableCollection<string> BankNames
        {
            get
            {
                return _bankNames;
            }
            set
            {
                if (_bankNames != value)
                {
                    _bankNames = value;
                    RaisePropertyChanged("BankNames");
                }
            }
        }

        /// <summary>
        /// Список возможных значений количества шагов
        /// </summary>
        public List<string> StepItems
        {
            get
            {
                // Builds a new list of the strings "1" to "20" on every read, so each binding
                // receives a fresh instance.
                List<string> t = new List<string>();
                for (int i = 1; i < 21; i++)
                {
                    t.Add(i.ToString());
                }
                return t;
            }
        }

        /// <summary>
        /// Количество шагов
        /// </summary>
        public int StepsCount
        {
            get
            {
                // Reads and writes _mdl directly, so this property throws NullReferenceException
                // until LoadFromModel has set the model.
                return _mdl.StepsCount;
            }
            set
            {
                // The comparison goes through the getter, so setting the value already stored
                // raises nothing.
                if (StepsCount != value)
                {
                    _mdl.StepsCount = value;
                    RaisePropertyChanged("StepsCount");
                }
            }
        }

        /// <summary>
        /// Предпусковое состояние
        /// </summary>
        public BankVM PredBank
        {
            get
            {
                return _predBank;
            }
            set
            {
                // Replacing the view model here does not move event subscriptions; handlers are
                // attached only in LoadFromModel.
                if (_predBank != value)
                {
                    _predBank = value;
                    RaisePropertyChanged("PredBank");
                }
            }
        }

        /// <summary>
        /// Стартовое состояние
        /// </summary>
        public BankVM StartBank
        {
            get
            {
                return _startBank;
            }
            set
            {
                if (_startBank != value)
                {
                    _startBank = value;
                    RaisePropertyChanged("StartBank");
                }
            }
        }

        /// <summary>
        /// Конечное состояние
        /// </summary>
        public BankVM StopBank
        {
            get
            {
                return _stopBank;
            }
            set
            {
                if (_stopBank != value)
                {
                    _stopBank = value;
                    RaisePropertyChanged("StopBank");
                }
            }
        }

        /// <summary>
        /// Состояние после окончания программы
        /// </summary>
        public BankVM PostBank
        {
            get
            {
                return _postBank;
            }
            set
            {
                if (_postBank != value)
                {
                    _postBank = value;
                    RaisePropertyChanged("PostBank");
                }
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Метод ввода параметров обработки
        /// </summary>
        /// <param name="procParams">Параметры обработки</param>
        public void SetProcessParams(ProcessParametersVM procParams)
        {
            // The same parameters are passed to each existing bank view model. LoadFromModel
            // creates new BankVMs without calling this method, so it has to be called again after
            // every load, including the rollback in OnExit.
            this.ProcParams = procParams;

            if (_predBank != null)
            {
                _predBank.SetProcessParams(this.ProcParams);
            }

            if (_startBank != null)
            {
                _startBank.SetProcessParams(this.ProcParams);
            }


            if (_stopBank != null)
            {
                _stopBank.SetProcessParams(this.ProcParams);
            }


            if (_postBank != null)
            {
                _postBank.SetProcessParams(this.ProcParams);
            }
        }

        /// <summary>
        /// печать
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Adds nothing to the base implementation.
            return base.ToString();
        }

        /// <summary>
        /// Подписка на событие изменения типа СТАРТОВОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStartBankTypeChanged(object sender, EventArgs e)
        {
            // When the start bank's type changes, the stop bank is set to the same type, so
            // GetRampBank finds the same kind of value lists in both ends. No handler copies the
            // type the other way, so a type chosen on the stop bank is not copied back.
            BankVM processBank = sender as BankVM;
            if (processBank == null)
            {
                return;
            }
            if (StopBank != null)
            {
                StopBank.Type = processBank.Type;
            }
        }

        /// <summary>
        /// Подписка на событие изменения СТАРТОВОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStartBankChanged(object sender, EventArgs e)
        {
            // Does the same as OnStartBankTypeChanged but is triggered by the start bank's general
            // Changed event, so any start bank change also re-applies its type to the stop bank.
            sender.GetType();
            BankVM processBank = sender as BankVM;
            if (processBank == null)
            {
                return;
            }
            if (StopBank != null)
            {
                StopBank.Type = processBank.Type;
            }
        }

        
        /// <summary>
        /// Подписка на событие изменения признака равенства неисправностей I/U СТАРТОВОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStartBankIsEqualsIUFaultsChanged(object sender, EventArgs e)
        {
            try
            {
                // Triggered by a fault inside the start bank; the matching stop bank fault is
                // found by its position in the start bank's list. If the fault is not in that
                // list, IndexOf returns -1, the indexer throws, and the exception is only logged.
                FaultVM sFault = sender as FaultVM;
                if (sFault == null || 
                    StopBank == null || 
                    StopBank.AnalogValues == null || 
                    StopBank.AnalogValues.FaultValues == null || 
                    StopBank.AnalogValues.FaultValues.FaultsList == null)
                {
                    return;
                }
                FaultVM eFault = StopBank.AnalogValues.FaultValues.FaultsList[StartBank.AnalogValues.FaultValues.FaultsList.IndexOf(sFault)];
                if (eFault == null)
                {
                    return;
                }
                // Writing only when the flags differ stops the two handlers from bouncing: if the
                // write raises the stop bank event, that handler finds both flags equal and does
                // nothing.
                if (sFault.IsEqualsIUFaults != eFault.IsEqualsIUFaults)
                {
                    eFault.IsEqualsIUFaults = sFault.IsEqualsIUFaults;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        
        /// <summary>
        /// Подписка на событие изменения признака равенства неисправностей I/U КОНЕЧНОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStopBankIsEqualsIUFaultsChanged(object sender, EventArgs e)
        {
            try
            {
                // Mirrors the start bank handler: a stop bank fault's flag is copied to the start
                // bank fault at the same list position.
                FaultVM eFault = sender as FaultVM;
                if (eFault == null || 
                    StartBank == null || 
                    StartBank.AnalogValues == null || 
                    StartBank.AnalogValues.FaultValues == null || 
                    StartBank.AnalogValues.FaultValues.FaultsList == null)
                {
                    return;
                }
                FaultVM sFault = StartBank.AnalogValues.FaultValues.FaultsList[StopBank.AnalogValues.FaultValues.FaultsList.IndexOf(eFault)];
                if (sFault == null)
                {
                    return;
                }
                if (eFault.IsEqualsIUFaults != sFault.IsEqualsIUFaults)
                {
                    sFault.IsEqualsIUFaults = eFault.IsEqualsIUFaults;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Подписка на событие изменения типа неисправности СТАРТОВОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStartBankFaultTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // Unlike the flag handlers, this one finds the counterpart fault through
                // FaultFromIndex using the fault's own Index rather than its list position; a null
                // result ends the handler.
                FaultIUVM sFault = sender as FaultIUVM;
                if (sFault == null || StopBank == null || StopBank.AnalogValues == null || StopBank.AnalogValues.FaultValues == null)
                {
                    return;
                }
                FaultIUVM eFault = StopBank.AnalogValues.FaultValues.FaultFromIndex(sFault.Index);
                if (eFault == null)
                {
                    return;
                }
                if (sFault.Type != eFault.Type)
                {
                    eFault.Type = sFault.Type;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Подписка на событие изменения типа неисправности КОНЕЧНОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStopBankFaultTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // Copies a stop bank fault's type back to the start bank, so fault types are kept
                // equal in both directions.
                FaultIUVM eFault = sender as FaultIUVM;
                if (eFault == null || StartBank == null || StartBank.AnalogValues == null || StartBank.AnalogValues.FaultValues == null)
                {
                    return;
                }
                FaultIUVM sFault = StartBank.AnalogValues.FaultValues.FaultFromIndex(eFault.Index);
                if (sFault == null)
                {
                    return;
                }
                if (eFault.Type != sFault.Type)
                {
                    sFault.Type = eFault.Type;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Подписка на событие изменения типа неисправности ZIConst СТАРТОВОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStartBankZIConstTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // The stop bank's ZIConst entry at the same list position as the changed start
                // entry receives its fault type; the null checks cover both banks before that
                // lookup.
                ZConstVM sValues = sender as ZConstVM;
                if (sValues == null ||
                    StartBank == null ||
                    StartBank.AnalogValues == null ||
                    StartBank.AnalogValues.ZIConstValues == null ||
                    StopBank == null ||
                    StopBank.AnalogValues == null ||
                    StopBank.AnalogValues.ZIConstValues == null)
                {
                    return;
                }
                ZConstVM eValues = StopBank.AnalogValues.ZIConstValues.ZList[StartBank.AnalogValues.ZIConstValues.ZList.IndexOf(sValues)];
                if (eValues == null)
                {
                    return;
                }
                if (sValues.FaultType != eValues.FaultType)
                {
                    eValues.FaultType = sValues.FaultType;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Подписка на событие изменения типа неисправности ZIConst КОНЕЧНОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStopBankZIConstTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // Reverse direction for ZIConst: the stop entry's fault type is copied to the
                // start entry at the same position.
                ZConstVM eValues = sender as ZConstVM;
                if (eValues == null ||
                    StartBank == null ||
                    StartBank.AnalogValues == null ||
                    StartBank.AnalogValues.ZIConstValues == null ||
                    StopBank == null ||
                    StopBank.AnalogValues == null ||
                    StopBank.AnalogValues.ZIConstValues == null)
                {
                    return;
                }
                ZConstVM sValues = StartBank.AnalogValues.ZIConstValues.ZList[StopBank.AnalogValues.ZIConstValues.ZList.IndexOf(eValues)];
                if (sValues == null)
                {
                    return;
                }
                if (eValues.FaultType != sValues.FaultType)
                {
                    sValues.FaultType = eValues.FaultType;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Подписка на событие изменения типа неисправности ZUConst СТАРТОВОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStartBankZUConstTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // Same position-based mirroring for the ZUConst list, from the start bank to the
                // stop bank.
                ZConstVM sValues = sender as ZConstVM;
                if (sValues == null ||
                    StartBank == null ||
                    StartBank.AnalogValues == null ||
                    StartBank.AnalogValues.ZUConstValues == null ||
                    StopBank == null ||
                    StopBank.AnalogValues == null ||
                    StopBank.AnalogValues.ZUConstValues == null)
                {
                    return;
                }
                ZConstVM eValues = StopBank.AnalogValues.ZUConstValues.ZList[StartBank.AnalogValues.ZUConstValues.ZList.IndexOf(sValues)];
                if (eValues == null)
                {
                    return;
                }
                if (sValues.FaultType != eValues.FaultType)
                {
                    eValues.FaultType = sValues.FaultType;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Подписка на событие изменения типа неисправности ZUConst КОНЕЧНОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStopBankZUConstTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // ZUConst mirroring from the stop bank back to the start bank.
                ZConstVM eValues = sender as ZConstVM;
                if (eValues == null ||
                    StartBank == null ||
                    StartBank.AnalogValues == null ||
                    StartBank.AnalogValues.ZUConstValues == null ||
                    StopBank == null ||
                    StopBank.AnalogValues == null ||
                    StopBank.AnalogValues.ZUConstValues == null)
                {
                    return;
                }
                ZConstVM sValues = StartBank.AnalogValues.ZUConstValues.ZList[StopBank.AnalogValues.ZUConstValues.ZList.IndexOf(eValues)];
                if (sValues == null)
                {
                    return;
                }
                if (eValues.FaultType != sValues.FaultType)
                {
                    sValues.FaultType = eValues.FaultType;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Подписка на событие изменения типа неисправности ZPerIConst СТАРТОВОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStartBankZPerIConstTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // Same position-based mirroring for the ZPerIConst list, from the start bank to
                // the stop bank.
                ZConstVM sValues = sender as ZConstVM;
                if (sValues == null ||
                    StartBank == null ||
                    StartBank.AnalogValues == null ||
                    StartBank.AnalogValues.ZPerIConstValues == null ||
                    StopBank == null ||
                    StopBank.AnalogValues == null ||
                    StopBank.AnalogValues.ZPerIConstValues == null)
                {
                    return;
                }
                ZConstVM eValues = StopBank.AnalogValues.ZPerIConstValues.ZList[StartBank.AnalogValues.ZPerIConstValues.ZList.IndexOf(sValues)];
                if (eValues == null)
                {
                    return;
                }
                if (sValues.FaultType != eValues.FaultType)
                {
                    eValues.FaultType = sValues.FaultType;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Подписка на событие изменения типа неисправности ZPerIConst КОНЕЧНОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStopBankZPerIConstTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // ZPerIConst mirroring from the stop bank back to the start bank.
                ZConstVM eValues = sender as ZConstVM;
                if (eValues == null ||
                    StartBank == null ||
                    StartBank.AnalogValues == null ||
                    StartBank.AnalogValues.ZPerIConstValues == null ||
                    StopBank == null ||
                    StopBank.AnalogValues == null ||
                    StopBank.AnalogValues.ZPerIConstValues == null)
                {
                    return;
                }
                ZConstVM sValues = StartBank.AnalogValues.ZPerIConstValues.ZList[StopBank.AnalogValues.ZPerIConstValues.ZList.IndexOf(eValues)];
                if (sValues == null)
                {
                    return;
                }
                if (eValues.FaultType != sValues.FaultType)
                {
                    sValues.FaultType = eValues.FaultType;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }


        /// <summary>
        /// Подписка на событие изменения типа неисправности ZPerUConst СТАРТОВОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStartBankZPerUConstTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // Same position-based mirroring for the ZPerUConst list, from the start bank to
                // the stop bank.
                ZConstVM sValues = sender as ZConstVM;
                if (sValues == null ||
                    StartBank == null ||
                    StartBank.AnalogValues == null ||
                    StartBank.AnalogValues.ZPerUConstValues == null ||
                    StopBank == null ||
                    StopBank.AnalogValues == null ||
                    StopBank.AnalogValues.ZPerUConstValues == null)
                {
                    return;
                }
                ZConstVM eValues = StopBank.AnalogValues.ZPerUConstValues.ZList[StartBank.AnalogValues.ZPerUConstValues.ZList.IndexOf(sValues)];
                if (eValues == null)
                {
                    return;
                }
                if (sValues.FaultType != eValues.FaultType)
                {
                    eValues.FaultType = sValues.FaultType;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Подписка на событие изменения типа неисправности ZPerUConst КОНЕЧНОГО банка
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnStopBankZPerUConstTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // ZPerUConst mirroring from the stop bank back to the start bank.
                ZConstVM eValues = sender as ZConstVM;
                if (eValues == null ||
                    StartBank == null ||
                    StartBank.AnalogValues == null ||
                    StartBank.AnalogValues.ZPerUConstValues == null ||
                    StopBank == null ||
                    StopBank.AnalogValues == null ||
                    StopBank.AnalogValues.ZPerUConstValues == null)
                {
                    return;
                }
                ZConstVM sValues = StartBank.AnalogValues.ZPerUConstValues.ZList[StopBank.AnalogValues.ZPerUConstValues.ZList.IndexOf(eValues)];
                if (sValues == null)
                {
                    return;
                }
                if (eValues.FaultType != sValues.FaultType)
                {
                    sValues.FaultType = eValues.FaultType;
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Подписка на событие выбора нового файла COMTRADE
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        private void OnOpenNewComtradeFile(object sender, EventArgs e)
        {
            sender.GetType();
            // Copies the sending BankVM's type to the stop bank, as OnStartBankTypeChanged does; a
            // sender that is not a BankVM is ignored.
            BankVM processBank = sender as BankVM;
            if (processBank == null)
            {
                return;
            }
            if (StopBank != null)
            {
                StopBank.Type = processBank.Type;
            }
        }

        /// <summary>
        /// Загрузить данные из модели
        /// </summary>
        /// <param name="mdl">Модель плавного изменения</param>
        public void LoadFromModel(Ramping mdl)
        {
            // _mdl is set before StepsCount, so the setter's getter already reads the new model;
            // both sides are then equal, and the assignment writes nothing and raises no
            // notification.
            _mdl = mdl;
            this.StepsCount = mdl.StepsCount;

            // Each BankVM is rebuilt from scratch and filled from its Bank model. PropertyChanged
            // is raised by hand because the backing fields are assigned directly rather than
            // through the properties.
            _predBank = new BankVM();
            if (_predBank != null)
            {
                _predBank.LoadFromModel(mdl.PredBank);
                RaisePropertyChanged("PredBank");
            }
            
            _startBank =  new BankVM();
            if (_startBank != null)
            {
                _startBank.LoadFromModel(mdl.StartBank);
                // Start bank events push the type, the fault flag, fault types and Z-list fault
                // types to the stop bank, and Changed re-applies the type as well.
                _startBank.TypeChanged += OnStartBankTypeChanged;
                _startBank.IsEqualsIUFaultsChanged += OnStartBankIsEqualsIUFaultsChanged;
                _startBank.FaultTypeChanged += OnStartBankFaultTypeChanged;
                _startBank.ZIConstFaultTypeChanged +=OnStartBankZIConstTypeChanged;
                _startBank.ZUConstFaultTypeChanged +=OnStartBankZUConstTypeChanged;
                _startBank.ZPerIConstFaultTypeChanged +=OnStartBankZPerIConstTypeChanged;
                _startBank.ZPerUConstFaultTypeChanged +=OnStartBankZPerUConstTypeChanged;
                _startBank.Changed += OnStartBankChanged;
                RaisePropertyChanged("StartBank");
            }
            
            _stopBank = new BankVM();
            if (_stopBank != null)
            {
                _stopBank.LoadFromModel(mdl.StopBank);
                // The stop bank gets only the fault-related subscriptions and no type
                // subscription, so types flow from start to stop while fault settings flow both
                // ways.
                _stopBank.IsEqualsIUFaultsChanged += OnStopBankIsEqualsIUFaultsChanged;
                _stopBank.FaultTypeChanged += OnStopBankFaultTypeChanged;
                _stopBank.ZIConstFaultTypeChanged += OnStopBankZIConstTypeChanged;
                _stopBank.ZUConstFaultTypeChanged += OnStopBankZUConstTypeChanged;
                _stopBank.ZPerIConstFaultTypeChanged += OnStopBankZPerIConstTypeChanged;
                _stopBank.ZPerUConstFaultTypeChanged += OnStopBankZPerUConstTypeChanged;
                RaisePropertyChanged("StopBank");
            }

            _postBank =  new BankVM();
            if (_postBank != null)
            {
                _postBank.LoadFromModel(mdl.PostBank);
                RaisePropertyChanged("PostBank");
            }


            // OnExit compares the current model with this object and, if the user answers No,
            // passes it back to this method, which then builds a new copy from it.
            this.modelSave = new Ramping(mdl);//Новая модель с типом Ramping = для того, чтобы не "заползло" Мдл!!! (!)
            //Назначить команды
            AssotiateCommands();
        }

        /// <summary>
        /// Ассоциирование команд с обработчиками
        /// </summary>
        private void AssotiateCommands()
        {
            // The commands are recreated on each load, and because each RelayCommand is a new
            // object, the setters raise PropertyChanged every time.
            OKCommand = new RelayCommand(OnOK);
            CancelCommand = new RelayCommand(OnCancel);
        }

        /// <summary>
        /// Обработчик команды нажатия на кнопку закрытия ОКНА с сохранением всех введенных значений
        /// </summary>
        /// <param name="param">Параметр, связанный с событием (не используется, поэтому null)</param>
        private void OnOK(object param)
        {
            // Marks the current state as saved by pointing modelSave at the object GetMdl returns,
            // which also pushes the bank view models into _mdl; the check in OnExit then compares
            // the current model with itself before closing.
            modelSave = GetMdl;
            OnExit(null);
        }

        /// <summary>
        /// Обработчик команды нажатия на кнопку закрытия ОКНА без сохранения всех введенных значений
        /// </summary>
        /// <param name="param">Параметр, связанный с событием (не используется, поэтому null)</param>
        private void OnCancel(object param)
        {
            // Cancel does not roll back by itself: OnExit prompts only when IsChangeData reports a
            // difference, and answering Yes there keeps the edits.
            OnExit(null);
        }
        
        /// <summary>
        /// Закрывает всплывающее окно
        /// </summary>
        /// <param name="param">CancelEventArgs = вызов из закрытия окна</param>
        public void OnExit(object param)
        {
            // With a null param, as from the OK and Cancel commands, the window is closed at the
            // end. With CancelEventArgs from a window-closing event the window is already closing,
            // and only a Cancel answer matters, because it sets Cancel to stop the close.
            if (IsChangeData)
            {
                // The prompt is owned by Parent, which must be a Window for the cast to succeed.
                // Yes keeps the current _mdl as it is, No reloads the saved copy, and Cancel
                // aborts.
                MessageBoxResult res = MessageBox.Show((Window)Parent, "Сохранить изменения в архив?", "", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);
                if (res == MessageBoxResult.Cancel)
                {
                    // Setting Cancel on the closing event keeps the window open; for a command
                    // call there is nothing to cancel, and the method simply returns without
                    // closing.
                    if (param is CancelEventArgs)
                    {
                        ((CancelEventArgs)param).Cancel = true;
                    }
                    //Ввод отменен - уходить со страницы нельзя - поэтому - return
                    return;
                }
                else if (res == MessageBoxResult.No)
                {
                    //результаты по ОТМЕНЕ, поэтому modelSave будет использоваться для того, чтобы вернуть все на место
                    LoadFromModel(modelSave);
                }
            }
            //Сработает кнопка закрывающая закладку, то есть и так уже закрыто окно (Cancel тоже закроет как Exit. . если Cancel не перехватить)
            if (param == null)
            {
                // OnCloseWindow comes from the base class and is reached after a Yes answer, a No
                // answer, or when the model is unchanged.
                OnCloseWindow();
            }
        }

        /// <summary>
        /// Закрытие редактора условий переходов
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="e">Аргумент события</param>
        public void OnCloseConditionWnd(object sender, EventArgs e)
        {
            
        }

        #endregion
    }
}
