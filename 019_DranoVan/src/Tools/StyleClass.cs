/*
 * Switches a theme by loading a ResourceDictionary from a XAML file into the merged dictionaries
 * of a given dictionary. SetStyle parses the file into a static field and raises the instance's
 * eventStyleChanged, which the constructor wires to SwitchStyle. SwitchStyle replaces the first
 * merged dictionary whose ResourceDictionaryName starts with "Style-", or inserts the new
 * dictionary at index 0 if none matches.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.IO;

namespace DranoVan.Tools
{
    public class StyleClass
    {
        public event EventHandler eventStyleChanged;
        /// <summary>
        /// Static, so a file loaded through any instance is what every instance applies on its next
        /// SwitchStyle.
        /// </summary>
        private static ResourceDictionary resRetStyleFile = new ResourceDictionary();
        private ResourceDictionary LocalResource;
        public StyleClass(ResourceDictionary Resource)
        {
            LocalResource = Resource;
            this.eventStyleChanged += StyleChangegEvent;
        }
        public bool SetStyle(string inFile)
        {
            // A missing file or invalid XAML throws from here and leaves the current style in
            // place; the method never returns false.
            using (FileStream fs = new FileStream(inFile, FileMode.Open, FileAccess.Read))
            {
                resRetStyleFile = (ResourceDictionary)XamlReader.Load(fs);
                if (this.eventStyleChanged != null)
                    this.eventStyleChanged(this, new EventArgs());
                return true;
            }
        }
        public void StyleChangegEvent(object sender, EventArgs e)
        {
            this.SwitchStyle();
        }
        public void SwitchStyle()
        {
            if (resRetStyleFile == null)
                return;
            int i = -1;
            for (int j = 0; j < LocalResource.MergedDictionaries.Count; j++)
            {
                ResourceDictionary current = LocalResource.MergedDictionaries[j];
                if (current.Contains("ResourceDictionaryName") && current["ResourceDictionaryName"].ToString().StartsWith("Style-"))
                {
                    i = j;
                    break;
                }
            }
            if (i == -1)
            {
                LocalResource.MergedDictionaries.Insert(0, resRetStyleFile);
                return;
            }
            LocalResource.MergedDictionaries[i] = resRetStyleFile;
        }
    }
}
