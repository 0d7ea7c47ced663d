/*
 * Draws a text string as a texture. The text is rendered once into a GDI+ bitmap, turned into a
 * texture, and reused until a change to Text, Font or Area sets textureDirty. Render rebuilds the
 * texture on the next frame when it is dirty, then places it inside the node's Area by Alignment
 * and VAlignment. With a fixed area the text is measured against Area.Width so it wraps; otherwise
 * the bitmap fits the unwrapped string.
 */
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;

namespace FENVETIA.SlimeAI.Scene.Component
{
	public class Label : Node
	{
		public Color4 Color = Color4.White;
		public TextVAlignment VAlignment = TextVAlignment.Bottom;
		public TextAlignment Alignment;
		private Rendering.Texture texture;
		private Font font;
		private string text;
		private bool fixedArea;
		private bool textureDirty;

		// 텍스트 라벨을 만듦
		// text = 그려질 텍스트
		// font = 사용할 폰트
		public Label(string text, Font font)
		{
			this.Text = text;
			this.font = font;
			this.fixedArea = false;
			this.textureDirty = true;
		}

		// 고정된 영역을 가지는 텍스트 라벨을 만듦
		// text = 보여줄 텍스트
		// area = 보여줄 영역(영역 내 정렬이 가능함)
		// font = 사용할 폰트
		public Label(string text, Rectangle area, Font font)
		{
			this.Text = text;
			this.font = font;
			this.Area = area;
			this.fixedArea = true;
			this.textureDirty = true;
		}
		public override void Render(Rendering.Renderer renderer)
		{
			if (textureDirty)
			{
				ReplaceTexture();
			}
			// Placement uses the texture's own size, not the Area size, so a smaller texture is
			// offset inside Area. For example, Center with X=10, Width=200 and a 50-wide texture
			// gives 10+100-25=85.
			Rectangle labelArea = new Rectangle(0, 0, (int)texture.Size.X, (int)texture.Size.Y);
			if (Alignment == TextAlignment.Left)
			{
				labelArea.X = X;
			} else if (Alignment == TextAlignment.Center)
			{
				labelArea.X = X + Width / 2 - labelArea.Width / 2;
			} else if (Alignment == TextAlignment.Right)
			{
				labelArea.X = X + Width - labelArea.Width;
			}

			// Bottom keeps Y, while Top adds Height minus the texture height, so in this layout a
			// larger Y is higher up.
			if (VAlignment == TextVAlignment.Bottom)
			{
				labelArea.Y = Y;
			}
			else if (VAlignment == TextVAlignment.Center)
			{
				labelArea.Y = Y + Height / 2 - labelArea.Height / 2;
			}
			else if (VAlignment == TextVAlignment.Top)
			{
				labelArea.Y = Y + Height - labelArea.Height;
			}

			renderer.DrawTexture(texture, labelArea, Color);
		}

		private void ReplaceTexture()
		{
			// The previous texture is dropped from the shared cache and disposed before a new one
			// replaces it.
			textureDirty = false;
			if (texture != null)
			{
				GameSystem.TextureCache.RemoveTexture(texture);
				texture.Dispose();
				texture = null;
			}

			// Label texture를 생성합니다.

			using (Graphics tmpGraphics = Graphics.FromHwnd(GameSystem.MainForm.WindowInfo.Handle))
			{

				// 라벨이 렌더시 실제로 사용할 크기를 계산합니다.
				SizeF size = tmpGraphics.MeasureString(text, Font);
				// With a fixed area, the width limit makes MeasureString wrap at Area.Width, which
				// gives a taller size for long text.
				if (fixedArea)
				{
					size = tmpGraphics.MeasureString(text, Font, Area.Width);
				}

				// 계산된 사이즈에 맞과 비트맵을 만듭니다.

				using (Bitmap bitmap = new Bitmap((int)size.Width, (int)size.Height))
				{
					using (Graphics g = Graphics.FromImage(bitmap))
					{
						g.Clear(System.Drawing.Color.Transparent);

						using (StringFormat format = CreateStringFormat())
							g.DrawString(text, Font, Brushes.White, new RectangleF(0, 0, size.Width, size.Height), format);
					}
					// 비트맵에 의해 생성된 텍스쳐를 만듦
					texture = Rendering.Texture.CreateFromBitmap(bitmap);
				}
			}
		}

		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				if (font == value) return;
				font = value;
				textureDirty = true;
			}
		}
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				// Null or empty text becomes a single space, so there is always a line to measure
				// and draw.
				if (string.IsNullOrEmpty(value))
					value = " ";

				if (text == value) return;
				text = value;
				textureDirty = true;
			}
		}
		protected override void OnAreaChanged()
		{
			textureDirty = true;
		}
		/// <summary>
		/// Horizontal alignment is also baked into the bitmap; Right and any other value map to
		/// Far.
		/// </summary>
		private StringFormat CreateStringFormat()
		{
			StringFormat format = new StringFormat();
			if (Alignment == TextAlignment.Left)
			{
				format.Alignment = StringAlignment.Near;
			} else if (Alignment == TextAlignment.Center)
			{
				format.Alignment = StringAlignment.Center;
			}
			else
			{
				format.Alignment = StringAlignment.Far;
			}
			return format;
		}
	}
}
