namespace ni.algo.tree
{
    // A Red Black Tree node.
    public class RBNode
    {
        internal RBNode _left;    // left child
        internal RBNode _right;    // right child
        internal RBNode _parent;    // parent
        internal byte _color;    // color information (RBColor.Black, RBColor.Red)
        internal object _key;

		/// <summary>
		/// Builds the self-linked sentinel. Its parent and children point back at itself, so
		/// following any link from it stays on the sentinel.
		/// </summary>
		protected RBNode()
		{
			_parent = this;
			_left = this;
			_right = this;
		}

        internal RBNode(object key, RBNode NullNode)
        {
            _key = key;

			// constructor initializes parent, left, and right to the "NullNode" sentinel
			_parent = NullNode;
			_left = NullNode;
			_right = NullNode;
		}

		public virtual object Key 
		{
			get
			{
				return _key;
			}
			set
			{
				_key = value;
			}
		}

		/// <summary>
		/// Returns a new sentinel each call, with a null key and Black color (the byte default 0).
		/// </summary>
		internal static RBNode GetNull()
        {
            // only "root" gets constructed via default contractor.
            RBNode NullNode = new RBNode();
            return NullNode;
        }

        #region Debugger Support

        public void Print()
        {
            if (_key != null)
            {
            }
        }

        /// <summary>
        /// Empty for the sentinel or any keyless node. Otherwise key then numeric color, e.g. "5 1"
        /// for a red node keyed 5.
        /// </summary>
        public string GetString()
        {
            if ( this._key == null )
			{
                return string.Empty;
			}

            return this._key.ToString() + " " + this._color.ToString(); 
        }

        #endregion

    }
} // end namespace
