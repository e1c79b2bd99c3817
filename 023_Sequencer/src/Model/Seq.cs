/*
 * Represents a whole test sequence: process parameters, banks, ramping and time assessments, plus
 * display flags, text fields and the device Info. GetXElement and LoadFromXElement round-trip it
 * through a "Root" element whose Process child holds the four sections; the Info element is added
 * only for internal saves. GetRetomXElement builds separate device-specific XML for one device.
 * There the bank section must be built first, because it produces the bank index map that the
 * parameter section takes. Equality looks only at the two flags and the four sections.
 */
using System;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using System.Windows;
using System.Collections.Generic;

namespace Sequencer.Model
{
    public class Seq
    {

        #region Поля и свойства
        public Boolean IsAdvancedMode { get; set; }
        public Boolean IsRedrawOscilFromButton { get; set; }
        public Info Retom { get; set; }
        public String Title { get; set; }
        public String Comment { get; set; }
        public String Summary { get; set; }
        public ProcessParameters ProcParams { get; set; }
        public Banks Banks { get; set; }
        public Ramping Ramping { get; set; }
        public TimeAssessments TimeAssessts { get; set; }
        #endregion Поля и свойства


        #region Конструкторы
        /// <summary>
        /// Info.GetInfo supplies the device description here; the other constructor takes it from
        /// the caller.
        /// </summary>
        public Seq()
        {
            IsAdvancedMode = false;
            IsRedrawOscilFromButton = true;
            Title = Comment = Summary = String.Empty;
            Retom = Info.GetInfo();

            ProcParams = new ProcessParameters();
            Banks = new Banks(false);
            this.Ramping = new Ramping(Retom);
            TimeAssessts = new TimeAssessments();
        }
        public Seq(Info retom, Int32 banksCount = 3)
        {
            IsAdvancedMode = false;
            IsRedrawOscilFromButton = true;
            Title = Comment = Summary = String.Empty;

            Retom = retom;
            ProcParams = new ProcessParameters();
            Banks = new Banks(banksCount, retom, false);
            this.Ramping = new Ramping(retom);
            TimeAssessts = new TimeAssessments();
        }
        /// <summary>
        /// The sections are copied through their copy constructors, but Retom is only assigned, so
        /// the copy and the source refer to the same Info object.
        /// </summary>
        public Seq(Seq val)
        {
            IsAdvancedMode = val.IsAdvancedMode;
            IsRedrawOscilFromButton = val.IsRedrawOscilFromButton;
            Title = val.Title;
            Comment = val.Comment;
            Summary = val.Summary;
            Retom = val.Retom;
            ProcParams = new ProcessParameters(val.ProcParams);
            Banks = new Banks(val.Banks);
            this.Ramping = new Ramping(val.Ramping);
            TimeAssessts = new TimeAssessments(val.TimeAssessts);
        }
        /// <summary>
        /// Every property starts null or false, so the loader's null checks create each section it
        /// reaches.
        /// </summary>
        public Seq(XElement el, ref Info retom)
        {
            LoadFromXElement(el, ref retom);
        }
        #endregion Конструкторы


        #region Сериализация
        public XElement GetXElement(Boolean isCallFromExternalProgramm)
        {
            try
            {
                // XAttribute rejects a null value, so a null Title, Comment or Summary throws; the
                // catch logs it and returns null.
                XElement root = new XElement("Root",
                        new XAttribute("AdvancedMode", IsAdvancedMode),
                        new XAttribute("RedrawOscilFromButton", IsRedrawOscilFromButton),
                        new XAttribute("Title", Title),
                        new XAttribute("Comment", Comment),
                        new XAttribute("Summary", Summary),
                        new XElement("Process", new object[]{
                            ProcParams.GetXElement,
                            Banks.GetXElement,
                            Ramping.GetXElement,
                            TimeAssessts.GetXElement,
                        })
                        );
                // XML saved for an external program has no Info element, so LoadFromXElement then
                // leaves the caller's retom unchanged.
                if (!isCallFromExternalProgramm)
                    root.Add(Retom.ToXElement());
                return root;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }
        #endregion Сериализация


        #region Методы


        #region Equals && Operators
        /// <summary>
        /// Title, Comment, Summary and Retom are not compared; each section is compared with its
        /// own != operator.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is Seq)) return false;
            if ((obj as Seq).IsAdvancedMode != IsAdvancedMode) return false;
            if ((obj as Seq).IsRedrawOscilFromButton != IsRedrawOscilFromButton) return false;
            if ((obj as Seq).ProcParams != ProcParams) return false;
            if ((obj as Seq).Banks != Banks) return false;
            if ((obj as Seq).Ramping != Ramping) return false;
            if ((obj as Seq).TimeAssessts != TimeAssessts) return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(Seq val1, Seq val2)
        {
            // Both null or the same reference is equal, and null on the left alone is unequal;
            // otherwise Equals decides.
            if ((object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null)) || object.ReferenceEquals(val1, val2))
                return true;
            if (object.ReferenceEquals(val1, null))
                return false;
            return val1.Equals(val2);
        }

