/*
 * Holds localized rich text together with a list of key and binding-path pairs whose values
 * replace "{key}" placeholders in the text. Context is the node that every path's binding resolves
 * against. It is pushed to existing paths when it changes and to new paths as they are added.
 * GetDisplayData performs the substitution, Copy and Clone duplicate the text and paths, and the
 * AddNew command either opens a picker window or adds a placeholder path.
 * RichFormatedTextTypeConverter writes and reads the text and paths as a RichText XML element.
 */
namespace Ralvevel.Frameworks.Relay.Text
{
    using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
    using Ralvevel.Frameworks.Relay.ComponentModel;
    using Ralvevel.Frameworks.Relay.Models.Paths;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Controls;
    using System.Xml.Linq;

    [TypeConverter(typeof(RichFormatedTextTypeConverter))]
    public class RichFormatedText : NotifyCollectionStructure<HierarchicalValuePath>, ICloneable
    {
        Node _Context;
        LocalString _LocalData;

        public RichFormatedText(LocalString data = null)
            : base()
        {
            // A null argument gets a fresh LocalString, so the constructor never leaves _LocalData
            // null.
            _LocalData = data ?? new LocalString();
        }

        public Node Context
        {
            get { return _Context; }
            set
            {
                // Only an actual change is pushed to every path's binding.
                if (SetPropertyValue(nameof(Context), value, ref _Context))
                {
                    UpdateContext(this);
                }
            }
        }

        public string Data
        {
            get { return _LocalData.GetValue(); }
            set
            {
                // Notifications fire on every set, even when the value is unchanged.
                _LocalData.SetValue(value);
                OnPropertyChanged(nameof(Data));
                OnStructureChanged();
            }
        }

        public LocalString LocalData
        {
            get { return _LocalData; }
            set
            {
                if (SetPropertyValue(nameof(LocalData), value, ref _LocalData))
                {
                    OnPropertyChanged(nameof(Data));
                    OnStructureChanged();
                }
            }
        }

        protected override void OnItemsChanged(HierarchicalValuePath[] oldItems, HierarchicalValuePath[] newItems)
        {
            base.OnItemsChanged(oldItems, newItems);

            // New paths pick up the current Context; removed paths keep the one they had.
            UpdateContext(newItems);
        }

        protected override void AddNewCommandEval(object param)
        {
            // With a WindowControl, the path is chosen in that window and added when it closes.
            // Any other param adds a default path at once.
            var window = param as Xaml.Controls.WindowControl;
            if (window != null)
            {
                window.DataContext = Context;
                window.StateChanged += AddWindow_StateChanged;
                var textBlock = window.Tag as TextBlock;
                if (textBlock != null)
                {
                    // Errors from clearing the text are ignored, so the window still opens.
                    try { textBlock.Text = null; } catch { }
                }
                window.Open.Execute(null);
            }
            else
            {
                Add(new HierarchicalValuePath("key", null));
            }
        }

        private void AddWindow_StateChanged(object sender, EventArgs e)
        {
            var window = sender as Xaml.Controls.WindowControl;
            // This runs once the window is closed. The handler is removed at the end, so each
            // opening adds at most one path.
            if (!window.IsOpen)
            {
                var textBlock = window.Tag as TextBlock;

                if (textBlock == null)
                {
                    Add(new HierarchicalValuePath("key", null));
                }
                else
                {
                    // The TextBlock's text becomes the binding path. When that path resolves, the
                    // key changes from "key" to the target's Id.
                    var elementPath = AddElement(new HierarchicalValuePath("key", textBlock.Text));
                    if (elementPath.Binding.TargetOut.IsValid)
                        elementPath.Key = elementPath.Binding.TargetOut.Data.Id;
                }

                window.StateChanged -= AddWindow_StateChanged;
            }
        }

        protected override bool AddNewCommandEvalEnabled()
        {
            return true;
        }

        public void UpdateLocalization()
        {
            // Announces Data again so that readers fetch the localized value anew.
            OnPropertyChanged(nameof(Data));
            OnStructureChanged();
        }

        private void UpdateContext(IList<HierarchicalValuePath> collection)
        {
            if (collection != null)
            {
                for (int i = 0, n = collection.Count; i < n; i++)
                {
                    collection[i].Binding.Context = _Context;
                }
            }
        }

        public RichFormatedText Copy()
        {
            var copy = new RichFormatedText(_LocalData.Copy());
            // The field is set before the paths are added, so OnItemsChanged can hand them this
            // context. The copy shares the same Context node.
            copy._Context = _Context;
            for (int i = 0, n = Count; i < n; i++)
            {
                var item = this[i];
                // New path objects are built from each key and binding path.
                copy.Add(new HierarchicalValuePath(item.Key, item.Binding.Path));
            }
            return copy;
        }

        public string GetDisplayData()
        {
            var data = Data;
            if (string.IsNullOrEmpty(data))
                return data;

            for (int i = 0, n = Count; i < n; i++)
            {
                var path = this[i];
                // Example: Data holding the RTF form of "{U}", with a path keyed U whose value is
                // 5, gets the RTF form of "5" in its place. Paths with a blank key or an
                // unresolved target leave their placeholder as written, and a null value becomes
                // an empty string.
                if (!string.IsNullOrWhiteSpace(path.Key) && path.Binding.TargetOut.IsValid)
                {
                    var pathData = path.Binding.ValueOut.Data;
                    string value = pathData == null ? "" : ConvertionHelper.ConvertToString(pathData, false);
                    data = data.Replace(FlowDocumentHelper.ConvertTextToRtf("{" + path.Key + "}"), FlowDocumentHelper.ConvertTextToRtf(value));
                }
            }

            return data;
        }

        public object Clone()
        {
            return Copy();
        }
    }

    public class RichFormatedTextTypeConverter : XElementGenericTypeConverter<RichFormatedText>
    {
        public override RichFormatedText ConvertGenericFromXml(XElement xmlValue)
        {
            // Anything other than a RichText element, or one whose Data child is missing or fails
            // to convert, gives null.
            if (xmlValue.Name.LocalName == "RichText")
            {
                var dataElement = xmlValue.Element("Data");
                LocalString data;
                if (dataElement != null && ConvertionHelper.TryConvert(dataElement, out data))
                {
                    var richText = new RichFormatedText(data);

                    var pathsElement = xmlValue.Element("Paths");
                    if (pathsElement != null)
                    {
                        XAttribute attr;
                        foreach (var elem in pathsElement.Elements())
                        {
                            // Children without a Key attribute are skipped. The element's text is
                            // used as the binding path, and its name isn't checked.
                            attr = elem.Attribute("Key");
                            if (attr != null)
                                richText.Add(new HierarchicalValuePath(attr.Value, elem.Value));
                        }
                    }

                    return richText;
                }
            }
            return null;
        }

        public override XElement ConvertGenericToXml(RichFormatedText target)
        {
            var elem = new XElement("RichText"
                    , new XElement("Data", target.LocalData.ConvertToXElement())
                );

            var count = target.Count;
            // The Paths element is written only when there are paths; the reader treats its
            // absence as an empty list.
            if (count > 0)
            {
                var pathsElement = new XElement("Paths");
                for (int i = 0; i < count; i++)
                {
                    var path = target[i];
                    pathsElement.Add(new XElement("Path", new XAttribute("Key", path.Key), path.Binding.Path));
                }
                elem.Add(pathsElement);
            }
            return elem;
        }
    }
}
