using System.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Connectors
{
    /// <summary>
    /// Вход: числовой.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<NumericInput>))]
    public sealed class NumericInput : InputConnectorBase
    {
    }

    /// <summary>
    /// Выход: числовой.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<NumericOutput>))]
    public sealed class NumericOutput : OutputConnectorBase
    {
    }

    /// <summary>
    /// Вход: логический.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<BooleanInput>))]
    public sealed class BooleanInput : InputConnectorBase
    {
    }

    /// <summary>
    /// Выход: логический.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<BooleanOutput>))]
    public sealed class BooleanOutput : OutputConnectorBase
    {
    }

    /// <summary>
    /// Вход: перечисляемый.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<EnumInput>))]
    public sealed class EnumInput : InputConnectorBase
    {
    }

    /// <summary>
    /// Выход: перечисляемый.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<EnumOutput>))]
    public sealed class EnumOutput : OutputConnectorBase
    {
    }

    /// <summary>
    /// Вход: аналоговый ток.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<AnalogIInput>))]
    public sealed class AnalogIInput : InputConnectorBase
    {
    }

    /// <summary>
    /// Выход: аналоговый ток.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<AnalogIOutput>))]
    public sealed class AnalogIOutput : OutputConnectorBase
    {
    }

    /// <summary>
    /// Вход: аналоговое напряжение.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<AnalogUInput>))]
    public sealed class AnalogUInput : InputConnectorBase
    {
    }

    /// <summary>
    /// Выход: аналоговое напряжение.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<AnalogUOutput>))]
    public sealed class AnalogUOutput : OutputConnectorBase
    {
    }

    /// <summary>
    /// Вход: характеристика.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<CharacteristicInput>))]
    public sealed class CharacteristicInput : InputConnectorBase
    {
    }

    /// <summary>
    /// Выход: характеристика.
    /// </summary>
    [TypeConverter(typeof(ConnectorTypeConverter<CharacteristicOutput>))]
    public sealed class CharacteristicOutput : OutputConnectorBase
    {
    }
}
