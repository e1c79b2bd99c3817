/*
 * Three boolean-valued node types are exported through MEF so that the framework can discover
 * them. Each defaults its description to a localized entry.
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
  public class BooleanUnit : Unit<Boolean>
  {
    #region Constructors

    public BooleanUnit()
      : this(null, null)
    {

    }

    /// <summary>
    /// When description is null, the localized boolean caption is used. The default data is false.
    /// </summary>
    public BooleanUnit(String id, LocalString description = null, LocalString descriptionExtended = null, Boolean isActive = true, Boolean data = false)
      : base(id, description ?? BaseLocalization.Unit.Boolean(), descriptionExtended, isActive, data)
    {

    }

    #endregion
  }
}
