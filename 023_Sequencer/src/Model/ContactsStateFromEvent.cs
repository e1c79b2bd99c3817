/*
 * Holds one snapshot of contact states: a time and a bit array with one bit per contact. It can be
 * built from ready values, from text, or from a RetomEvent, where the flag picks the input or the
 * output contact bits. Text is read leniently. An unreadable time becomes 0.0 and an unreadable
 * contact count becomes -1. The status text is a semicolon-separated list of unsigned 64-bit
 * numbers. BitString and ToString print the highest-indexed contact first.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using RetBase.Log;

namespace Sequencer.Model
{
    public class ContactsStateFromEvent
                {
                    public double Time { get; set; }
                    public BitArray Status { get; set; }

                    public ContactsStateFromEvent(double time, BitArray status)
                    {
                        Time = time;
                        Status = status;
                    }

                    public ContactsStateFromEvent(string time, string status, int contactsCount)
                    {
                        // Both the comma and the dot are accepted as the decimal separator, so
                        // "1,5" and "1.5" both give 1.5 seconds.
                        Time = S2Double(time);
                        Status = Bits(status, contactsCount);
                    }
                    public ContactsStateFromEvent(string time, string status, string contactsCount)
                    {
                        Time = S2Double(time);
                        // An unparsable count arrives as -1. Setting a BitArray Length to -1
                        // throws ArgumentOutOfRangeException, which Bits catches, so Status ends
                        // up null.
                        Status = Bits(status, S2Int(contactsCount));
                    }

                    public ContactsStateFromEvent(RetomEvent evt, bool isInCont)
                    {
                        Time = evt.Time;
                        Status = isInCont ? evt.InContactsBitArray : evt.OutContactsBitArray;
                    }

                    private int S2Int(string val)
                    {
                        try
                        {
                            int rez;
                            return int.TryParse(val, out rez) ? rez : -1;
                        }
                        catch (Exception e)
                        {
                            Logging.LogWriteException(e);
                            return -1;
                        }
                    }

                    private double S2Double(string val)
                    {
                        try
                        {
                            double rez;
                            // Commas are turned into dots before parsing with the invariant
                            // culture. Unparsable text gives 0.0, and a null string throws inside
                            // the try, so it also gives 0.0.
                            return double.TryParse(val.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out rez) ? rez : 0.0;
                        }
                        catch (Exception e)
                        {
                            Logging.LogWriteException(e);
                            return 0.0;
                        }
                    }

                    private BitArray Bits(string status, int count)
                    {
                        try
                        {
                            // Преобразование строки с битовыми значениями двоичных входов в битовый массив
                            // На выходе в input[0] будет лежать младший бит (значение первого двоичного входа),
                            // в input[1] - второй бит (значение второго двоичного входа) и т. д. При условии,
                            // что ВТОРОЙ БИТ МАССИВА СООТВЕТСТВУЕТ ПЕРВОМУ ДВОИЧНОМУ ВХОДУ (значение 2 в начале алгоритма),
                            // ТРЕТИЙ БИТ МАССИВА - ВТОРОМУ ДВОИЧНОМУ ВХОДУ (значение 4), И Т.Д.
                            var intsAsString = status.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Reverse();
                            // The numbers are reversed first, so the last number in the text
                            // supplies bits 0–63, the one before it bits 64–127, and so on. Each
                            // number adds 8 little-endian bytes, and BitArray reads bit 0 from the
                            // lowest bit of the first byte. For example, "5;1" yields bit 0 set
                            // from 1, plus bits 64 and 66 set from 5.
                            var bytes = new System.Collections.Generic.List<byte>();
                            foreach (var intAsString in intsAsString)
                            {
                                // Negative or non-numeric text makes Convert.ToUInt64 throw; the
                                // catch logs it and returns null instead of a partial array.
                                var uintAsString = Convert.ToUInt64(intAsString);
                                bytes.AddRange(BitConverter.GetBytes(uintAsString));
                            }
                            // Setting Length trims the array to the contact count or pads it with
                            // false. For example, "5" with a count of 3 gives bits true, false,
                            // true.
                            return new BitArray(bytes.ToArray()){Length = count};
                        }
                        catch (Exception e)
                        {
                            Logging.LogWriteException(e);
                            return null;
                        }
                    }

                    public string BitString()
                    {
                        var sb = new StringBuilder();
                        // Walks from the top index down so the string reads most-significant
                        // first: bits [true, false, true, true] give "1101".
                        for (var i = Status.Count - 1; i > -1; i--)
                        {
                            sb.Append(Status[i] ? '1' : '0');
                        }
                        return sb.ToString();
                    }

                    public override string ToString()
                    {
                        // The format indexes put Status before Time, even though Time is passed
                        // first.
                        return String.Format("Status={1},Time={0},", Time, BitString());
                    }
                }
}
