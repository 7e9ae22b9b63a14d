/*
 * Empty subclass of SimpleTreeNode, adding no members of its own.
 */
#region Using directives


#endregion

namespace System.Collections.Generic
{
    internal class SimpleTree<T> : SimpleTreeNode<T>
    {
    }
}
