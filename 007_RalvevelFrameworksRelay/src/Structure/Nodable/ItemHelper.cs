using Ralvevel.Frameworks.Relay.Structure.Nodable.Paths;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    public static class ItemHelper
    {
        /// <summary>
        /// Устанавливает данные и источник данных
        /// </summary>
        public static void SetData(this IValue target, Object data)
        {
            target.Source = SourceEnum.Data;
            target.Data = data;
        }

        /// <summary>
        /// Кэширует формулу не запуская ее выполнение.
        /// </summary>
        public static void SetFormulaValue(this IValue target, params Object[] parts)
        {
            // String parts are copied as they are. Any other part is turned into a "{path}"
            // reference relative to the target node.
            target.Formula = String.Concat(parts.Select(x => x is String ? x : "{" + NodePath.GetPath(target as Node, x as Node, false) + "}"));
        }
        /// <summary>
        /// Задает формулу и запускает ее выполнение.
        /// </summary>
        /// <param name="parts">Части формулы.</param>
        public static void SetFormula(this IValue target, params Object[] parts)
        {
            target.SetFormulaValue(parts);
            // SetSource switches the value to formula mode, and its Data is written back so the
            // formula's result takes effect right away.
            target.Data = target.SetSource(SourceEnum.Formula).Data;
        }
        public static void SetFormula(this IValue target, Func<Node, String> setter)
        {
            target.Formula = setter(target as Node);
            target.Data = target.SetSource(SourceEnum.Formula).Data;
        }
        /// <summary>
        /// Перечисляет элементы с неверными значениями в указанном источнике.
        /// </summary>
        /// <param name="context">Источник для поиска.</param>
        /// <param name="content">Если "true", то перечисляет данные в свойстве "Content", в противном случае - в "ChildNodes".</param>
        /// <returns>Перечисление элементов с неверными значениями.</returns>
        public static IEnumerable<IItem> GetInvalidItems(Node context, Boolean content = true)
        {
            // Returns an empty sequence for a null context and skips nodes that are not IItem.
            return context == null ? Enumerable.Empty<IItem>() : (content ? NodeHelper.EnumerateContent(context) : NodeHelper.EnumerateChildNodes(context)).OfType<IItem>().Where(x => !x.ValueOut.IsValid);
        }

        public readonly static LocalString InvalidItemsMessage = MessageLocalization.ItemHelper.InvalidItems();
    }
}
