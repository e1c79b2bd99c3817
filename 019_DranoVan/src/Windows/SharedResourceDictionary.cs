/*
 * Caches loaded resource dictionaries in a static map keyed by Source URI, guarded by a lock on
 * that map. The first instance given a URI loads it and registers itself, and later instances with
 * the same URI merge the cached dictionary instead of loading it again. The MergedDictionaries
 * override hides that single wrapping level. The localization subclass subscribes to a static
 * language-change event once, in its static constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using RetBase.Log;
using System.Collections.ObjectModel;
using RetBase.Tools;

namespace DranoVan.Windows
{
    [Localizability(LocalizationCategory.Ignore)]
    [Ambient]
    [UsableDuringInitialization(true)]
    public class SharedResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Maps each Source URI to the first instance that loaded it successfully; entries are
        /// never removed.
        /// </summary>
        public static Dictionary<Uri, ResourceDictionary> _sharedDictionaries = new Dictionary<Uri, ResourceDictionary>();

        private static readonly DependencyObject DummyInheritanceContext = new DependencyObject();

        public string SourcePath { get; set; }

        private Uri _sourceUri;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Uri Source
        {
            get
            {
                if (DesignMode.IsInDesignMode)
                    return base.Source;

                return _sourceUri;
            }
            set
            {
                lock (_sharedDictionaries)
                {
                    // A null or empty URI throws ArgumentException before any state changes.
                    if (value == null || string.IsNullOrEmpty(value.OriginalString))
                        throw new ArgumentException(
                            string.Format("Неверный путь Source: {0}", value == null ? "''" : value.ToString()));

                    // In design mode the dictionary is loaded or taken from the cache and merged
                    // right away, and then the normal caching below still runs.
                    if (DesignMode.IsInDesignMode)
                    {
                        if (!_sharedDictionaries.ContainsKey(value))
                        {
                            var resourceDictionary =
                                Application.LoadComponent(new Uri(value.OriginalString,
                                                                  UriKind.RelativeOrAbsolute)) as ResourceDictionary;
                            if (resourceDictionary == null)
                                throw new ArgumentException(
                                    string.Format("Не удалось загрузить ресурс: '{0}'",
                                                  value == null ? "''" : value.ToString()));
                            MergedDictionaries.Add(resourceDictionary);
                        }
                        else
                        {
                            MergedDictionaries.Add(_sharedDictionaries[value]);
                        }
                    }

                    _sourceUri = value;

                    // A failed load is logged and not registered, so the next instance with the
                    // same URI tries to load it again.
                    if (!_sharedDictionaries.ContainsKey(value))
                    {
                        try
                        {
                            base.Source = value;
                            _sharedDictionaries.Add(value, this);
                        }
                        catch (Exception e)
                        {
                            Logging.LogWriteException(e);
                        }
                    }
                    else
                    {
                        // A later instance holds no resources of its own; lookups reach the cached
                        // instance through the merged list.
                        MergedDictionaries.Add(_sharedDictionaries[value]);
                    }
                }
            }

        }

        public new Collection<ResourceDictionary> MergedDictionaries
        {
            get
            {
                // When the only merged entry is the cached dictionary for this same URI, the
                // caller gets that entry's own merged list. For example, a second instance for
                // "Styles.xaml" exposes the first instance's merged dictionaries rather than a
                // list holding one wrapper.
                if (base.MergedDictionaries.Count == 1 && base.MergedDictionaries[0].Source == Source)
                    return base.MergedDictionaries[0].MergedDictionaries;
                else
                    return base.MergedDictionaries;
            }
        }

    }

    public class LocalizationSharedResourceDictionary : SharedResourceDictionary
    {
        static LocalizationSharedResourceDictionary()
        {
            RetBase.Tools.LocalizationClassBase.LanguageChangedEvent += LocalizationClassBase_LanguageChangedEvent;
        }

        /// <summary>
        /// Re-declared so that setting it goes through SharedResourceDictionary.Source and its
        /// caching.
        /// </summary>
        public new Uri Source
        {
            get
            {
                return base.Source;
            }
            set
            {
                base.Source = value;
            }
        }

        private static void LocalizationClassBase_LanguageChangedEvent(object sender, EventArgs e)
        {
            throw new NotSupportedException();
        }
    }
}
