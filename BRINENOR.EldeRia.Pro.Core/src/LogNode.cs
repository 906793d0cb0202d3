using System;
using System.Collections.Generic;

namespace BRINENOR.EldeRia.Pro.Core
{
	/// <summary>
	/// A node in a log tree: a message with a type, and child nodes stored under a key.
	/// </summary>
	public class LogNode
	{
		#region Class Member Declarations
		private readonly Dictionary<string, LogNode> _nodes;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="LogNode"/> class.
		/// </summary>
		/// <param name="text">The text of the node.</param>
		/// <param name="nodeType">Type of the node.</param>
		public LogNode(string text, LogNodeType nodeType)
		{
			this.Text = text ?? string.Empty;
			this.NodeType = nodeType;
			_nodes = new Dictionary<string, LogNode>();
		}


		/// <summary>
		/// Adds a new child node with the text produced from the format and arguments specified, under a new unique key.
		/// </summary>
		/// <param name="nodeType">Type of the node to add.</param>
		/// <param name="messageFormat">The message format, or the message if no arguments are specified.</param>
		/// <param name="args">The arguments for the format.</param>
		/// <returns>the new node</returns>
		public LogNode AddChildNode(LogNodeType nodeType, string messageFormat, params object[] args)
		{
			string text = ((args == null) || (args.Length == 0)) ? messageFormat : string.Format(messageFormat, args);
			var toAdd = new LogNode(text, nodeType);
			_nodes.Add(Guid.NewGuid().ToString(), toAdd);
			return toAdd;
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets the text of this node.
		/// </summary>
		public string Text { get; private set; }

		/// <summary>
		/// Gets the type of this node.
		/// </summary>
		public LogNodeType NodeType { get; private set; }

		/// <summary>
		/// Gets the child nodes of this node, per key.
		/// </summary>
		public Dictionary<string, LogNode> Nodes
		{
			get { return _nodes; }
		}
		#endregion
	}
}
