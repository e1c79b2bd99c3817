/*
 * Backs a protocol view: it holds flags that switch editing of each report section on or off,
 * links to the sequence view model, and collections for output banks and device events. Until
 * AssotiateCommands runs, PrintCommand is null. The command hands a FlowDocument to OnPrint, which
 * sizes its pages to the chosen printer and writes them asynchronously as XPS, then calls
 * OnChanged when writing completes. ArchiveName and IsExistProtocol read through to the sequence
 * view model and fall back to empty or false when none is set. The static helpers copy
 * FlowDocument content by round-tripping it through an in-memory XamlPackage stream.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Xps;
using Forms = System.Windows.Forms;
using Sequencer.Helpers;
using Sequencer.Model;
using RetBase.Log;
using System.Printing;

namespace Sequencer.ViewModel
{
    public class ProtocolVM : BaseVM
    {
		private string strPath;

		private SeqVM _seqVM;

		/// <summary>
		/// Native shell call that shortens a path with an ellipsis so it fits a given number of
		/// characters; dwFlags must be zero.
		/// </summary>
		[DllImport("shlwapi.dll", EntryPoint = "PathCompactPathEx", CharSet = CharSet.Auto)]
		private static extern bool PathCompactPathEx([Out] StringBuilder pszOut, string szPath, int cchMax, int dwFlags);
		
		/// <summary>
		/// The buffer gets a capacity of length characters, and cchMax counts the terminating null.
		/// With length 20, for example, the result is at most 19 visible characters, with middle
		/// components replaced by "...".
		/// </summary>
		private static string PathShortener(string path, int length)
		{
			StringBuilder sb = new StringBuilder(length);
			PathCompactPathEx(sb, path, length, 0);
			return sb.ToString();
		}

		/// <summary>
		/// Stays null until AssotiateCommands assigns it.
		/// </summary>
		RelayCommand _printCommand;

		public RelayCommand PrintCommand
		{
			get
			{
				return _printCommand;
			}
			set
			{
				if (_printCommand != value)
				{
					_printCommand = value;
					RaisePropertyChanged("PrintCommand");
				}
			}
		}

		#region Конструктор

		/// <summary>
		/// Every section starts editable and the test parameters start hidden.
		/// </summary>
		public ProtocolVM()
        {
			IsEnabledFileName = true;
			IsEnabledTitle = true;
			IsEnabledBanks = true;
			IsEnabledResults = true;
			IsEnabledStateAssesments = true;
			IsEnabledTimeAssesments = true;
			IsEnabledComments = true;
			IsEnabledSummary = true;
			IsTestParamsVisibled = false;

			// Builds a folder under the user's roaming application data.
			strPath =
				Path.Combine(Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData),
								"Ralvevel", "Sequencer");

			// Defaults to a file under the executable's folder, joined with a backslash rather
			// than Path.Combine.
			_archiveFileName = Forms.Application.StartupPath + @"\Sequencer\Prot.xml";
			// These are created here so bindings find objects rather than null on first load;
			// Zones is left null until assigned.
			_banksPredOut = new BanksVM();
			_banksPostOut = new BankSwitchings();
			_events = new RetomEvents();
		}
		#endregion

		#region Properties
		private bool _isEnabledFileName;
		/// <summary>
		/// Возможность изменения имени файла
		/// </summary>
		public bool IsEnabledFileName
		{
			get { return _isEnabledFileName; }
			set
			{
				if (_isEnabledFileName != value)
				{
					_isEnabledFileName = value;
					RaisePropertyChanged("IsEnabledFileName");
				}
			}
		}

		public string ArchiveName
		{
			get {
                // Derived from the sequence view model, so it has no backing field and falls back
                // to an empty string when SeqVM is unset.
                return (_seqVM != null) ? _seqVM.ArchiveName : string.Empty;
            }
		}

		private bool _isEnabledTitle;
		/// <summary>
		/// Возможность изменения титульного листа
		/// </summary>
		public bool IsEnabledTitle
		{
			get { return _isEnabledTitle; }
			set
			{
				if (_isEnabledTitle != value)
				{
					_isEnabledTitle = value;
					RaisePropertyChanged("IsEnabledTitle");
				}
			}
		}
		private bool _isEnabledBanks;
		/// <summary>
		/// Возможность изменения выходных цепей
		/// </summary>
		public bool IsEnabledBanks
		{
			get { return _isEnabledBanks; }
			set
			{
				if (_isEnabledBanks != value)
				{
					_isEnabledBanks = value;
					RaisePropertyChanged("IsEnabledBanks");
				}
			}
		}

		private bool _isEnabledResults;
		/// <summary>
		/// Возможность изменения результатов испытаний
		/// </summary>
		public bool IsEnabledResults
		{
			get { return _isEnabledResults; }
			set
			{
				if (_isEnabledResults != value)
				{
					_isEnabledResults = value;
					RaisePropertyChanged("IsEnabledResults");
				}
			}
		}
		private bool _isEnabledStateAssesments;

		/// <summary>
		/// Возможность изменения оценки состояния
		/// </summary>
		public bool IsEnabledStateAssesments
		{
			get { return _isEnabledStateAssesments; }
			set
			{
				if (_isEnabledStateAssesments != value)
				{
					_isEnabledStateAssesments = value;
					RaisePropertyChanged("IsEnabledStateAssesments");
				}
			}
		}
		private bool _isEnabledTimeAssesments;

		/// <summary>
		/// Возможность изменения оценки времени
		/// </summary>
		public bool IsEnabledTimeAssesments
		{
			get { return _isEnabledTimeAssesments; }
			set
			{
				if (_isEnabledTimeAssesments != value)
				{
					_isEnabledTimeAssesments = value;
					RaisePropertyChanged("IsEnabledTimeAssesments");
				}
			}
		}
		private bool _isEnabledComments;
		/// <summary>
		/// Возможность изменения cекции комментариев
		/// </summary>
		public bool IsEnabledComments
		{
			get { return _isEnabledComments; }
			set
			{
				if (_isEnabledComments != value)
				{
					_isEnabledComments = value;
					RaisePropertyChanged("IsEnabledComments");
				}
			}
		}
		private bool _isEnabledSummary;

		/// <summary>
		/// Возможность изменения итогов испытаний
		/// </summary>
		public bool IsEnabledSummary
		{
			get { return _isEnabledSummary; }
			set
			{
				if (_isEnabledSummary != value)
				{
					_isEnabledSummary = value;
					RaisePropertyChanged("IsEnabledSummary");
				}
			}
		}

		private bool _isTestParamsVisibled;
		/// <summary>
		/// Видимость параметров испытаний
		/// </summary>
		public bool IsTestParamsVisibled
		{
			get { return _isTestParamsVisibled; }
			set
			{
				if (_isTestParamsVisibled != value)
				{
					_isTestParamsVisibled = value;
					RaisePropertyChanged("IsTestParamsVisibled");
				}
			}
		}

		private ObservableCollection<string> _zones;
		/// <summary>
		/// Зоны 
		/// </summary>
		public ObservableCollection<string> Zones
		{
			get { return _zones; }
			set
			{
				if (_zones != value)
				{
					_zones = value;
					RaisePropertyChanged("Zones");

				}
			}
		}
		/// <summary>
		/// ВМ последовательности
		/// </summary>
		public SeqVM SeqVM
		{
			get {return _seqVM; }
			set
			{
				if (_seqVM != value)
				{
					_seqVM = value;
					// ArchiveName is computed from _seqVM, so its change is raised here so that
					// bindings re-read it when the sequence view model is swapped.
					RaisePropertyChanged("ArchiveName");
					RaisePropertyChanged("SeqVM");
				}
			}
		}
		/// <summary>
		/// Выходные цепи до испытаний
		/// </summary>
		public BanksVM BanksPredOut
		{
			get { return _banksPredOut; }
			set
			{
				if (_banksPredOut != value)
				{
					_banksPredOut = value;
					RaisePropertyChanged("BanksPredOut");
				}
			}
		}
		/// <summary>
		/// Выходные цепи после испытаний
		/// </summary>
		public BankSwitchings BanksPostOut
		{
			get { return _banksPostOut; }
			set
			{
				if (_banksPostOut != value)
				{
					_banksPostOut = value;
					RaisePropertyChanged("BanksPostOut");
				}
			}
		}

		/// <summary>
		/// Лог событий Ретома
		/// </summary>
		public RetomEvents Events
		{
			get { return _events; }
			set
			{
				if (_events != value)
				{
					_events = value;
					RaisePropertyChanged("Events");
				}
			}
		}

		public bool IsExistProtocol
		{
			// False whenever no sequence view model is attached.
			get { return (_seqVM != null) ? _seqVM.IsExistProtocol : false; }
		}

		private bool _isNotExistProtocol;
		/// <summary>
		/// Не существует протокола
		/// </summary>
		public bool IsNotExistProtocol
		{
			get { return _isNotExistProtocol; }
			// Only this class can change the value; outside code can only read it.
			private set
			{
				if (_isNotExistProtocol != value)
				{
					_isNotExistProtocol = value;
					RaisePropertyChanged("IsNotExistProtocol");
				}
			}
		}

		private BanksVM _banksPredOut;

		private BankSwitchings _banksPostOut;

		private RetomEvents _events;
		private string _archiveFileName;
		/// <summary>
		/// Имя выбранного файла
		/// </summary>
		public string ArchiveFileName
		{
			get { return _archiveFileName; }
			set
			{
				if (_archiveFileName != value)
				{
					_archiveFileName = value;
					RaisePropertyChanged("ArchiveFileName");
				}
			}
		}

		private string _protName;
		/// <summary>
		/// Имя архива протокола испытаний
		/// </summary>
		public string ProtName
		{
			get { return _protName; }
			set
			{
				if (_protName != value)
				{
					_protName = value;
					RaisePropertyChanged("ProtName");
				}
			}
		}

		/// <summary>
		/// Must be called before the view invokes PrintCommand. Each call creates a new
		/// RelayCommand instance, so the setter always raises PropertyChanged.
		/// </summary>
		public void AssotiateCommands()
		{
			//из контекстного меню
			PrintCommand =
				new RelayCommand(obj => OnPrint(obj));
		}

		/// <summary>
		/// Дублиоование
		/// </summary>
		private FlowDocument CloneContent(FlowDocument source)
		{
			// Returns a fresh document, leaving the source untouched, and fills it with a copy of
			// the source's whole content.
			FlowDocument result = new FlowDocument();

			TextRange objSource = new TextRange(source.ContentStart, source.ContentEnd);

			using (MemoryStream stream = new MemoryStream())
			{
				// The XAML written here is discarded when the stream is truncated. Only the
				// XamlPackage data saved next is read back, and that format can also carry
				// embedded resources such as images.
				XamlWriter.Save(objSource, stream);
				stream.SetLength(0);
				objSource.Save(stream, DataFormats.XamlPackage);
				stream.Position = 0;
				// An empty range at the end of the new document marks where the loaded content is
				// inserted.
				TextRange objDest = new TextRange(result.ContentEnd, result.ContentEnd);
				objDest.Load(stream, DataFormats.XamlPackage);

			}
			return result;
		}

		/// <summary>
		/// Аналог дублиоование
		/// </summary>
		private static void CopyFlowDocumentBlocks(FlowDocument from, FlowDocument to)
		{
			// Works like CloneContent, but appends the copied content to the end of an existing
			// document instead of building a new one.
			TextRange objSource = new TextRange(from.ContentStart, from.ContentEnd);
			MemoryStream stream = new MemoryStream();
			XamlWriter.Save(objSource, stream);
			stream.SetLength(0);
			objSource.Save(stream, DataFormats.XamlPackage);
			stream.Position = 0;
			TextRange objDest = new TextRange(to.ContentEnd, to.ContentEnd);
			objDest.Load(stream, DataFormats.XamlPackage);
		}

		/// <summary>
		/// Добавляет один FlowDocument в хвост другого
		/// </summary>
		public static void AddDocument(FlowDocument from, FlowDocument to)
		{
			TextRange objSource = new TextRange(from.ContentStart, from.ContentEnd);
			using (MemoryStream stream = new MemoryStream())
			{
				XamlWriter.Save(objSource, stream);
				stream.SetLength(0);
				// The extra true argument asks Save to preserve text elements, so block structure
				// such as tables and lists survives the copy.
				objSource.Save(stream, DataFormats.XamlPackage, true);
				stream.Position = 0;
				TextRange objDest = new TextRange(to.ContentEnd, to.ContentEnd);
				objDest.Load(stream, DataFormats.XamlPackage);
			}
		}

		/// <summary>
		/// Each read builds a new container and a new 60 by 60 button. A WPF element can have only
		/// one parent, so a cached instance could not be placed in two documents.
		/// </summary>
		public BlockUIContainer TestBlock
		{
			get
			{
				BlockUIContainer blockContainer = new BlockUIContainer();

				Button b = new Button();
				b.Width = b.Height = 60;
				b.Content = "Click me";
				blockContainer.Child = b;

				return blockContainer;
			}
		}

		#region Commands

		/// <summary>
		/// Any parameter that is not a FlowDocument is ignored without printing.
		/// </summary>
		public void OnPrint(object parameter)
		{
			try
			{
				//исходный flow document
				System.Windows.Documents.FlowDocument doc = parameter as System.Windows.Documents.FlowDocument;
				if (doc == null) return;

				PrintDialog myPrintDialog = new PrintDialog(); //  New PrintDialog
				
				// ShowDialog returns false or null on cancel, and GetValueOrDefault turns both
				// into false, so nothing is printed.
				if (!myPrintDialog.ShowDialog().GetValueOrDefault()) { return; } //  Opens the Dialog box

				myPrintDialog.PageRangeSelection = PageRangeSelection.AllPages;

				// These lines change the caller's document itself, so it stays paginated at the
				// printer's printable size after printing.
				doc.PageHeight = myPrintDialog.PrintableAreaHeight;
				doc.PageWidth = myPrintDialog.PrintableAreaWidth;

				PrintQueue pq = myPrintDialog.PrintQueue;
				XpsDocumentWriter xpsdw;
				// WriteAsync returns before printing finishes; completion is reported later
				// through WritingCompleted.
				xpsdw = PrintQueue.CreateXpsDocumentWriter(pq);
				xpsdw.WriteAsync(((IDocumentPaginatorSource)doc).DocumentPaginator);
				xpsdw.WritingCompleted += OnWritingCompleted;

			}
			catch (Exception exc)
			{
				// Exceptions from the dialog, queue or writer setup are logged and not rethrown,
				// so the command never fails the UI thread.
				Logging.LogWriteException(exc);
			}
		}

		/// <summary>
		/// событие конца печати
		/// </summary>
		private void OnWritingCompleted(object sender, System.Windows.Documents.Serialization.WritingCompletedEventArgs e)
		{
			// Passes this view model as the sender together with the completion arguments, which
			// report cancellation or an error from the asynchronous write.
			OnChanged(this, e);
		}

		#endregion Commands
		#endregion
	}
}
