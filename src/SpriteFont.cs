/*
 * Loads a font image into the shared texture cache after checking that the file exists.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using OpenTK;
using OpenTK.Graphics;
using FENVETIA.SlimeAI.Rendering;
using FENVETIA.SlimeAI.Resource;

namespace FENVETIA.SlimeAI
{
    /// <summary>
    /// 스프라이트 폰트
    /// </summary>
    public class SpriteFont
    {
        private Texture texture;
        private Bitmap[] SpriteImage;
        private SizeF ImageSize;
        // 파일에서 스프라이트 폰트를 로드함





        public SpriteFont(string imagePath){
            // The explicit check gives an error message that carries the path before the cache is
            // asked for the texture.
            if (!File.Exists(imagePath))
                throw new FileNotFoundException("폰트 이미지를 찾을 수 없습니다.\npath=" + imagePath);
            texture = GameSystem.TextureCache.GetTexture(imagePath);
        }

        public Texture makeTexture(int text, int size, Bitmap bitmap)
        {
            Texture texture = new Texture(0, new Vector2(0, 0));
           
            return texture;
        }

        public SizeF MeasureString(int text, int size)
        {
            return new SizeF();
        }

        public SizeF MeasureString(int text, int size, int limit)
        {
            return new SizeF();
        }
    }

}
