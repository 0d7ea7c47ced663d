/*
 * Defines the vertex used by the renderer's quad, a two-float position followed by a two-float
 * texture coordinate, and binds that layout to a shader program's attributes at draw time.
 */
using System.Runtime.InteropServices;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace FENVETIA.SlimeAI.Rendering.VertexType
{
	/// <summary>
	/// 위치와 텍스쳐 좌표를 가지는 버텍스
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct VertexPositionTexture
	{
		public Vector2 Position;
		public Vector2 TexCoord;

		public VertexPositionTexture(float x, float y, float u, float v)
		{
			Position = new Vector2(x, y);
			TexCoord = new Vector2(u, v);
		}

		/// <summary>
		/// 셰이더의 position, texCoord 속성에 버텍스를 연결한다. (VertexSetupFunction)
		/// </summary>
		public static void Setup(int shaderProgram)
		{
			int stride = Marshal.SizeOf(typeof(VertexPositionTexture));
			// Locations are looked up by name on every call, so these names must match the vertex
			// shader's attribute names.
			int position = GL.GetAttribLocation(shaderProgram, "position");
			GL.EnableVertexAttribArray(position);
			GL.VertexAttribPointer(position, 2, VertexAttribPointerType.Float, false, stride, 0);
			int texCoord = GL.GetAttribLocation(shaderProgram, "texCoord");
			GL.EnableVertexAttribArray(texCoord);
			// Sequential layout puts TexCoord directly after Position, so its offset is one
			// Vector2 (8 bytes) inside the 16-byte stride.
			GL.VertexAttribPointer(texCoord, 2, VertexAttribPointerType.Float, false, stride, Vector2.SizeInBytes);
		}
	}
}
