/*
 * Draws textured, tinted rectangles in pixel coordinates using one shader program and one shared
 * unit-square vertex buffer. The constructor compiles and links the shaders, uploads the square
 * and turns on blending. Each DrawTexture call then builds a matrix that places the square, sets
 * the tint and texture, and draws it. The output colour is the texture sample times the tint, so a
 * white texture draws in the tint's colour.
 */
using System;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using FENVETIA.SlimeAI.Rendering.VertexType;

namespace FENVETIA.SlimeAI.Rendering
{
	/// <summary>
	/// 텍스쳐를 화면에 그리는 렌더러
	/// 원점은 화면 왼쪽 아래이고, Y는 위로 커진다.
	/// </summary>
	public class Renderer : IDisposable
	{
		private const string VertexShaderSource = @"#version 120
uniform mat4 transform;
attribute vec2 position;
attribute vec2 texCoord;
varying vec2 uv;
void main()
{
	uv = texCoord;
	gl_Position = transform * vec4(position, 0.0, 1.0);
}";
		private const string FragmentShaderSource = @"#version 120
uniform sampler2D image;
uniform vec4 color;
varying vec2 uv;
void main()
{
	gl_FragColor = texture2D(image, uv) * color;
}";

		private int shaderProgram;
		private int transformLocation;
		private int colorLocation;
		private VertexBuffer<VertexPositionTexture> quad;

		public Renderer()
		{
			shaderProgram = GL.CreateProgram();
			GL.AttachShader(shaderProgram, CompileShader(ShaderType.VertexShader, VertexShaderSource));
			GL.AttachShader(shaderProgram, CompileShader(ShaderType.FragmentShader, FragmentShaderSource));
			GL.LinkProgram(shaderProgram);
			transformLocation = GL.GetUniformLocation(shaderProgram, "transform");
			colorLocation = GL.GetUniformLocation(shaderProgram, "color");

			// 단위 사각형: 비트맵의 첫 줄이 위쪽에 오도록 텍스쳐 좌표를 뒤집는다.
			quad = new VertexBuffer<VertexPositionTexture>(VertexBufferType.Static, VertexPositionTexture.Setup);
			// In strip order the vertices (0,0), (1,0), (0,1), (1,1) form two triangles that cover
			// the unit square exactly.
			quad.SetData(new[]
			{
				new VertexPositionTexture(0, 0, 0, 1),
				new VertexPositionTexture(1, 0, 1, 1),
				new VertexPositionTexture(0, 1, 0, 0),
				new VertexPositionTexture(1, 1, 1, 0),
			});

			// Blending is switched on once here as global GL state, so every later draw mixes by
			// source alpha and partly transparent pixels show what lies beneath.
			GL.Enable(EnableCap.Blend);
			GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
		}

		private static int CompileShader(ShaderType type, string source)
		{
			int shader = GL.CreateShader(type);
			GL.ShaderSource(shader, source);
			GL.CompileShader(shader);
			int status;
			GL.GetShader(shader, ShaderParameter.CompileStatus, out status);
			if (status == 0)
				throw new InvalidOperationException("셰이더 컴파일 실패: " + GL.GetShaderInfoLog(shader));
			return shader;
		}

		/// <summary>
		/// 텍스쳐를 영역에 그린다.
		/// </summary>
		public void DrawTexture(Texture texture, Rectangle area, Color4 color)
		{
			DrawTexture(texture, area, color, 1, 0, DrawScaleAnchor.M);
		}

		/// <summary>
		/// 텍스쳐를 영역에 그린다. 크기 조절과 회전은 기준점을 중심으로 한다.
		/// </summary>
		/// <param name="scale">크기 배율</param>
		/// <param name="angle">회전 각도(도, 반시계 방향)</param>
		/// <param name="anchor">크기 조절과 회전의 기준점</param>
		public void DrawTexture(Texture texture, Rectangle area, Color4 color, float scale, float angle, DrawScaleAnchor anchor)
		{
			Vector2 pivot = new Vector2(area.Width / 2f, area.Height / 2f);
			if (anchor == DrawScaleAnchor.LT) pivot = new Vector2(0, area.Height);
			else if (anchor == DrawScaleAnchor.LB) pivot = new Vector2(0, 0);
			else if (anchor == DrawScaleAnchor.RT) pivot = new Vector2(area.Width, area.Height);
			else if (anchor == DrawScaleAnchor.RB) pivot = new Vector2(area.Width, 0);

			// The matrices apply left to right: stretch the unit square to the area size, shift it
			// so the pivot sits at the origin, scale, rotate, move it back so the pivot lands at
			// its place in the area, then map pixels to clip space. Example: area (100, 50, 40,
			// 40), anchor M, scale 0.5 gives pivot (20, 20). Corner (1, 1) becomes (40, 40), then
			// (20, 20), then (10, 10), then (130, 80), so a 20×20 square centred at (120, 70) is
			// drawn.
			Matrix4 transform = Matrix4.CreateScale(area.Width, area.Height, 1)
				* Matrix4.CreateTranslation(-pivot.X, -pivot.Y, 0)
				* Matrix4.CreateScale(scale)
				* Matrix4.CreateRotationZ(MathHelper.DegreesToRadians(angle))
				* Matrix4.CreateTranslation(area.X + pivot.X, area.Y + pivot.Y, 0)
				* Matrix4.CreateOrthographicOffCenter(0, GameSystem.Viewport.X, 0, GameSystem.Viewport.Y, -1, 1);

			GL.UseProgram(shaderProgram);
			GL.UniformMatrix4(transformLocation, false, ref transform);
			GL.Uniform4(colorLocation, color);
			GL.BindTexture(TextureTarget.Texture2D, texture.ID);
			quad.Draw(shaderProgram, PrimitiveType.TriangleStrip);
		}

		public void Dispose()
		{
			quad.Dispose();
			GL.DeleteProgram(shaderProgram);
		}
	}
}
