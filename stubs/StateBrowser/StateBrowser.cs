// Replacement of the outside object-state browser control (sliver.Windows.Forms.StateBrowser), written from its caller in this code
// base: a UserControl with a tree over an object. Each node is a value; its children are the value's properties and fields (public
// instance members, plus non-public and static ones when asked) and, for a collection, its items. Children are read when a node is
// first expanded. Selecting a node raises NodeSelected with the node's value as sender.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace sliver.Windows.Forms
{
	/// <summary>
	/// A tree view over the state of an object.
	/// </summary>
	public class StateBrowser : UserControl
	{
		#region Events
		/// <summary>
		/// Raised when ShowNonPublicMembers changed.
		/// </summary>
		public event EventHandler ShowNonPublicMembersChanged;
		/// <summary>
		/// Raised when ShowStaticMembers changed.
		/// </summary>
		public event EventHandler ShowStaticMembersChanged;
		/// <summary>
		/// Raised when ShowDataTypes changed.
		/// </summary>
		public event EventHandler ShowDataTypesChanged;
		/// <summary>
		/// Raised when a node is selected. The sender is the value of the selected node.
		/// </summary>
		public event EventHandler NodeSelected;
		#endregion

		#region Class Member Declarations
		private const string NotReadMarker = "...";
		private readonly TreeView _tree;
		private object _objectToBrowse;
		private bool _showStaticMembers, _showNonPublicMembers, _showDataTypes;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		public StateBrowser()
		{
			_tree = new TreeView();
			_tree.Dock = DockStyle.Fill;
			_tree.HideSelection = false;
			_tree.BeforeExpand += _tree_BeforeExpand;
			_tree.AfterSelect += _tree_AfterSelect;
			this.Controls.Add(_tree);
		}


		/// <summary>
		/// Rebuilds the tree: one root node for the object to browse.
		/// </summary>
		private void Rebuild()
		{
			_tree.BeginUpdate();
			_tree.Nodes.Clear();
			if(_objectToBrowse != null)
			{
				var root = CreateNode(_objectToBrowse.GetType().Name, _objectToBrowse, _objectToBrowse.GetType());
				_tree.Nodes.Add(root);
				root.Expand();
			}
			_tree.EndUpdate();
		}


		/// <summary>
		/// Creates the node for a value; a value with members or items gets a placeholder child, replaced by the real ones on expansion.
		/// </summary>
		private TreeNode CreateNode(string name, object value, Type declaredType)
		{
			var text = name + " = " + DescribeValue(value);
			if(_showDataTypes)
			{
				text += " : " + (value == null ? declaredType : value.GetType()).Name;
			}
			var node = new TreeNode(text) { Tag = value };
			if(HasChildren(value))
			{
				node.Nodes.Add(new TreeNode(NotReadMarker));
			}
			return node;
		}


		/// <summary>
		/// Adds the child nodes of the node's value: its items if it is a collection, then its properties and fields.
		/// </summary>
		private void AddChildNodes(TreeNode node)
		{
			var value = node.Tag;
			node.Nodes.Clear();
			var enumerable = value as IEnumerable;
			if(enumerable != null)
			{
				int index = 0;
				foreach(var item in enumerable)
				{
					node.Nodes.Add(CreateNode("[" + index + "]", item, typeof(object)));
					index++;
				}
			}
			var flags = BindingFlags.Public | BindingFlags.Instance;
			if(_showNonPublicMembers)
			{
				flags |= BindingFlags.NonPublic;
			}
			if(_showStaticMembers)
			{
				flags |= BindingFlags.Static;
			}
			var type = value.GetType();
			foreach(var property in type.GetProperties(flags).Where(p => p.CanRead && p.GetIndexParameters().Length == 0).OrderBy(p => p.Name))
			{
				node.Nodes.Add(CreateMemberNode(property.Name, property.PropertyType, () => property.GetValue(property.GetGetMethod(true).IsStatic ? null : value, null)));
			}
			foreach(var field in type.GetFields(flags).OrderBy(f => f.Name))
			{
				node.Nodes.Add(CreateMemberNode(field.Name, field.FieldType, () => field.GetValue(field.IsStatic ? null : value)));
			}
		}


		/// <summary>
		/// Creates the node of a member, reading its value; a member which throws when read shows the exception's message.
		/// </summary>
		private TreeNode CreateMemberNode(string name, Type memberType, Func<object> readValue)
		{
			try
			{
				return CreateNode(name, readValue(), memberType);
			}
			catch(Exception ex)
			{
				var inner = (ex is TargetInvocationException && ex.InnerException != null) ? ex.InnerException : ex;
				return new TreeNode(name + " threw " + inner.GetType().Name + ": " + inner.Message);
			}
		}


		/// <summary>
		/// Returns the text shown for a value.
		/// </summary>
		private static string DescribeValue(object value)
		{
			if(value == null)
			{
				return "null";
			}
			var asString = value as string;
			if(asString != null)
			{
				return "\"" + asString + "\"";
			}
			var collection = value as ICollection;
			if(collection != null)
			{
				return "Count = " + collection.Count;
			}
			return value.ToString();
		}


		/// <summary>
		/// Returns true if the value has members or items to show as child nodes.
		/// </summary>
		private static bool HasChildren(object value)
		{
			if(value == null)
			{
				return false;
			}
			var type = value.GetType();
			return !(type.IsPrimitive || type.IsEnum || value is string || value is decimal || value is DateTime || value is Guid || value is Type || value is Delegate);
		}


		#region Class Event Handlers
		private void _tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			if(e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null && e.Node.Nodes[0].Text == NotReadMarker)
			{
				AddChildNodes(e.Node);
			}
		}


		private void _tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			var handler = this.NodeSelected;
			if(handler != null)
			{
				handler(e.Node.Tag, EventArgs.Empty);
			}
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the object the tree is over.
		/// </summary>
		public object ObjectToBrowse
		{
			get { return _objectToBrowse; }
			set
			{
				_objectToBrowse = value;
				Rebuild();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether static members are shown.
		/// </summary>
		public bool ShowStaticMembers
		{
			get { return _showStaticMembers; }
			set
			{
				if(_showStaticMembers != value)
				{
					_showStaticMembers = value;
					Rebuild();
					Raise(this.ShowStaticMembersChanged);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether non-public members are shown.
		/// </summary>
		public bool ShowNonPublicMembers
		{
			get { return _showNonPublicMembers; }
			set
			{
				if(_showNonPublicMembers != value)
				{
					_showNonPublicMembers = value;
					Rebuild();
					Raise(this.ShowNonPublicMembersChanged);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the types of the values are shown.
		/// </summary>
		public bool ShowDataTypes
		{
			get { return _showDataTypes; }
			set
			{
				if(_showDataTypes != value)
				{
					_showDataTypes = value;
					Rebuild();
					Raise(this.ShowDataTypesChanged);
				}
			}
		}
		#endregion


		/// <summary>
		/// Raises the event passed in.
		/// </summary>
		private void Raise(EventHandler handler)
		{
			if(handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
