/*
 * Declares two internal enums: tree traversal order (depth-first or breadth-first) and direction
 * (top-down or bottom-up).
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

namespace System.Collections.Generic
{
    internal enum TreeTraversalType
    {
        DepthFirst,
        BreadthFirst
    }

    internal enum TreeTraversalDirection
    {
        TopDown,
        BottomUp
    }
}