        public static bool operator !=(Seq val1, Seq val2)
        {
            if (object.ReferenceEquals(val1, null) && object.ReferenceEquals(val2, null))
                return false;
            if (object.ReferenceEquals(val1, null))
                return true;
            return !val1.Equals(val2);
        }
        #endregion Equals && Operators

        #region Сериализация
        private void SetDefaultValues(Info retom)
        {
            IsAdvancedMode = false;
            IsRedrawOscilFromButton = true;
            Retom = retom;
            ProcParams = new ProcessParameters();
            Banks = new Banks(3, retom, false);
            this.Ramping = new Ramping(retom);
            TimeAssessts = new TimeAssessments();
        }

        public Boolean LoadFromXElement(XElement el, ref Info retom)
        {
            try
            {
                Boolean parsRes, res = true;

                XAttribute att = el.Attribute("AdvancedMode");
                // Missing or unparsable flags fall back to AdvancedMode false and
                // RedrawOscilFromButton true, and a missing Title becomes "Test1".
                IsAdvancedMode = att != null && Boolean.TryParse(att.Value, out parsRes) ? parsRes : false;

                att = el.Attribute("RedrawOscilFromButton");
                IsRedrawOscilFromButton = att != null && Boolean.TryParse(att.Value, out parsRes) ? parsRes : true;

                att = el.Attribute("Title");
                Title = att != null ? att.Value : "Test1";
                att = el.Attribute("Comment");
                Comment = att != null ? att.Value : String.Empty;
                att = el.Attribute("Summary");
                Summary = att != null ? att.Value : String.Empty;

                // Преобразовать ретом из файла с блоком Info в ретом с расширенной информацией.
                XElement elInfo;
                // When both exist, the caller's Info is updated in place from the Info child and
                // then shared as Retom, so the sections below load against that updated
                // description.
                if (retom != null)
                    if ((elInfo = el.Element("Info")) != null)
                        retom.FromXElement(elInfo);

                Retom = retom;

                XElement elProcess = el.Element("Process");
                // Without a Process child, the method stops before any section is loaded and
                // leaves every section as it was.
                if (elProcess == null)
                    return false;


                if (ProcParams == null)
                    ProcParams = new ProcessParameters();
                // Each section is tried even after an earlier one fails, and res ends false if any
                // of them failed. Only ProcParams is replaced with a fresh default on failure;
                // Banks, Ramping and TimeAssessts keep whatever their loaders left.
                if (!ProcParams.LoadFromXElement(elProcess.Element("Parameters"), Retom))
                {
                    res = false;
                    ProcParams = new ProcessParameters();
                }


                if (Banks == null)
                    Banks = new Banks(1, Retom, true);
                if (!Banks.LoadFromXElement(elProcess.Element("Banks"), Retom))
                    res = false;


                if (Ramping == null)
                    Ramping = new Ramping(Retom);
                if (!Ramping.LoadFromXElement(elProcess.Element("Ramping"), Retom))
                    res = false;


                if (TimeAssessts == null)
                    TimeAssessts = new TimeAssessments();
                if (!TimeAssessts.LoadFromXElement(elProcess.Element("TimeAssessments")))
                    res = false;

                return res;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return false;
            }
        }
        #endregion Сериализация

        #region Работа с serialize Root строкой

        public XElement GetRetomXElement(Retom retom, out Dictionary<int, int> bankIndexes)
        {
            try
            {
                // Assigned first so the out parameter holds an empty map on every early return.
                bankIndexes = new Dictionary<int,int>();
                
                if (retom == null)
                    return null;

                // When a maximum process time is enabled and is shorter than the total time of the
                // enabled banks, the user is asked whether to continue. Answering No returns null.
                if (ProcParams.IsEnabledTMax && ProcParams.TMax < Banks.EnabledBanksTime)
                    if (MessageBox.Show("Время выдачи данных ограничится временем процесса! Время процесса задается в панели 'Параметры процесса'. Продолжаем выдачу?", "Внимание.", MessageBoxButton.YesNo) == MessageBoxResult.No)
                        return null;

                // Banks must be built first because it fills bankIndexes, which is then passed to
                // the parameter section.
                XElement elBanks = Banks.GetRetomXElement(retom, IsAdvancedMode, out bankIndexes);
                XElement elPar = ProcParams.GetRetomXElement(retom, IsAdvancedMode, bankIndexes);

                // Inside Process, the parameters come before the banks, the reverse of the order
                // in which they were built.
                XElement xeMain = new XElement("Root",
                    new XAttribute("RetomType", retom.Type),
                    new XAttribute("RetomSN", retom.RetomSN),
                    new XElement("Process", new object[]{
                        elPar,
                        elBanks
                    })
                );

                return xeMain;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                // Replaces any partly filled map so a caller never receives half-built indexes
                // after a failure.
                bankIndexes = new Dictionary<int, int>();
                return null;
            }
        }
        #endregion Работа с serialize Root строкой

        #endregion Методы
    }
}
