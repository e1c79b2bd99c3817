using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Text;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Markup
{
    /// <summary>
    /// Markup of one kind of node: header, body and footer blocks. DataType is the node type the
    /// template is for (null for the root of a protocol); dataTypes, when given, lists further
    /// types it serves. A part with a generator takes its system text from the generator and
    /// follows its changes.
    /// </summary>
    public class UnitableMarkupTemplate : NotificationBaseStructure
    {
        private readonly Func<IEnumerable<Type>> _DataTypes;
        private readonly Dictionary<UnitableMarkupEnum, UnitableMarkupBlock> _Block = new Dictionary<UnitableMarkupEnum, UnitableMarkupBlock>();
        private readonly Dictionary<UnitableMarkupBlockGenerator, UnitableMarkupEnum> _Generators = new Dictionary<UnitableMarkupBlockGenerator, UnitableMarkupEnum>();

        public UnitableMarkupTemplate(Type dataType, Func<IEnumerable<Type>> dataTypes, Node context = null,
            RichFormatedText header = null, RichFormatedText body = null, RichFormatedText footer = null,
            UnitableMarkupBlockGenerator headerGenerator = null, UnitableMarkupBlockGenerator bodyGenerator = null, UnitableMarkupBlockGenerator footerGenerator = null)
        {
            DataType = dataType;
            _DataTypes = dataTypes;
            Context = context;

            AddBlock(UnitableMarkupEnum.Header, header, headerGenerator);
            AddBlock(UnitableMarkupEnum.Body, body, bodyGenerator);
            AddBlock(UnitableMarkupEnum.Footer, footer, footerGenerator);
        }

        public Type DataType { get; private set; }

        /// <summary>
        /// The node the blocks are bound to.
        /// </summary>
        public Node Context { get; private set; }

        public UnitableMarkupDictionary MarkupDictionary { get; set; }

        public Dictionary<UnitableMarkupEnum, UnitableMarkupBlock> Block
        {
            get { return _Block; }
        }

        /// <summary>
        /// True when the template is made for the type (by DataType or by the list of types).
        /// </summary>
        public bool IsTemplateOf(Type type)
        {
            return DataType == type || (_DataTypes != null && _DataTypes().Contains(type));
        }

        /// <summary>
        /// A template for the node whose blocks derive their system text from this template's blocks.
        /// </summary>
        public UnitableMarkupTemplate CreateDerived(Node context)
        {
            var result = new UnitableMarkupTemplate(DataType, _DataTypes, context) { MarkupDictionary = MarkupDictionary };
            foreach (var part in _Block.Keys)
            {
                var block = result._Block[part];
                block.DerivedBlock = _Block[part];
                if (MarkupDictionary != null && context != null)
                    block.Binder = MarkupDictionary.Binders[part].FirstOrDefault(x => x.DataType != null && x.DataType.IsInstanceOfType(context));
            }
            return result;
        }

        public void UpdateLocalization()
        {
            foreach (var block in _Block.Values)
                block.UpdateLocalization();
        }

        public void SetXml(XElement element)
        {
            // Each part element holds the user text as written by the block.
            foreach (var pair in _Block)
            {
                var part = element == null ? null : element.Element(pair.Key.ToString());
                pair.Value.SetXml(part == null ? null : part.Elements().FirstOrDefault());
            }
        }

        /// <summary>
        /// User texts of the blocks, one element per part; without isShort the element carries the
        /// DataType attribute that UnitableMarkupDictionary.SetXml looks for.
        /// </summary>
        public XElement GetXml(bool isShort)
        {
            var element = new XElement("Template");
            if (!isShort)
                element.Add(new XAttribute("DataType", DataType == null ? "" : DataType.FullName));
            foreach (var pair in _Block)
            {
                var xml = pair.Value.GetXml();
                if (xml != null)
                    element.Add(new XElement(pair.Key.ToString(), xml));
            }
            return element;
        }

        private void AddBlock(UnitableMarkupEnum part, RichFormatedText content, UnitableMarkupBlockGenerator generator)
        {
            var block = new UnitableMarkupBlock(Context, generator != null ? generator.Block : content);
            block.StructureChanged += Block_StructureChanged;
            _Block.Add(part, block);

            if (generator != null)
            {
                _Generators.Add(generator, part);
                generator.StructureChanged += Generator_StructureChanged;
            }
        }

        private void Generator_StructureChanged(object sender, EventArgs e)
        {
            var generator = (UnitableMarkupBlockGenerator)sender;
            _Block[_Generators[generator]].SystemContent = generator.Block;
        }

        private void Block_StructureChanged(object sender, EventArgs e)
        {
            OnStructureChanged();
        }
    }
}
