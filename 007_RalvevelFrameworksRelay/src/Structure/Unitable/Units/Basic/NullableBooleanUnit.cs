/*
 * A MEF-exported node holding a three-state boolean (true, false or null), with a localized
 * default description.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
  using Ralvevel.Frameworks.Relay.Structure.Nodable;
  using System;
  using System.ComponentModel.Composition;

  /// <summary>
  /// Представляет булевское значение.
  /// </summary>
  [Export(typeof(Node))]
  public class NullableBooleanUnit : Unit<Boolean?>
  {
    #region Constructors

    public NullableBooleanUnit()
      : this(null, null)
    {

    }

    /// <summary>
    /// Unlike BooleanUnit, the default data here is null rather than false.
    /// </summary>
    public NullableBooleanUnit(String id, LocalString description = null, LocalString descriptionExtended = null, Boolean isActive = true, Boolean? data = default(Boolean?))
      : base(id, description ?? BaseLocalization.Unit.NullableBoolean(), descriptionExtended, isActive, data)
    {

    }

    #endregion
  }
}
