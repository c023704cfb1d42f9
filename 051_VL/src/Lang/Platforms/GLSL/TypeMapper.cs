/*
 * Maps GLSL syntax types to VL symbol types. Matrix and vector types each become a ProductType in
 * the symbol host's math category, named after the GLSL type. A matrix gets one field per column,
 * and a vector gets one field per component. Each field's type is produced by mapping the column
 * or component type through MapToSource.
 */
using System;
using VL.Lang.Compiler;
using VL.Lang.Symbols;
using ProductType = VL.Lang.Symbols.ProductType;
using ConcreteType = VL.Lang.Symbols.ConcreteType;

namespace VL.Lang.Platforms.GLSL
{
    class TypeMapper : TypeMapperBase<Symbols.Type, Ast.Type>
    {
        /// <summary>
        /// Supplies the MathCategory in which every created product type is placed.
        /// </summary>
        private readonly SymbolHost FSymbolHost;
        private readonly Platform FPlatform;

        public TypeMapper(SymbolHost symbolHost, Platform platform)
        {
            FSymbolHost = symbolHost;
            FPlatform = platform;
        }

        protected override Ast.Type CreateMappingForSource(Symbols.Type sourceType)
        {
            throw new NotImplementedException();
        }

        protected override Symbols.Type CreateMappingForDestination(Ast.Type targetType)
        {
            var matrix = targetType as Ast.MatrixType;
            if (matrix != null)
            {
                var productType = new ProductType(FSymbolHost.MathCategory) { Name = targetType.Name };
                // For example, a matrix with 3 columns gets fields col0, col1 and col2, each typed
                // by mapping matrix.ColumnType to its source type.
                for (int i = 0; i < matrix.Columns; i++)
                {
                    productType.AddField(new ProductTypeField()
                    {
                        Name = String.Format("col{0}", i),
                        ContainingType = productType,
                        Type = MapToSource(matrix.ColumnType)
                    });
                }
                return productType;
            }

            var vectorType = targetType as Ast.VectorType;
            if (vectorType != null)
            {
                var productType = new ProductType(FSymbolHost.MathCategory) { Name = targetType.Name };
                // Dimension indexes ComponentNames, so a dimension of 2 takes the first two names;
                // Dimension must not exceed that array's length.
                for (int i = 0; i < vectorType.Dimension; i++)
                {
                    productType.AddField(new ProductTypeField()
                    {
                        Name = Ast.VectorType.ComponentNames[i],
                        ContainingType = productType,
                        Type = MapToSource(vectorType.ComponentType)
                    });
                }
                return productType;
            }

            throw new NotImplementedException();
        }
    }
}
