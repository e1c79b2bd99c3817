/*
 * Provides the shared logic for tabs that edit virtual channel groups, where T picks one of four
 * kinds: digital output, digital input, analog output or analog input. Group-level commands
 * (remove, add group, remove all, reset to defaults) branch on typeof(T) and do nothing for any
 * other T. Adding a channel instead branches on the exact runtime type of the group passed in.
 * Every branch updates both a group's membership and the matching flat list on the inherited
 * _retominfomodel, and most of them assume that model is loaded. Commands are created lazily on
 * first access, and the DataGrid handlers are meant to be wired from the view.
 */
using DranoVan;
using DranoVan.Windows;
using DranoVan.RetomConfig.Base;
using DranoVan.RetomConfig.ViewModel;
using QuaneDor.Info;
using QuaneDor.Info.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DranoVan.Windows.Base;
using System.Windows.Controls.Primitives;
using QuaneDor.Info.Base;

namespace DranoVan.RetomConfig.ViewModel
{
   #region Base class for Groups.

   public class ChanelsBaseViewModel<T> : InfoModelViewModel, IDisposable where T : class, IVirtualGroupChanel
   {
      protected RelayCommand _removeVirtualChanelCommand;
      protected RelayCommand _addNewVitualChanelCommand;
      protected RelayCommand _addNewGroupCommand;
      protected RelayCommand _removeAllGroupsCommand;
      protected RelayCommand _setDefaultGroupCommand;

      /// <summary>
      /// Exposed through MappedtValuesList and cleared in Dispose before the base class disposes.
      /// </summary>
      protected MappedValueCollection _mappedValuesList = new MappedValueCollection();

      /// <summary>
      /// Makes sure the CollectionChanged handler below is attached only once, however often
      /// WorkingRetoms is read.
      /// </summary>
      bool _workingRetomsSet;

      public override QuaneDor.Info.Base.IInfo InfoModel
      {
         get
         {
            return base.InfoModel;
         }
      }

      #region Properties

      public MappedValueCollection MappedtValuesList
      {
         get
         {
            return _mappedValuesList;
         }
      }

      public IList<Retom> WorkingRetoms
      {
         get
         {
            // Subscription happens on the first read that finds a model with a notifying
            // collection, and each later change to that collection re-raises WorkingRetoms so
            // bindings refresh.
            if(!_workingRetomsSet && _retominfomodel != null && _retominfomodel.WorkingRetoms != null && _retominfomodel.WorkingRetoms is INotifyCollectionChanged)
            {
               _workingRetomsSet = true;
               INotifyCollectionChanged notifyCollection = (INotifyCollectionChanged)_retominfomodel.WorkingRetoms;
               notifyCollection.CollectionChanged += 
                  (sender, e)=>
                  {
                     RaisePropertyChanged("WorkingRetoms");
                  };

            }
            // Null when no model is loaded; DoSetDefaultGroup enumerates this result without
            // checking for null.
            return _retominfomodel == null ? null : _retominfomodel.WorkingRetoms;
         }
      }

      protected IList<T> _groups = null;
      public IList<T> Groups
      {
         get
         {
            return _groups;
         }
         private set
         {
            // Raises a change only when a different list reference is assigned; changes inside the
            // list are not reported here.
            if(_groups != value)
            {
               _groups = value;
               RaisePropertyChanged("Groups");
            }
         }
      }

      #endregion Properties.

      #region Methods

      #region Methods for Groups.
      //When opening DatGrid have to edit respectively.

      public void DataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
      {
         // Nothing to edit when the selection change only removed cells.
         if (e.AddedCells.Count == 0)
            return;

         DataGridCellInfo c = e.AddedCells[0];
         // A template column without an editing template has no edit view, so edit mode is not
         // started for it.
         if (c.Column is DataGridTemplateColumn && ((DataGridTemplateColumn)c.Column).CellEditingTemplate == null)
            return;

         DataGrid g = sender as DataGrid;
         if (g == null)
            return;

         // Only the first added cell decides; the grid then enters edit mode on a single click
         // instead of needing a second one.
         g.BeginEdit();
      }

      public void DataGrid_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
      {
      }

      #endregion Methods for Groups.


      #region Remove Vitual Chanel from Group.

      public ICommand RemoveVirtualChanelCommand
      {
         get
         {
            if (_removeVirtualChanelCommand == null)
            {
               _removeVirtualChanelCommand =
                   new RelayCommand(
                       param => this.DoRemoveVirtualChanel(param),
                       param => this.CanRemoveVirtualChanelCommand(param));
            }
            return _removeVirtualChanelCommand;
         }
      }

