/*
 * Supplies helpers over the VL model: a shared empty ITaggedRect with shortcuts to its area's
 * edges, methods that unpack a solution or node into out parameters, and walks up an element's
 * parent chain. The parent walks are lazy. The inside-out walk feeds both root-first GetAllParents
 * overloads and GetContainingCanvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using VL.Core;
using VL.Model;

namespace VL.Lang
{
    public static class TaggedRectEx
    {
        /// <summary>
        /// There is one shared instance whose Area and Tag can be set, so any change is seen
        /// everywhere Empty is used.
        /// </summary>
        public static readonly ITaggedRect Empty = new EmptyTaggedRect();

        private class EmptyTaggedRect : ITaggedRect
        {
            public Stride.Core.Mathematics.RectangleF Area
            {
                get; set;
            }

            public object Tag
            {
                get; set;
            }
        }

        /// <summary>
        /// Each shortcut only forwards to the matching member of Area.
        /// </summary>
        public static float X(this ITaggedRect rect) => rect.Area.X;
        public static float Y(this ITaggedRect rect) => rect.Area.Y;
        public static float Width(this ITaggedRect rect) => rect.Area.Width;
        public static float Height(this ITaggedRect rect) => rect.Area.Height;
        public static float Bottom(this ITaggedRect rect) => rect.Area.Bottom;
        public static float Right(this ITaggedRect rect) => rect.Area.Right;
    }

    public static class ModelSplitNodes
    {
        public static void Split(Solution solution, out IEnumerable<Document> documents)
        {
            documents = solution.Documents;
        }

        public static void SplitNode(
            Node node, 
            out NameAndVersion nameAndVersion, 
            out string name, 
            out string version,
            out PointF position, 
            out SizeF size, 
            out IEnumerable<Pin> inputs, 
            out IEnumerable<Pin> outputs)
        {
            nameAndVersion = node.Name;
            // Missing name or version parts become empty strings instead of null.
            name = node.Name.NamePart ?? "";
            version = node.Name.VersionPart ?? "";
            position = node.Position;
            size = node.Size;
            inputs = node.Inputs;
            outputs = node.Outputs;
        }

        public static IEnumerable<Node> Nodes(this Canvas canvas)
        {
            // Returns only direct children that are Nodes; deeper descendants are not visited.
            return canvas.Children.OfType<Node>();
        }

        public static PointF Position(this Node node)
        {
            return node.Position;
        }

        public static SizeF Size(this Node node)
        {
            return node.Size;
        }

        /// <summary>
        /// Yields the nearest parent first, up to the root, and never the element itself; a root
        /// element yields nothing.
        /// </summary>
        public static IEnumerable<Compound> GetAllParentsInsideOut(this Element e)
        {
            var p = e.Parent;
            while (p is not null)
            {
                yield return p;
                p = p.Parent;
            }
        }

        public static IEnumerable<Compound> GetAllParents(this Element e, bool appendSelf) 
        { 
            // Reverses the walk to root-first order, and appends the element at the end only when
            // it is itself a Compound.
            if (appendSelf && e is Compound)
                return GetAllParentsInsideOut(e).Reverse().Append(e as Compound);
            else
                return GetAllParentsInsideOut(e).Reverse();
        }

        /// <summary>
        /// A two-argument call such as GetAllParents(e, true) binds to the overload above because
        /// that overload needs no defaults. The bool then means appendSelf, and canvases are kept.
        /// The call inside this method resolves the same way.
        /// </summary>
        public static IEnumerable<Compound> GetAllParents(this Element element, bool ignoreCanvas = true, bool appendSelf = false)
        {
            if (ignoreCanvas) 
                return GetAllParents(element, appendSelf).Where(p => p is not Canvas);
            else
                return GetAllParents(element, appendSelf);
        }

        public static Canvas GetContainingCanvas(this Element element)
        {
            // Returns the nearest enclosing Canvas, or null when there is none. The element itself
            // is never returned, even if it is a Canvas.
            return element.GetAllParentsInsideOut().OfType<Canvas>().FirstOrDefault();
        }
    }
}
