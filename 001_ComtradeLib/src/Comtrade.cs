/*
 * Reads a COMTRADE record, made of a configuration file and a data file, exposes its channels as
 * point lists, and writes the record back. Load first turns one path into both file names. It then
 * parses the configuration into a Cfg, which supplies the ASCII flag and the channel lists. Next
 * it builds a Dat over that Cfg to read the samples, points every channel at the Dat's sample
 * list, and can resample the channels. The steps must run in that order, because Dat needs the
 * loaded Cfg and the channels need the Dat's list. Errors come back as false or null instead of
 * exceptions, and some failures show message boxes through the WPF dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace ComtradeLib {

    public class Comtrade {
        #region Members
        /// <summary>
        /// Both names are set together by SetFileNames and always share the same base path.
        /// </summary>
        private string _cfgFileName, _datFileName;

        public string FileName { get { return _cfgFileName; } }

        public bool IsAscii {
            get;
            set;
        }

        public bool IsDataLoaded {
            get;
            set;
        }

        public double ProcessTime {
            get;
            set;
        }

        /// <summary>
        /// Owner window for the missing-file message; when it is null, the application's main
        /// window is used and kept here.
        /// </summary>
        public Window w;

        #region Перемнные для работы с данными

        /// <summary>
        /// Replaced with empty lists at the start of each Load, then replaced again by the
        /// configuration's own lists once the configuration loads.
        /// </summary>
        public List<AnalogChannel> analogChannels;

        public List<BinaryChannel> binChannels;
        private Cfg _cfg;
        private Dat _dat;
        #endregion

        #endregion
        #region Ctor

        public Comtrade() {
            IsAscii = true;
        }

        /// <summary>
        /// The extension check ignores case. For example, "rec.CFG" gives "rec.CFG" and "rec.dat",
        /// "rec.DAT" gives "rec.cfg" and "rec.DAT", and "rec.txt" gives "rec.cfg" and "rec.dat".
        /// </summary>
        private void SetFileNames(string fileName) {
            try {
                if (Path.GetExtension(fileName).ToLower() == ".cfg") {
                    _cfgFileName = fileName;
                    _datFileName = Path.ChangeExtension(fileName, "dat");
                } else if (Path.GetExtension(fileName).ToLower() == ".dat") {
                    _cfgFileName = Path.ChangeExtension(fileName, "cfg");
                    _datFileName = fileName;
                } else {
                    _cfgFileName = Path.ChangeExtension(fileName, "cfg");
                    _datFileName = Path.ChangeExtension(fileName, "dat");
                }
            } catch (Exception ) {
                throw;
            }
        }
        #endregion

        #region Методы

        /// <summary>
        /// Fails with a message, without parsing, when the file is absent or empty; the messages
        /// are shown synchronously through the dispatcher, so loading can run off the UI thread.
        /// </summary>
        private bool LoadCfg(string fileName, Encoding encod) {
            try {
                if (!File.Exists(fileName)) {
                    Application.Current.Dispatcher.Invoke(new Action(() => {
                        if (w == null)
                            w = Application.Current.MainWindow;
                        MessageBox.Show(w, "Ошибка открытия COMTRADE файла: " + fileName, "Внимание!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }));
                    return false;
                }
                if (new FileInfo(fileName).Length < 1) {
                    Application.Current.Dispatcher.Invoke(new Action(() => {
                        MessageBox.Show("Файл конфигурации не заполнен.");
                    }));
                    return false;
                }
                _cfg = new Cfg();
                if (_cfg == null || !_cfg.Load(_cfgFileName, encod)) {
                    return false;
                }
                // The channel lists are taken by reference, so this object and the Cfg hold the
                // same channel objects.
                IsAscii = _cfg.IsAscii;
                analogChannels = _cfg.analogChannels;
                binChannels = _cfg.binChannels;
                return true;
            } catch {
                return false;
            }
        }

        // Получить время в секундах по индексу
        public double TimeFromIndex(long indx) {
            // Returns 0 until a configuration has been loaded.
            return _cfg != null ? _cfg.TimeFromIndex(indx) : 0;
        }
        // Сохранить файл конфигурации
        private bool StoreCfg(string fileName, bool asAscii = true) {
            if (_cfg != null) {
                IsAscii = asAscii;
                // The configuration is written with revision 1999, whatever revision was read.
                _cfg.Revision = 1999;
                return _cfg.Store(fileName, asAscii);
            }
            return false;
        }

        private bool LoadDat(string fileName) {
            try {
                // The Dat reads against the loaded Cfg, so LoadCfg must succeed first.
                if ((_dat = new Dat(_cfg)) == null) {
                    return false;
                }
                if (!_dat.Load(fileName)) {
                    return false;
                }
                // The record's total duration; LoadChannels and the export dialog use it as the
                // default stop time.
                ProcessTime = _dat.ProcessTime;
                return true;
            } catch (Exception ) {
                return false;
            }
        }

        private bool StoreDat(string fileName, bool asAscii = true) {
            return _dat != null && _dat.Store(fileName, asAscii);
        }

        private bool LoadChannels(double tStart = 0, double tStop = -1, double sampleRate = 5000) {
            try {
                // A negative stop time means "to the end of the record".
                if (tStop < 0) {
                    tStop = ProcessTime;
                }
                // Only analog channels are resampled at sampleRate; binary channels are cut to the
                // time window alone.
                foreach (AnalogChannel ch in analogChannels) {
                    ch.LoadChannel(tStart, tStop, sampleRate);
                }
                foreach (BinaryChannel ch in binChannels) {
                    ch.LoadChannel(tStart, tStop);
                }
                return true;
            } catch (Exception ) {
                return false;
            }
        }
        // Устанавливаем ссылки на данные
        private void SetReferencesToData() {
            // Errors are swallowed, so a channel left without data is only noticed later, when it
            // is read.
            try {
                foreach (AnalogChannel ch in analogChannels) {
                    ch.SetSamples(_dat._listData);
                }
                foreach (BinaryChannel ch in binChannels) {
                    ch.SetSamples(_dat._listData);
                }
            } catch {

            }
        }
        #region Публичные функции для работы с библиотекой
        // Загружаем файл
        public bool Load(string fileName, Encoding encod = null, double tStart = 0, double tStop = -1, double sampleRate = 10000) {

            try {
                // Lists are reset first, so a Load that fails before the configuration is read
                // leaves empty lists and not the previous record's channels.
                analogChannels = new List<AnalogChannel>();
                binChannels = new List<BinaryChannel>();
                SetFileNames(fileName);
                if (!LoadCfg(_cfgFileName, encod)) {
                    return false;
                }
                // Stays false if reading the data fails, which makes GetAnalogSignal and
                // GetBinarySignal return null.
                IsDataLoaded = false;
                if (!LoadDat(_datFileName)) {
                    return false;
                }
                SetReferencesToData();
                IsDataLoaded = true;
                // A sampleRate of 0 or less skips preloading; channels are then loaded only on
                // request.
                if (sampleRate > 0 && !LoadChannels(tStart, tStop, sampleRate)) {
                    return false;
                }
                return true;
            } catch (Exception ) {
                return false;
            }
        }

        // Получить значения сигнала для данного аналогового канала в виде List<PointF>
        public List<PointF> GetAnalogSignal(int index, double tStart, double tStop, double sampleRate = 5000, double kTrans = 1) {
            try {
                // Returns null when no data is loaded or the index is outside the analog channel
                // list.
                if (!IsDataLoaded || analogChannels.Count < 1 || index >= analogChannels.Count || index < 0) {
                    return null;
                }
                return analogChannels[index].LoadChannel(tStart, tStop, sampleRate, kTrans);
            } catch (Exception ) {
                return null;
            }
        }
        // Получить значения сигнала для данного бинарного канала в виде List<PointF>
        public List<PointF> GetBinarySignal(int index, double tStart, double tStop, double kTrans = 1) {

            try {
                if (!IsDataLoaded || binChannels.Count < 1 || index >= binChannels.Count) {
                    return null;
                }
                return binChannels[index].LoadChannel(tStart, tStop, kTrans);
            } catch (Exception ) {
                return null;
            }
        }
        // Сохранить файл(по умолчанию с расширением Ascii с показом окна параметров)
        public bool Store(string fileName, double sampleRate = 1000, bool isAscii = true, bool showDialog = true) {
            try {
                if (showDialog) {
                    ExportParams prms = new ExportParams {
                        FileName = fileName,
                        IsAscii = isAscii,
                        MaxTime = ProcessTime,
                        StopTime = ProcessTime
                    };
                    ExportWnd wnd = new ExportWnd() { DataContext = prms };
                    // A cancelled dialog aborts the save; on OK, the file name and format come
                    // from the dialog's parameters.
                    if (!(bool)wnd.ShowDialog()) {
                        return false;
                    }
                    fileName = prms.FileName;
                    isAscii = prms.IsAscii;
                }
                SetFileNames(fileName);
                // The data file is written before the configuration; if it fails, no configuration
                // is written.
                if (!StoreDat(_datFileName, isAscii)) {
                    return false;
                }
                if (!StoreCfg(_cfgFileName, isAscii)) {
                    return false;
                }
                return true;
            } catch (Exception ) {
                return false;
            }
        }
        #endregion
        #endregion
    }
}
