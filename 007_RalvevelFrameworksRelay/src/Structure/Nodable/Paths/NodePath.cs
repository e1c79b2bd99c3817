/*
 * Resolves a dotted path of node ids, relative to a context node, into a target node and keeps
 * that result current as the tree changes. A path has an optional bracketed part walked upward
 * from the context through parents, then a part walked downward through children. Two path
 * expressions hold these parts. Listeners sit on the context, and either on the node reached by
 * the upward part (while the target is unresolved) or on the target itself (once resolved).
 * Hierarchy events re-resolve the path or rebuild its text, then announce target and path changes
 * through virtual hooks and events. Static helpers build relative and absolute path strings and
 * resolve a path once.
 */
using System;
using System.Collections;
using Ralvevel.Frameworks.Relay.ComponentModel;

using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable.Paths
{
    public class NodePath : NotificationBaseObject, IClosable
    {
        public delegate Node MoveEvaluator(Node node, string id);

        /// <summary>
        /// Pushes ids from the node up to the root, so the join is root first, e.g. root a, child
        /// b, grandchild c gives "a.b.c". A null node gives "null".
        /// </summary>
        public static string GetAbsolutePath(Node target, bool descriptionMode = false)
        {
            if (target == null)
                return "null";

            Stack<string> stack = new Stack<string>();
            while (target != null)
            {
                stack.Push(descriptionMode ? target.Description : target.Id);
                target = target.Parent;
            }
            return String.Join(".", stack);
        }
        /// <summary>
        /// Builds the path from context to target. First the target's ancestor chain is collected,
        /// target first. Then the walk climbs from the context until it meets that chain. Ancestors
        /// passed on the way go into the bracket part, but not the context itself, and not at all
        /// in description mode. The meeting node is written too unless it is the context, the
        /// bracket is closed, and the chain is written back down. Example: context x under p under
        /// root r, target t under q under r gives "[p.r]q.t". A child y of the context gives "y".
        /// </summary>
        public static string GetPath(Node context, Node target, bool descriptionMode = false)
        {
            // The builder is a single static instance reused by every call, so it is cleared
            // first.
            PathStringBuilder.Clear();

            List<Node> nodes = new List<Node>();
            {
                Node child = target;
                while (child != null)
                {
                    nodes.Add(child);
                    child = child.Parent;
                }
            }

            bool conected = false;
            {
                Node parent = context;
                while (parent != null)
                {
                    int parentIndex = nodes.IndexOf(parent);
                    if (parentIndex < 0)
                    {
                        if (!descriptionMode && parent != context)
                        {
                            PathStringBuilder.Append(conected ? '.' : '[');
                            PathStringBuilder.Append(parent.Id);
                            conected = true;
                        }
                        parent = parent.Parent;
                        continue;
                    }
                    else
                    {
                        if (parent != context)
                        {
                            PathStringBuilder.Append(conected ? '.' : '[');
                            PathStringBuilder.Append(descriptionMode ? parent.Description : parent.Id);
                            conected = true;
                        }
                        // The bracket is closed only if it was opened; when the context is itself
                        // an ancestor of the target, nothing precedes the downward part.
                        if (conected)
                            PathStringBuilder.Append(']');
                        bool appended = false;
                        for (int i = parentIndex - 1; i >= 0; i--)
                        {
                            Node child = nodes[i];
                            if (appended)
                                PathStringBuilder.Append('.');
                            PathStringBuilder.Append(descriptionMode ? child.Description : child.Id);
                            appended = true;
                        }
                        return PathStringBuilder.ToString();
                    }
                }
            }
            // Reached when the context's ancestor chain never meets the target's, i.e. the two
            // nodes are in different trees.
            throw new InvalidOperationException("Целевой элемент не содержиться в структуре элемента контекста");
        }
        /// <summary>
        /// Returns the description-mode path when the path resolves. Otherwise it returns the raw
        /// path prefixed with "?".
        /// </summary>
        public static string ConvertToDesciptionPath(Node context, string path)
        {
            IOut<Node> target = GetTarget(context, path);
            if (target.IsValid)
                return GetPath(context, target.Data, true);
            else
                return "?" + path;
        }
        /// <summary>
        /// The context segments are walked upward with GetParentNode, then the child segments
        /// downward with GetChildNode. A null end node becomes a NodePathError for the path.
        /// </summary>
        public static IOut<Node> GetTarget(Node context, string path)
        {
            bool hasContextPath;
            List<string> contextPath;
            List<string> childPath;

            ParsePath(path, out contextPath, out childPath, out hasContextPath);

            return GetTargetOut(NodePathExpression.Navigate(NodePathExpression.Navigate(context, contextPath, Node.GetParentNode), childPath, Node.GetChildNode), path);
        }

        private static Out<Node> GetTargetOut(Node target, string path)
        {
            if (target != null)
                return new Out<Node>(target);
            else
                return new Out<Node>(null, new NodePathError(path));
        }
        /// <summary>
        /// Splits "[a.b]c.d" into context segments a, b and child segments c, d. The bracket part
        /// counts only if the text starts with '[' and a ']' follows. Without it, contextEnd stays
        /// -1 and the whole text is the child part. Null or empty text gives two empty lists.
        /// </summary>
        private static void ParsePath(string path, out List<string> contextPart, out List<string> childrenPart, out bool hasContextPart)
        {
            if (String.IsNullOrEmpty(path))
            {
                hasContextPart = false;
                contextPart = new List<string>();
                childrenPart = new List<string>();
                return;
            }

            int length = path.Length;

            int contextEnd = (path[0] == '[') ? path.IndexOf(']', startIndex: 1, count: length - 1) : -1;
            hasContextPart = contextEnd > 0;

            contextPart = hasContextPart ? CollectionHelper.Split(path, '.', 1, contextEnd - 1) : new List<string>();
            childrenPart = CollectionHelper.Split(path, '.', contextEnd + 1, length - 1);
        }

        static readonly StringBuilder PathStringBuilder = new StringBuilder();

        /// <summary>
        /// The upward expression resolves the bracket part from the context; the downward
        /// expression resolves the child part from wherever the upward one ended.
        /// </summary>
        readonly NodePathExpression contextPartExpression = new NodePathExpression(Node.GetParentNode);
        readonly NodePathExpression childrenPartExpression = new NodePathExpression(Node.GetChildNode);

        /// <summary>
        /// Path text last announced through OnPathChanged; comparing it to _Path tells whether a
        /// change still has to be announced.
        /// </summary>
        string _PreviousPath = "";

        /// <summary>
        /// Resolved target node, or null while unresolved. It decides which listeners are attached:
        /// child-change listeners on the upward part's end node while null, and the target's own
        /// listeners once set.
        /// </summary>
        Node _TargetCache;

        bool hasContextPart;
        List<string> _ContextPath;
        List<string> _ChildrenPath;

        protected Out<Node> _PreviousTargetOut;
        /// <summary>
        /// A null path is stored as "". The constructor ends with OnContextChanging, which
        /// subscribes and resolves the path, so TargetOut is set before the constructor returns.
        /// Overridden hooks therefore run before a derived constructor's body.
        /// </summary>
        public NodePath(Node context, string path)
        {
            _Context = context;
            _Path = path ?? "";
            _PreviousPath = _Path;
            CreatePath();
            OnContextChanging(null, _Context);
        }

        Node _Context;
        public Node Context
        {
            get
            {
                return _Context;
            }
            set
            {
                if (!Equals(_Context, value))
                {
                    Node oldContext = _Context;
                    _Context = value;
                    OnContextChanging(oldContext, value);
                    OnPropertyChanged("Context");
                }
            }
        }

        string _Path;
        public string Path
        {
            get
            {
                return _Path;
            }
            // Setting the path reparses it and re-resolves the target before announcing, so
            // PathChanged handlers already see the new TargetOut.
            set
            {
                if (!String.Equals(_Path, value))
                {
                    _Path = value;
                    CreatePath();
                    UpdatePathExpression();
                    OnPathChanged();
                }
            }
        }
        public bool HasPath
        {
            get
            {
                return IsPath(_Path);
            }
        }

        public IOut<Node> TargetOut
        {
            get
            {
                return _PreviousTargetOut;
            }
        }

        bool IsPath(String path)
        {
            return !String.IsNullOrEmpty(path);
        }

        void CreatePath()
        {
            ParsePath(_Path, out _ContextPath, out _ChildrenPath, out hasContextPart);
        }
        /// <summary>
        /// Rebuilds the path text from the expressions' current segment lists without announcing
        /// it, e.g. context [a] and children [b, c] give "[a]b.c". The announcement waits for the
        /// final identifier event.
        /// </summary>
        void UpdatePath()
        {
            _ContextPath = contextPartExpression.GetPath();
            _ChildrenPath = childrenPartExpression.GetPath();
            _Path =
                hasContextPart
                ? "[" + String.Join(".", _ContextPath) + "]" + String.Join(".", _ChildrenPath)
                : String.Join(".", _ChildrenPath);
        }

        /// <summary>
        /// With fromChild set, the upward part is kept as it is and only the downward part is
        /// re-resolved. Listeners follow each state change. Going from unresolved to resolved swaps
        /// the child-change listeners for target listeners, and going back reverses the swap.
        /// Moving between two targets moves the target listeners. OnTargetChanged always runs; it
        /// decides itself whether anything is reported.
        /// </summary>
        void UpdatePathExpression(bool fromChild = false)
        {
            if (!fromChild)
            {
                Node previousContextPartTarget = contextPartExpression.Target;
                Node contextPartTarget = contextPartExpression.Update(_Context, _ContextPath);
                // While no target is cached, the child-change listeners must follow the upward
                // part's end node whenever that node changes.
                if (_TargetCache == null)
                    UpdateChildrenListeners(previousContextPartTarget, contextPartTarget);
            }
            Node previousCommonContext = _TargetCache;
            Node commonContext = _TargetCache = childrenPartExpression.Update(contextPartExpression.Target, _ChildrenPath);
            
            if (previousCommonContext != commonContext)
            {
                if (previousCommonContext == null)
                {
                    UpdateChildrenListeners(contextPartExpression.Target, null);
                    UpdateTargetListeners(null, commonContext);
                }
                else if (commonContext == null)
                {
                    UpdateChildrenListeners(null, contextPartExpression.Target);
                    UpdateTargetListeners(previousCommonContext, null);
                }
                else
                {
                    UpdateTargetListeners(previousCommonContext, commonContext);
                }
            }

            OnTargetChanged(commonContext);
        }

        /// <summary>
        /// All three listener helpers detach from the old node, then attach to the new one, and do
        /// nothing when both are the same node, so repeated calls never subscribe twice.
        /// </summary>
        void UpdateContextListeners(Node oldContext, Node newContext)
        {
            if (oldContext != newContext)
            {
                if (oldContext != null)
                {
                    oldContext.HierarchicalPositionChanged -= Context_HierarchicalPositionChanged;
                    oldContext.HierarchicalIdentiferChanged -= Context_HierarchicalIdentiferChanged;
                }
                if (newContext != null)
                {
                    newContext.HierarchicalPositionChanged += Context_HierarchicalPositionChanged;
                    newContext.HierarchicalIdentiferChanged += Context_HierarchicalIdentiferChanged;
                }
            }
        }
        void UpdateChildrenListeners(Node oldContext, Node newContext)
        {
            if (oldContext != newContext)
            {
                if (oldContext != null)
                {
                    oldContext.HierarchicalChildPositionChanged -= CommonRoot_HierarchicalChildPositionChanged;
                    oldContext.HierarchicalChildIdentiferChanged -= CommonRoot_HierarchicalChildIdentiferChanged;
                }
                if (newContext != null)
                {
                    newContext.HierarchicalChildPositionChanged += CommonRoot_HierarchicalChildPositionChanged;
                    newContext.HierarchicalChildIdentiferChanged += CommonRoot_HierarchicalChildIdentiferChanged;
                }
            }
        }
        void UpdateTargetListeners(Node oldContext, Node newContext)
        {
            if (oldContext != newContext)
            {
                if (oldContext != null)
                {
                    oldContext.HierarchicalPositionChanged -= Target_HierarchicalPositionChanged;
                    oldContext.HierarchicalIdentiferChanged -= Target_HierarchicalIdentiferChanged;
                }
                if (newContext != null)
                {
                    newContext.HierarchicalPositionChanged += Target_HierarchicalPositionChanged;
                    newContext.HierarchicalIdentiferChanged += Target_HierarchicalIdentiferChanged;
                }
            }
        }

        /// <summary>
        /// Hook for derived classes to turn an otherwise valid target into an error result; the
        /// base returns it unchanged.
        /// </summary>
        protected virtual Out<Node> CoerceTargetOut(Out<Node> targetOut)
        {
            return targetOut;
        }
        /// <summary>
        /// A new context moves the context listeners, then re-resolves the whole path from it.
        /// </summary>
        protected virtual void OnContextChanging(Node oldContext, Node newContext)
        {
            UpdateContextListeners(oldContext, newContext);

            UpdatePathExpression();
        }
        protected virtual void OnTargetChanging(Out<Node> oldTargetOut, Out<Node> newTargetOut)
        {
            if (TargetOutChanged != null)
                TargetOutChanged(this, new NodePathTargetOutChangedArgs(oldTargetOut, newTargetOut));
        }
        /// <summary>
        /// Runs before _PreviousPath is updated, so HasPath is notified only when the path switches
        /// between empty and non-empty.
        /// </summary>
        protected virtual void OnPathChanging(string previousPath, string newPath)
        {
            if (PathChanged != null)
                PathChanged(this, new NodePathChangedArgs(previousPath, newPath));
            if (IsPath(_PreviousPath) != IsPath(_Path))
                OnPropertyChanged("HasPath");
        }

        /// <summary>
        /// Renames of the context or of nodes in the upward part. A non-final event rebuilds the
        /// text only; the final event announces it.
        /// </summary>
        void Context_HierarchicalIdentiferChanged(object sender, NodeHierarchicalIdentiferChangedArgs e)
        {
            if (HasPath && (_Context == e.Source || contextPartExpression.Contains(e.Source)))
            {
                if (!e.Final)
                    UpdatePath();
                else
                    OnPathChanged();
            }
        }
        void Context_HierarchicalPositionChanged(object sender, NodeHierarchicalPositionChangedArgs e)
        {
            // Re-resolves when the upward part is unresolved, when the context itself moved, or
            // when an intermediate node of the upward part moved; a move of its end node alone is
            // ignored here.
            if (HasPath && (contextPartExpression.Target == null || _Context == e.Source || (e.Source != contextPartExpression.Target && contextPartExpression.Contains(e.Source))))
                UpdatePathExpression();
        }
        void CommonRoot_HierarchicalChildIdentiferChanged(object sender, NodeHierarchicalIdentiferChangedArgs e)
        {
            if (childrenPartExpression.Target == null || childrenPartExpression.Context == e.Source || childrenPartExpression.Contains(e.Source))
            {
                if (!e.Final)
                    UpdatePath();
                else
                {
                    // A rename can make an unresolved path resolve, so the downward part is
                    // resolved again before the path is announced.
                    if (childrenPartExpression.Target == null)
                        UpdatePathExpression(fromChild: true);
                    OnPathChanged();
                }
            }
        }
        void CommonRoot_HierarchicalChildPositionChanged(object sender, NodeHierarchicalPositionChangedArgs e)
        {
            if (childrenPartExpression.Target == null || childrenPartExpression.Context == e.Source || childrenPartExpression.Contains(e.Source))
                UpdatePathExpression(fromChild: true);
        }
        /// <summary>
        /// Only renames of nodes inside the downward part change the path text; handling matches
        /// the context rename handler.
        /// </summary>
        void Target_HierarchicalIdentiferChanged(object sender, NodeHierarchicalIdentiferChangedArgs e)
        {
            if (childrenPartExpression.Contains(e.Source))
            {
                if (!e.Final)
                    UpdatePath();
                else
                    OnPathChanged();
            }
        }
        void Target_HierarchicalPositionChanged(object sender, NodeHierarchicalPositionChangedArgs e)
        {
            if (childrenPartExpression.Contains(e.Source))
                UpdatePathExpression(fromChild: true);
        }

        /// <summary>
        /// Reports a change on the first call, when the target node differs, or when the target is
        /// still null but the path text changed, so the error result names the new path. The
        /// coerced result is stored before the hooks run.
        /// </summary>
        void OnTargetChanged(Node newTarget)
        {
            Node previousTarget = _PreviousTargetOut == null ? null : _PreviousTargetOut.Data;
            if (_PreviousTargetOut == null || previousTarget != newTarget || (newTarget == null && previousTarget == null && _PreviousPath != _Path))
            {
                Out<Node> newTargetOut = CoerceTargetOut(GetTargetOut(newTarget, _Path));
                Out<Node> oldTargetOut = _PreviousTargetOut;
                _PreviousTargetOut = newTargetOut;
                OnTargetChanging(oldTargetOut, newTargetOut);
                OnPropertyChanged("TargetOut");
            }
        }
        /// <summary>
        /// Announces only if the text differs from the last announced path, then records it so the
        /// same change is not announced twice.
        /// </summary>
        void OnPathChanged()
        {
            if (!String.Equals(_PreviousPath, _Path))
            {
                OnPathChanging(_PreviousPath, _Path);
                _PreviousPath = _Path;
                OnPropertyChanged("Path");
            }
        }

        public event NodePathTargetOutChangedEventHandler TargetOutChanged;

        public event NodePathChangedEventHandler PathChanged;

        public bool Closed { get; private set; }
        /// <summary>
        /// Detaches the listeners that the current state holds. These are the child-change
        /// listeners while unresolved, or the target listeners while resolved, plus the context
        /// listeners. Then the method clears all state; later calls do nothing.
        /// </summary>
        public virtual void Close()
        {
            if (!Closed)
            {
                UpdateContextListeners(_Context, null);

                if (_TargetCache == null)
                    UpdateChildrenListeners(contextPartExpression.Target, null);
                else
                    UpdateTargetListeners(_TargetCache, null);

                _Context = null;
                _Path = null;
                _PreviousTargetOut = null;
                contextPartExpression.Clear();
                childrenPartExpression.Clear();
                Closed = true;
            }
        }

        public override string ToString()
        {
            return "[" + _Path + "] -> " + TargetOut.Data.ConvertToString(false);
        }
    }
}
