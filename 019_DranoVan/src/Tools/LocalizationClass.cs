/*
 * Keeps the language and template resource dictionaries of a WPF resource tree in step with the
 * Language and Template values from LocalizationClassBase. Each instance is bound to one
 * ResourceDictionary, given directly or taken from a FrameworkElement. Construction applies the
 * current language and template once, then subscribes to LanguageChangedEvent and
 * TemplateChangedEvent so later changes re-run the same work. A language switch replaces each
 * merged dictionary tagged with a "Loc-" name by one loaded from a culture-specific path. A
 * template switch walks the merged dictionaries recursively and replaces those tagged "Template-"
 * with a dictionary loaded from Template.
 */
using RetBase.Log;
using RetBase.Tools;
using DranoVan.Windows;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using System.Threading;

namespace DranoVan.Tools
{
    /// <summary>
    /// 
    /// </summary>
    public class LocalizationClass: LocalizationClassBase
    {
        /// <summary>
        /// 
        /// </summary>
        private ResourceDictionary m_pLocalResource;

        /// <summary>
        /// 
        /// </summary>
        private FrameworkElement _parentElement;

        /// <summary>
        /// 
        /// </summary>
        private String m_strBaseDirectory = "/Resources";

        /// <summary>
        /// 
        /// </summary>
        private String m_strResourceFile = "LocalizationDictionary";

        /// <summary>
        /// 
        /// </summary>
        public LocalizationClass(ResourceDictionary Resource)
        {
          // The dictionary is applied before the handlers are attached, so the first language and
          // template are set directly rather than by waiting for an event.
          m_pLocalResource = Resource;
          SwitchLanguage(Language);
          SwitchTemplate();

          LanguageChangedEvent += LanguageChangeEvent;
          TemplateChangedEvent += TemplateChangeEvent;
        }

        /// <summary>
        /// 
        /// </summary>
        public LocalizationClass(FrameworkElement Parent)
        {
          // Parent.Resources also becomes m_pLocalResource, so the element-based branch of
          // SetLanguageResourceDictionary is only used when that dictionary is null.
          _parentElement = Parent;
          m_pLocalResource = Parent.Resources;
          SwitchLanguage(Language);
            SwitchTemplate();

            LanguageChangedEvent += LanguageChangeEvent;
          TemplateChangedEvent += TemplateChangeEvent;
        }

        /// <summary>
        /// 
        /// </summary>
        public void SetResourceDictionary(ResourceDictionary resDir)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        public String GetCurrentLanguage()
        {
          // CultureInfo.ToString gives the culture name, for example "en-US", which is the form
          // SwitchLanguage and GetLocXAMLFilePath expect.
          return Thread.CurrentThread.CurrentCulture.ToString();
        }

        /// <summary>
        /// 
        /// </summary>
        public void SetBaseResourcesDirectory(String Directory)
        {
            // Only GetLocXAMLFilePath reads this and the resource file name; the merged-dictionary
            // switching derives its paths from each dictionary's existing Source instead.
            m_strBaseDirectory = Directory;
        }

        /// <summary>
        /// 
        /// </summary>
        public void SetResourcesFile(String FileName)
        {
            m_strResourceFile = FileName;
        }

        /// <summary>
        /// 
        /// </summary>
        public void LanguageChangeEvent(Object sender, System.EventArgs e)
        {
          // Re-applies whatever Language the base now holds; both constructors attach this handler
          // to LanguageChangedEvent.
          SwitchLanguage(Language);
        }

        /// <summary>
        /// 
        /// </summary>
        private String GetLocXAMLFilePath(String inFiveCharLang)
        {
          // find the full name :
          String       FileName = m_strResourceFile + "." + inFiveCharLang + ".xaml";

          // With the default directory and file name and "ru-RU", this returns
          // "/Resources/ru-RU/LocalizationDictionary.ru-RU.xaml".
          return m_strBaseDirectory + "/" + inFiveCharLang +"/" + FileName;
        }

        /// <summary>
        /// 
        /// </summary>
        public void LoadLanguage()
        {
          SetLanguageResourceDictionary(GetLocXAMLFilePath(Thread.CurrentThread.CurrentCulture.ToString()));
        }

