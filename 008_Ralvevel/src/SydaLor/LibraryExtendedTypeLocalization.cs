/*
 * Exports localized text for the type key Sequencer through MEF as a TypeLocalization, so a host
 * that composes these exports can look it up. It gives no category entries.
 */
using Ralvevel;
using Ralvevel.Frameworks.Relay;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace SydaLor
{
  [Export(typeof (TypeLocalization))]
  public class LibraryExtendedTypeLocalization : TypeLocalization
  {
    /// <summary>
    /// Both dictionaries are static and returned directly, so every instance shares them and any
    /// entry a caller adds is seen by all.
    /// </summary>
    private static Dictionary<string, LocalString> _Category = new Dictionary<string, LocalString>();
    private static Dictionary<string, LocalString> _Description = new Dictionary<string, LocalString>() { { "Sequencer", LocalString.Create("Sequencer", "Генератор последоватей") } };

    public override Dictionary<string, LocalString> Category
    {
      get
      {
        return LibraryExtendedTypeLocalization._Category;
      }
    }

    public override Dictionary<string, LocalString> Description
    {
      get
      {
        return LibraryExtendedTypeLocalization._Description;
      }
    }
  }
}
