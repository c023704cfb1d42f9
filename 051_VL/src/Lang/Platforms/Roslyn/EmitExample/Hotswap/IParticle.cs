/*
 * Describes a VL object whose Update reports a bool and writes a float position.
 */
using VL.Core;

namespace VL.Lang.Platforms.Roslyn.EmitExample.Hotswap
{
    interface IParticle : IVLObject
    {
        bool Update(out float pos);
    }
}