        /// <summary>
        /// 
        /// </summary>
        public void SwitchLanguage(String inFiveCharLang = null)
        {
          // The name falls back from the argument to Language and then to the thread culture, so a
          // call with no argument re-applies the current setting.
          if (inFiveCharLang == null)
          {
            inFiveCharLang = Language;
          }
          if (inFiveCharLang == null)
          {
            inFiveCharLang = Thread.CurrentThread.CurrentCulture.ToString();
          }

          // Cultures are replaced only when the name differs; an unknown name makes the
          // CultureInfo constructor throw before any culture is changed.
          if (!Thread.CurrentThread.CurrentCulture.Name.Equals(inFiveCharLang))
          {
            CultureInfo culture = new CultureInfo(inFiveCharLang);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            DefaultThreadCurrentCulture = culture;
          }
          // The dictionaries are rescanned even when the culture was already current, so a newly
          // attached dictionary still gets the matching language file.
          SetLanguageResourceDictionary("");
        }

        private void SetLanguageResourceDictionary(String inFile)
        {
          // When a dictionary is bound, only that dictionary is updated; otherwise the parent's
          // own resources and its style chain are updated and the element is asked to redraw.
          if (m_pLocalResource != null )
          {
            SetLanguageResourceDictionary(m_pLocalResource);
          }
          else if (_parentElement != null)
          {
            if (_parentElement.Resources != null)
            {
              SetLanguageResourceDictionary(_parentElement.Resources);
            }
            if (_parentElement.Style != null)
            {
              SetLanguageResourceDictionary(_parentElement.Style);
            }
            _parentElement.InvalidateVisual();
          }
        }

        /// <summary>
        /// Follows the BasedOn chain, so localized dictionaries in ancestor styles are switched
        /// too.
        /// </summary>
        private void SetLanguageResourceDictionary(Style style)
        {
          if (style != null && style.Resources != null)
          {
            SetLanguageResourceDictionary(style.Resources);
          }
          if (style.BasedOn != null)
          {
            SetLanguageResourceDictionary(style.BasedOn);
          }
        }

        /// <summary>
        /// Only the direct merged dictionaries of the given dictionary are visited here; their own
        /// nested merged dictionaries are not.
        /// </summary>
        private void SetLanguageResourceDictionary(ResourceDictionary dictionary)
        {
          for (int i = 0; i < dictionary.MergedDictionaries.Count; i++)
          {
            ResourceDictionary d = dictionary.MergedDictionaries[i];
            if (d.Contains("ResourceDictionaryName"))
            {
              var o = d["ResourceDictionaryName"];
              if (o != null && !string.IsNullOrEmpty((string)o))
              {
                // Only dictionaries whose ResourceDictionaryName value starts with "Loc-" are
                // treated as language dictionaries; the others are left alone.
                if (d["ResourceDictionaryName"].ToString().StartsWith("Loc-"))
                {
                  ResourceDictionary languageDictionary =  dictionary.MergedDictionaries[i];
                  // When the entry is a SharedResourceDictionary, its Source is read through that
                  // type.
                  Uri uriDictionarySource = (languageDictionary is SharedResourceDictionary) ? ((SharedResourceDictionary)languageDictionary).Source : languageDictionary.Source;
                  if (uriDictionarySource != null)
                  {
                    String strFilename = uriDictionarySource.ToString();

                    // Only ru-RU or en-US inside the source path is replaced by Language, or by the
                    // current culture when Language is not set. Example:
                    // "/Resources/en-US/LocalizationDictionary.en-US.xaml" with Language "ru-RU"
                    // becomes ".../ru-RU/LocalizationDictionary.ru-RU.xaml". A path with any other
                    // culture is left as it is.
                    string pattern = @"(ru-RU)|(en-US)";
                    Regex regex = new Regex(pattern);
                    String strLocFilename = regex.Replace(strFilename, Language ?? Thread.CurrentThread.CurrentCulture.ToString());

                    Uri uriLocated;
                    if (Uri.TryCreate(strLocFilename, UriKind.RelativeOrAbsolute, out uriLocated))
                    {
                      // Create a custom dictionary that can change the language and template at runtime
                      SharedResourceDictionary newC = new SharedResourceDictionary();
                      // If the new file cannot be loaded, the dictionary already at this index
                      // stays and the loop moves on.
                      try
                      {
                        // Point the custom dictionary at another resource file
                        newC.Source = uriLocated;
                      }
                      catch
                      {
                        continue;
                      }
                      if (dictionary != null)
                      {
                        // Uri equality means a path that already names the target culture is not
                        // reloaded, for example switching to "en-US" while the Source already
                        // holds "en-US".
                        if (dictionary.MergedDictionaries[i] != newC && (dictionary.MergedDictionaries[i].Source != newC.Source))
                          try
                          {
                            // Merged dictionaries are changed on the application dispatcher
                            // thread; Invoke runs the assignment there and waits, so i still holds
                            // the loop's current index.
                            Dispatcher disp = System.Windows.Application.Current.Dispatcher;
                            if (disp == null || disp.CheckAccess())
                              dictionary.MergedDictionaries[i] = newC;
                            else
                              disp.Invoke(() =>
                              {
                                dictionary.MergedDictionaries[i] = newC;
                              });
                          }
                          catch (Exception ex)
                          {
                            // A failed replacement is logged, and the remaining dictionaries are
                            // still processed.
                            Logging.LogWriteException(ex);
                          }
                      }
                    }
                  }
                }
              }
            }
          }
        }

