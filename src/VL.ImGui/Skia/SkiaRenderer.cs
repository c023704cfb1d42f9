using System;
using System.Runtime.InteropServices;
using ImGuiNET;
using SkiaSharp;

namespace VL.ImGui.Skia
{
    /// <summary>
    /// Draws ImGui's draw data on a Skia canvas: each draw command's triangles (positions, font-atlas texture
    /// coordinates, vertex colours) as Skia vertices, shaded by the font atlas and multiplied by the vertex
    /// colours, clipped to the command's clip rectangle.
    /// </summary>
    sealed unsafe class SkiaRenderer : IDisposable
    {
        SKImage atlasImage;
        SKShader atlasShader;
        Context.FontAtlasData atlas;

        [StructLayout(LayoutKind.Sequential)]
        struct DrawVert
        {
            public System.Numerics.Vector2 Pos;
            public System.Numerics.Vector2 Uv;
            public uint Col;
        }

        public void Draw(SKCanvas canvas, ImDrawDataPtr drawData, Context.FontAtlasData fontAtlas)
        {
            EnsureAtlas(fontAtlas);
            using var paint = new SKPaint { IsAntialias = false, Shader = atlasShader };
            // Without a shader the vertex colours blend with the paint colour: white keeps them as they are.
            using var flatPaint = new SKPaint { IsAntialias = false, Color = SKColors.White };
            var displayPos = drawData.DisplayPos;
            for (int n = 0; n < drawData.CmdListsCount; n++)
            {
                var cmdList = drawData.CmdListsRange[n];
                var vertexCount = cmdList.VtxBuffer.Size;
                var vertices = (DrawVert*)cmdList.VtxBuffer.Data;
                var positions = new SKPoint[vertexCount];
                var texs = new SKPoint[vertexCount];
                var colors = new SKColor[vertexCount];
                for (int i = 0; i < vertexCount; i++)
                {
                    var v = vertices[i];
                    positions[i] = new SKPoint(v.Pos.X - displayPos.X, v.Pos.Y - displayPos.Y);
                    texs[i] = new SKPoint(v.Uv.X * atlas.Width, v.Uv.Y * atlas.Height);
                    // ImGui packs colours as ABGR (red in the lowest byte).
                    colors[i] = new SKColor((byte)v.Col, (byte)(v.Col >> 8), (byte)(v.Col >> 16), (byte)(v.Col >> 24));
                }
                var indices = (ushort*)cmdList.IdxBuffer.Data;
                for (int c = 0; c < cmdList.CmdBuffer.Size; c++)
                {
                    var cmd = cmdList.CmdBuffer[c];
                    if (cmd.UserCallback != IntPtr.Zero || cmd.ElemCount == 0)
                        continue;
                    // Skia maps each triangle's texture triangle onto its position triangle and skips a triangle whose
                    // texture triangle has no area; ImGui gives its fills one texture point (the atlas' white pixel) and
                    // its anti-aliased lines texture points on one line: those triangles are drawn with their colours.
                    var textured = new System.Collections.Generic.List<ushort>((int)cmd.ElemCount);
                    var flat = new System.Collections.Generic.List<ushort>();
                    for (int i = 0; i + 2 < cmd.ElemCount; i += 3)
                    {
                        var a = (ushort)(indices[cmd.IdxOffset + i] + cmd.VtxOffset);
                        var b = (ushort)(indices[cmd.IdxOffset + i + 1] + cmd.VtxOffset);
                        var d = (ushort)(indices[cmd.IdxOffset + i + 2] + cmd.VtxOffset);
                        var area = (texs[b].X - texs[a].X) * (texs[d].Y - texs[a].Y) - (texs[d].X - texs[a].X) * (texs[b].Y - texs[a].Y);
                        var target = Math.Abs(area) > 1e-6f ? textured : flat;
                        target.Add(a);
                        target.Add(b);
                        target.Add(d);
                    }
                    var clip = cmd.ClipRect;
                    canvas.Save();
                    canvas.ClipRect(new SKRect(clip.X - displayPos.X, clip.Y - displayPos.Y, clip.Z - displayPos.X, clip.W - displayPos.Y));
                    if (flat.Count > 0)
                    {
                        using var skVertices = SKVertices.CreateCopy(SKVertexMode.Triangles, positions, null, colors, flat.ToArray());
                        canvas.DrawVertices(skVertices, SKBlendMode.Modulate, flatPaint);
                    }
                    if (textured.Count > 0)
                    {
                        using var skVertices = SKVertices.CreateCopy(SKVertexMode.Triangles, positions, texs, colors, textured.ToArray());
                        canvas.DrawVertices(skVertices, SKBlendMode.Modulate, paint);
                    }
                    canvas.Restore();
                }
            }
        }

        void EnsureAtlas(Context.FontAtlasData fontAtlas)
        {
            if (ReferenceEquals(atlas, fontAtlas))
                return;
            atlasShader?.Dispose();
            atlasImage?.Dispose();
            atlas = fontAtlas;
            var info = new SKImageInfo(fontAtlas.Width, fontAtlas.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
            atlasImage = SKImage.FromPixelCopy(info, fontAtlas.Pixels);
            atlasShader = atlasImage.ToShader();
        }

        public void Dispose()
        {
            atlasShader?.Dispose();
            atlasImage?.Dispose();
        }
    }
}
