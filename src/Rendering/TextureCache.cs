using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace FENVETIA.SlimeAI.Rendering
{
	/// <summary>
	/// 텍스쳐 캐시
	/// 파일에서 읽은 텍스쳐는 경로로 다시 찾아 쓰고, 비트맵으로 만든 텍스쳐도 함께 가지고 있다가 한꺼번에 해제한다.
	/// </summary>
	public class TextureCache : IDisposable
	{
		private Dictionary<string, Texture> pathTextures = new Dictionary<string, Texture>();
		private List<Texture> textures = new List<Texture>();

		/// <summary>
		/// 파일의 텍스쳐를 가져온다. 처음이면 파일에서 읽는다.
		/// </summary>
		/// <param name="path">이미지 파일 경로</param>
		public Texture GetTexture(string path)
		{
			Texture texture;
			if (!pathTextures.TryGetValue(path, out texture))
			{
				using (Bitmap bitmap = new Bitmap(path))
				{
					texture = Texture.CreateFromBitmap(bitmap);
				}
				pathTextures.Add(path, texture);
			}
			return texture;
		}

		/// <summary>
		/// 새로 만든 텍스쳐를 캐시에 넣는다.
		/// </summary>
		public void AddTexture(Texture texture)
		{
			textures.Add(texture);
		}

		/// <summary>
		/// 텍스쳐를 캐시에서 뺀다. 해제는 하지 않는다.
		/// </summary>
		public void RemoveTexture(Texture texture)
		{
			textures.Remove(texture);
			foreach (var pair in pathTextures.Where(pair => pair.Value == texture).ToList())
				pathTextures.Remove(pair.Key);
		}

		/// <summary>
		/// 캐시의 모든 텍스쳐를 해제한다.
		/// </summary>
		public void Dispose()
		{
			foreach (var texture in textures)
				texture.Dispose();
			textures.Clear();
			pathTextures.Clear();
		}
	}
}
