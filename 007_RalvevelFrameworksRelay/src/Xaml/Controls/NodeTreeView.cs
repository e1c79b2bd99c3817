/*
 * A WPF TreeView that keeps a bindable SelectedNode in step with the tree's visual selection in
 * both directions. When DataContext is an INodeContext, it also builds Path and PathDescription
 * strings for that node relative to the context target. A selection made in the tree writes
 * SelectedNode. Setting SelectedNode queues a dispatcher call that selects the matching item
 * through its chain of parents. Commands copy the node or path into bindable properties, or paste
 * the path into PasteTarget, and a double-click runs that paste. With UncheckHidden, the selected
 * item's size is watched, and the root is reselected when that item has zero size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Nodable.Paths;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
	public class NodeTreeView : TreeView
	{
		/// <summary>
		/// When true, a double-click closes the hosting window after the paste command has run.
		/// </summary>
		public static readonly DependencyProperty IsWindowClosedProperty = DependencyProperty.Register("IsWindowClosed", typeof(bool), typeof(NodeTreeView));

		public static readonly DependencyProperty PasteTargetProperty = DependencyProperty.Register("PasteTarget", typeof(System.Windows.IInputElement), typeof(NodeTreeView));

		public static readonly DependencyProperty PathDescriptionProperty = DependencyProperty.Register("PathDescription", typeof(string), typeof(NodeTreeView));

		public static readonly DependencyProperty PathProperty = DependencyProperty.Register("Path", typeof(string), typeof(NodeTreeView));

		public static readonly DependencyProperty PasteNodeProperty = DependencyProperty.Register("PasteNode", typeof(Node), typeof(NodeTreeView), new PropertyMetadata(null));

		public static readonly DependencyProperty PastePathProperty = DependencyProperty.Register("PastePath", typeof(string), typeof(NodeTreeView), new PropertyMetadata(null));

		/// <summary>
		/// The change callback reselects the matching tree item and recomputes Path and
		/// PathDescription on every new value.
		/// </summary>
		public static readonly DependencyProperty SelectedNodeProperty = DependencyProperty.Register("SelectedNode", typeof(Node), typeof(NodeTreeView), new PropertyMetadata(null, new PropertyChangedCallback(NodeTreeView.SelectedNodeChanged)));

		/// <summary>
		/// When set, paths are computed only for nodes whose type is assignable to this type; any
		/// other node clears them.
		/// </summary>
		public static readonly DependencyProperty SelectedNodeTypeProperty = DependencyProperty.Register("SelectedNodeType", typeof(Type), typeof(NodeTreeView));

		public static readonly DependencyProperty UncheckHiddenProperty = DependencyProperty.Register("UncheckHidden", typeof(bool), typeof(NodeTreeView), new PropertyMetadata(false));

		/// <summary>
		/// The TreeViewItem of the current selection, tracked only under UncheckHidden, so its
		/// SizeChanged handler can be detached before another item is tracked.
		/// </summary>
		private TreeViewItem item;

		private ICommand _PasteNodeCommand;

		private ICommand _PastePathCommand;

		private ICommand _PasteCommand;

		private ICommand _MoveToCommand;

		public Node PasteNode
		{
			get
			{
				return (Node)this.GetValue(NodeTreeView.PasteNodeProperty);
			}
			set
			{
				this.SetValue(NodeTreeView.PasteNodeProperty, value);
			}
		}

		public string PastePath
		{
			get
			{
				return (string)this.GetValue(NodeTreeView.PastePathProperty);
			}
			set
			{
				this.SetValue(NodeTreeView.PastePathProperty, value);
			}
		}

		public ICommand PasteNodeCommand
		{
			get
			{
				if (this._PasteNodeCommand == null)
				{
					// Created lazily on first access; later reads return the same command
					// instance.
					this._PasteNodeCommand = this._PasteNodeCommand ?? new RelayCommand(delegate (object param)
					{
						this.PasteNodeCommandEval();
					}, (object param) => this.CanPasteNodeCommandEval());
				}
				return this._PasteNodeCommand;
			}
		}

		public ICommand PastePathCommand
		{
			get
			{
				if (this._PastePathCommand == null)
				{
					this._PastePathCommand = this._PastePathCommand ?? new RelayCommand(delegate (object param)
					{
						this.PastePathCommandEval();
					}, (object param) => this.CanPastePathCommandEval());
				}
				return this._PastePathCommand;
			}
		}

		public Node SelectedNode
		{
			get
			{
				return (Node)this.GetValue(NodeTreeView.SelectedNodeProperty);
			}
			set
			{
				this.SetValue(NodeTreeView.SelectedNodeProperty, value);
			}
		}

		public Type SelectedNodeType
		{
			get
			{
				return this.GetValue(NodeTreeView.SelectedNodeTypeProperty) as Type;
			}
			set
			{
				this.SetValue(NodeTreeView.SelectedNodeTypeProperty, value);
			}
		}

		public ICommand MoveToCommand
		{
			get
			{
				if (this._MoveToCommand == null)
				{
					// This command has no CanExecute predicate; a parameter that is not a Node
					// sets SelectedNode to null.
					this._MoveToCommand = this._MoveToCommand ?? new RelayCommand(delegate (object param)
					{
						this.MoveToCommandEval(param);
					});
				}
				return this._MoveToCommand;
			}
		}

		public System.Windows.IInputElement PasteTarget
		{
			get
			{
				return this.GetValue(NodeTreeView.PasteTargetProperty) as System.Windows.IInputElement;
			}
			set
			{
				this.SetValue(NodeTreeView.PasteTargetProperty, value);
			}
		}

		public ICommand PasteCommand
		{
			get
			{
				if (this._PasteCommand == null)
				{
					this._PasteCommand = this._PasteCommand ?? new RelayCommand(delegate (object param)
					{
						this.PasteCommandEval();
					}, (object param) => this.CanPasteCommandEval());
				}
				return this._PasteCommand;
			}
		}

		public bool IsWindowClosed
		{
			get
			{
				return (bool)this.GetValue(NodeTreeView.IsWindowClosedProperty);
			}
			set
			{
				this.SetValue(NodeTreeView.IsWindowClosedProperty, value);
			}
		}

		public string PathDescription
		{
			get
			{
				return this.GetValue(NodeTreeView.PathDescriptionProperty) as string;
			}
			// Only UpdatePaths writes this, so bindings can read it but not set it.
			private set
			{
				this.SetValue(NodeTreeView.PathDescriptionProperty, value);
			}
		}

		public string Path
		{
			get
			{
				return this.GetValue(NodeTreeView.PathProperty) as string;
			}
			private set
			{
				this.SetValue(NodeTreeView.PathProperty, value);
			}
		}

		public bool UncheckHidden
		{
			get
			{
				return (bool)this.GetValue(NodeTreeView.UncheckHiddenProperty);
			}
			set
			{
				this.SetValue(NodeTreeView.UncheckHiddenProperty, value);
			}
		}

		public NodeTreeView()
		{
			base.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(this.NodeTreeView_SelectedItemChanged);
		}

		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			// Deferred to ContextIdle, so the base handling and the reselection run after the
			// pending item change has been processed.
			base.Dispatcher.BeginInvoke(new Action(delegate
			{
				EvaluationHelper.Try(new Action(() => base.OnItemsChanged(e)));
				// Reapplies SelectedNode so the tree's selected item matches it again after the
				// items change.
				this.UpdateSelectedItem(this.SelectedNode, false);
			}), DispatcherPriority.ContextIdle, new object[0]);
		}

		protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			// Whether the window then closes depends only on IsWindowClosed, not on whether
			// anything was pasted.
			this.PasteCommand.Execute(null);
			if (this.IsWindowClosed)
			{
				Window window = Window.GetWindow(this);
				if (window != null)
				{
					window.Close();
				}
			}
		}

		private static void SelectedNodeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			NodeTreeView nodeTreeView = sender as NodeTreeView;
			Node node = e.NewValue as Node;
			nodeTreeView.UpdateSelectedItem(node, false);
			nodeTreeView.UpdatePaths(node);
		}

		private void UpdateSelectedItem(Node node, bool force = false)
		{
			// Uses a reference comparison; force makes the reselection run even when the node is
			// already the selected item.
			if (this.SelectedItem != node || force)
			{
				base.Dispatcher.BeginInvoke(new Action(delegate
				{
					object value = this.GetValue(VirtualizingStackPanel.IsVirtualizingProperty);
					// Reverses the sequence from NodeHelper.EnumerateParents before queueing it
					// for XamlHelper.SelectItem; the virtualization flag is false unless the
					// property holds a bool.
					XamlHelper.SelectItem(this, new Queue<object>(NodeHelper.EnumerateParents(node, true).Reverse().ToArray()),
						value is bool ? (bool)value : false);
				}), DispatcherPriority.Background, new object[0]);
			}
		}

		private void UpdatePaths(Node node)
		{
			Type nodeType = this.SelectedNodeType;
			INodeContext nodeContext = this.DataContext as INodeContext;
			// All three conditions must hold: a node context, a non-null node, and a type match
			// when SelectedNodeType is set.
			if (nodeContext != null && node != null &&
				(nodeType == null || nodeType.IsAssignableFrom(node.GetType())))
			{
				// The false flag gives the plain path used for pasting; the true flag below gives
				// the descriptive form.
				this.Path = EvaluationHelper.TryGet<string>(() => 
				NodePath.GetPath(nodeContext.ContextTarget, node, false));
				this.PathDescription = EvaluationHelper.TryGet<string>(() =>
					NodePath.GetPath(nodeContext.ContextTarget, node, true));
				return;
			}
			// Empty paths make CanPastePathCommandEval and CanPasteCommandEval return false.
			this.Path = string.Empty;
			this.PathDescription = string.Empty;
		}

		private void NodeTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			Node node;
			// The second condition lets a reselection of the same node proceed under UncheckHidden
			// when no item is tracked yet, so an item can be found and watched.
			if (((node = e.NewValue as Node) != this.SelectedNode ||
				(this.UncheckHidden && this.item == null)))
			{
				this.SelectedNode = node;
				if (this.UncheckHidden)
				{
					if (this.item != null)
					{
						// Detached first, so a size change on the previously tracked item no
						// longer triggers a jump to the root.
						this.item.SizeChanged -= new SizeChangedEventHandler(this.TreeViewItemSelected_SizeChanged);
					}
					this.item = XamlHelper.GetTreeViewItem(this, node);
					if (this.item != null)
					{
						// An item that already has zero width or height makes the code force the
						// root to be selected at once instead of waiting for a size change.
						if (item.RenderSize.Width == 0.0 || item.RenderSize.Height == 0.0)
						{
							UpdateSelectedItem(GetRoot(), true);
						}
						else
						{
							item.SizeChanged += new SizeChangedEventHandler(TreeViewItemSelected_SizeChanged);
						}
					}
				}
			}
		}

		private void TreeViewItemSelected_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Fires when the tracked item shrinks to zero in either dimension, for example height
			// 0 with any width.
			if (e.NewSize.Height == 0.0 || e.NewSize.Width == 0.0)
			{
				this.UpdateSelectedItem(GetRoot(), true);
			}
		}

		/// <summary>
		/// Returns the first element of a list DataContext as a Node; gives null for a non-list, an
		/// empty list, or a first element that is not a Node.
		/// </summary>
		private Node GetRoot()
		{
			IList list;
			if (this.DataContext is IList &&
				(list = this.DataContext as IList).Count > 0)
			{
				return list[0] as Node;
			}
			return null;
		}

		private void PasteNodeCommandEval()
		{
			// Publishes the current selection through the bindable PasteNode property; this
			// command can always execute.
			this.PasteNode = this.SelectedNode;
		}

		private bool CanPasteNodeCommandEval()
		{
			return true;
		}

		private void PastePathCommandEval()
		{
			this.PastePath = this.Path;
		}

		private bool CanPastePathCommandEval()
		{
			// Enabled only while UpdatePaths has produced a non-empty path.
			return !string.IsNullOrEmpty(this.Path);
		}

		private void PasteCommandEval()
		{
			// A TextBlock target receives the raw path directly, with no braces and no clipboard
			// use.
			TextBlock textBlock = this.PasteTarget as TextBlock;
			if (textBlock != null)
			{
				textBlock.Text = this.Path;
			}
			else
			{
				// Overwrites the clipboard with the path wrapped in braces, so "A.B" becomes
				// "{A.B}", then routes the standard Paste command to PasteTarget.
				System.Windows.Clipboard.SetData("UnicodeText", "{" + this.Path + "}");
				System.Windows.Input.ApplicationCommands.Paste.Execute(null, this.PasteTarget);
			}
		}

		private bool CanPasteCommandEval()
		{
			// Requires both a target and a non-empty path, so double-clicking a node with no path
			// does nothing through this command.
			return this.PasteTarget != null && !string.IsNullOrEmpty(this.Path);
		}

		private void MoveToCommandEval(object param)
		{
			// Setting SelectedNode here runs SelectedNodeChanged, which selects the item in the
			// tree and updates both paths.
			this.SelectedNode = (param as Node);
		}
	}
}
