/*
 * Models regions: nodes that hold an inner patch, with subclasses for loops, higher-order calls,
 * if-else and vector components. Each subclass fixes Kind in its constructor. Each Copy chains to
 * its base Copy and then transfers its own fields by reference. Every concrete type overrides both
 * Dispatch methods, so visitors receive the overload for that exact type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VL.Lang.Symbols;
using VL.Core;
using VL.Utils;
using static VL.Core.Diagnostics.GlitchMessages;
using VL.Lang.Model;
using VL.Lang.Symbols.Backend;
using System.Drawing;
using static VL.Lang.PublicAPI.PatchAndDataflowHelpers;

namespace VL.Lang.Symbols
{
    public class Region : NodeInNode, ILayerable
    {
        public VLRegionKind Kind { get; set; }
        public Patch Patch { get; set; }
        public Layer Layer { get; set; }
        public Layer StyleDefiningLayer { get; set; }

        public SizeF Size { get; set; }


        /// <summary>
        /// This constructor sets no Kind, so a plain Region keeps the enum's default value unless a
        /// caller assigns one.
        /// </summary>
        public Region(Patch owner) : base( NodeType.Region, owner)
        {
        }

        public VLRegion VLRegionForMainThread
        {
            get { return Source as VLRegion; }
            set { Source = value; }
        }

        public void Copy(Region region)
        {
            base.Copy(region);
            Kind = region.Kind;
            Patch = region.Patch;
            Layer = region.Layer;
            StyleDefiningLayer = region.StyleDefiningLayer;
            Size = region.Size;
        }

        public override void Freeze()
        {
            // Freezing is skipped when already done, and the inner patch is frozen before the
            // region itself.
            if (IsFrozen) return;

            if (Patch != null)
            {
                Patch.Freeze();
            }

            base.Freeze();
        }

        public override void Dispatch(ISymbolVisitor visitor) => visitor.Visit(this);

        public override T Dispatch<T>(IPatchVisitor<T> visitor) => visitor.Visit(this);

        public override string GetInfoString(SymbolRendering? rendering = null)
        {
            var extstart = "";
            
            // Kinds not listed here, such as ForEachComponentOfVector, get no description. The
            // final Trim then removes the leading whitespace left when the description is empty
            // and only operation info follows.
            if (Core.Properties.Settings.Default.TooltipShowDocumentation)
            {
                switch (this.Kind)
                {
                    case VLRegionKind.Neutral:
                        extstart = "";
                        break;
                    case VLRegionKind.Abstraction:
                        extstart = "Returns an anonymous operation.";
                        break;
                    case VLRegionKind.ForLoop:
                        extstart = "Loops over all collections at same pace.";
                        break;
                    case VLRegionKind.ForEachLoop:
                        extstart = "Loops over all input collections as long as all of them have still slices.";
                        break;
                    case VLRegionKind.VertexShader:
                        extstart = "Executes for each vertex on the GPU.";
                        break;
                    case VLRegionKind.FragmentShader:
                        extstart = "Executes for each pixel on the GPU.";
                        break;
                    case VLRegionKind.HigherOrderFunction:
                        // Higher-order regions use the base node info instead of a fixed sentence.
                        extstart = base.GetInfoString();
                        break;
                    case VLRegionKind.IfElse:
                        extstart = "Operate when condition is true, otherwise return the default.";
                        break;

                }
            }

            if (Core.Properties.Settings.Default.TooltipShowOperation)
                extstart += GetContainingLayerOrOperationDefinitionInfoString(this, this.Layer);

            return extstart.Trim();
        }

        /// <summary>
        /// These look up the inner patch's layers by name and yield null when a layer is missing.
        /// They need Patch to be set, since a null Patch throws here.
        /// </summary>
        public Layer CreateLayer => this.Patch.Layers.FirstOrDefault(l => l.Name == "Create");
        public Layer UpdateLayer => this.Patch.Layers.FirstOrDefault(l => l.Name == "Update");
        public Layer DestroyLayer => this.Patch.Layers.FirstOrDefault(l => l.Name == "Destroy");

    }

    public abstract class LoopRegion : Region
    {
        internal ProductType PrivateHelperType;

        public LoopRegion(Patch owner) : base(owner)
        {
        }
        public void Copy(LoopRegion loop)
        {
            base.Copy(loop);
            PrivateHelperType = loop.PrivateHelperType;
        }
        /// <summary>
        /// By default a loop demands no extra pins; ForLoopRegion overrides this to require its
        /// iteration count pin.
        /// </summary>
        public virtual IEnumerable<Pin> RequiredPins => Enumerable.Empty<Pin>();
    }

    public class ForLoopRegion : LoopRegion
    {
        public readonly Pin IterationCountPinDef;
        public ForLoopRegion(Patch owner) : base(owner)
        {
            // The pin definition is built fresh in every constructor and is never copied.
            // IterationCountPin below is a separate settable pin that Copy does transfer.
            IterationCountPinDef = new Pin(this, true, 0) { Name = "Iteration Count" };
            Kind = VLRegionKind.ForLoop;
        }

        public Pin IterationCountPin {get; set;}

        public void Copy(ForLoopRegion loop)
        {
            base.Copy(loop);
            IterationCountPin = loop.IterationCountPin;
        }

        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override IEnumerable<Pin> RequiredPins
        {
            get
            {
                yield return IterationCountPinDef;
            }
        }
    }

    public class ForEachLoopRegion : LoopRegion
    {
        public ForEachLoopRegion(Patch owner) : base(owner)
        {
            Kind = VLRegionKind.ForEachLoop;
        }

        public void Copy(ForEachLoopRegion loop)
        {
            base.Copy(loop);
        }

        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

    }
    public class HigherOrderRegion : Region
    {
        public HigherOrderRegion(Patch owner) : base(owner)
        {
            Kind = VLRegionKind.HigherOrderFunction;
        }

        public OperationApplication HigherOrderOperation { get; set; }

        public void Copy(HigherOrderRegion region)
        {
            base.Copy(region);
            HigherOrderOperation = region.HigherOrderOperation;
        }

        /// <summary>
        /// A higher-order region reports that it does not own its pins.
        /// </summary>
        public override bool OwnsPins => false;
        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Renders like the attached higher-order operation, or just the name when none is
        /// attached. The base rendering is never used.
        /// </summary>
        internal override void AppendToRendering<T>(SymbolRendering r, StringBuilder b)
        {
            if (this.HigherOrderOperation != null)
            {
                this.HigherOrderOperation.AppendToRendering<NodeDefinition>(r, b);
            }
            else
            {
                b.Append(Name);
            }
        }
    }

    public class IfElseRegion : Region
    {
        /// <summary>
        /// Condition pin and true layer are plain fields that Copy shares by reference.
        /// </summary>
        public Pin ConditionPin;
        public Layer TrueLayer;

        public IfElseRegion(Patch owner) : base(owner)
        {
            Kind = VLRegionKind.IfElse;
        }

        public void Copy(IfElseRegion region)
        {
            base.Copy(region);
            ConditionPin = region.ConditionPin;
            TrueLayer = region.TrueLayer;
        }

        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class VectorRegion : Region
    {
        public readonly int ComponentCount;
        internal ProductType PrivateHelperType;
        /// <summary>
        /// Keyed by pad. Copy adds the source region's entries into this dictionary, and
        /// Dictionary.Add throws ArgumentException if a pad is already present. ComponentCount is
        /// fixed by the constructor, and Copy leaves it as is.
        /// </summary>
        public Dictionary<Pad, OperationApplication> SplitAndJoinNodes = new Dictionary<Pad, OperationApplication>();

        public VectorRegion(Patch owner, int componentCount) : base(owner)
        {
            this.ComponentCount = componentCount;
            Kind = VLRegionKind.ForEachComponentOfVector;
        }

        public void Copy(VectorRegion region)
        {
            base.Copy(region);
            PrivateHelperType = region.PrivateHelperType;

            foreach (var spl in region.SplitAndJoinNodes)
            {
                SplitAndJoinNodes.Add(spl.Key, spl.Value);
            }
        }

        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
