/*
 * Renders a tree of nodes as Graphviz DOT text. Each parent-child link becomes an edge statement,
 * built by recursing into the children. PrintToString wraps the result in a closing brace, while
 * PrintToStringToLevel cuts the output off below a given depth.
 */
namespace GraphDraw
{
	public class DrawableNode
	{
		public string name;
		/// <summary>
		/// A null or empty array makes this node a leaf.
		/// </summary>
		public DrawableNode[] children;

		public DrawableNode(string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Only the root gets the closing brace. PrintToStringNoClosure leaves it off so a caller
		/// can append more statements first.
		/// </summary>
		public string PrintToString(string graphName = null, bool isRoot = true, string[] attributes = null) 
		{
			string result = PrintToStringNoClosure(graphName, isRoot, attributes);
			if(isRoot)
			{
				result += "}";
			}
			
			return result;
		}

		public string PrintToStringNoClosure(string graphName = null, bool isRoot = true, string[] attributes = null) 
		{
			// A non-root leaf returns "name;", which the parent prefixes into "parent -> name;".
			if(!isRoot && (children == null || children.Length == 0))
			{
				return this.name + ";";
			}

			string[] childrenStrings = new string[children == null ? 0 : children.Length];
			for(int i = 0; i < childrenStrings.Length; i++)
			{
				// A non-leaf child returns its own edge lines, so the first one chains, for
				// example "A -> B -> C;".
				var childString = children[i].PrintToString(null, false);
				childrenStrings[i] = "" + name + " -> " + childString + "\n"; 
			}

			if(graphName == null)
			{
				graphName = "G_" + name;
			}

			string result = "";
			if(isRoot)
			{
				result = "digraph " + graphName + " {\n";
				if(attributes != null)
				{
					foreach(var attribute in attributes)
					{
						result += attribute + "\n";
					}
				}
				// A root without children is the graph's only statement.
				if(childrenStrings.Length == 0)
				{
					result += name + ";\n";
				}
			}
			foreach(var s in childrenStrings)
			{
				result += s + "\n";
			}
			if(isRoot)
			{
				result += "\n";
			}
			
			return result;
		}

		/// <summary>
		/// With depth 0, the root lists its children as bare leaves. Each level lowers depth by
		/// one, so depth d shows d+1 levels of edges.
		/// </summary>
		public string PrintToStringToLevel(int depth, string graphName = null, bool isRoot = true) 
		{
			if(!isRoot && (depth < 0 || children == null || children.Length == 0))
			{
				return this.name + ";";
			}

			string[] childrenStrings = new string[0];
			if(depth >= 0 && children != null)
			{
				childrenStrings = new string[children.Length];

				for(int i = 0; i < children.Length; i++)
				{
					var childString = children[i].PrintToStringToLevel(depth - 1, null, false);
					childrenStrings[i] = "" + name + " -> " + childString + "\n"; 
				}
			}

			if(graphName == null)
			{
				graphName = "G_" + name;
			}

			string result = "";
			if(isRoot)
			{
				result = "digraph " + graphName + " {";
				// A root without children, or cut off below depth 0, is the graph's only statement.
				if(childrenStrings.Length == 0)
				{
					result += name + ";";
				}
			}
			foreach(var s in childrenStrings)
			{
				result += s + "\n";
			}
			if(isRoot)
			{
				result += "\n}";
			}
			
			return result;
		}
	}
}
