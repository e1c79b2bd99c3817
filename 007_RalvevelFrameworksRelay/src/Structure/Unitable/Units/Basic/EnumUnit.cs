/*
 * A node exported through MEF that holds one EnumItem chosen from a list of items, with a
 * localized default description.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
  using Ralvevel.Frameworks.Relay.Models.Enums;
  using Ralvevel.Frameworks.Relay.Structure.Nodable;
  using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
  using System;
  using System.ComponentModel.Composition;

  /// <summary>
  /// Представляет список значений.
  /// </summary>
  [Export(typeof(Node))]
  public class EnumUnit : EnumItemBaseUnit<EnumItem>
  {
    #region Constructors

    public EnumUnit()
      : this(null, null)
    {

    }

    /// <summary>
    /// When no data is given, the first item becomes the selection. With null or empty items the
    /// selection stays null; for example, items {A, B} and data null give A.
    /// </summary>
    public EnumUnit(String id, LocalString description = null, LocalString descriptionExtended = null, Boolean isActive = true, EnumItem data = null, EnumItem[] items = null)
      : base(id, description ?? BaseLocalization.Unit.Enum(), descriptionExtended, isActive, data ?? (items == null || items.Length == 0 ? null : items[0]), items)
    {

    }

    #endregion
  }
}
