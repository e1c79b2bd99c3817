/*
 * Persists a width and a Type in the Local settings scope under this node's XML element. The Type
 * is written and read as its assembly-qualified name through tName. LoadNode reports false if
 * either of the two reads fails.
 */
using System;
using DranoVan.Tools;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Security;
using System.Xml.XPath;


namespace DranoVan.DockingControl
{
    public class DockingControlSettings : SettingsNode
    {
        /// <summary>
        /// Starts at -1; the current value is passed to LoadValue as the default.
        /// </summary>
        private double m_dWidth = -1;
        public double Width
        {
           get{return m_dWidth;}
           set 
	        {
                if (m_dWidth != value)
                {
                    m_dWidth = value;
                    RaisePropertyChanged("Width");
                }
	        }
        }
       private Type m_pType;
       
       public Type Type 
       {
            get { return m_pType; }
            set
            {
                if (m_pType != value)
                {
                    m_pType = value;
                    // Once m_pType is set, the tName getter already returns this name, so the
                    // tName setter sees no change and only "Type" is raised.
                    tName  = value != null ? value.AssemblyQualifiedName : null;
                    RaisePropertyChanged("Type");
                }
            }
 
       }
       public string tName
       {
            get { return m_pType != null ? m_pType.AssemblyQualifiedName : null; }
            set
            {
                if (tName != value)
                {
                    if (value != null)
                    {
                    // Type.GetType returns null for a name it cannot resolve, which clears the
                    // type. A null value leaves the current type as it is, though "tName" is still
                    // raised.
                    m_pType = Type.GetType(value);
                    }
                    
                    RaisePropertyChanged("tName");
                }
            }

       }
 

       /// <summary>
       /// Starts with no scope flags; LoadValue and SaveValue add Local when they run.
       /// </summary>
       public DockingControlSettings() : base(SettingsTypeEnum.None)
       {

       }



        public override void SaveNode()
       {
           SaveValue<double>(Width, "Width", SettingsTypeEnum.Local);
           SaveValue<string>(tName, "Type", SettingsTypeEnum.Local);
       }

       public override bool LoadNode()
       {
           bool result = true;
                
           // Width is read before the type, and each read ANDs its success into result.
           Width = LoadValue<double>("Width", SettingsTypeEnum.Local,Width,ref result);
           tName = LoadValue<string>("Type", SettingsTypeEnum.Local, tName, ref result);
           return result;
       }
    }
}
