/*
 * Empty subclass of ComplexTreeNode, with T constrained to that node type.
 */
#region Using directives


#endregion

namespace System.Collections.Generic
{
    internal class ComplexTree<T> : ComplexTreeNode<T> where T : ComplexTreeNode<T>
    {
    }
}
