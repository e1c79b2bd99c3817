/*
 * Defines the theme choices as bindable items. Each TemplateListNode holds a name, a resource path
 * and selected/external flags, and it raises a change notification whenever one of them actually
 * changes. TemplateList is an observable collection of these nodes, filled once from any sequence.
 * GetDefaultTemplateList builds the built-in two-theme set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using RetBase.NotifyPropertyChanged;

namespace DranoVan.Themes
{
    /// <summary>
    /// Every setter compares before assigning, so writing the same value twice raises no
    /// notification. The string properties use value equality, so an equal but distinct string
    /// instance counts as unchanged.
    /// </summary>
    public class TemplateListNode : PropertyChangedBase
    {
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        private bool _isExternal;
        public bool IsExternal
        {
            get { return _isExternal; }
            set
            {
                if(_isExternal != value)
                {
                    _isExternal = value;
                    RaisePropertyChanged("IsExternal");
                }
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if(_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        private string _fullPath;
        public string FullPath
        {
            get { return _fullPath; }
            set
            {
                if (_fullPath != value)
                {
                    _fullPath = value;
                    RaisePropertyChanged("FullPath");
                }
            }
        }

        /// <summary>
        /// The parameterless constructor lets object initializers, as in GetDefaultTemplateList,
        /// set the properties one by one after construction.
        /// </summary>
        public TemplateListNode(){ }

        /// <summary>
        /// Assigns through the properties rather than the fields, so each value that differs from
        /// its default raises its change notification. For example, isSelected true fires
        /// IsSelected, while false leaves it silent.
        /// </summary>
        public TemplateListNode(bool isSelected, bool isExternal, string name, string fullPath)
        {
            this.IsSelected = isSelected;
            this.IsExternal = isExternal;
            this.Name = name;
            this.FullPath = fullPath;
        }

    }

    public class TemplateList : ObservableCollection<TemplateListNode>
    {
        /// <summary>
        /// Adds the items one at a time, in their enumeration order. A null sequence throws at the
        /// foreach, and an empty one gives an empty collection. The nodes are shared with the
        /// source sequence rather than copied, so changing a node's flags shows in both.
        /// </summary>
        public TemplateList(IEnumerable<TemplateListNode> list)
        {
            foreach (TemplateListNode item in list)
                this.Add(item);
        }

        /// <summary>
        /// Returns a fresh list on each call, so selection changes on one instance do not leak into
        /// another. Red is the only entry marked selected, but nothing here keeps selection to a
        /// single node. Both paths are resource paths inside the DranoVan assembly, hence
        /// IsExternal is false.
        /// </summary>
        public static TemplateList GetDefaultTemplateList()
        {
            return new TemplateList( new TemplateListNode [] 
            {
                 new TemplateListNode { IsSelected = true,  IsExternal=false, Name="Red",   FullPath="/DranoVan;component/Themes/Generic-Red.xaml"   },
                 new TemplateListNode { IsSelected = false, IsExternal=false, Name="Light", FullPath="/DranoVan;component/Themes/Generic-Light.xaml" },
             });
        }

    }

}
