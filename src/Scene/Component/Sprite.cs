/*
 * Draws an image file as a node sized to its texture, tinted by Color and rotated by Angle about
 * the middle. Changing the image takes two steps: UpdatePath records the path, and Render loads it
 * from the texture cache on the next frame.
 */
using System;
using System.Drawing;
using System.IO;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using FENVETIA.SlimeAI.Rendering;

namespace FENVETIA.SlimeAI.Scene.Component
{
	public class Sprite : Node
	{
        public Color4 Color = Color4.White;
        private bool textureDirty;
        private string texturePath;
        private Texture texture;
		// 파일에서 텍스쳐를 로드해 스프라이트를 만듦
		public Sprite(string path)
		{
			this.texture = GameSystem.TextureCache.GetTexture(path);
			// Size is rounded up, so a 31.5-wide texture gives Width 32. Only the constructor sets
			// the size; a texture loaded later through UpdatePath keeps the current Width and
			// Height.
			Width = (int)Math.Ceiling(this.texture.Size.X);
            Height = (int)Math.Ceiling(this.texture.Size.Y);
            texturePath = path;
            textureDirty = false;
		}
		public override void Render(Renderer renderer)
		{
            if (textureDirty)
            {
				texture = GameSystem.TextureCache.GetTexture(texturePath);
                textureDirty = false;
            }
			renderer.DrawTexture(this.texture, this.Area, Color, 1, Angle, DrawScaleAnchor.M);
		}
        public void UpdatePath(string path)
        {
            // The file is checked at once, so a bad path throws here instead of during Render.
            if (!File.Exists(path))
                throw new FileNotFoundException("파일을 찾을 수 없습니다.", path);
            this.texturePath = path;
            this.textureDirty = true;
        }
	}
}
