/*
 * Shared reference instances for common primitive types, each built once. The OpenGL vector/matrix
 * entries and Text add a category choice, so they also check where the type lives; all versions
 * are null. Each field is one mutable object shared by every user.
 */
namespace VL.Lang.Symbols
{
    public static class PrimitiveTypeReferences
    {
        public static readonly CategoryReference TextCategoryRef = new CategoryReference("Text");
        public static readonly TypeReference<ConcreteType> NativeBooleanRef = new TypeReference<ConcreteType>("NativeBoolean");
        public static readonly TypeReference<ConcreteType> Integer32Ref = new TypeReference<ConcreteType>("Integer32");
        public static readonly TypeReference<ConcreteType> Float32Ref = new TypeReference<ConcreteType>("Float32");
        public static readonly TypeReference<ConcreteType> OpenGlVector2Ref = new TypeReference<ConcreteType>("Vector2", null, new CategoryReference("OpenGL"));
        public static readonly TypeReference<ConcreteType> OpenGlVector3Ref = new TypeReference<ConcreteType>("Vector3", null, new CategoryReference("OpenGL"));
        public static readonly TypeReference<ConcreteType> OpenGlVector4Ref = new TypeReference<ConcreteType>("Vector4", null, new CategoryReference("OpenGL"));
        public static readonly TypeReference<ConcreteType> OpenGlMatrixRef = new TypeReference<ConcreteType>("Matrix", null, new CategoryReference("OpenGL"));
		public static readonly TypeReference<ConcreteType> TextRef = new TypeReference<ConcreteType>("Text", null, TextCategoryRef);
	}
}
