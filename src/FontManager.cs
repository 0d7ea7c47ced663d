/*
 * Loads one font file into a private collection and makes bold fonts from its first family; the
 * relative path resolves against the current working directory.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;

namespace FENVETIA.SlimeAI
{
    public class FontManager
    {
        public PrivateFontCollection fontCollection;
        public FontManager()
        {
            fontCollection = new PrivateFontCollection();
            AddFont("Resource/NanumBarunGothic.ttf");
        }
        public void AddFont(string fontname)
        {
            fontCollection.AddFontFile(fontname);
        }
        public Font GetFont(int size)
        {
            // An installed family with the same name wins over the private one, and sizes of zero
            // or below throw.
            if (size > 0)
                return new Font(FontFamily.Families.FirstOrDefault(family => family.Name == fontCollection.Families[0].Name) ?? fontCollection.Families[0], size, FontStyle.Bold);
            else
                throw new Exception("폰트의 사이즈는 0 이하가 될 수 없습니다.");
        }
    }
}
