/*
 * Resolves dotted node paths by applying a move function one identifier at a time, and records
 * which nodes the resolution passed through. NodePathExpression keeps the parts, the context, the
 * reached nodes and the index of the first unresolved part. With these, GetPath can rebuild the
 * path from the resolved nodes' current ids plus the unresolved remainder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Structure.Nodable.Paths
{
    public class NodePathExpression : HashSet<Node>
    {
        public static Node Navigate(Node context, IList<string> idList, NodePath.MoveEvaluator moveEvaluator)
        {
            Node target = context;
            if (idList != null)
            {
                int count = idList.Count;
                for (int index = 0; index < count && target != null; index++)
                    target = moveEvaluator(target, idList[index]);
            }
            return target;
        }
        public static Node Navigate(Node context, string path, NodePath.MoveEvaluator moveEvaluator)
        {
            // An empty or null path means the context itself. Otherwise "A.B" moves by A, then by
            // B, stopping at the first null.
            return string.IsNullOrEmpty(path) ? context : Navigate(context, path.Split('.'), moveEvaluator);
        }

        private readonly NodePath.MoveEvaluator MoveEvaluator;

        public NodePathExpression(NodePath.MoveEvaluator moveEvaluator)
        {
            this.MoveEvaluator = moveEvaluator;
        }
        private List<string> path;
        private int unspecifedIndex = -1;
        public Node Context;
        public Node Target;
        public Node Update(Node target, List<string> pathParts)
        {
            if (this.Count > 0)
                Clear();

            int unspecifedIndex = -1;
            this.path = pathParts;
            this.Context = target;
            if (pathParts != null)
            {
                int partsCount = pathParts.Count;
                // A single empty part counts as no path, which leaves Target equal to the context
                // and the set empty.
                if (partsCount > 1 || (partsCount == 1 && !string.IsNullOrEmpty(pathParts[0])))
                {
                    for (int index = 0; index < partsCount; index++)
                    {
                        string id = pathParts[index];
                        if (target != null)
                            target = MoveEvaluator(target, id);
                        if (target == null)
                        {
                            // The index of the failing part is recorded and walking stops, so
                            // Target ends up null.
                            unspecifedIndex = index;
                            break;
                        }
                        else
                            Add(target);
                    }
                }
            }

            this.unspecifedIndex = unspecifedIndex;

            this.Target = target;

            return target;
        }

        public List<string> GetPath()
        {
            // Example: parts [A, B, C] with B unresolved give index 1 and a set holding A's node.
            // If that node's Id is now X, the result is [X, B, C].
            return new List<string>(this.Select(x => x.Id).Concat(this.unspecifedIndex < 0 ? Enumerable.Empty<string>() : this.path.Skip(this.unspecifedIndex)));
        }
    }
    public class NodePathError : ObjectError
    {
        public NodePathError(string path)
            : base(new object[] { path }, null, TemplateString, null)
        {

        }

        private static readonly LocalString TemplateString = ErrorLocalization.NodePath();
    }
}
