/*
 * An enum item that carries an ExternalAction. The constructor fills in a default id, description
 * and action for each argument left null, and Empty builds the marker item shown as "-".
 */
using System.ComponentModel.Composition;
using Ralvevel.Frameworks.Relay.Models.Enums;
using Ralvevel.Frameworks.Relay.Models.ExternalEvaluators;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Models.Actions
{
    /// <summary>
    /// An action run before or after a test: an enum item carrying an external action. The empty
    /// item ("-") means "no action".
    /// </summary>
    [Export(typeof(Node))]
    [global::System.ComponentModel.TypeConverter(typeof(ActionItemTypeConverter))]
    public class ActionItem : EnumItem
    {
        public static ActionItem Empty()
        {
            // IsEmpty has a private setter, so this factory is the only place shown that sets it.
            return new ActionItem("Empty", (LocalString)"-") { IsEmpty = true };
        }

        public ActionItem()
            : this(null)
        {
        }

        public ActionItem(string id, LocalString description = null, ExternalAction data = null)
            : base(id ?? "Action", description ?? BaseLocalization.Unit.Action())
        {
            Value = data ?? new ExternalAction();
        }

        public bool IsEmpty { get; private set; }

        public ExternalAction Value { get; private set; }

        public override object Clone()
        {
            // An empty item is rebuilt through Empty() so the marker stays set. Any other item is
            // copied by writing it to XML with ActionItemTypeConverter and reading it back.
            return IsEmpty ? Empty() : ActionItemTypeConverter.FromXml(ActionItemTypeConverter.ToXml(this));
        }
    }
}
