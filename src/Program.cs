using System;

namespace FENVETIA.SlimeAI
{
    public static class Program
    {
        /// <summary>
        /// 프로그램 시작점
        /// 사용법: SlimeAI.exe [Demo|Replay|NetworkPlay] (주지 않으면 Demo)
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            RunMode mode = args.Length > 0 ? (RunMode)Enum.Parse(typeof(RunMode), args[0], true) : RunMode.Demo;
            GameSystem.Initialize(mode);
            GameSystem.Unload();
        }
    }
}
