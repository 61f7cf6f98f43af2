using System.Text.RegularExpressions;
using GraphDraw;
using Xunit;

namespace Tests
{
	public class GraphDrawTests
	{
		// A -> {B -> {C, D}, E}
		static DrawableNode Tree()
		{
			return new DrawableNode("A")
			{
				children = new[]
				{
					new DrawableNode("B") { children = new[] { new DrawableNode("C"), new DrawableNode("D") } },
					new DrawableNode("E"),
				}
			};
		}

		// The printer pads with blank lines; compare the statements only.
		static string Flat(string dot)
		{
			return Regex.Replace(dot, @"\s+", " ");
		}

		[Fact]
		public void PrintsTheWholeTreeAsADigraph()
		{
			string dot = Tree().PrintToString("T", attributes: new[] { "rankdir=LR;" });

			Assert.Equal("digraph T { rankdir=LR; A -> B -> C; B -> D; A -> E; }", Flat(dot));
		}

		[Theory]
		// Depth 0 writes the root's edges; B, cut off there, stands as a leaf like the childless E.
		[InlineData(0, "digraph G_A {A -> B; A -> E; }")]
		// Depth 1 reaches the childless C and D: the whole tree.
		[InlineData(1, "digraph G_A {A -> B -> C; B -> D; A -> E; }")]
		// A depth past the tree's changes nothing.
		[InlineData(5, "digraph G_A {A -> B -> C; B -> D; A -> E; }")]
		public void PrintsToADepthWithNodesPastItAsLeaves(int depth, string expected)
		{
			Assert.Equal(expected, Flat(Tree().PrintToStringToLevel(depth)));
		}

		[Fact]
		public void PrintsAChildlessRootAsAGraphOfItself()
		{
			DrawableNode root = new DrawableNode("A");
			Assert.Equal("digraph G_A { A; }", Flat(root.PrintToString()));
			Assert.Equal("digraph G_A {A; }", Flat(root.PrintToStringToLevel(1)));
		}
	}
}
