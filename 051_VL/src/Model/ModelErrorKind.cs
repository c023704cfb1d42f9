/*
 * Ten model error kinds; default(ModelErrorKind) is PatchNotExpected, the zero value.
 */
using VL.Core.Diagnostics;

namespace VL.Model
{
    public enum ModelErrorKind { PatchNotExpected, NeedsStatefulContext, NoPinExpected, NoSlotExpected, CorruptDependency, ParticipatingElementNotExpected, OnlyPinsExpected, Error, ElementNotFound, InvalidLink }
}