      /// <summary>
      /// Tears down the group or channel passed in: nested items of the same kind are removed
      /// first, then the item itself is detached, and finally it is disposed. The parameter must be
      /// of type T, since each branch casts it directly.
      /// </summary>
      public virtual void DoRemoveVirtualChanel(object parameter)
      {
         if (typeof(T) == typeof(VirtualDigitalOutputInfo))
         {
            VirtualDigitalOutputInfo group = (VirtualDigitalOutputInfo)parameter;
            // Going backwards keeps the indexes of unvisited items valid when a recursive call
            // removes an item from this group.
            for (int i = group.Count - 1; i >= 0; --i)
            {
               if (group[i] is VirtualDigitalOutputInfo)
               {
                  DoRemoveVirtualChanel(group[i]);
               }
            }
            group.Clear();
            // An item that has a parent is taken out of that parent and also out of the model's
            // flat list.
            if (group.Parent != null)
            {
               group.Parent.Remove(group);
               _retominfomodel.VirtualDigitalOutputs.Remove(group);
            }
            else
            {
               // A parentless item is a top-level group, so it is removed only from Groups; this
               // requires Groups to be non-null.
               Groups.Remove((T)parameter);
            }

            // Disposal comes last, after the item has been detached everywhere.
            if (group != null)
               group.Dispose();
         }
         else if (typeof(T) == typeof(VirtualDigitalInputInfo))
         {
            VirtualDigitalInputInfo group = (VirtualDigitalInputInfo)parameter;
            for (int i = group.Count - 1; i >= 0; --i)
            {
               if (group[i] is VirtualDigitalInputInfo)
               {
                  DoRemoveVirtualChanel(group[i]);
               }
            }
            group.Clear();
            if (group.Parent != null)
            {
               group.Parent.Remove(group);
               _retominfomodel.VirtualDigitalInputs.Remove(group);
            }
            else
            {
               Groups.Remove((T)parameter);
            }

            if (group != null)
               group.Dispose();

         }
         else if (typeof(T) == typeof(VirtualAnalogOutputInfo))
         {
            VirtualAnalogOutputInfo group = (VirtualAnalogOutputInfo)parameter;
            for (int i = group.Count - 1; i >= 0; --i)
            {
               if (group[i] is VirtualAnalogOutputInfo)
               {
                  DoRemoveVirtualChanel(group[i]);
               }
            }
            group.Clear();
            if (group.Parent != null)
            {
               group.Parent.Remove(group);
               _retominfomodel.VirtualAnalogOutputChanels.Remove(group);
            }
            else
            {
               Groups.Remove((T)parameter);
            }

            if (group != null)
               group.Dispose();
         }
         else if (typeof(T) == typeof(VirtualAnalogInputInfo))
         {
            VirtualAnalogInputInfo group = (VirtualAnalogInputInfo)parameter;
            for (int i = group.Count - 1; i >= 0; --i)
            {
               if (group[i] is VirtualAnalogInputInfo)
               {
                  DoRemoveVirtualChanel(group[i]);
               }
            }
            if (group.Parent != null)
            {
               group.Parent.Remove(group);
               _retominfomodel.VirtualAnalogInputChanels.Remove(group);
            }
            else
            {
               Groups.Remove((T)parameter);
            }

            if (group != null)
               group.Dispose();
         }
      }

      public bool CanRemoveVirtualChanelCommand(object parameter)
      {
         return true;
      }

      #endregion Remove Vitual Chanel from Group.

      #region Add new virtual Group

      public ICommand AddNewGroupCommand
      {
         get
         {
            if (_addNewGroupCommand == null)
            {
               _addNewGroupCommand =
                  new RelayCommand(
                     param => this.DoAddnewGroup(param),
                      param => this.CanAddNewGroup);
            }
            return _addNewGroupCommand;
         }
      }