        /// <summary>
        /// 
        /// </summary>
        public void LoadTemplate()
        {
          // Unlike SwitchTemplate, this rewrites the template dictionaries without checking
          // whether Template changed.
          if (m_pLocalResource != null)
          {
            ChangeTemplateMergedDictionaries(m_pLocalResource.MergedDictionaries);
          }
        }

        /// <summary>
        /// 
        /// </summary>
        public void SwitchTemplate()
        {
          // LocalTemplate records the template last applied, so the recursive rewrite runs only
          // when Template has moved on.
          if (LocalTemplate != Template)
          {
            LocalTemplate = Template;
            if (m_pLocalResource != null)
            {
              ChangeTemplateMergedDictionaries(m_pLocalResource.MergedDictionaries);
            }
          }
          // Removing and reinserting each named dictionary at the same index keeps the order but
          // makes the collection report a change, so resource lookups against it are refreshed.
          if ((m_pLocalResource != null) && (m_pLocalResource.MergedDictionaries != null))
          {
            for (int i = 0; i < m_pLocalResource.MergedDictionaries.Count; i++)
            {
              ResourceDictionary d = m_pLocalResource.MergedDictionaries[i];
              if (d.Contains("ResourceDictionaryName"))
              {
                m_pLocalResource.MergedDictionaries.RemoveAt(i);
                m_pLocalResource.MergedDictionaries.Insert(i, d);
              }
            }
          }
        }      

        /// <summary>
        /// 
        /// </summary>
        public bool ChangeTemplateMergedDictionaries(Collection<ResourceDictionary> MergedDictionaries)
        {
            // Returns the result of the last "Template-" replacement tried at this level, or false
            // if none was tried; results from nested levels are not folded in.
            if (MergedDictionaries == null)
            {
                return false;
            }

            bool a = false;
            for (int i = 0; i < MergedDictionaries.Count; i++)
            {
              ResourceDictionary d = MergedDictionaries[i];
              // Nested merged dictionaries are handled first, depth first, and are read through
              // SharedResourceDictionary when d is one.
              if (((d is SharedResourceDictionary) && ((SharedResourceDictionary)d).MergedDictionaries != null) ||
                   ((!(d is SharedResourceDictionary)) && (d.MergedDictionaries != null)))
              {
                bool res = ChangeTemplateMergedDictionaries((d is SharedResourceDictionary) ? ((SharedResourceDictionary)d).MergedDictionaries : d.MergedDictionaries);
                // When the nested level reports a replacement, a plain ResourceDictionary with a
                // Source is swapped for a SharedResourceDictionary on the same Source. Any other
                // type makes the parent element redraw, or, when there is no parent element, d is
                // removed and reinserted at the same index.
                if (res)
                {
                  if (d.GetType() == typeof(ResourceDictionary) && d.Source != null)
                  {
                    SharedResourceDictionary newC = new SharedResourceDictionary() { Source = d.Source };
                    MergedDictionaries.RemoveAt(i);
                    MergedDictionaries.Insert(i, newC);
                  }
                  else
                    if( _parentElement != null)
                    {
                        _parentElement.InvalidateVisual();
                    }
                    else
                    {
                      MergedDictionaries.RemoveAt(i);
                      MergedDictionaries.Insert(i, d);
                    }
                }
              }
              // After ChangeResourceDictionary swaps d out, index i holds the new dictionary, and
              // this loop does not visit it again.
              if (d.Contains("ResourceDictionaryName"))
              {
                if (d["ResourceDictionaryName"].ToString().StartsWith("Template-"))
                {
                  a = ChangeResourceDictionary(MergedDictionaries, d);
                }
              }
              { 
              Uri uriDictionarySource;
              if (d.Contains("LocalResourceDictionaryName"))
              {
                if (d["LocalResourceDictionaryName"].ToString().StartsWith("LocalTemplate-"))
                {
                  if (Uri.TryCreate(Template, UriKind.RelativeOrAbsolute, out uriDictionarySource))
                  {
                    SharedResourceDictionary newC = new SharedResourceDictionary();
                    try
                    {
                      newC.Source = uriDictionarySource;

                      String filename = newC["ResourceDictionaryName"] as String;
                    }
                    catch(Exception)
                    { }
                  }
                }
              }
              }
            }
            return a;
        }

