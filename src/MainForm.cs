/*
 * Hosts the game in a 1080×720 OpenTK window titled with the run mode. The scene is built in
 * OnLoad, then fed keys and elapsed time, and drawn every frame between a clear and a buffer swap.
 * Escape goes to GameSystem.Exit instead of the scene.
 */
using System;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using FENVETIA.SlimeAI.Scene;

namespace FENVETIA.SlimeAI
{
    /// <summary>
    /// 프로그램의 창. 경기 화면을 보여 주고 키 입력을 넘긴다.
    /// Escape를 누르면 프로그램을 끝낸다.
    /// </summary>
    public class MainForm : GameWindow
    {
        private RunMode mode;
        private GameScene scene;

        public MainForm(RunMode mode) : base(1080, 720, GraphicsMode.Default, "SlimeAI - " + mode)
        {
            this.mode = mode;
        }

        /// <summary>
        /// 초당 60번 갱신하고 그리며 창을 실행한다.
        /// </summary>
        public new void Run()
        {
            // Runs both the update loop and the render loop at 60 per second, so the scene's
            // Update receives about 1/60 s per call.
            base.Run(60.0, 60.0);
        }

        protected override void OnLoad(EventArgs e)
        {
            scene = new GameScene(mode);
        }

        protected override void OnResize(EventArgs e)
        {
            GL.Viewport(0, 0, Width, Height);
        }

        protected override void OnKeyDown(KeyboardKeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                GameSystem.Exit();
            else
                scene.KeyDown(e.Key);
        }

        protected override void OnUpdateFrame(FrameEventArgs e)
        {
            scene.Update(e.Time);
        }

        protected override void OnRenderFrame(FrameEventArgs e)
        {
            GL.ClearColor(0.1f, 0.1f, 0.12f, 1.0f);
            GL.Clear(ClearBufferMask.ColorBufferBit);
            scene.Render(GameSystem.Renderer);
            SwapBuffers();
        }
    }
}
