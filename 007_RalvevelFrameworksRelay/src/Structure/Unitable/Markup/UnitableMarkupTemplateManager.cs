using System;
using System.Linq;
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Markup
{
    /// <summary>
    /// Holds the markup template of one node and the user's changes to it. Setting Generator on
    /// the root of a protocol builds the template dictionary for that root and gives every markup
    /// container below it the template of its type; the user texts loaded by SetXml are kept and
    /// applied to each new template.
    /// </summary>
    public class UnitableMarkupTemplateManager : NotificationBaseObject
    {
        private readonly Node _Context;
        private Func<Node, UnitableMarkupDictionary> _Generator;
        private UnitableMarkupTemplate _Template;
        private XElement _UserXml;

        public UnitableMarkupTemplateManager(IUnitableMarkupContainer context)
        {
            _Context = context as Node;
            _Template = UnitableMarkupDictionary.EmptyTemplate.CreateDerived(_Context);
        }

        public Func<Node, UnitableMarkupDictionary> Generator
        {
            get { return _Generator; }
            set
            {
                // Every set with a generator rebuilds the templates, so nodes added since the last
                // refresh get theirs too.
                SetProperty("Generator", value, ref _Generator);
                if (value != null && _Context != null)
                {
                    var dictionary = value(_Context);
                    foreach (var container in _Context.EnumerateContent(true).OfType<IUnitableMarkupContainer>())
                        container.MarkupTemplateManager.ApplyDictionary(dictionary, ReferenceEquals(container, _Context));
                }
            }
        }

        public UnitableMarkupTemplate Template
        {
            get { return _Template; }
            private set { SetProperty("Template", value, ref _Template); }
        }

        public void UpdateLocalization()
        {
            _Template.UpdateLocalization();
        }

        /// <summary>
        /// Takes the user texts of the blocks (null clears them).
        /// </summary>
        public void SetXml(XElement element)
        {
            _UserXml = element;
            _Template.SetXml(element);
        }

        /// <summary>
        /// Takes user texts imported from a file.
        /// </summary>
        public void ApplyXml(XElement element)
        {
            SetXml(element);
        }

        public XElement GetXml()
        {
            var element = _Template.GetXml(true);
            element.Name = "MarkupTemplateManager";
            return element;
        }

        private void ApplyDictionary(UnitableMarkupDictionary dictionary, bool isRoot)
        {
            var type = _Context.GetType();
            var template = isRoot
                ? dictionary.FirstOrDefault(x => x.DataType == null)
                : dictionary.FirstOrDefault(x => x.DataType != null && x.IsTemplateOf(type))
                  ?? dictionary.FirstOrDefault(x => x.DataType != null && x.DataType.IsAssignableFrom(type));

            if (template != null)
                template.MarkupDictionary = dictionary;

            var derived = (template ?? UnitableMarkupDictionary.EmptyTemplate).CreateDerived(_Context);
            derived.SetXml(_UserXml);
            Template = derived;
        }
    }
}
