/*
 * Loads and saves two XML settings files: a global one at globPath/settings.xml and a local one at
 * globPath/localPath/settings.xml. LoadXMLSettings creates any missing directories, loads each
 * file or falls back to an empty root element, gives the root elements to the base node fields and
 * then calls LoadData. SaveXMLSettings calls SaveData and then writes both documents back. The
 * most recently constructed instance is kept in a static field that isLoaded and GetSettings read.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DranoVan.Tools
{
  using RetBase.Tools;
  using RetBase.Log;

  public class Settings : SettingsNode
  {
    private string m_strGlobalPath = null;
    private string m_strLocalPath = null;
    protected static Settings g_pRetSettings = null;
    protected bool m_bRetSettingsLoaded = false;
    protected bool m_bRetUserSettingsLoaded = false;
    protected XDocument m_pXMLLocalDocument = null;
    protected XDocument m_pXMLGlobalDocument = null;
    protected XDocument m_pXMLUserDocument = null;

    public static bool isLoaded
    {
      get
      {
        return (g_pRetSettings != null && g_pRetSettings.m_bRetSettingsLoaded);
      }
    }

    public static Settings GetSettings
    {
      get { return g_pRetSettings; }
    }

    /// <summary> Базовый конструктор</summary>
    public Settings(string SettingsTagName) : base(SettingsTypeEnum.None)
    {
      m_sNodeName = SettingsTagName;
      // Each constructor overwrites the static field, so the newest instance is the one
      // GetSettings returns.
      g_pRetSettings = this;
    }

    public Settings() : base(SettingsTypeEnum.None)
    {
      g_pRetSettings = this;
    }

    /// <summary>Загрузить установки</summary>
    public bool LoadXMLSettings(string globPath, string localPath)
    {
      // When no tag name was given, localPath also becomes the node name.
      if (String.IsNullOrEmpty(m_sNodeName))
      {
        m_sNodeName = localPath;
      }

      Boolean dirExists = System.IO.Directory.Exists(globPath);
      if (!dirExists)
      {
         System.IO.Directory.CreateDirectory(globPath);
      }

      m_strGlobalPath = Path.Combine(globPath, "settings.xml");
      try
      {
        // A missing file raises FileNotFoundException, which is an IOException, so the first run
        // starts from an empty root instead of failing.
        m_pXMLGlobalDocument = XDocument.Load(m_strGlobalPath, LoadOptions.None);
      }
      catch (XmlException e)
      {
        Console.WriteLine(e.Message);
        m_pXMLGlobalDocument = new XDocument(new XElement("root"));
      }
      catch (IOException e)
      {
        Console.WriteLine(e.Message);
        m_pXMLGlobalDocument = new XDocument(new XElement("root"));
      }

      m_strLocalPath = Path.Combine(globPath, localPath);
      dirExists = System.IO.Directory.Exists(m_strLocalPath);
      if (!dirExists)
      {
         System.IO.Directory.CreateDirectory(m_strLocalPath);
      }
      // For example, globPath "C:\Data" and localPath "App" give "C:\Data\App\settings.xml".
      m_strLocalPath = Path.Combine(globPath, localPath, "settings.xml");
      try
      {
        m_pXMLLocalDocument = XDocument.Load(m_strLocalPath, LoadOptions.None);
      }
      catch (XmlException e)
      {
        Console.WriteLine(e.Message);
        m_pXMLLocalDocument = new XDocument(new XElement("root"));
      }
      catch (IOException e)
      {
        Console.WriteLine(e.Message);
        m_pXMLLocalDocument = new XDocument(new XElement("root"));
      }

      m_bRetSettingsLoaded = true;

      // If a loaded document begins with a comment or a processing instruction, FirstNode is not
      // an element and the node becomes null.
      m_pLocalNode = m_pXMLLocalDocument.FirstNode as XElement;
      m_pGlobalNode = m_pXMLGlobalDocument.FirstNode as XElement;

      LoadData();

      m_bRetSettingsLoaded = true;

      return true;
    }

    public bool SaveXMLSettings()
    {
      // SaveData runs first so current values are written into the documents before they are
      // saved.
      SaveData();

      // The paths are only set by LoadXMLSettings, so saving before a load writes no file.
      if (m_strGlobalPath != null)
      {
        m_pXMLGlobalDocument.Save(m_strGlobalPath, SaveOptions.None);
      }
      if (m_strLocalPath != null)
      {
        m_pXMLLocalDocument.Save(m_strLocalPath, SaveOptions.None);
      }

      return true;
    }
  }
}
