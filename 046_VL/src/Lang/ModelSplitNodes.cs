/*
 * Unpacks solution and node data into plain values such as documents, name parts, GDI+ points and
 * sizes, and pins. It also walks an element's chain of parent compounds, either from inside out or
 * from outside in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace VL.Lang
{
	public static class ModelSplitNodes
	{
		public static void Split(VL.Model.Solution solution, out IEnumerable<VL.Model.Document> documents)
		{
			documents = solution.Documents;
		}

		public static void SplitNode(VL.Model.Node node, out VL.Model.NameAndVersion nameAndVersion, out string name, out string version, out PointF position, out SizeF size, out IEnumerable<VL.Model.Pin> inputs, out IEnumerable<VL.Model.Pin> outputs)
		{
			nameAndVersion = node.Name;
			// A missing name or version part becomes an empty string rather than null.
			name = node.Name.NamePart ?? "";
			version = node.Name.VersionPart ?? "";
			position = (PointF)node.Position;
			size = (SizeF)node.Size;
			inputs = node.Inputs;
			outputs = node.Outputs;
		}

		public static IEnumerable<VL.Model.Node> Nodes(this VL.Model.Canvas canvas)
		{
			return canvas.Children.OfType<VL.Model.Node>();
		}

		public static PointF Position(this VL.Model.Node node)
		{
			return (PointF)node.Position;
		}

		public static SizeF Size(this VL.Model.Node node)
		{
			return (SizeF)node.Size;
		}

		/// <summary>
		/// Yields the nearest parent first and stops at the first null parent; the element itself
		/// is never included.
		/// </summary>
		public static IEnumerable<VL.Model.Compound> GetAllParentsInsideOut(this VL.Model.Element e)
		{
			var parent = e.Parent;
			while (parent != null)
			{
				yield return parent;
				parent = parent.Parent;
			}
		}

		/// <summary>
		/// Outermost parent first; with `appendSelf`, the element is appended only if it is itself
		/// a `Compound`. E.g. element X in B in A yields A, B, then X.
		/// </summary>
		public static IEnumerable<VL.Model.Compound> GetAllParents(this VL.Model.Element e, bool appendSelf)
		{
			return
				(appendSelf && e is VL.Model.Compound) ?
				GetAllParentsInsideOut(e).Reverse().Append(e as VL.Model.Compound) :
				GetAllParentsInsideOut(e).Reverse();
		}

		/// <summary>
		/// A call with a single bool binds to the overload above, so this overload is used when
		/// both flags are passed or only defaults apply; by default `Canvas` parents are filtered
		/// out.
		/// </summary>
		public static IEnumerable<VL.Model.Compound> GetAllParents(this VL.Model.Element element, bool ignoreCanvas = true, bool appendSelf = false)
		{
			return
				ignoreCanvas ?
				GetAllParents(element, appendSelf).Where(p => !(p is VL.Model.Canvas)) :
				GetAllParents(element, appendSelf);
		}

		/// <summary>
		/// Returns the nearest enclosing `Canvas`, or null when no parent is one.
		/// </summary>
		public static VL.Model.Canvas GetContainingCanvas(this VL.Model.Element element)
		{
			return
				GetAllParentsInsideOut(element)
				.OfType<VL.Model.Canvas>()
				.FirstOrDefault();
		}
	}
}
