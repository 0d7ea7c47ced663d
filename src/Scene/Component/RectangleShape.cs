/*
 * Draws a bordered rectangle from one white texture tinted on each draw: four strips in
 * BorderColor and an inner rectangle in FillColor. The fields are read on every Render, so changes
 * show on the next frame.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using FENVETIA.SlimeAI.Rendering;

namespace FENVETIA.SlimeAI.Scene.Component
{
	/// <summary>
	/// 사각형 도형..
	/// </summary>
	public class RectangleShape : Node
	{
		public int BorderThickness;
		public Color4 BorderColor;
		public Color4 FillColor;

		private Texture texture;

		public RectangleShape()
		{
			// The texture is loaded through the shared cache rather than created per instance.
			this.texture = GameSystem.TextureCache.GetTexture("Resource/white.png");
		}
		public override void Render(Renderer renderer)
		{
			renderer.DrawTexture(this.texture,
			                     new System.Drawing.Rectangle(Area.X, Area.Y, this.BorderThickness, Area.Height - this.BorderThickness),
			                    this.BorderColor);
			renderer.DrawTexture(this.texture,
			                     new System.Drawing.Rectangle(Area.Right - this.BorderThickness, Area.Top + this.BorderThickness, this.BorderThickness, Area.Height - this.BorderThickness),
			                    this.BorderColor);
			renderer.DrawTexture(this.texture,
			                    new System.Drawing.Rectangle(Area.X + this.BorderThickness, Area.Y, Area.Width - this.BorderThickness, this.BorderThickness),
			                    this.BorderColor);
			renderer.DrawTexture(this.texture,
			                    new System.Drawing.Rectangle(Area.Left, Area.Bottom - this.BorderThickness, Area.Width - this.BorderThickness, this.BorderThickness),
			                    this.BorderColor);
			// The fill is inset by BorderThickness on every side. For example, a 200x40 area with
			// thickness 4 gives a 192x32 fill at (X+4, Y+4). With thickness 0 the fill covers the
			// whole area.
			renderer.DrawTexture(this.texture,
			                    new System.Drawing.Rectangle(Area.X + this.BorderThickness, Area.Y + this.BorderThickness, Area.Width - (2 * this.BorderThickness), Area.Height - (2 * this.BorderThickness)),
			                    this.FillColor);
		}
	}
}
