namespace System.Collections.Generic
{
    /// <summary>
    /// A tree node that holds a value and its child nodes.
    /// </summary>
    internal class SimpleTreeNode<T>
    {
        private readonly SimpleTreeNodeList<T> _Children;

        public SimpleTreeNode()
        {
            _Children = new SimpleTreeNodeList<T>(this);
        }

        public SimpleTreeNode(T value) : this()
        {
            Value = value;
        }

        public T Value { get; set; }

        public SimpleTreeNode<T> Parent { get; internal set; }

        public SimpleTreeNodeList<T> Children => _Children;
    }

    /// <summary>
    /// The children of one SimpleTreeNode; adding a value adds a node for it.
    /// </summary>
    internal class SimpleTreeNodeList<T> : List<SimpleTreeNode<T>>
    {
        private readonly SimpleTreeNode<T> _Owner;

        public SimpleTreeNodeList(SimpleTreeNode<T> owner)
        {
            _Owner = owner;
        }

        public SimpleTreeNode<T> Add(T value)
        {
            SimpleTreeNode<T> node = new SimpleTreeNode<T>(value);
            Add(node);
            return node;
        }

        public new void Add(SimpleTreeNode<T> node)
        {
            node.Parent = _Owner;
            base.Add(node);
        }
    }

    /// <summary>
    /// A tree node whose nodes are themselves the values (T derives from ComplexTreeNode&lt;T&gt;).
    /// </summary>
    internal class ComplexTreeNode<T> where T : ComplexTreeNode<T>
    {
        private readonly List<T> _Children = new List<T>();

        public T Parent { get; private set; }

        public List<T> Children => _Children;

        public void Add(T child)
        {
            child.Parent = (T)this;
            _Children.Add(child);
        }
    }
}
