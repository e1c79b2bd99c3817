/*
 * Describes which discrete inputs a test watches, how long to ignore contact bounce at the start
 * and end of a test, and a list of result codes. It is saved to and loaded from a
 * "StateAssessment" XElement. The contact list is the source for two bit masks, which
 * SetContactsMask rebuilds. Contacts of Type 1 set their Index bit in the NO mask and all other
 * types set it in the NC mask. Both masks are sized once, at construction, to the number of
 * enabled virtual digital inputs in the Info object. Loading reads the name, then the contacts
 * (which rebuilds the masks), then the ignore times, then the results. Equality compares the
 * contacts, the ignore times and the results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Info;
using Sequencer.Properties;

namespace Sequencer.Model
{
    public class StateAssessment : BaseItem, ISerializable
            {
                /// <summary>
                /// Supplies the count of enabled virtual digital inputs that every constructor uses
                /// as the mask length.
                /// </summary>
                public Info Retom { get; set; }

        

                // Список задействованных дискретных входов.
                public List<InContact> EnabledContactsList { get; set; }

                // маска слежения по лог. "1" дискретных входов.
                public BitArray NOContactsMask { get; set; }

                // маска слежения по лог. "0" дискретных входов.         
                public BitArray NCContactsMask { get; set; }

                // игнорирование дребезга в начале теста в сек.
                public double IgnoreTimeFromStart { get; set; }

                // игнорирование дребезга в конце теста в сек.
                public double IgnoreTimeFromStop { get; set; }

                // список результатов: 0 - HW; 1 - SW; 2 - Correlate
                public List<int> ResultsList { get; set; }

                

                #region -- Constructors -------------------------------------------------

                public StateAssessment()
                {
                    // Takes the Info returned by Info.GetInfo, so the mask length follows whatever
                    // inputs that object reports as enabled.
                    Retom = Info.GetInfo();
                    EnabledContactsList = new List<InContact>();
                    // Every contact Index must be below this count, or setting its mask bit
                    // throws.
                    var count = Retom.VirtualDigitalInputs.Where(vCh => vCh.IsEnabled == true).Count();
                    NOContactsMask = new BitArray(count);
                    NCContactsMask = new BitArray(count);

                    IgnoreTimeFromStart = 0.0;
                    IgnoreTimeFromStop = 0.0;

                    ResultsList = new List<int>();
                }

                /// <summary>
                /// Uses the given Info instead of the one from Info.GetInfo. Both masks start all
                /// false because the contact list is still empty.
                /// </summary>
                public StateAssessment(Info retom)
                {
                    Retom = retom;
                    
                    EnabledContactsList = new List<InContact>();
                    var count = Retom.VirtualDigitalInputs.Where(vCh => vCh.IsEnabled == true).Count();
                    NOContactsMask = new BitArray(count);
                    NCContactsMask = new BitArray(count);

                    IgnoreTimeFromStart = 0.0;
                    IgnoreTimeFromStop = 0.0;

                    ResultsList = new List<int>();
                }

                /// <summary>
                /// Copies each contact through InContact's copy constructor, so editing the copy's
                /// contacts leaves the source untouched. The Retom reference is shared, and Name is
                /// not assigned here.
                /// </summary>
                public StateAssessment(StateAssessment val)
                {
                    Retom = val.Retom;
                    EnabledContactsList = new List<InContact>(val.EnabledContactsList.Select(cont => new InContact(cont)));
                    var count = Retom.VirtualDigitalInputs.Where(vCh => vCh.IsEnabled == true).Count();
                    NOContactsMask = new BitArray(count);
                    NCContactsMask = new BitArray(count);
                    // Must run after the list is copied and the masks are allocated, because it
                    // indexes into both masks. The masks are recomputed from the copied contacts,
                    // not copied from the source.
                    SetContactsMask(); // маска входов

                    IgnoreTimeFromStart = val.IgnoreTimeFromStart;
                    IgnoreTimeFromStop = val.IgnoreTimeFromStop;

                    // A null source results list becomes an empty list, so the copy never holds
                    // null here.
                    ResultsList =  val.ResultsList != null ? new List<int>(val.ResultsList) : new List<int>();
                }
        #endregion

               #region --- Private Methods ---------------------------------------------

                // Проверяет на равенство два листа типа List<InContact>
                private bool IsEqualsContactsLists(List<InContact> list1, List<InContact> list2)
                {
                    try
                    {
                        // Two null lists count as equal; exactly one null counts as unequal.
                        if (ReferenceEquals(list1, null) &&
                            ReferenceEquals(list2, null))
                        {
                            return true;
                        }
                        if (ReferenceEquals(list1, null) ||
                            ReferenceEquals(list2, null))
                        {
                            return false;
                        }
                        if (list1.Count != list2.Count)
                        {
                            return false;
                        }
                        for (var i = 0; i < list1.Count; i++)
                        {
                            // Compares position by position with InContact.Equals, so the same
                            // contacts in a different order count as unequal.
                            if (!list1[i].Equals(list2[i]))
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                    catch (Exception e)
                    {
                        // Any exception during the comparison is logged and treated as "not
                        // equal".
                        Logging.LogWriteException(e);
                        return false;
                    }
                }

                // Проверяет на равенство два листа типа List<int>
                private bool IsEqualsResultsLists(List<int> list1, List<int> list2)
                {
                    try
                    {
                        if (ReferenceEquals(list1, null) &&
                            ReferenceEquals(list2, null))
                        {
                            return true;
                        }
                        if (ReferenceEquals(list1, null) ||
                            ReferenceEquals(list2, null))
                        {
                            return false;
                        }
                        if (list1.Count != list2.Count)
                        {
                            return false;
                        }
                        for (var i = 0; i < list1.Count; i++)
                        {
                            // Order matters here too: [0, 1] and [1, 0] count as unequal.
                            if (list1[i] != list2[i])
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                    catch (Exception e)
                    {
                        Logging.LogWriteException(e);
                        return false;
                    }
                }

                #endregion

                #region -- Equal and operators ------------------------------------------

                /// <summary>
                /// Name, Retom and the two masks are not compared; only the contacts, the ignore
                /// times and the results decide equality.
                /// </summary>
                public override bool Equals(object obj)
                {
                    if (obj == null)
                    {
                        return false;
                    }

                    if (!(obj is StateAssessment))
                    {
                        return false;
                    }

                    if (!IsEqualsContactsLists(((StateAssessment) obj).EnabledContactsList, EnabledContactsList))
                    {
                        return false;
                    }

                    // Times within 1e-8 s of each other count as equal, so 0.1 and 0.100000005
                    // match.
                    if (Math.Abs(((StateAssessment) obj).IgnoreTimeFromStart - IgnoreTimeFromStart) > 0.00000001)
                    {
                        return false;
                    }

                    if (Math.Abs(((StateAssessment) obj).IgnoreTimeFromStop - IgnoreTimeFromStop) > 0.00000001)
                    {
                        return false;
                    }

                    if (!IsEqualsResultsLists(((StateAssessment)obj).ResultsList, ResultsList))
                    {
                        return false;
                    }

                    return true;
                }

                public override int GetHashCode()
                {
                    return base.GetHashCode();
                }

                public static bool operator ==(StateAssessment val1, StateAssessment val2)
                {
                    // Returns true when both sides are null or are the same reference. A null left
                    // side with a non-null right side returns false. Otherwise Equals decides, and
                    // it returns false for a null right side.
                    if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2))
                    {
                        return true;
                    }
                    if (ReferenceEquals(val1, null))
                    {
                        return false;
                    }
                    return val1.Equals(val2);
                }

                public static bool operator !=(StateAssessment val1, StateAssessment val2)
                {
                    // Mirrors the == operator, returning its negation case by case.
                    if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null))
                    {
                        return false;
                    }

                    if (ReferenceEquals(val1, null))
                    {
                        return true;
                    }

                    return !val1.Equals(val2);
                }

                #endregion

        #region --- Serialize -- Deserialize ------------------------------------------

        #region --- Save ---

                /// <summary>
                /// Produces a StateAssessment element with a Name attribute, an IgnoreTime child
                /// holding FromStart and FromStop, and a Contacts child wrapping the Inputs element
                /// built by ItemsList. Times are written in the invariant culture so
                /// LoadFromXElement can read them back. Any exception is logged and null is
                /// returned.
                /// </summary>
                public XElement GetXElement
                {
                    get
                    {
                        XElement rez;

                        try
                        {
                            rez = new XElement("StateAssessment",
                                new XAttribute("Name", Name),
                                    new XElement("IgnoreTime", new XAttribute("FromStart", IgnoreTimeFromStart.ToString(CultureInfo.InvariantCulture)),
                                        new XAttribute("FromStop", IgnoreTimeFromStop.ToString(CultureInfo.InvariantCulture))),
                                            new XElement("Contacts", new ItemsList<InContact>(EnabledContactsList).GetXElement("Inputs")));

                            // The Result attribute is written only for a non-empty list; [0, 2]
                            // becomes "0;2". When the attribute is missing, loading yields an
                            // empty list.
                            if (rez != null && ResultsList != null && ResultsList.Count >0)
                            {
                                rez.Add(new XAttribute("Result", String.Join(";", ResultsList)));
                            }

                            return rez;
                        }
                        catch (Exception e)
                        {
                            Logging.LogWriteException(e);
                            return null;
                        }
                    }
                }
#endregion

                #region --- Prepare mask ---
                /// <summary>
                /// Clears both masks and then sets one bit per enabled contact, so a contact
                /// removed from the list also disappears from the masks. An Index outside the mask
                /// length throws from BitArray.Set, and nothing here catches it.
                /// </summary>
                public void SetContactsMask()
                {
                    NOContactsMask.SetAll(false);
                    NCContactsMask.SetAll(false);

                    //Дискр. входы
                    foreach (var cont in EnabledContactsList)
                    {
                        if (cont.Type == 1)
                        {
                            // NO = 1
                            NOContactsMask.Set(cont.Index, true);
                        }
                        else
                        {
                            // NC = 0
                            NCContactsMask.Set(cont.Index, true);
                        }
                    }
                }
                #endregion

                #region --- Load ---

                public bool LoadFromXElement(XElement el, Info retom)
                {
                    try
                    {
                        // Rejects a null element or one with the wrong name before anything on
                        // this object is changed.
                        if (el == null || el.Name != "StateAssessment")
                        {
                            return false;
                        }
                        Retom = retom;

                       
                        // Name
                        var attr = el.Attribute("Name");
                        // A missing Name attribute gives an empty name. Retom and Name are
                        // assigned before the contacts are read, so a later failure leaves them
                        // changed.
                        Name = attr != null ? attr.Value : string.Empty;

                        // Во входном файле могут присутствовать контакты, использование которых в этой версии 
                        // программы запрещено. 
                        LoadContacts(el.Element("Contacts").Element("Inputs"));

                        // The result of LoadContacts is ignored, so a missing Inputs element
                        // leaves an empty list and loading continues. A missing Contacts element
                        // makes the chained Element call throw instead, and the outer catch
                        // returns false.
                        var ignoreEl = el.Element("IgnoreTime");
                        if (ignoreEl != null)
                        {
                            attr = ignoreEl.Attribute("FromStart");
                            double dVal;
                            // Unlike ContactsStateFromEvent, there is no comma-to-dot replacement
                            // here. "0.05" parses, while unparsable or absent values give 0.0.
                            IgnoreTimeFromStart = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? dVal : 0.0;

                            attr = ignoreEl.Attribute("FromStop");
                            IgnoreTimeFromStop = attr != null && double.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal) ? dVal : 0.0;
                        }
                        else
                        {
                            IgnoreTimeFromStart = IgnoreTimeFromStop = 0.0;
                        }

                        // Receives the whole element because Result is an attribute of
                        // StateAssessment itself. Its return value is ignored, so missing results
                        // still count as a successful load.
                        LoadResults(el);

                        return true;
                    }
                    catch (Exception e)
                    {
                        Logging.LogWriteException(e);
                        return false;
                    }
                }

                // Загрузить вспомогательные контакты.
                private bool LoadContacts(XElement el)
                {
                    try
                    {
                        // The list is reset before the element is checked, so invalid input leaves
                        // an empty contact list and stale masks.
                        if (EnabledContactsList == null)
                        {
                            EnabledContactsList = new List<InContact>();
                        }
                        if (EnabledContactsList.Count > 0)
                        {
                            EnabledContactsList.Clear();
                        }

                        if (el == null || el.Name != "Inputs")
                        {
                            return false;
                        }

                        var childNodeList = el.Elements("Input");
                        if (childNodeList == null)
                        {
                            return false;
                        }

                        foreach (var childNode in childNodeList)
                        {
                            var contact = new InContact();
                            if (contact == null)
                            {
                                continue;
                            }

                            // Whatever InContact.LoadFromXElement returns, the contact is added to
                            // the list.
                            contact.LoadFromXElement(childNode);
                            EnabledContactsList.Add(contact);
                        }

                        // Rebuilds the masks from the freshly loaded contacts. The masks keep the
                        // size set at construction, even though LoadFromXElement may have assigned
                        // a different Retom. An Index that is too large throws here, and the catch
                        // returns false with the list already filled.
                        SetContactsMask();

                        return true;
                    }
                    catch (Exception e)
                    {
                        Logging.LogWriteException(e);
                        return false;
                    }
                }

                // Загрузить информацию о результатах тестирования.
                private bool LoadResults(XElement el)
                {
                    try
                    {
                        // As with the contacts, the old results are cleared before any check, so
                        // every failing path leaves an empty list.
                        if (ResultsList == null)
                        {
                            ResultsList = new List<int>();
                        }
                        if (ResultsList.Count > 0)
                        {
                            ResultsList.Clear();
                        }

                        if (el == null || el.Name != "StateAssessment")
                        {
                            return false;
                        }

                        // Преобразуем строку с индексами в массив из int
                        var attr = el.Attribute("Result");
                        if(attr==null)
                        {
                            return false;
                        }

                        // Entries that fail to parse are skipped: "0;x;2" gives [0, 2] and an
                        // empty attribute gives an empty list.
                        var indexes = attr.Value.Split(';');
                        foreach (var indexString in indexes)
                        {                            
                            int index;
                            if (Int32.TryParse(indexString, out index))
                            {
                                ResultsList.Add(index);
                            }
                        }

                        return true;
                    }
                    catch (Exception e)
                    {
                        // Any exception replaces the list with a fresh empty one, so no partial
                        // result list survives.
                        ResultsList = new List<int>();
                        Logging.LogWriteException(e);
                        return false;
                    }
                }

       #endregion

        #endregion
    }
}
