using System;
using System.Runtime.InteropServices;
using OpenTK.Graphics.OpenGL;
using FENVETIA.SlimeAI.Rendering.VertexType;

namespace FENVETIA.SlimeAI.Rendering
{
	/// <summary>
	/// 버텍스 버퍼
	/// </summary>
	/// <typeparam name="T">버텍스 타입</typeparam>
	public class VertexBuffer<T> : IDisposable where T : struct
	{
		private int handle;
		private int count;
		private BufferUsageHint usage;
		private VertexSetupFunction setupFunction;

		/// <param name="type">버퍼 타입</param>
		/// <param name="setupFunction">그릴 때 버텍스 속성을 세팅하는 함수</param>
		public VertexBuffer(VertexBufferType type, VertexSetupFunction setupFunction)
		{
			this.handle = GL.GenBuffer();
			this.usage = type == VertexBufferType.Static ? BufferUsageHint.StaticDraw : BufferUsageHint.DynamicDraw;
			this.setupFunction = setupFunction;
		}

		/// <summary>
		/// 버텍스를 버퍼에 올린다.
		/// </summary>
		public void SetData(T[] vertices)
		{
			GL.BindBuffer(BufferTarget.ArrayBuffer, handle);
			GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(vertices.Length * Marshal.SizeOf(typeof(T))), vertices, usage);
			count = vertices.Length;
		}

		/// <summary>
		/// 버퍼의 버텍스를 그린다.
		/// </summary>
		public void Draw(int shaderProgram, PrimitiveType primitiveType)
		{
			GL.BindBuffer(BufferTarget.ArrayBuffer, handle);
			setupFunction(shaderProgram);
			GL.DrawArrays(primitiveType, 0, count);
		}

		public void Dispose()
		{
			GL.DeleteBuffer(handle);
		}
	}
}
