using System;
using GraphDraw;

namespace GraphDrawExample
{
	// Builds a small tree of scenes and prints it as Graphviz DOT: whole, then down to depth 1.
	// Pipe either graph into `dot -Tpng` to draw it.
	public static class Program
	{
		static DrawableNode Node(string name, params DrawableNode[] children)
		{
			return new DrawableNode(name) { children = children };
		}

		public static void Main()
		{
			DrawableNode root = Node("Root",
				Node("Menu", Node("Options"), Node("Credits")),
				Node("Match", Node("Board", Node("Suspects"), Node("Clue")), Node("Notebook")));

			Console.WriteLine(root.PrintToString("Scenes", attributes: new[] { "rankdir=LR;" }));
			Console.WriteLine(root.PrintToStringToLevel(1, "ScenesToDepth1"));
		}
	}
}