        /// <summary>
        /// 
        /// </summary>
        private void TemplateChangeEvent(Object sender, System.EventArgs e)
        {
          // Rewrites the bound dictionary's tree on every TemplateChangedEvent, without the
          // LocalTemplate check that SwitchTemplate makes.
          ChangeTemplateMergedDictionaries(m_pLocalResource.MergedDictionaries);
        }

        /// <summary>
        ///
        /// </summary>
        private Boolean ChangeResourceDictionary(Collection<ResourceDictionary> MergedDictionaries, ResourceDictionary Dictionary)
        {
          Uri uriLocated;
          // Returns false only when the replacement cannot be created, cannot load, or does not
          // name itself "Template-". In every other case it returns true, including when Template
          // does not parse as a URI and when no swap is needed.
          if (Uri.TryCreate(Template, UriKind.RelativeOrAbsolute, out uriLocated))
          {
            // Create a custom dictionary that can change the template at runtime
            ResourceDictionary newDictionary = Activator.CreateInstance(Dictionary.GetType()) as ResourceDictionary;

            if (newDictionary == null)
            {
              return false;
            }
            // Point the custom dictionary at another resource file
            try
            {
              // The casts decide which Source property the assignment goes through;
              // TemplateSharedResourceDictionary is checked first.
              if (newDictionary is TemplateSharedResourceDictionary)
              {
                ((TemplateSharedResourceDictionary)newDictionary).Source = uriLocated;
              }
              else if (newDictionary is SharedResourceDictionary)
              {
                ((SharedResourceDictionary)newDictionary).Source = uriLocated;
              }
              else
              {
                newDictionary.Source = uriLocated;
              }
              // A loaded file with no ResourceDictionaryName key gives null from the indexer, so
              // the ToString call throws into the catch below and the method returns false.
              if (!newDictionary["ResourceDictionaryName"].ToString().StartsWith("Template-"))
              {
                return false;
              }
            }
            catch
            {
              return false;
            }

            if (Dictionary.Source != newDictionary.Source)
            {
              try
              {
                Dispatcher disp = System.Windows.Application.Current.Dispatcher;
                if (disp == null || disp.CheckAccess())
                {
                  // The new dictionary takes the old one's position, so its precedence among the
                  // merged dictionaries is unchanged.
                  int DictionaryIndex = MergedDictionaries.IndexOf(Dictionary);
                  MergedDictionaries.Remove(Dictionary);
                  MergedDictionaries.Insert(DictionaryIndex, newDictionary);

                }
                else
                  disp.Invoke(() =>
                  {
                    int DictionaryIndex = MergedDictionaries.IndexOf(Dictionary);
                    MergedDictionaries.Remove(Dictionary);
                    MergedDictionaries.Insert(DictionaryIndex, newDictionary);
                  });
              }
              catch (Exception ex)
              {
                Logging.LogWriteException(ex);
              }
            }
          }
          return true;
        }
  }
}