      /// <summary>
      /// Builds a group with a unique name and one starting channel. Groups and every group's Name
      /// must be non-null, because both are read in the name search.
      /// </summary>
      public void DoAddnewGroup(object parameter)
      {
         string name = "New Group";
         int i, j = 0;
         if (typeof(T) == typeof(VirtualDigitalOutputInfo))
         {
            if (Parent != null)
            {
               // When the view is available, the default name comes from its resources in place of
               // the fixed fallback.
               name = (string)((FrameworkElement)Parent).TryFindResource("DigitalOutputs_NewGroup_Name");
            }
            // Compares names without regard to case. For example, with existing groups "New Group"
            // and "New Group 1", j rises to 1 and then to 2, and the result is "New Group 2"; if
            // only "New Group 1" exists, the base name matches nothing and stays unchanged.
            for (i = 0; i < Groups.Count; ++i)
            {
               var val = Groups[i];
               if (val.Name.ToLower() == (j == 0 ? name.ToLower() : (name.ToLower() + " " + j.ToString())))
               {
                  ++j;
                  // Restarts the scan from the first group, since the ++i of the loop brings i
                  // back to 0, so a suffix that was checked earlier cannot be skipped.
                  i = -1;
               }
            }
            if (j > 0)
               name += " " + j.ToString();
            // The new group is not added to Groups or to any model list here; only the channel
            // placed in it is added to the model.
            VirtualDigitalOutputInfo newGroup = new VirtualDigitalOutputInfo() { Name = name };
            VirtualDigitalOutputInfo newItem = new VirtualDigitalOutputInfo(_retominfomodel);
            newGroup.Add(newItem);
            _retominfomodel.VirtualDigitalOutputs.Add(newItem);
         }
         else if (typeof(T) == typeof(VirtualDigitalInputInfo))
         {
            if (Parent != null)
            {
               name = (string)((FrameworkElement)Parent).TryFindResource("DigitalInputs_NewGroup_Name");
            }
            for (i = 0; i < Groups.Count; ++i)
            {
               var val = Groups[i];
               if (val.Name.ToLower() == (j == 0 ? name.ToLower() : (name.ToLower() + " " + j.ToString())))
               {
                  ++j;
                  i = -1;
               }
            }
            if (j > 0)
               name += " " + j.ToString();
            VirtualDigitalInputInfo newGroup = new VirtualDigitalInputInfo(_retominfomodel) { Name = name };
            VirtualDigitalInputInfo newItem = new VirtualDigitalInputInfo(_retominfomodel);
            newGroup.Add(newItem);
            _retominfomodel.VirtualDigitalInputs.Add(newItem);
         }
         else if (typeof(T) == typeof(VirtualAnalogOutputInfo))
         {
            if (Parent != null)
            {
               name = (string)((FrameworkElement)Parent).TryFindResource("AnalogOutputs_NewGroup_Name");
            }
            for (i = 0; i < Groups.Count; ++i)
            {
               var val = Groups[i];
               if (val.Name.ToLower() == (j == 0 ? name.ToLower() : (name.ToLower() + " " + j.ToString())))
               {
                  ++j;
                  i = -1;
               }
            }
            if (j > 0)
               name += " " + j.ToString();
            VirtualAnalogOutputInfo newGroup = new VirtualAnalogOutputInfo(_retominfomodel) { Name = name };
            VirtualAnalogOutputInfo newItem = new VirtualAnalogOutputInfo(_retominfomodel) { Union = AnalogDataUnionEnum.VALUE };
            newGroup.Add(newItem);
            _retominfomodel.VirtualAnalogOutputChanels.Add(newItem);
         }
         else if (typeof(T) == typeof(VirtualAnalogInputInfo))
         {
            if (Parent != null)
            {
               name = (string)((FrameworkElement)Parent).TryFindResource("AnalogInputs_NewGroup_Name");
            }
            for (i = 0; i < Groups.Count; ++i)
            {
               var val = Groups[i];
               if (val.Name.ToLower() == (j == 0 ? name.ToLower() : (name.ToLower() + " " + j.ToString())))
               {
                  ++j;
                  i = -1;
               }
            }
            if (j > 0)
               name += " " + j.ToString();
            VirtualAnalogInputInfo newGroup = new VirtualAnalogInputInfo() { Name = name };
            VirtualAnalogInputInfo newItem = new VirtualAnalogInputInfo() { Union = AnalogDataUnionEnum.VALUE };
            newGroup.Add(newItem);
            _retominfomodel.VirtualAnalogInputChanels.Add(newItem);
         }
      }

      public bool CanAddNewGroup
      {
         get
         {
            return true;
         }
      }

      #endregion Add new virtual Group


      #region Remove all groups from Tab.

      public ICommand RemoveAllGroupsCommand
      {
         get
         {
            if (_removeAllGroupsCommand == null)
            {
               _removeAllGroupsCommand =
                  new RelayCommand(
                     param => this.DoRemoveAllGroups(param),
                      param => this.CanRemoveAllGroups);
            }
            return _removeAllGroupsCommand;
         }
      }

      /// <summary>
      /// Goes backwards because each call can remove the current entry from Groups; when the list
      /// is empty the loop does nothing.
      /// </summary>
      public void DoRemoveAllGroups(object parameter)
      {
         for (int i = Groups.Count - 1; i >= 0; --i)
         {
            DoRemoveVirtualChanel(Groups[i]);
         }
      }

      /// <summary>
      /// Disables the command when there is no list or the list is empty.
      /// </summary>
      public bool CanRemoveAllGroups
      {
         get
         {
            if (Groups == null)
               return false;
            return Groups.Count > 0 ? true : false;
         }
      }

      #endregion Remove all groups from Tab.
      

      #region Add New Virtual Chanel

