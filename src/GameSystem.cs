/*
 * Holds the program-wide services as static properties, created in a fixed order by Initialize and
 * torn down by Unload. The working directory is moved to the resource root before anything is
 * built, because the font is loaded by a path relative to it. The window's Run is started last,
 * after every other service exists.
 */
using FENVETIA.SlimeAI.Rendering;
using FENVETIA.SlimeAI.Sound;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using System;
using System.Diagnostics;
using System.IO;

namespace FENVETIA.SlimeAI
{
    public static class GameSystem
    {
        /// <summary>
        /// Recomputed on every read from the current window size.
        /// </summary>
        public static Vector2 Viewport { get { return new Vector2(MainForm.Width, MainForm.Height); } }
        public static MainForm MainForm { get; private set; }
        public static TextureCache TextureCache { get; private set; }
        public static Renderer Renderer { get; private set; }

        public static FontManager FontManager { get; private set; }

        public static SoundManager SoundManager { get; private set; }

        public static bool AnimationFlag { get; set; }
        public static void Initialize(RunMode mode)
        {
            // Has to come first, since FontManager opens its font file by a relative path.
            InitializeCurrentDirectory();
            MainForm = new MainForm(mode);
            TextureCache = new TextureCache();
            Renderer = new Renderer();
            FontManager = new FontManager();
            SoundManager = new SoundManager();
            AnimationFlag = true;
            MainForm.Run();
        }

        private static void InitializeCurrentDirectory()
        {
            if (!Directory.Exists(Environment.CurrentDirectory + "\\Resource"))
            {
                // Under a debugger, or when Resource exists two levels up, the directory moves up
                // two levels; the next check throws if Resource is still missing.
                if (Debugger.IsAttached || Directory.Exists(Environment.CurrentDirectory + "\\..\\..\\Resource"))
                    Environment.CurrentDirectory = "../../";
            }

            if (!Directory.Exists(Environment.CurrentDirectory + "\\Resource"))
                throw new FileNotFoundException("리소스 파일의 경로를 찾지 못했습니다.\n현재 경로: " + Environment.CurrentDirectory + "\n");
        }

        public static void Exit()
        {
            if (MainForm != null)
            {
                MainForm.Exit();
            }
        }

        /// <summary>
        /// Assumes Initialize ran: each service is disposed and cleared, so a second call throws
        /// NullReferenceException on the cleared properties.
        /// </summary>
        public static void Unload()
        {
            MainForm.Dispose();
            MainForm = null;

            TextureCache.Dispose();
            TextureCache = null;

            Renderer.Dispose();
            Renderer = null;

            FontManager.fontCollection.Dispose();
            FontManager = null;

            SoundManager.Dispose();
            SoundManager = null;
        }
    }
}
