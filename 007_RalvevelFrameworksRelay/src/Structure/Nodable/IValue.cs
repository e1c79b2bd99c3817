/*
 * A value contract in which the Source flag chooses between raw Data and a Formula. IValueOut
 * exposes the resulting output as an IOut and raises a change event. SetSource switches the source
 * and returns an IOut that carries validity and an error.
 */
using Ralvevel.Frameworks.Relay.Xml;
using Ralvevel.Frameworks.Relay.Formula;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    public delegate void ValueOutChangedEventHandler(object sender, ValueOutArgs e);
    public enum SourceEnum
    {
        Data, Formula
    }
    /// <summary>
    /// Declaration for common valute interface
    /// </summary>
    public interface IValue : IValueOut, INodeContext, IXSerializable
    {
        IOut SetSource(SourceEnum value);
        SourceEnum Source { get; set; }
        object Data { get; set; }
        string Formula { get; set; }
    }
    public interface IValueOut
    {
        event ValueOutChangedEventHandler ValueOutChanged;
        IOut GetActualValue();
        IOut ValueOut { get; }
    }
}
