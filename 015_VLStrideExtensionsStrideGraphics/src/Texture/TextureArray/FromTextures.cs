/*
 * Packs a spread of textures into one texture array on each update by copying each matching
 * input's mip levels into the slice at its spread index, using the graphics context's command
 * list. The constructor creates the device and context handles. Update refreshes them before use,
 * and Dispose releases them. The previous output is disposed at the start of each update and then
 * replaced in lastOut, so an output is only valid until the next update.
 */
using System;
using System.Linq;
using VL.Lib.Collections;
using VL.Core;
using System.Runtime.CompilerServices;
using _VL_Stride_Graphics_.Stride.Utils.Advanced;



namespace _VL_Stride_Extensions_.Stride.Graphics.Texture.TextureArray
{
    using global::Stride.Graphics;
    using Texture = global::Stride.Graphics.Texture;

    [ProcessNode(Name = "FromTextures")]
    public class FromTextures : IDisposable
    {
        /// <summary>
        /// An input is copied only when its array size equals this value and its dimension equals
        /// Dimension.
        /// </summary>
        int ArraySize = 1;
        TextureDimension Dimension = TextureDimension.Texture2D;
        bool ApplyGPU = true;
        Texture lastOut;

        GraphicsDevice_V0mXf77TurpOVQNzgviejb GraphicsDevice;
        GraphicsContext_LZGVLOdpi83QS6XklGOZVK GraphicsContext;

        public FromTextures(NodeContext nodeContext)
        {
            GraphicsContext = GraphicsContext_LZGVLOdpi83QS6XklGOZVK.Create(nodeContext.CreateSubContext("RluDKLnnEijN55muv44UsZ", "Gkkrr9KGITpZ5XCbcNSA6y", 316553u));
            GraphicsDevice = GraphicsDevice_V0mXf77TurpOVQNzgviejb.Create(nodeContext.CreateSubContext("RluDKLnnEijN55muv44UsZ", "M2aKKnCBboqV6D3YlTvyJ0", 316559u));
        }

        public void Update(Spread<Texture> In, out Texture Out)
        {
            // The array length is the full input count, so an input that is skipped leaves its
            // slice without copied data. For example, three inputs where the second fails the
            // check give a 3-slice array whose slice 1 is not written.
            var arraySize = In.Count;
            GraphicsDevice = GraphicsDevice.Update(out var device);
            GraphicsContext = GraphicsContext.Update(out var context);
            var commandList = context.CommandList;


            lastOut?.Dispose();
            lastOut = null;
            Out = null;
            int i = 0;
            foreach (Texture texture in In)
            {
                if (texture.Description.Dimension == Dimension && texture.Description.ArraySize == ArraySize)

                {
                    // The first matching input's description sets the format and size of the
                    // array.
                    if (Out == null) _Operations_.New2D(texture.Description, device, arraySize, out Out);

                    //Copy all MipLevels
                    var descCurr = texture.Description;

                    var loopTexCurr = texture;
                    var loopTexDest = Out;
                    var loopCurr = i;
                    // Only mips present in both textures are copied. A 5-mip source going into a
                    // 3-mip array copies mips 0 to 2.
                    for (int mip = 0; mip < Math.Min(descCurr.MipLevels, loopTexDest.MipLevels); mip++)
                    {
                        var loopMip = mip;
                        var arraySlice = 0;//is Always 0, as we are Copy from a single texture
                        var subresourceIndex = loopTexCurr.GetSubResourceIndex(arraySlice, loopMip);
                        // The destination subresource combines slice i with the current mip.
                        var subresourceArrayIndex = loopTexDest.GetSubResourceIndex(loopCurr, loopMip);
                        if (ApplyGPU)
                        commandList.CopyRegion(loopTexCurr,
                                                subresourceIndex,
                                                null,
                                                loopTexDest,
                                                subresourceArrayIndex
                                                );

                        loopTexCurr = texture;
                        loopTexDest = Out;
                    }
                }


                // Counts every input, matched or not, so each slice index stays equal to its
                // spread index.
                i++;
            }
            lastOut = Out;


        }

        public void Dispose()
        {
            CompilationHelper.SafeDispose(GraphicsDevice);
            CompilationHelper.SafeDispose(GraphicsContext);
            // Releases the last array produced.
            lastOut?.Dispose();
            lastOut = null;
        }

    }
}
