/*
 * Keeps a test log as an in-memory XML document and writes it to the file named in the constructor
 * when Save is called. CreateNewFile must run first: it builds Root with a ProductID element and
 * an empty Data element, and until it succeeds every Add method returns true without recording
 * anything and Save returns false. Each Add method stamps the current time of day as an attribute
 * on Data, or on a per-channel child of Data (GOOSEIn, GOOSEOut, SVIn, SVOut, SVReg, SVFile) that
 * is created on first use. Every step that touches the document is bracketed by a wait on, and a
 * release of, one shared AutoResetEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;
using System.Reflection;

namespace IECForm
{
    class LogFile
    {
        /// <summary>
        /// Starts signaled, so the first caller's WaitOne returns at once; each WaitOne that
        /// succeeds resets it, and the matching Set in the same method releases the next caller.
        /// </summary>
        AutoResetEvent evReadySave = new AutoResetEvent(true);

        #region XML

        /// <summary>
        /// Shortcut to xDoc.Root, assigned together with xDoc in CreateNewFile and cleared with it
        /// on failure.
        /// </summary>
        XElement rootXElement;
        /// <summary>
        /// Path handed to XDocument.Save; it is only stored here and first touched when Save runs.
        /// </summary>
        string srtFileName;
        /// <summary>
        /// Stays null until CreateNewFile succeeds; the Add methods and Save test it to decide
        /// whether there is anything to write to.
        /// </summary>
        public XDocument xDoc = null;

        /// <summary>
        /// Only remembers the path; no document exists yet, so CreateNewFile has to be called
        /// before anything is logged.
        /// </summary>
        public LogFile(string fileName)
        {
            srtFileName = fileName;
        }

        /// <summary>
        /// Создает новый файл с ошибками
        /// </summary>
        /// <returns></returns>
        public bool CreateNewFile()
        {
            try
            {
                // Waits up to 500 ms for the event before replacing the document; a call made
                // after logging has begun discards every entry not yet saved.
                evReadySave.WaitOne(500);
                // The version attribute comes from the running assembly, so the log records which
                // build of the program produced it.
                xDoc = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XElement("Root",
                        new XElement("ProductID", 
                            new XAttribute("Product", "RET61850M Log File"),
                            new XAttribute("Copyright", "© Example Devices 2012"),
                            new XAttribute("Ver", Assembly.GetExecutingAssembly().GetName().Version.ToString())),
                        new XElement("Data")));
                // Data is the only element the Add methods look up under this root; ProductID is
                // header information and is never read back.
                rootXElement = xDoc.Root;
                evReadySave.Set();
                return true;
            }
            catch
            {
                // Clearing both fields makes every later Add call a silent no-op and makes Save
                // return false until a new document is created.
                xDoc = null;
                rootXElement = null;
                evReadySave.Set();
                return false;
            }
        }
        /// <summary>
        /// Время в текстовом варианте в необходимом формате
        /// </summary>
        /// <returns></returns>
        string GetNowTime()
        {
            // Each part is padded to two digits, so 9 h 5 min 3 s gives "09:05:03"; no date is
            // written, so entries from different days cannot be told apart.
            return DateTime.Now.Hour.ToString("d2") + ":" + DateTime.Now.Minute.ToString("d2") + ":" + DateTime.Now.Second.ToString("d2");
        }
        /// <summary>
        /// Добавляем время начала тестирования
        /// </summary>
        /// <returns></returns>
        public bool AddStartData()
        {
            try
            {
                // With no document the method still reports success, so a true result does not
                // prove that anything was logged.
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    // Data is looked up on each call rather than cached; if it is missing the
                    // method releases the event and returns true with nothing added.
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                        xElCommon.Add(new XAttribute("StartTime", GetNowTime()));
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                // The event is set again here so that an exception does not leave later callers
                // waiting out their full timeout.
                evReadySave.Set();
                return false;
            }
        }
        /// <summary>
        /// Добавляем время конца тестирования
        /// </summary>
        /// <returns></returns>
        public bool AddStopData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    // Same rule as StartTime: StopTime can be added once per document, and a
                    // repeated call returns false and keeps the first value.
                    if (xElCommon != null)
                        xElCommon.Add(new XAttribute("StopTime", GetNowTime()));
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }
        /// <summary>
        /// Добавляет время, за которое сработало активное реле
        /// </summary>
        /// <param name="dTime"></param>
        /// <returns></returns>
        public bool AddActiveContTripTime(double dTime)
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        // Unlike the time attributes this adds a new element on each call, so
                        // repeated trips build up one ActiveCont entry per call; a value of
                        // 0.0123456 is stored as "0.0123", using the current culture's decimal
                        // separator.
                        xElCommon.Add(new XElement("ActiveCont", 
                            new XAttribute("TripTime", dTime.ToString("F4"))));
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch(Exception)
            {
                evReadySave.Set();
                return false;
            }

        }


        #region GOOSEIn
        /// <summary>
        /// Запись данных о пакетах принимаемых GOOSEIn -> write send time of packets GOOSEIn
        /// </summary>
        /// <returns></returns>
        public bool AddGooseInSendData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        // Get-or-create: the first call makes the GOOSEIn element and later calls
                        // reuse it, so Data holds at most one GOOSEIn child created by these
                        // methods.
                        XElement xEl = xElCommon.Element("GOOSEIn");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("GOOSEIn"));
                            xEl = xElCommon.Element("GOOSEIn");
                        }

                        // Added rather than set, so only the first SendTime sticks; a repeated
                        // call throws on the duplicate attribute and returns false.
                        xEl.Add(new XAttribute("SendTime", GetNowTime()));
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }
        /// <summary>
        /// Запись данных о пакетах принятых GOOSEIn -> write receive timeof packets GOOSEIn
        /// </summary>
        /// <returns></returns>
        public bool AddGooseInReciveData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("GOOSEIn");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("GOOSEIn"));
                            xEl = xElCommon.Element("GOOSEIn");
                        }

                        // GOOSEIn can hold one SendTime and one ReceiveTime side by side, because
                        // they are separate attribute names added by separate methods.
                        xEl.Add(new XAttribute("ReceiveTime", GetNowTime()));
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }

        #endregion
        #region GOOSEOut

        /// <summary>
        /// Запись данных о пакетах отправляемых GOOSEOut -> write send time of packets GOOSEOut
        /// </summary>
        /// <returns></returns>
        public bool AddGooseOutSendData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("GOOSEOut");
                        if (xEl == null)
                        {
                            // Here the new element is kept by reference and added, which gives the
                            // same result as the add-then-look-up pattern used in the other
                            // methods.
                            xEl = new XElement("GOOSEOut");
                            xElCommon.Add(xEl);
                        }

                        // SetAttributeValue overwrites any earlier value, so unlike the other send
                        // methods repeated calls succeed and the latest send time wins.
                        xEl.SetAttributeValue("SendTime", GetNowTime());
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }
        /// <summary>
        /// Запись данных о пакетах принимаемых GOOSEOut -> write receive time of packets GOOSEOut
        /// </summary>
        /// <returns></returns>
        public bool AddGooseOutReciveData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("GOOSEOut");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("GOOSEOut"));
                            xEl = xElCommon.Element("GOOSEOut");
                        }

                        // Plain Add again, so a second receive time for GOOSEOut throws, the catch
                        // returns false and the first value is kept.
                        xEl.Add(new XAttribute("ReceiveTime", GetNowTime()));
                            
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }
        #endregion
        #region SVIn
        /// <summary>
        /// Приняли данные SVIn
        /// </summary>
        /// <returns></returns>
        public bool AddSVInSendData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("SVIn");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("SVIn"));
                            xEl = xElCommon.Element("SVIn");
                        }

                        // SVIn follows the GOOSEIn pattern: one element, with SendTime and
                        // ReceiveTime each recordable once per document.
                        xEl.Add(new XAttribute("SendTime", GetNowTime()));
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }
        public bool AddSVInReciveData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("SVIn");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("SVIn"));
                            xEl = xElCommon.Element("SVIn");
                        }

                        // A second call throws on the existing ReceiveTime attribute and returns
                        // false.
                        xEl.Add(new XAttribute("ReceiveTime", GetNowTime()));
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }
        #endregion
        #region SVOut
        /// <summary>
        /// Приняли данные SVOut
        /// </summary>
        /// <returns></returns>
        public bool AddSVOutSendData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("SVOut");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("SVOut"));
                            xEl = xElCommon.Element("SVOut");
                        }

                        // SVOut send and receive stamps behave like the SVIn ones, with each
                        // attribute accepted once.
                        xEl.Add(new XAttribute("SendTime", GetNowTime()));
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch (Exception)
            {
                evReadySave.Set();
                return false;
            }
        }

        public bool AddSVOutReciveData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("SVOut");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("SVOut"));
                            xEl = xElCommon.Element("SVOut");
                        }

                        xEl.Add(new XAttribute("ReceiveTime", GetNowTime()));
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }
        #endregion
        #region SVReg

        public bool AddSVRegSendData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("SVReg");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("SVReg"));
                            xEl = xElCommon.Element("SVReg");
                        }

                        // SVReg shares its element with the start and stop methods below, so one
                        // SVReg node can carry SendTime, ReceiveTime, StartTime and StopTime
                        // together.
                        xEl.Add(new XAttribute("SendTime", GetNowTime()));
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }
        
        public bool AddSVRegReciveData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("SVReg");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("SVReg"));
                            xEl = xElCommon.Element("SVReg");
                        }

                        xEl.Add(new XAttribute("ReceiveTime", GetNowTime()));
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }

        public bool AddSVRegStartData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("SVReg");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("SVReg"));
                            xEl = xElCommon.Element("SVReg");
                        }

                        // Start uses SetAttributeValue, so a new registration run overwrites the
                        // earlier start time instead of failing.
                        xEl.SetAttributeValue("StartTime", GetNowTime());
                        // Removing StopTime keeps a stop from the previous run from sitting next
                        // to the new start; until AddSVRegStopData runs, the node shows a run with
                        // no end.
                        XAttribute _att = xEl.Attribute("StopTime");
                        if (_att != null)
                            _att.Remove();
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }

        public bool AddSVRegStopData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                   XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("SVReg");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("SVReg"));
                            xEl = xElCommon.Element("SVReg");
                        }

                        // Overwrites any earlier stop, so after start-stop-start-stop the node
                        // holds only the last pair of times.
                        xEl.SetAttributeValue("StopTime", GetNowTime());
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }

        #endregion
        #region SVFile

        public bool AddSVFileBeginData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("SVFile");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("SVFile"));
                            xEl = xElCommon.Element("SVFile");
                        }

                        // SVFile uses the same start/stop scheme as SVReg: a new start replaces
                        // the old one and drops the previous StopTime.
                        xEl.SetAttributeValue("StartTime", GetNowTime());
                        XAttribute _att = xEl.Attribute("StopTime");
                        if (_att != null)
                            _att.Remove();
                    }
                    evReadySave.Set();
                }
                return true;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }

        public bool AddSVFileEndData()
        {
            try
            {
                if (xDoc != null)
                {
                    evReadySave.WaitOne(500);
                    XElement xElCommon = rootXElement.Element("Data");
                    if (xElCommon != null)
                    {
                        XElement xEl = xElCommon.Element("SVFile");
                        if (xEl == null)
                        {
                            xElCommon.Add(new XElement("SVFile"));
                            xEl = xElCommon.Element("SVFile");
                        }

                        // Sets or replaces StopTime; if no begin was recorded the node is created
                        // holding only the stop time.
                        xEl.SetAttributeValue("StopTime", GetNowTime());
                    }
                    evReadySave.Set();
                }
                return true;

            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }

        #endregion


        /// <summary>
        /// Сохраняет файл
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            try
            {
                // Waits a shorter 100 ms than the Add methods before writing the file.
                evReadySave.WaitOne(100);
                if (xDoc != null)
                {
                    // Writes the whole document, replacing the file each time, so calling Save
                    // several times always leaves the latest full log on disk; an I/O error goes
                    // to the catch and yields false.
                    xDoc.Save(srtFileName);
                    evReadySave.Set();
                    return true;
                }
                // Returned when CreateNewFile has not succeeded, since there is no document to
                // write.
                return false;
            }
            catch
            {
                evReadySave.Set();
                return false;
            }
        }
        #endregion
    }
}
