/*
 * Asks a native driver object for a list of special programs as an XML string and hands each
 * program element to the caller's deserializer.
 */
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace QuaneDor.Special
{
    public static class SpecialMethods
    {
        public static void SpecialProgramms(ISpecialDeserialize parent)
        {
            // A null parent returns before any driver object is created.
            if (parent == null)
                return;

            var tmp = new ZRetEx.CZRetExDoc();
            tmp.CreateRetomDriver();
            // The string goes in by ref as a folder path and is read as XML afterwards.
            string answerString = @"C:\RETOM\";
            int result = tmp.GetListSpecialProgram(ref answerString);
            // Parsing goes ahead only when the call returns -1 and the answer is non-empty; any
            // other result leaves without parsing.
            if (result != -1 || string.IsNullOrEmpty(answerString))
                return;

            using (var rdr = XmlReader.Create(new StringReader(answerString)))
            {
                // MoveToContent stops on the root, so the loop below only sees its
                // descendants.
                rdr.MoveToElement();
                rdr.MoveToContent();
                while (rdr.Read())
                {
                    switch (rdr.NodeType)
                    {
                        case XmlNodeType.Element:
                            // The name is compared in lower case, so Program or PROGRAM also
                            // match. The reader is shared, so any nodes the deserializer consumes
                            // are skipped by this loop.
                            if (rdr.Name.ToLower().Equals("program"))
                                parent.SpecialDeserialize(rdr);
                            break;
                    }
                }
            }
            // The driver object is destroyed once parsing ends.
            tmp.DestroyRetomDriver();
            tmp = null;
        }
    }
}
