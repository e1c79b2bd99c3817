/*
 * Presents an ordered list of setting banks (BankVM) for editing and keeps it in step with a Banks
 * model. LoadFromModel builds one BankVM per model bank, hooks its events, restores the saved
 * selection and subscribes to the list's CollectionChanged. From then on every insert or removal
 * runs OnBanksCollectionChanged. That handler renumbers the banks, rebuilds the number labels,
 * state assessments and time-assessment conditions, and recomputes the enabled-bank indexes and
 * the add, paste and delete flags. Commands copy, paste, add, delete and navigate banks, and
 * per-bank events are re-raised as this object's own. GetMdl writes the list back into the model
 * in display order, which XML export and the protocol rely on.
 */
using System;
using Sequencer.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Documents;

using Sequencer.Model;
using Sequencer.Helpers;

namespace Sequencer.ViewModel
{
    public class BanksVM : BaseVM
    {

        #region Commands

        /// <summary>
        /// Each command property raises PropertyChanged only when a different instance is assigned.
        /// AssotiateCommands assigns all twelve during LoadFromModel, so they stay null until the
        /// first load and get new instances on every reload.
        /// </summary>
        RelayCommand _copyBankCommand;
        public RelayCommand CopyBankCommand
        {
            get { return _copyBankCommand; }
            set
            {
                if (_copyBankCommand != value)
                {
                    _copyBankCommand = value;
                    RaisePropertyChanged("CopyBankCommand");
                }
            }
        }
        /// <summary>
        /// Bound to OnPastBankPred, which inserts the copied bank in front of the current one.
        /// </summary>
        RelayCommand _pasteBankPredActiveCommand;
        public RelayCommand PasteBankPredActiveCommand
        {
            get { return _pasteBankPredActiveCommand; }
            set
            {
                if (_pasteBankPredActiveCommand != value)
                {
                    _pasteBankPredActiveCommand = value;
                    RaisePropertyChanged("PasteBankPredActiveCommand");
                }
            }
        }
        /// <summary>
        /// Bound to OnPastBankPost, which inserts the copied bank right after the current one.
        /// </summary>
        RelayCommand _pasteBankPostActiveCommand;
        public RelayCommand PasteBankPostActiveCommand
        {
            get { return _pasteBankPostActiveCommand; }
            set
            {
                if (_pasteBankPostActiveCommand != value)
                {
                    _pasteBankPostActiveCommand = value;
                    RaisePropertyChanged("PasteBankPostActiveCommand");
                }
            }
        }
        /// <summary>
        /// Bound to OnAddBank, which appends a default bank at the end of the list.
        /// </summary>
        RelayCommand _addBankCommand;
        public RelayCommand AddBankCommand
        {
            get { return _addBankCommand; }
            set
            {
                if (_addBankCommand != value)
                {
                    _addBankCommand = value;
                    RaisePropertyChanged("AddBankCommand");
                }
            }
        }
        RelayCommand _addBankPredActiveCommand;
        public RelayCommand AddBankPredActiveCommand
        {
            get { return _addBankPredActiveCommand; }
            set
            {
                if (_addBankPredActiveCommand != value)
                {
                    _addBankPredActiveCommand = value;
                    RaisePropertyChanged("AddBankPredActiveCommand");
                }
            }
        }
        RelayCommand _addBankPostActiveCommand;
        public RelayCommand AddBankPostActiveCommand
        {
            get { return _addBankPostActiveCommand; }
            set
            {
                if (_addBankPostActiveCommand != value)
                {
                    _addBankPostActiveCommand = value;
                    RaisePropertyChanged("AddBankPostActiveCommand");
                }
            }
        }
        RelayCommand _deleteBankCommand;
        public RelayCommand DeleteBankCommand
        {
            get { return _deleteBankCommand; }
            set
            {
                if (_deleteBankCommand != value)
                {
                    _deleteBankCommand = value;
                    RaisePropertyChanged("DeleteBankCommand");
                }
            }
        }
        /// <summary>
        /// Bound to OnSetLinearSwitchings, which chains every bank to the position after it.
        /// </summary>
        RelayCommand _setLinearSwitchingsCommand;
        public RelayCommand SetLinearSwitchingsCommand
        {
            get { return _setLinearSwitchingsCommand; }
            set
            {
                if (_setLinearSwitchingsCommand != value)
                {
                    _setLinearSwitchingsCommand = value;
                    RaisePropertyChanged("SetLinearSwitchingsCommand");
                }
            }
        }
        /// <summary>
        /// The four navigation commands move SelectedBank to the first, previous, next or last
        /// position. Previous and next stop at the ends instead of wrapping.
        /// </summary>
        RelayCommand _selectFirstBank;
        public RelayCommand SelectFirstBank
        {
            get { return _selectFirstBank; }
            set
            {
                if (_selectFirstBank != value)
                {
                    _selectFirstBank = value;
                    RaisePropertyChanged("SelectFirstBank");
                }
            }
        }
        RelayCommand _selectPredBank;
        public RelayCommand SelectPredBank
        {
            get { return _selectPredBank; }
            set
            {
                if (_selectPredBank != value)
                {
                    _selectPredBank = value;
                    RaisePropertyChanged("SelectPredBank");
                }
            }
        }
        RelayCommand _selectNextBank;
        public RelayCommand SelectNextBank
        {
            get { return _selectNextBank; }
            set
            {
                if (_selectNextBank != value)
                {
                    _selectNextBank = value;
                    RaisePropertyChanged("SelectNextBank");
                }
            }
        }
        RelayCommand _selectLastBank;
        public RelayCommand SelectLastBank
        {
            get { return _selectLastBank; }
            set
            {
                if (_selectLastBank != value)
                {
                    _selectLastBank = value;
                    RaisePropertyChanged("SelectLastBank");
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Конструктор
        /// </summary>
        public BanksVM()
        {
            // Deletion is refused below the minimum of one bank. The upper bound comes from the
            // shared constant and gates adding and pasting. The conditions panel flag starts at
            // true.
            _minBanksCount = 1;
            _maxBanksCount = Constants.cstBankMaxCount;
            _copiedBank = null;
            this.IsExpandedConditions = true;
        }

        #endregion Constructor

        #region Public

        #region Properties

        /// <summary>
        /// Kept so that banks created later by the add and paste handlers get the same process
        /// parameters as the existing ones.
        /// </summary>
        ProcessParametersVM process_parameters;
        /// <summary>
        /// Установленные параметры процесса испытаний
        /// </summary>
        public ProcessParametersVM ProcParams
        {
            get { return process_parameters; }
            set
            {
                if (process_parameters != value)
                {
                    process_parameters = value;
                    RaisePropertyChanged("ProcParams");
                }
            }
        }

        /// <summary>
        /// Режим - полный/краткий вид набора уставок
        /// </summary>
        public bool IsExpandedTitles
        {
            get
            {
                // Stored in the model rather than in a field, so _mdl must be set by LoadFromModel
                // before this is read or written.
                return _mdl.IsExpandedTitles;
            }
            set
            {
                if (this.IsExpandedTitles != value)
                {
                    _mdl.IsExpandedTitles = value;
                    RaisePropertyChanged("IsExpandedTitles");
                }
            }
        }

        /// <summary>
        /// Флаг - Развернуты ли аналоговые уставки
        /// </summary>
        public bool IsExpandedAnalogValues
        {
            get
            {
                // The first bank's section flag serves as the list-wide value, here and in the two
                // properties below. The list must therefore hold at least one bank; reading with
                // an empty or unloaded list throws.
                return _banksList[0].AnalogValues.IsExpanded;
            }
            set
            {
                if (this.IsExpandedAnalogValues != value)
                {
                    _banksList[0].AnalogValues.IsExpanded = value;
                    RaisePropertyChanged("IsExpandedAnalogValues");
                }
            }
        }
        /// <summary>
        /// Флаг - Развернуты ли условия переключения
        /// </summary>
        public bool IsExpandedSwitchConditions
        {
            get
            {
                return _banksList[0].SwitchConditions.IsExpanded;
            }
            set
            {
                if (this.IsExpandedSwitchConditions != value)
                {
                    _banksList[0].SwitchConditions.IsExpanded = value;
                    RaisePropertyChanged("IsExpandedSwitchConditions");
                }
            }
        }
        /// <summary>
        /// Флаг - Развернуты ли условия проверки состояний
        /// </summary>
        public bool IsExpandedOutContactConditions
        {
            get
            {
                return _banksList[0].OutContConditions.IsExpanded;
            }
            set
            {
                if (this.IsExpandedOutContactConditions != value)
                {
                    _banksList[0].OutContConditions.IsExpanded = value;
                    RaisePropertyChanged("IsExpandedOutContactConditions");
                }
            }
        }

        /// <summary>
        /// Model backing the title, the expanded-titles flag and the bank list. It is replaced by
        /// LoadFromModel, and its bank list is rebuilt from the view models only when GetMdl is
        /// read.
        /// </summary>
        private Sequencer.Model.Banks _mdl;
        /// <summary>
        /// Модель набора групп уставок
        /// </summary>
        public Sequencer.Model.Banks Mdl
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
        /// ПРЕДСТАВЛЕНИЕ - МОДЕЛЬ
        /// </summary>
        public Sequencer.Model.Banks GetMdl
        {
            get
            {
                // Rebuilds the model list from the view models on every read. The old list is
                // cleared, each BankVM's model is taken in display order, and its Index is
                // rewritten to its position. Three banks therefore come out with indexes 0, 1 and
                // 2, whatever they held before.
                int i = 0;
                _mdl.BanksList.Clear();
                foreach (BankVM bank_vm in _banksList)
                {
                    Sequencer.Model.Bank bk = bank_vm.GetMdl;
                    bk.Index = i++;
                    _mdl.BanksList.Add(bk);
                }
                return _mdl;
            }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Title
        {
            get
            {
                return _mdl.Title;
            }
            set
            {
                if (this.Title != value)
                {
                    _mdl.Title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Bank number labels offered to the view. ResetBankNames fills it with one entry per bank
        /// followed by a trailing "--".
        /// </summary>
        public ObservableCollection<string> _bankNames;
        /// <summary>
        /// Имена групп уставок
        /// </summary>
        public ObservableCollection<string> BankNames
        {
            get { return _bankNames; }
            set
            {
                if (_bankNames != value)
                {
                    _bankNames = value;
                    RaisePropertyChanged("BankNames");
                    RaisePropertyChanged("BankNames");
                }
            }
        }

        /// <summary>
        /// Names of the bank-based time conditions, preceded by a "---" entry; rebuilt by
        /// ResetTimeAssessmentConditions whenever the labels are reset.
        /// </summary>
        private ObservableCollection<string> _timeAssessmentBankIndexes;
        /// <summary>
        /// Имена групп уставок для выбора во время оценки времени
        /// </summary>
        public ObservableCollection<string> TimeAssessmentBankIndexes
        {
            get { return _timeAssessmentBankIndexes; }
            set
            {
                if (_timeAssessmentBankIndexes != value)
                {
                    _timeAssessmentBankIndexes = value;
                    RaisePropertyChanged("TimeAssessmentBankIndexes");
                    RaisePropertyChanged("TimeAssessmentBankIndexes");
                }
            }
        }

        /// <summary>
        /// Bank-based conditions first, then two conditions per digital input; rebuilt together
        /// with the bank labels.
        /// </summary>
        private ObservableCollection<TimeAssessmentConditionVM> _timeAssessmentConditions;
        /// <summary>
        /// Условия для окончания оценки времени
        /// </summary>
        public ObservableCollection<TimeAssessmentConditionVM> TimeAssessmentConditions
        {
            get { return _timeAssessmentConditions; }
            set
            {
                if (_timeAssessmentConditions != value)
                {
                    _timeAssessmentConditions = value;
                    RaisePropertyChanged("TimeAssessmentConditions");
                    RaisePropertyChanged("TimeAssessmentConditions");
                }
            }
        }

        /// <summary>
        /// Each bank's StateAssessment in list order, collected by ResetStateAssessments.
        /// </summary>
        private ObservableCollection<StateAssessmentVM> _stateAssessments;
        /// <summary>
        /// Состояния при оценке состояния
        /// </summary>
        public ObservableCollection<StateAssessmentVM> StateAssessments
        {
            get { return _stateAssessments; }
            set
            {
                if (_stateAssessments != value)
                {
                    _stateAssessments = value;
                    RaisePropertyChanged("StateAssessments");
                    RaisePropertyChanged("StateAssessments");
                }
            }
        }

        /// <summary>
        /// Index values of banks whose IsEnabled is set. OnBankEnabledChanged recomputes it when a
        /// bank's enabled flag changes and after every list change.
        /// </summary>
        private List<int> _enabledBankIndexes;
        /// <summary>
        /// Уставки для завершения
        /// </summary>
        public List<int> EnabledBankIndexes
        {
            get { return _enabledBankIndexes; }
            set
            {
                if (_enabledBankIndexes != value)
                {
                    _enabledBankIndexes = value;
                    RaisePropertyChanged("EnabledBankIndexes");
                }
            }
        }

        /// <summary>
        /// A standalone flag with no link to the banks; the constructor starts it at true.
        /// </summary>
        private bool _isExpandedConditions;
        /// <summary>
        /// Последняя сохраненная ориентация окна условий
        /// </summary>
        public bool IsExpandedConditions
        {
            get { return _isExpandedConditions; }
            set
            {
                if (_isExpandedConditions != value)
                {
                    _isExpandedConditions = value;
                    RaisePropertyChanged("IsExpandedConditions");
                }
            }
        }
        
        /// <summary>
        /// Была ли скопирована уставка
        /// </summary>
        public bool IsBankCopied
        {
            get
            {
                // True as soon as OnCopyBank has stored a copy.
                return CopiedBank == null ? false : true;
            }
        }

        /// <summary>
        /// Минимальное количество уставок
        /// </summary>
        public int MinBanksCount
        {
            get { return _minBanksCount; }
            set
            {
                if (_minBanksCount != value)
                {
                    _minBanksCount = value;
                    RaisePropertyChanged("MinBanksCount");
                }
            }
        }
        /// <summary>
        /// Максимальное количество уставок
        /// </summary>
        public int MaxBanksCount
        {
            get { return _maxBanksCount; }
            set
            {
                if (_maxBanksCount != value)
                {
                    _maxBanksCount = value;
                    RaisePropertyChanged("MaxBanksCount");
                }
            }
        }
        /// <summary>
        /// Доступна ли вставка уставки из буфера
        /// </summary>
        public bool IsEnabledPastBank
        {
            get
            {
                // Paste needs both a copied bank and room for one more. With the list at
                // MaxBanksCount this is false even when a copy exists.
                return CopiedBank != null && _banksList.Count < MaxBanksCount;
            }
        }
        /// <summary>
        /// Доступно ли добавление уставки
        /// </summary>
        public bool IsEnabledAddBank
        {
            get
            {
                return _banksList.Count < MaxBanksCount;
            }
        }
        /// <summary>
        /// Доступно ли удаление уставки
        /// </summary>
        public bool IsEnabledDeleteBank
        {
            get
            {
                // With the default minimum of 1, deletion is offered only while two or more banks
                // exist.
                return _banksList.Count > MinBanksCount;
            }
        }

        /// <summary>
        /// Rebuilds the context menu after a language switch, because its captions are read from
        /// resourceDictionary when the menu is built.
        /// </summary>
        public override void SetLaguange()
        {
            base.SetLaguange();
            RaisePropertyChanged("BankContexMenu");
        }
        /// <summary>
        /// Контекстное меню уставки
        /// </summary>
        public ObservableCollection<object> BankContexMenu
        {
            get
            {
                try
                {
                    // The menu is rebuilt on every read and its IsEnabled values are taken at that
                    // moment. Code that changes the list or the clipboard must therefore raise
                    // BankContexMenu for the menu to follow, as OnCopyBank does. Without a
                    // resource dictionary, or if building fails, an empty menu is returned.
                    if (resourceDictionary == null)
                        return new ObservableCollection<object>();

                    return new ObservableCollection<object>()
                    {
                        new MenuItem(resourceDictionary["Copy"] as string)
                        {
                            // Each item gets a fresh RelayCommand on the same handlers that the
                            // command properties use.
                            Command = new RelayCommand(OnCopyBank)
                        },
                        new MenuItem(resourceDictionary["PastePred"] as string)
                        {
                            Command = new RelayCommand(OnPastBankPred),
                            IsEnabled = IsEnabledPastBank
                        },
                        new MenuItem(resourceDictionary["PastePost"] as string)
                        {
                            Command = new RelayCommand(OnPastBankPost),
                            IsEnabled = IsEnabledPastBank
                        },
                        new System.Windows.Controls.Separator(), 
                        new MenuItem(resourceDictionary["AddBank"] as string)
                        {
                            Command = new RelayCommand(OnAddBank),
                            IsEnabled = IsEnabledAddBank
                        },
                        new MenuItem(resourceDictionary["AddBankPredCurrent"] as string)
                        {
                            Command = new RelayCommand(OnAddBankPred),
                            IsEnabled = IsEnabledAddBank
                        },
                        new MenuItem(resourceDictionary["AddBankPostCurrent"] as string)
                        {
                            Command = new RelayCommand(OnAddBankPost),
                            IsEnabled = IsEnabledAddBank
                        },
                        new System.Windows.Controls.Separator(), 
                        new MenuItem(resourceDictionary["DeleteSelectedBanks"] as string)
                        {
                            Command = new RelayCommand(OnDeleteBank),
                            IsEnabled = IsEnabledDeleteBank
                        }
                    };
                }
                catch (Exception ex)
                {
                    RetBase.Log.Logging.LogWriteException(ex);
                    return new ObservableCollection<object>();
                }
            }
        }

        /// <summary>
        /// Position in this collection is the sequence order. ResetBankIndexes and ResetBankNames
        /// keep each bank's Index equal to its position.
        /// </summary>
        private ObservableCollection<BankVM> _banksList;
        /// <summary>
        /// Набор уставок
        /// </summary>
        public ObservableCollection<BankVM> BanksList
        {
            get { return _banksList; }
            set
            {
                if (_banksList != value)
                {
                    _banksList = value;
                    // Only the labels and derived lists are refreshed here. The bank event
                    // handlers and the CollectionChanged subscription are attached in
                    // LoadFromModel.
                    ResetBankNames();
                    RaisePropertyChanged("BanksList");
                    RaisePropertyChanged("BanksList");
                }
            }
        }

        /// <summary>
        /// Был ли выбран последний набор
        /// </summary>
        public bool IsSelectLastBank
        {
            get
            {
                // With no current bank, IndexOf gives -1, so this is true only for an empty list.
                // With three banks it is true when the selection is at position 2.
                return SelectedIndex == _banksList.Count - 1;
            }
        }

        /// <summary>
        /// Selects exactly one bank by comparing each bank's Index with bkIndex, so it relies on
        /// Index matching list position. NewBankSelected is raised afterwards with this object as
        /// sender.
        /// </summary>
        public void SelectOnlyThisBank(int bkIndex)
        {
            try
            {
                foreach (BankVM bk in _banksList)
                {
                    bk.IsSelected = bk.Index == bkIndex;
                }
                // Raised after every flag is written, so subscribers see the final selection.
                OnNewBankSelected(this, null);
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
            }
        }

        private int _selectedIndex;
        /// <summary>
        /// Индекс выбранной группы уставок
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                // Derived from the position of SelectedBank, not from the stored field. The result
                // is -1 when no bank is current or the current bank is no longer in the list.
                return _banksList.IndexOf(_selectedBank);
            }
            set
            {
                if (SelectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged("SelectedIndex");
                }
            }
        }

        private BankVM _selectedBank;
        /// <summary>
        /// Выбранная группа уставок
        /// </summary>
        public BankVM SelectedBank
        {
            get { return _selectedBank; }
            set
            {
                if (_selectedBank != value)
                {
                    // Null is ignored, so assigning null keeps the previous selection. In the add
                    // handlers, SelectedIndex therefore still points at the old bank after they
                    // assign null.
                    if (value == null)
                        return;
                    _selectedBank = value;
                    RaisePropertyChanged("SelectedBank");
                    // SelectedIndex and IsSelectLastBank are computed from _selectedBank, so they
                    // are announced together with it.
                    RaisePropertyChanged("SelectedIndex");
                    RaisePropertyChanged("IsSelectLastBank");
                    // Collapses any multi-selection to this single bank.
                    SelectOnlyThisBank(_banksList.IndexOf(_selectedBank));
                    RaisePropertyChanged("SelectedBank");
                }
            }
        }

        /// <summary>
        /// Обработчик события изменения выделения уставки
        /// </summary>
        /// <param name="sender">Уставка</param>
        /// <param name="e">Данные события</param>
        private void OnBankSelectChanged(object sender, EventArgs e)
        {
            try
            {
                // Ignores events that arrive before the list is loaded, and those from senders
                // that are not a BankVM.
                if (_banksList == null || _banksList.Count < 1)
                    return;
                BankVM bvm = sender as BankVM;
                if (bvm == null)
                    return;
                // Rebuilds the multi-selection from every bank's IsSelected flag, in list order.
                _selectedBanks = new ObservableCollection<BankVM>(from bk in _banksList where bk.IsSelected == true select bk);
                // A bank that has just become selected becomes current. If the sender was
                // deselected, the first bank still selected takes over, or position 0 when none is
                // left. The field is written directly because the SelectedBank setter would call
                // SelectOnlyThisBank and clear the other selections.
                if (bvm.IsSelected)
                    _selectedBank = bvm;
                else
                    _selectedBank = _selectedBanks == null || _selectedBanks.Count < 1 ? _banksList[0] : _selectedBanks[0];
                RaisePropertyChanged("SelectedBank");
                RaisePropertyChanged("SelectedIndex");
                RaisePropertyChanged("IsSelectLastBank");
                OnNewBankSelected(this, null);
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
            }
        }

        private ObservableCollection<BankVM> _selectedBanks;
        /// <summary>
        /// Выбранные группы уставок
        /// </summary>
        public ObservableCollection<BankVM> SelectedBanks
        {
            get { return _selectedBanks; }
            set
            {
                if (_selectedBanks != value)
                {
                    _selectedBanks = value;
                    RaisePropertyChanged("SelectedBanks");
                }
            }
        }

        /// <summary>
        /// A detached copy: it is not in the list and has no event handlers. Each paste builds a
        /// new BankVM from its model, so one copy can be pasted many times.
        /// </summary>
        private BankVM _copiedBank;
        /// <summary>
        /// Скопированная уставка
        /// </summary>
        public BankVM CopiedBank
        {
            get { return _copiedBank; }
            set
            {
                if (_copiedBank != value)
                {
                    _copiedBank = value;
                    RaisePropertyChanged("CopiedBank");
                }
            }
        }

        /// <summary>
        /// Преобразование в XElement
        /// </summary>
        public XElement GetXElement
        {
            get 
            {
                try
                {
                    // Reading GetMdl first brings the model's bank list up to date with the view
                    // models. On failure the exception is logged and null is returned.
                    return GetMdl.GetXElement;
                }
                catch (Exception ex)
                {
                    RetBase.Log.Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Контроль переключений групп уставок
        /// </summary>
        public System.Windows.Documents.Block Protocol
        {
            get
            {
                // Builds a flow-document section: a centered bold heading, then a one-column table
                // with one row per bank. Each cell holds that bank's own Protocol block.
                Section siUstavki = new Section();

                // заголовок "Последовательность:"
                siUstavki.Blocks.Add(new Paragraph(new Run("Последовательность:"))
                {
                    TextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    FontWeight = FontWeights.Bold
                });

                Table set_seq_table = new Table();
                // содержимое
                siUstavki.Blocks.Add(set_seq_table);

                TableRowGroup trg1 = new TableRowGroup();
                set_seq_table.RowGroups.Add(trg1);

                TableRow row1 = new TableRow();

                // Rows follow list order, so the printed sequence matches the order shown on
                // screen.
                for (int i = 0; i < _banksList.Count; i++)
                {
                    row1 = new TableRow();
                    trg1.Rows.Add(row1);
                    row1.Cells.Add(new TableCell(_banksList[i].Protocol));
                }

                return siUstavki;

            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Установить параметры процесса испытаний
        /// </summary>
        /// <param name="procParams">Установленные параметры процесса испытаний</param>
        public void SetProcessParams(ProcessParametersVM procParams)
        {
            // Stored first so that later adds and pastes reuse it. LoadFromModel does not pass
            // process parameters to the banks it creates, so call this after a load to give those
            // banks the current parameters.
            this.ProcParams = procParams;
            if (_banksList == null || _banksList.Count < 1)
                return;
            foreach (BankVM bank in _banksList)
                bank.SetProcessParams(procParams);
        }

        /// <summary>
        /// Инициализация видимой модели из базовой
        /// </summary>
        /// <param name="mdl">Инициализирующая модель</param>
        public void LoadFromModel(Banks mdl)
        {
            try
            {
                // The fields are written directly, bypassing the property setters, so no change
                // notifications fire until the end of the method.
                _mdl = mdl;
                _banksList = new ObservableCollection<BankVM>();
                // Labels are first built from the model's bank count, so they exist before any
                // bank view model is created. ResetBankNames replaces them once the list is
                // filled.
                ResetBankNamesFromModel();
                BankVM bankVM;
                foreach (Bank bank in mdl.BanksList)
                {
                    bankVM = new BankVM();
                    if (bankVM != null)
                    {
                        bankVM.LoadFromModel(bank); 
                        // Every bank gets the same six handlers, so its events reach this object.
                        AddEventHandlersToBank(bankVM);
                        _banksList.Add(bankVM);
                    }
                }
                ResetBankNames();
                if (_banksList != null && _banksList.Count > 0)
                {
                    // Restores the model's saved selection, falling back to the first bank when
                    // the saved index is past the end of the list.
                    _selectedBank = mdl.SelectedBankIndex < _banksList.Count ? _banksList[mdl.SelectedBankIndex] : _banksList[0];
                }
                AssotiateCommands();
                // Subscribed only after the list is filled, so the adds above do not trigger a
                // refresh for each bank. The direct call below runs the same refresh once; its
                // null arguments mean no RMS recalculation happens.
                _banksList.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnBanksCollectionChanged);
                OnBanksCollectionChanged(this, null);
                RaisePropertyChanged("BanksList");
                RaisePropertyChanged("IsExpandedTitles");
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
            }
            
        }


        #endregion Methods

        #region Events

        public event EventHandler NewBankSelected;
        /// <summary>
        /// Инициация события NewBankSelected
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Данные события</param>
        private void OnNewBankSelected(object sender, EventArgs e)
        {
            // Passes the given sender on. The name and change events below report this object
            // instead.
            if (NewBankSelected != null)
                NewBankSelected(sender, null);
        }

        public event EventHandler BankNameChanged;
        /// <summary>
        /// Инициация события BankNameChanged
        /// </summary>
        /// <param name="sender">Инициатор. Представление группы уставок <see cref="BanksVM"/>.</param>
        /// <param name="e">Данные события</param>
        private void OnBankNameChanged(object sender, EventArgs e)
        {
            // The sender is replaced by this object, so subscribers see the bank list rather than
            // the bank that changed.
            if (BankNameChanged != null)
                BankNameChanged(this, null);
        }

        public event EventHandler BankChanged;
        /// <summary>
        /// Инициация события BankChanged
        /// </summary>
        /// <param name="sender">Инициатор. Представление группы уставок <see cref="BanksVM"/>.</param>
        /// <param name="e">Данные события</param>
        private void OnBankChanged(object sender, EventArgs e)
        {
            // Also raised by OnBanksCollectionChanged after every list change, not only when a
            // single bank changes.
            if (BankChanged != null)
                BankChanged(this, null);
        }

        /// <summary>
        /// Событие завершения чтения осциллограмм
        /// </summary>
        public event EventHandler ComtradeFilesChanged;
        /// <summary>
        /// Инициация события ComtradeFileChanged
        /// </summary>
        /// <param name="sender">Инициатор. Представление группы уставок <see cref="BanksVM"/>.</param>
        /// <param name="e">Данные события</param>
        private void OnComtradeFilesChanged(object sender, EventArgs e)
        {
            if (ComtradeFilesChanged != null)
                ComtradeFilesChanged(this, null);
        }

        /// <summary>
        /// Событие изменения в группе уставок
        /// </summary>
        public event EventHandler StateAssesmentChanged;
        /// <summary>
        /// Инициализация события изменения группы уставок
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Данные события</param>
        private void OnStateAssesmentChanged(object sender, EventArgs e)
        {
            // Forwards both the sender and the event data unchanged.
            if (StateAssesmentChanged != null)
                StateAssesmentChanged(sender, e);
        }

        /// <summary>
        /// Обработчик события сохранения уставки
        /// Фиксирование списка активных уставок
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBankEnabledChanged(object sender, EventArgs e)
        {
            // Collects the Index values of enabled banks, so it depends on indexes already
            // matching positions. For four banks with only 0 and 2 enabled, the result is [0, 2].
            List<BankVM> bks = new List<BankVM>(_banksList);
            _enabledBankIndexes = (from bk in bks where bk.IsEnabled select bk.Index).ToList();
            RaisePropertyChanged("EnabledBankIndexes");
        }

        /// <summary>
        /// Добавление обработчиков событий в уставку
        /// </summary>
        /// <param name="bkVM">Группа уставок</param>
        private void AddEventHandlersToBank(BankVM bkVM)
        {
            // Connects every event this class listens to on a bank. The add, paste and load paths
            // all call it before the bank enters the list.
            bkVM.EnabledChanged += new EventHandler(OnBankEnabledChanged);
            bkVM.NameChanged += new EventHandler(OnBankNameChanged);
            bkVM.SelectedChanged += new EventHandler(OnBankSelectChanged);
            bkVM.Changed += new EventHandler(OnBankChanged);
            bkVM.ComtradeFilesChanged += new EventHandler(OnComtradeFilesChanged);
            bkVM.StateAssesmentChanged += new EventHandler(OnStateAssesmentChanged);
        }

        #region EventHandlers

        #region BanksListChanged

        /// <summary>
        /// Обработчик события изменения группы уставок
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBanksCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Indexes are renumbered first, since the labels, the enabled indexes and
                // selection matching all read Index.
                ResetBankIndexes();
                ResetBankNames();
                OnBankEnabledChanged(this, null);
                OnBankChanged(this, null);

                if (e != null)
                {
                    // Newly inserted banks recalculate their RMS values. Manual calls pass null
                    // and skip this step.
                    if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                    {
                        foreach (var item in e.NewItems)
                        {
                            ((BankVM)item).RecalcRMSValues();
                        }
                    }
                }

                // These flags depend on the bank count, so they are announced again after every
                // change.
                RaisePropertyChanged("IsEnabledPastBank");
                RaisePropertyChanged("IsEnabledAddBank");
                RaisePropertyChanged("IsEnabledDeleteBank");
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
            }
        }

        /// <summary>
        /// Установка индексов банковых групп после изменения коллекции
        /// </summary>
        private void ResetBankIndexes()
        {
            // Also raises IndexPlusOne on each bank, so number displays bound to it follow the new
            // position.
            for (int i = 0; i < _banksList.Count; i++)
            {
                _banksList[i].Index = i;
                _banksList[i].RaisePropertyChanged("IndexPlusOne");
            }
        }
        /// <summary>
        /// Обновление номеров групп уставок по модели
        /// </summary>
        private void ResetBankNamesFromModel()
        {
            try
            {
                // Labels come from the model's bank count: a model with three banks gives "1",
                // "2", "3", "--".
                List<string> bnks = new List<string>();
                for (int i = 0; i < _mdl.BanksList.Count; i++)
                {
                    bnks.Add((i + 1).ToString());
                }
                bnks.Add("--");
                _bankNames = new ObservableCollection<string>(bnks);
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
            }
        }
        /// <summary>
        /// Обновление номеров групп уставок
        /// </summary>
        private void ResetBankNames()
        {
            try
            {
                List<string> bnks = new List<string>();
                for (int i = 0; i < _banksList.Count; i++)
                {
                    // Index is set before IndexPlusOne is read, so each label reflects the bank's
                    // current position.
                    _banksList[i].Index = i;
                    bnks.Add(_banksList[i].IndexPlusOne.ToString());
                }
                bnks.Add("--");
                // Assigning through the property raises BankNames. State assessments and time
                // conditions are rebuilt right after because they depend on the same list.
                this.BankNames = new ObservableCollection<string>(bnks);
                ResetStateAssessments();
                ResetTimeAssessmentConditions();
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
            }
            
        }

        /// <summary>
        /// Обновление условий окончания оценки времени
        /// </summary>
        private void ResetTimeAssessmentConditions()
        {
            try
            {
                List<TimeAssessmentConditionVM> conds = new List<TimeAssessmentConditionVM>();
                for (int i = 0; i < _banksList.Count; i++)
                {
                    // Creates one bank-based condition per position, with first argument 1 and the
                    // bank's position. Their names, after a leading "---" entry, form
                    // TimeAssessmentBankIndexes.
                    conds.Add(new TimeAssessmentConditionVM(new TimeAssessmentCondition(1, i)));
                }
                _timeAssessmentBankIndexes = new ObservableCollection<string>((from cnd in conds select cnd.Name));
                _timeAssessmentBankIndexes.Insert(0, "---");

                // Adds two conditions per digital input of WorkingRetoms[0], one with third
                // argument 0 and one with 1. With three banks and four inputs, the list holds 3 +
                // 8 = 11 conditions and the names list holds 4 entries. If this step fails, the
                // names are already replaced while TimeAssessmentConditions keeps its previous
                // value.
                for (int i = 0; i < _mdl.Retom.WorkingRetoms[0].RetomDigitalInputs.Count; i++)
                {
                    conds.Add(new TimeAssessmentConditionVM(new TimeAssessmentCondition(2, i, 0)));
                    conds.Add(new TimeAssessmentConditionVM(new TimeAssessmentCondition(2, i, 1)));
                }

                TimeAssessmentConditions = new ObservableCollection<TimeAssessmentConditionVM>(conds);
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
            }
            
        }

        /// <summary>
        /// Clears results on every bank without rebuilding the StateAssessments list.
        /// </summary>
        public void ResetStateAssessmentsResults()
        {
            foreach (BankVM bank in _banksList)
            {
                bank.StateAssessment.ResOfCycles = null;
            }
        }

        /// <summary>
        /// Обновление условий окончания оценки состояний
        /// </summary>
        private void ResetStateAssessments()
        {
            try
            {
                List<StateAssessmentVM> stAss = new List<StateAssessmentVM>();
                foreach (BankVM bank in _banksList)
                {
                    // Each assessment takes its bank's name, and previous results are cleared
                    // whenever the list is rebuilt.
                    bank.StateAssessment.Name = bank.Name;
                    bank.StateAssessment.ResOfCycles = null;
                    stAss.Add(bank.StateAssessment);
                }
                // Assigned through the property so the view is notified.
                StateAssessments = new ObservableCollection<StateAssessmentVM>(stAss);
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
            }
        }

        #endregion BanksListChanged

        #region Banks methods

        /// <summary>
        /// Назначение комманд
        /// </summary>
        private void AssotiateCommands()
        {
            // Creates new instances on each call. The setters raise PropertyChanged, so bound
            // controls pick up the replacements after a reload.
            this.CopyBankCommand = new RelayCommand(OnCopyBank);
            this.PasteBankPredActiveCommand = new RelayCommand(OnPastBankPred);
            this.PasteBankPostActiveCommand = new RelayCommand(OnPastBankPost);
            this.AddBankCommand = new RelayCommand(OnAddBank);
            this.AddBankPredActiveCommand = new RelayCommand(OnAddBankPred);
            this.AddBankPostActiveCommand = new RelayCommand(OnAddBankPost);
            this.SetLinearSwitchingsCommand = new RelayCommand(OnSetLinearSwitchings);
            this.DeleteBankCommand = new RelayCommand(OnDeleteBank);

            this.SelectFirstBank = new RelayCommand(OnSelectFirstBank);
            this.SelectPredBank = new RelayCommand(OnSelectPredBank);
            this.SelectNextBank = new RelayCommand(OnSelectNextBank);
            this.SelectLastBank = new RelayCommand(OnSelectLastBank);
        }

        /// <summary>
        /// Добавление условия изменения уставки
        /// </summary>
        public void AddRamping(RampingVM ramping)
        {
            // Ramping banks are inserted into the model right after the current bank, and GetBanks
            // receives that start position: with the selection at 2, the new banks start at
            // position 3. The insertion works on _mdl.BanksList as last loaded or rebuilt by
            // GetMdl. The whole view model is then reloaded from it, which also reassigns the
            // commands.
            _mdl.BanksList.InsertRange(this.SelectedIndex + 1, ramping.GetBanks(this.SelectedIndex + 1));
            this.LoadFromModel(_mdl);
        }

        #region Commands handlers
        /// <summary>
        /// Копирование уставки
        /// </summary>
        /// <param name="parameter"></param>
        public void OnCopyBank(object parameter)
        {
            // Needs a current bank. The copy is a new Bank built from that bank's model, loaded
            // into a detached BankVM.
            if (SelectedBank == null)
                return;
            CopiedBank = new BankVM();
            if (CopiedBank != null)
                CopiedBank.LoadFromModel(new Bank(SelectedBank.GetMdl));
            // Raised so the context menu, the paste flag and the copy indicator reflect the new
            // clipboard state.
            RaisePropertyChanged("BankContexMenu");
            RaisePropertyChanged("IsEnabledPastBank");
            RaisePropertyChanged("IsBankCopied");
        }
        /// <summary>
        /// Вставка уставки из буфера до выделенной
        /// </summary>
        /// <param name="parameter"></param>
        public void OnPastBankPred(object parameter)
        {
            if (CopiedBank == null)
                return;
            BankVM bankVM = new BankVM();
            if (bankVM != null)
            {
                // A new BankVM is built from the copy's model on each paste and wired with process
                // parameters and handlers like any other bank.
                bankVM.LoadFromModel(new Bank(CopiedBank.Mdl));
                bankVM.SetProcessParams(ProcParams);
                AddEventHandlersToBank(bankVM);
                // Inserting at the current position places the paste in front of the current bank.
                // The insert fires CollectionChanged, which renumbers and refreshes everything,
                // and the pasted bank then becomes current.
                _banksList.Insert(SelectedIndex, bankVM);
                SelectedBank = bankVM;
            }
        }
        /// <summary>
        /// Вставка уставки из буфера после выделенной
        /// </summary>
        /// <param name="parameter"></param>
        public void OnPastBankPost(object parameter)
        {
            if (CopiedBank == null)
                return;
            BankVM bankVM = new BankVM();
            if (bankVM != null)
            {
                bankVM.LoadFromModel(new Bank(CopiedBank.Mdl));
                bankVM.SetProcessParams(ProcParams);
                AddEventHandlersToBank(bankVM);
                // Position plus one puts the paste right after the current bank: with the
                // selection at 2, it lands at 3.
                _banksList.Insert(SelectedIndex + 1, bankVM);
                SelectedBank = bankVM;
            }
        }
        /// <summary>
        /// Добавить уставку в конец
        /// </summary>
        /// <param name="parameter"></param>
        public void OnAddBank(object parameter)
        {
            // The commands are created with only a handler, so the limit is tested here. A message
            // from the resources explains the refusal.
            if (_banksList.Count >= MaxBanksCount)
            {
                MessageBox.Show((resourceDictionary["CanNotAddMoreBanks"] as string));
                return;
            }

            // The setter ignores null, so the current selection stays as it was.
            SelectedBank = null;
            // The new bank starts from the first bank's model and is then reset: type 0, time 1,
            // default analog values, no contact conditions and the user switch condition off. This
            // needs at least one existing bank.
            Bank bk = new Bank(_banksList[0].GetMdl, _banksList.Count);
            bk.Type = 0;
            bk.Time = 1;
            bk.SetDefaultAnalogValues();
            bk.DeleteContacsConditions();
            bk.SwitchConditions.UserSwitchCondition.IsEnabled = false;
            BankVM bankVM = new BankVM();
            if (bankVM != null)
            {
                bankVM.LoadFromModel(bk);
                bankVM.SetProcessParams(ProcParams);
                AddEventHandlersToBank(bankVM);
                // Appending fires CollectionChanged, which renumbers the list and recalculates the
                // new bank's RMS values before the bank is selected.
                _banksList.Add(bankVM);
                SelectedBank = bankVM;
            }
        }
        /// <summary>
        /// Добавить уставку перед текущей
        /// </summary>
        /// <param name="parameter"></param>
        public void OnAddBankPred(object parameter)
        {
            if (_banksList.Count >= MaxBanksCount)
            {
                MessageBox.Show((resourceDictionary["CanNotAddMoreBanks"] as string));
                return;
            }
            SelectedBank = null;
            Bank bk = new Bank(_banksList[0].GetMdl, _banksList.Count);
            bk.Type = 0;
            bk.Time = 1;
            bk.SetDefaultAnalogValues();
            bk.DeleteContacsConditions();
            bk.SwitchConditions.UserSwitchCondition.IsEnabled = false;
            BankVM bankVM = new BankVM();
            if (bankVM != null)
            {
                bankVM.LoadFromModel(bk);
                bankVM.SetProcessParams(ProcParams);
                AddEventHandlersToBank(bankVM);
                // Inserted at the current position, so the new bank ends up before the one that
                // was current. SelectedIndex is still valid because the null assignment above left
                // the selection unchanged.
                _banksList.Insert(SelectedIndex, bankVM);
                SelectedBank = bankVM;
            }
        }
        /// <summary>
        /// Добавить уставку после текущей
        /// </summary>
        /// <param name="parameter"></param>
        public void OnAddBankPost(object parameter)
        {
            if (_banksList.Count >= MaxBanksCount)
            {
                MessageBox.Show((resourceDictionary["CanNotAddMoreBanks"] as string));
                return;
            }
            // Target position right after the current bank: with the selection at 1, the new bank
            // goes to 2.
            int ind = SelectedIndex + 1;
            _bankNames.Insert(ind, (ind + 1).ToString());
            SelectedBank = null;
            // Here the second argument is the target position, where OnAddBank passes the list
            // count.
            Bank bk = new Bank(_banksList[0].GetMdl, SelectedIndex + 1);
            bk.Type = 0;
            bk.Time = 1;
            bk.SetDefaultAnalogValues();
            bk.DeleteContacsConditions();
            bk.SwitchConditions.UserSwitchCondition.IsEnabled = false;
            BankVM bankVM = new BankVM();
            if (bankVM != null)
            {
                bankVM.LoadFromModel(bk);
                bankVM.SetProcessParams(ProcParams);
                AddEventHandlersToBank(bankVM);
                _banksList.Insert(SelectedIndex + 1, bankVM);
                SelectedBank = bankVM;
            }
        }

        /// <summary>
        /// Установить все группы уставок друг за другом
        /// </summary>
        /// <param name="parameter"></param>
        public void OnSetLinearSwitchings(object parameter)
        { 
            // Chains the banks in list order: each bank's time, user and contact conditions all
            // point to its position plus one. With three banks, 0 points to 1, 1 to 2, and 2 to 3,
            // which is the position of the trailing "--" entry in BankNames.
            foreach(BankVM bk in _banksList)
            {
                int befTime = _banksList.IndexOf(bk) + 1;
                bk.SwitchConditions.TimeSwitchCondition.NextBankIndex = befTime;
                bk.SwitchConditions.UserSwitchCondition.NextBankIndex = befTime;
                foreach (ContactSwitchConditionVM cc in bk.SwitchConditions.ContactSwitchConditions)
                {
                    cc.NextBankIndex = befTime;
                }
            }
        }

        /// <summary>
        /// Удаление уставки(ок)
        /// </summary>
        /// <param name="parameter"></param>
        public void OnDeleteBank(object parameter)
        {
            try
            {
                // Refuses when only one bank exists or every bank is selected, so deletion leaves
                // at least one bank.
                if (_banksList.Count < 2 || _selectedBanks.Count == _banksList.Count)
                {
                    MessageBox.Show((resourceDictionary["SetMustHaveOneBank"] as string), (resourceDictionary["Attention"] as string), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // A BankVM parameter deletes just that bank; without one, every selected bank is
                // deleted.
                if (parameter != null)
                {
                    BankVM bk = parameter as BankVM;
                    if (bk != null)
                    {
                        int ind = _banksList.IndexOf(bk);
                        // The handler is detached during removal, so the refresh runs once by the
                        // explicit call at the end instead of once per removed bank.
                        _banksList.CollectionChanged -= OnBanksCollectionChanged;
                        _banksList.Remove(bk);
                        // The bank that moved into the freed position becomes current, or the new
                        // last bank if the removed one was last: removing position 4 of 5 selects
                        // position 3.
                        SelectedBank = ind < _banksList.Count ? _banksList[ind] : _banksList[_banksList.Count - 1];
                        _banksList.CollectionChanged += OnBanksCollectionChanged;
                    }
                }
                else
                {
                    if (_selectedBanks == null || _selectedBanks.Count < 1)
                        return;
                    // The position of the first selected bank becomes the new selection after
                    // removal. Deleting positions 1 and 2 of five leaves three banks and selects
                    // the one now at 1, formerly at 3.
                    int ind = _banksList.IndexOf(SelectedBanks[0]);
                    _banksList.CollectionChanged -= OnBanksCollectionChanged;
                    foreach (BankVM bk in _selectedBanks)
                    {
                        _banksList.Remove(bk);
                    }
                    SelectedBank = ind < _banksList.Count ? _banksList[ind] : _banksList[_banksList.Count - 1];
                    _banksList.CollectionChanged += OnBanksCollectionChanged;
                }
                // One refresh after all removals renumbers the banks and rebuilds the labels,
                // assessments and flags.
                OnBanksCollectionChanged(this, null);
            }
            catch (Exception ex)
            {
                RetBase.Log.Logging.LogWriteException(ex);
            }
            
        }

        /// <summary>
        /// Выбор первой уставки
        /// </summary>
        /// <param name="parameter"></param>
        public void OnSelectFirstBank(object parameter)
        {
            // Assumes a non-empty list; the setter does nothing if the first bank is already
            // current.
            SelectedBank = _banksList[0];
        }

        /// <summary>
        /// Выбор предыдущей уставки
        /// </summary>
        /// <param name="parameter"></param>
        public void OnSelectPredBank(object parameter)
        {
            int ind = _banksList.IndexOf(SelectedBank);
            ind--;
            // Stops at the first bank rather than wrapping.
            if (ind < 0)
                return;
            SelectedBank = _banksList[ind];
        }
        /// <summary>
        /// Выбор следующей уставки
        /// </summary>
        /// <param name="parameter"></param>
        public void OnSelectNextBank(object parameter)
        {
            int ind = _banksList.IndexOf(SelectedBank);
            ind++;
            // Stops at the last bank rather than wrapping.
            if (ind >= _banksList.Count)
                return;
            SelectedBank = _banksList[ind];
        }
        /// <summary>
        /// Выбор последней уставки
        /// </summary>
        /// <param name="parameter"></param>
        public void OnSelectLastBank(object parameter)
        {
            // Assumes a non-empty list, like OnSelectFirstBank.
            SelectedBank = _banksList[_banksList.Count - 1];
        }
        #endregion Commands handlers

        #endregion Banks methods
        #endregion EventHandlers

        #endregion Events

        #region Variables

        /// <summary>
        /// Lower limit read by IsEnabledDeleteBank; set to 1 in the constructor.
        /// </summary>
        private int _minBanksCount;
        /// <summary>
        /// Upper limit read by the add and paste flags and tested by the add handlers before
        /// inserting.
        /// </summary>
        private int _maxBanksCount;

        #endregion Variables

        #endregion Public
    }
}