      public ICommand AddNewVitualChanelCommand
      {
         get
         {
            if (_addNewVitualChanelCommand == null)
            {
               _addNewVitualChanelCommand =
                  new RelayCommand(
                     param => this.DoAddNewVitualChanel(param),
                      param => this.CanAddNewVitualChanel);
            }
            return _addNewVitualChanelCommand;
         }
      }

      /// <summary>
      /// Add new virtual chanel to the given group.
      /// </summary>
      /// <param name="parameter">virtual group.</param>
      public void DoAddNewVitualChanel(object parameter)
      {
         // Uses the exact runtime type, so this method works whatever T is, but a subclass of
         // these types, or a null parameter, matches no branch and adds nothing.
         if(parameter.GetType() == typeof(VirtualDigitalOutputInfo))
         {
            // The digital output channel is added to the group and to the model's list, like the
            // other three kinds.
            var newItem = new VirtualDigitalOutputInfo(_retominfomodel);
            ((VirtualDigitalOutputInfo)parameter).Add(newItem);
            _retominfomodel.VirtualDigitalOutputs.Add(newItem);
         }
         else if (parameter.GetType() == typeof(VirtualDigitalInputInfo))
         {
            // New digital input channels are marked Virtual and are built without the model
            // reference that the output kind receives.
            var newItem = new VirtualDigitalInputInfo() { ChanelType = DigitalIOTypeEnum.Virtual };
            ((VirtualDigitalInputInfo)parameter).Add(newItem);
            _retominfomodel.VirtualDigitalInputs.Add(newItem);
         }
         else if (parameter.GetType() == typeof(VirtualAnalogOutputInfo))
         {
            // IsEnabled is deliberately left null, and the channel is marked virtual and holds a
            // plain value.
            var newItem = new VirtualAnalogOutputInfo(_retominfomodel) { IsEnabled = null, VirtualType = VirtualTypeEnum.VIRTUAL, Union = AnalogDataUnionEnum.VALUE };
            ((VirtualAnalogOutputInfo)parameter).Add(newItem);
            _retominfomodel.VirtualAnalogOutputChanels.Add(newItem);
         }
         else if (parameter.GetType() == typeof(VirtualAnalogInputInfo))
         {
            // A channel added here starts with the FUNCTION union and no source, while the first
            // channel of a new analog input group starts with VALUE.
            var newItem = new VirtualAnalogInputInfo() { VirtualType = VirtualTypeEnum.VIRTUAL, Union = AnalogDataUnionEnum.FUNCTION, SourceType = SourceTypeEnum.None };
            ((VirtualAnalogInputInfo)parameter).Add(newItem);
            _retominfomodel.VirtualAnalogInputChanels.Add(newItem);
         }
      }

      public bool CanAddNewVitualChanel
      {
         get
         {
            return true;
         }
      }

      #endregion Add New Virtual Chanel

      #region Set default Group

      public ICommand DefaultGroupCommand
      {
         get
         {
            if (_setDefaultGroupCommand == null)
            {
               _setDefaultGroupCommand =
                  new RelayCommand(
                     param => this.DoSetDefaultGroup(param),
                      param => this.CanSetDefaultGroup);
            }
            return _setDefaultGroupCommand;
         }
      }

      /// <summary>
      /// Replaces every group of this tab's kind with the defaults that each working device
      /// produces from InfoModel. WorkingRetoms and Groups must be non-null, because neither is
      /// checked here.
      /// </summary>
      public void DoSetDefaultGroup(object parameter)
      {
         // The existing groups are cleared first, so the reset does not add defaults on top of
         // current groups.
         DoRemoveAllGroups(null);
         foreach (var syrefen in WorkingRetoms)
         {
            if (typeof(T) == typeof(VirtualDigitalOutputInfo))
            {
               syrefen.ResetVirtualDigitalOutputsToDefault(InfoModel);
            }
            else if (typeof(T) == typeof(VirtualDigitalInputInfo))
            {
               syrefen.ResetVirtualDigitalInputsToDefault(InfoModel);
            }
            else if (typeof(T) == typeof(VirtualAnalogOutputInfo))
            {
               syrefen.ResetVirtualAnalogOutputsToDefault(InfoModel, true);
            }
            else if (typeof(T) == typeof(VirtualAnalogInputInfo))
            {
               syrefen.ResetVirtualAnalogInputsToDefault(InfoModel);
            }
         }
      }

      public bool CanSetDefaultGroup
      {
         get

         {
            return true;
         }
      }

      #endregion Set default Group

      #endregion Methods

      /// <summary>
      /// Clears the mapped values before the base class releases its own resources.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         _mappedValuesList.Clear();
         base.Dispose(disposing);
      }
   }

   #endregion Base class for Groups.
}
