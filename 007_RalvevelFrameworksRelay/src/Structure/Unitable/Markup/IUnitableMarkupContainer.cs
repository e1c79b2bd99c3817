/*
 * Declares the header, body and footer markup parts, and a unitable that exposes its markup
 * template manager.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Markup
{
    public enum UnitableMarkupEnum { Header, Body, Footer }

    public interface IUnitableMarkupContainer: IUnitable
    {
        UnitableMarkupTemplateManager MarkupTemplateManager { get; }
    }
}
