/*
 * Defines two fixed formula characteristics that LibraryUFactory.Mode.Characteristic appends to
 * its list.
 */
using Ralvevel.Frameworks.Relay.Models.Characteristics;

namespace Ralvevel.Library.U
{
    public static class LibraryUCharacteristic
    {
        /// <summary>
        /// Example: with {T}=1, {U}=1 and {x}=0.5, ANSI_27 gives 1/(1-0.5)=2, and ANSI_59N with
        /// {x}=1.5 gives 1/(1.5-1)=2. Both denominators reach zero when {x} equals {U}.
        /// </summary>
        public static CharacteristicItem[] Items = new[]
                                                   {
                                                       new CharacteristicItem("ANSI_27", new LocalString("ANSI 27"), formula:"{T}/(1-({x}/{U}))", isEditable:false, isMax:false),
                                                       new CharacteristicItem("ANSI_59N", new LocalString("ANSI 59N"), formula:"{T}/(({x}/{U})-1)", isEditable:false, isMax:true)
                                                   };
    }
}
