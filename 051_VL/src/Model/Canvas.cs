/*
 * Canvas is a named, categorised group that nests canvases, pads and nodes inside a patch. It is a
 * view over an immutable internal node (Green). Each With method builds a changed copy of that
 * node and returns a new Canvas through WithGreen, leaving the current instance unchanged. A
 * canvas's type decides which category its nested definitions go into. PutIntoDebugMode switches
 * the enclosing patch and the patches of child operation definitions to debug, while keeping the
 * document's saved flag as it was.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;
using VL.Model.Internal;

namespace VL.Model
{
    public sealed class Canvas : Compound, IPositionAndSizeable, IHasBounds, ICanvas, ICompound, IElement, IRenameable<Canvas>, INamed
    {
        internal Canvas(Compound parent, Canvas previous, VL.Model.Internal.Canvas green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }
        
        internal new VL.Model.Internal.Canvas Green => (VL.Model.Internal.Canvas)base.Green;

        public string Name => Green.Name;

        public Category ManualCategory => Green.Category ?? Category.Root;
        
        private Category defaultCategory;
        /// <summary>
        /// The result is computed once per Canvas instance and then kept in defaultCategory. Every
        /// With method returns a new instance, so a changed name, category or canvas type gives a
        /// fresh value there.
        /// </summary>
        public override Category CategoryForNestedDefinitions  => InterlockedHelper.CacheNoLock(ref defaultCategory, () =>
        {
            switch (CanvasType)
            {
                case CanvasType.Group:
                    return Category; //same category no subcategory
                case CanvasType.Category:
                    // For example, a Category canvas named "Vector" whose own category is X gives
                    // nested definitions the subcategory "Vector" under X.
                    return Category.GetCategory(Name, Category); //sub category of parent category
                case CanvasType.FullCategory:
                    return ManualCategory ?? Category.Root; //full category
                default:
                    throw new NotImplementedException();
            }
        });

        public bool CategoryIsSetManually => Green.Category != null;

        public CanvasType CanvasType => Green.CanvasType;
        public Point2 Position => Green.Position;
        public Size2 Size => new Size2(0, 30);

        /// <summary>
        /// True for all canvases that represent the implementation of a definition
        /// </summary>
        public bool IsDefinitionCanvas => Parent is Patch p && (p.Parent is Document || ParentNode.IsAnyTypeDefinition);

        public IEnumerable<Canvas> Canvases => Children.OfType<Canvas>();

        public IEnumerable<Pad> Pads => Children.OfType<Pad>();

        public IEnumerable<Node> Nodes => Children.OfType<Node>();

        public Canvas WithName(string value) => this.WithGreen(Green.WithName(value));

        public Canvas WithCategory(Category value) => this.WithGreen(Green.WithCategory(value));

        public Canvas WithCanvasType(CanvasType value) => this.WithGreen(Green.WithCanvasType(value));

        internal Element WithBordersCheckecked() => this.WithGreen(Green.WithBordersChecked(true));

        public Canvas WithPosition(Point2 value)
        {
            // Definition canvases ignore moves, and the same instance is returned.
            if (IsDefinitionCanvas)
                return this;
            
            return this.WithGreen(Green.WithPosition(value));
        }

        public Canvas PutIntoDebugMode()
        {
            // Switching on debug mode changes the document, which could clear its saved flag. The
            // flag is read here and written back at the end, so this step alone does not leave the
            // document marked unsaved.
            var wasSaved = Document.IsSaved;
            var self = this;

            if (!ParentPatch.IsDebug)
                self = ParentPatch.WithIsDebug(true).GetNewElement(self);

            if (self.Children.Any(c => c is Node { IsOperationDefinition: true } n && !n.SinglePatch.IsDebug))
                self = self.UpdateChildrenBatched<Canvas, Node>(n => n.IsOperationDefinition ? n.WithSinglePatch(n.SinglePatch.WithIsDebug(true)) : n);

            return self.Document.WithIsSaved(wasSaved).GetNewElement(self);
        }

        Element IPositionAndSizeable.WithPosition(Point2 value) => WithPosition(value);
        /// <summary>
        /// The size is fixed, so size requests are ignored.
        /// </summary>
        Element IPositionAndSizeable.WithSize(Size2 value) => this;

        public bool IsGroup => Parent is Canvas;

        protected override IEnumerable<ModelError> GetOwnModelErrors()
        {
            foreach (var e in base.GetOwnModelErrors())
                yield return e;
        }

        internal override string DebugName => base.DebugName + " " + Name;

        public override string ToString()
        {
            var count = ActualChildren.Count();
            // For example, 3 actual children give "Name: 3 Operations", and exactly one gives
            // "Name: 1 Operation".
            return Name + ": " + (count == 1 ? "1 Operation" : count + " Operations");
        }

        Rectangle2 IHasBounds.Bounds => new Rectangle2(Position, Size);

        Canvas IRenameable<Canvas>.WithName(string value) => WithName(value);
    }
}
