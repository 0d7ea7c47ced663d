using System.Drawing;
using System.Collections.Generic;

namespace FENVETIA.SlimeAI.Logic
{
    public class Simulation
    {
        // 협의 완료된 인자
        public const int MaxSlime = 5;
        public const int Width = 25;
        public const int Height = 13;
        public const int MaxTurn = 180;
        public const double TurnLength = 0.6667f;

        public Point[] RespawnPoint;
        public Point[][] SlimePosition;
        public Point[] RedSlimes;
        public Point[] BlueSlimes;
        public int CurrentTurn;
        public Direction[] InitialDirection;

        // 인터페이스 : 이벤트
        public event DeadHandler DeadEvent = (team, slimeIndex) => { return; };

        public int[,] BoardState = new int[Width, Height];
        public int[,] FlipState = new int[Width, Height];
        public int[] Score = new int[2];
        public int[] TotalDeadSlimes = new int[2];
        public int[] AccScore = new int[2];
        public Direction[,] LastOrder = new Direction[2, MaxSlime];
        public int CurrentWinningTeam = -1;
        
        #region Functions

        public Simulation()
        {
            SlimePosition = new Point[2][];
            RedSlimes = new Point[5];
            BlueSlimes = new Point[5];
            SlimePosition[(int)Team.Red] = RedSlimes;
            SlimePosition[(int)Team.Blue] = BlueSlimes;

            RedSlimes[0] = new Point(0, 12);
            RedSlimes[1] = new Point(0, 6);
            RedSlimes[2] = new Point(0, 0);
            RedSlimes[3] = new Point(6, 3);
            RedSlimes[4] = new Point(6, 9);

            BlueSlimes[0] = new Point(24, 12);
            BlueSlimes[1] = new Point(24, 6);
            BlueSlimes[2] = new Point(24, 0);
            BlueSlimes[3] = new Point(18, 3);
            BlueSlimes[4] = new Point(18, 9);

            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    BoardState[i, j] = (int)Team.Neutral;
                }
            }

            RespawnPoint = new Point[2];
            RespawnPoint[(int)Team.Red] = new Point(0, 0);
            RespawnPoint[(int)Team.Blue] = new Point(24, 12);

            InitialDirection = new Direction[(int)Team.Max];
            InitialDirection[(int)Team.Red] = Direction.Left;
            InitialDirection[(int)Team.Blue] = Direction.Right;

            for (int i = 0; i < MaxSlime; i++)
            {
                LastOrder[(int)Team.Red, i] = InitialDirection[(int)Team.Red];
                LastOrder[(int)Team.Blue, i] = InitialDirection[(int)Team.Blue];
            }

            for (int i = 0; i < MaxSlime; i++)
            {
                var pos = RedSlimes[i];
                BoardState[pos.X, pos.Y] = (int)Team.Red;
                pos = BlueSlimes[i];
                BoardState[pos.X, pos.Y] = (int)Team.Blue;
            }

            ScoreInitialize();
        }

        void ScoreInitialize()
        {
            for (int i = 0; i < (int)Team.Max; i++)
            {
                Score[i] = 5;
                TotalDeadSlimes[i] = 0;
                AccScore[i] = 0;
            }
        }

        public void NextTurn(Direction[,] order)
        {
            var prevPos = new Point[2][];
            var nextPos = new Point[2][];
            prevPos[(int)Team.Red] = RedSlimes;
            prevPos[(int)Team.Blue] = BlueSlimes;
            nextPos[(int)Team.Red] = new Point[5];
            nextPos[(int)Team.Blue] = new Point[5];

            // Red팀의 이전 위치 저장 - Use prevPos[(int)Team.Red]
            // Blue 팀의 이전 위치 저장 - Use prevPos[(int)Team.Blue]

            // 각 팀의 다음 턴 위치 산출
            for (int i = 0; i < 5; i++)
            {
                nextPos[(int)Team.Red][i] = NextPosition(prevPos[(int)Team.Red][i], LastOrder[(int)Team.Red, i], ref order[(int)Team.Red, i]);
                nextPos[(int)Team.Blue][i] = NextPosition(prevPos[(int)Team.Blue][i], LastOrder[(int)Team.Blue, i], ref order[(int)Team.Blue, i]);
            }

            var blueFaceRed = new bool[2][];
            var redDead = new bool[5];
            var blueDead = new bool[5];
            blueFaceRed[(int)Team.Red] = redDead;
            blueFaceRed[(int)Team.Blue] = blueDead;
            var blueTemp = new bool[5];
            var redTemp = new bool[5];

            // 마주보는진 판단 & 표시
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    if ((nextPos[(int)Team.Red][i] == prevPos[(int)Team.Blue][j])
                        && (prevPos[(int)Team.Red][i] == nextPos[(int)Team.Blue][j]))
                    {
                        redTemp[i] = true;
                        blueTemp[j] = true;
                    }
                }
            }
            // 충돌 판단 & 표시
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    if ((nextPos[(int)Team.Red][i] == nextPos[(int)Team.Blue][j])
                        && !redTemp[i] && !blueTemp[j])
                    {
                        blueFaceRed[(int)Team.Red][i] = true;
                        blueFaceRed[(int)Team.Blue][j] = true;
                    }
                }
            }
            // 배열 통합
            for (int i = 0; i < 5; i++)
            {
                if (redTemp[i]) blueFaceRed[(int)Team.Red][i] = redTemp[i];
                if (blueTemp[i]) blueFaceRed[(int)Team.Blue][i] = blueTemp[i];

                // 이전 행동 업데이트
                LastOrder[(int)Team.Blue, i] = order[(int)Team.Blue, i];
                LastOrder[(int)Team.Red, i] = order[(int)Team.Red, i];
            }

            for (int i = 0; i < 5; i++)
            {
                if (blueFaceRed[(int)Team.Red][i])
                    DeadEvent(Team.Red, i);
                else
                    RepaintTile(nextPos[(int)Team.Red][i], (int)Team.Red);

                if (blueFaceRed[(int)Team.Blue][i])
                    DeadEvent(Team.Blue, i);
                else
                    RepaintTile(nextPos[(int)Team.Blue][i], (int)Team.Blue);
            }

            // Flip 판단
            var RedFlipTile = GetFlippedTile(team: 0);
            var BlueFlipTile = GetFlippedTile(team: 1);
            var flipResult = new int[Width, Height];
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    var RF = RedFlipTile[i, j] == 1 ? true : false;
                    var BF = BlueFlipTile[i, j] == 1 ? true : false;
                    var b = -2;
                    if (RF) b = (int)Team.Red;
                    if (BF) b = (int)Team.Blue;
                    if (RF) if (BF) b = (int)Team.Neutral;
                    flipResult[i, j] = b;
                }
            }

            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    var val = flipResult[i, j];
                    if (val != -2)
                        BoardState[i, j] = val;
                }
            }

            FlipState = flipResult;

            // 플립 사망자 판단 & 표시
            var blueFlipToRed = new bool[2][];
            var redFlipToBlue = new bool[5];
            var blueFlipToGlue = new bool[5];
            blueFlipToRed[(int)Team.Red] = blueFlipToGlue;
            blueFlipToRed[(int)Team.Blue] = redFlipToBlue;

            for (int i = 0; i < 5; i++)
            {
                Point point; int index;
                if (!blueFlipToGlue[i])
                {
                    point = nextPos[(int)Team.Red][i];
                    index = flipResult[point.X, point.Y];
                    if (index == (int)Team.Blue)
                        blueFlipToGlue[i] = true;
                    if (index == (int)Team.Neutral)
                        blueFlipToGlue[i] = true;
                }

                if (!redFlipToBlue[i])
                {
                    point = nextPos[(int)Team.Blue][i];
                    index = flipResult[point.X, point.Y];
                    if (index == (int)Team.Red)
                        redFlipToBlue[i] = true;
                    if (index == (int)Team.Neutral)
                        redFlipToBlue[i] = true;
                }
            }

            // T 이벤트 및 사망자 pos Update
            for (int i = 0; i < 5; i++)
            {
                if (blueFlipToRed[(int)Team.Red][i] && !blueFaceRed[(int)Team.Red][i])
                    DeadEvent(Team.Red, i);

                if (blueFlipToRed[(int)Team.Blue][i] && !blueFaceRed[(int)Team.Blue][i])
                    DeadEvent(Team.Blue, i);
            }

            // 생존자 원위치, 사망자는 리스폰 포인트로
            for (int i = 0; i < 5; i++)
            {
                Point pos;
                if (blueFaceRed[(int)Team.Red][i] || blueFlipToGlue[i])
                {
                    pos = RespawnPoint[(int)Team.Red];
                    SlimePosition[(int)Team.Red][i] = pos;
                    BoardState[pos.X, pos.Y] = (int)Team.Red;
                    TotalDeadSlimes[(int)Team.Red]++;
                }
                else
                    SlimePosition[(int)Team.Red][i] = nextPos[(int)Team.Red][i];


                if (blueFaceRed[(int)Team.Blue][i] || redFlipToBlue[i])
                {
                    pos = RespawnPoint[(int)Team.Blue];
                    SlimePosition[(int)Team.Blue][i] = pos;
                    BoardState[pos.X, pos.Y] = (int)Team.Blue;
                    TotalDeadSlimes[(int)Team.Blue]++;
                }
                else
                    SlimePosition[(int)Team.Blue][i] = nextPos[(int)Team.Blue][i];
            }
            // 점수 판단 및 갱신
            ScoreUpdate();

            // 승자 판단 및 갱신 타일 갯수 - 산출법 
            CalculateCurrentWinningTeam(); // CurrentWinningTeam 값 갱신

            // 턴 증가
            CurrentTurn++;
        }

        void ScoreUpdate()
        {
            for (int i = 0; i < 2; i++)
            {
                Score[i] = 0;
            }
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    var index = BoardState[x, y];
                    if (index != (int)Team.Neutral)
                        Score[index]++;
                }
            }
            for (int i = 0; i < (int)Team.Max; i++)
            {
                AccScore[i] += Score[i];
            }
        }

        int[,] GetFlippedTile(int team)
        {
            int MaxCount = 0;
            Dictionary<int, int> dict = new Dictionary<int, int>();
            dict.Add(0, 0);

            int[,] flippedTile = new int[Width, Height];
            for (var i = 0; i < Width; i++)
            {
                for (var j = 0; j < Height; j++)
                {
                    flippedTile[i, j] = -1;
                }
            }

            for (var x = 0; x < Width; x++)
            {
                for (var y = 0; y < Height; y++)
                {
                    if (BoardState[x, y] != team)
                    {
                        if (y == 0 || (y > 0 && BoardState[x, y - 1] == team))
                        {
                            MaxCount++;
                            dict.Add(MaxCount, MaxCount);
                        }

                        flippedTile[x, y] = MaxCount;

                        if (x > 0 && BoardState[x - 1, y] != team)
                        {
                            var i = flippedTile[x - 1, y];
                            var _i = GetSmallest(dict, i);
                            var k = GetSmallest(dict, MaxCount);
                            if (_i <= k)
                                dict[k] = _i;
                            else
                                dict[_i] = k;
                        }

                        if (IsEdge(x, y))
                        {
                            var i = flippedTile[x, y];
                            var k = GetSmallest(dict, i);
                            dict[k] = 0;
                        }
                    }
                }
            }

            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    var val = flippedTile[i, j];
                    if (-1 != val)
                    {
                        var kVal = GetSmallest(dict, val);
                        if (kVal > 0) flippedTile[i, j] = 1;
                        else flippedTile[i, j] = 0;
                    }
                }
            }

            return flippedTile;
        }

        static int GetSmallest(Dictionary<int, int> RedDict, int _key)
        {
            int key = _key;
            int value = RedDict[key];
            while (key > value)
            {
                RedDict[key] = RedDict[value];
                key = value; value = RedDict[value];
            }
            return value;
        }

        static bool IsEdge(int x, int y)
        {
            return (x == 0 || y == 0 || x == Width - 1 || y == Height - 1) ? true : false;
        }

        public Point NextPosition(Point p, Direction l, ref Direction d)
        {
            if ((int)d < 0 || (int)d >= 4)
                d = l;

            if (d == Direction.Down) p.Y -= 1;
            else if (d == Direction.Left) p.X -= 1;
            else if (d == Direction.Right) p.X += 1;
            else if (d == Direction.Up) p.Y += 1;

            if (p.X < 0)
            {
                p.X = 1;
                d = Direction.Right;
            }
            else if (p.Y < 0)
            {
                p.Y = 1;
                d = Direction.Up;
            }
            else if (p.X >= Width)
            {
                p.X = Width - 2;
                d = Direction.Left;
            }
            else if (p.Y >= Height)
            {
                p.Y = Height - 2;
                d = Direction.Down;
            }

            return p;
        }

        public void RepaintTile(Point p, int color)
        {
            BoardState[p.X, p.Y] = color;
        }

        public void CalculateCurrentWinningTeam()
        {
            int resultTeam = 0;
            for (int i=1; i<(int)Team.Max; i++)
            {
                if (Score[i] > Score[resultTeam])
                    resultTeam = i;
                else if (Score[i] == Score[resultTeam])
                {
                    if (TotalDeadSlimes[i] != TotalDeadSlimes[resultTeam])
                    {
                        if (TotalDeadSlimes[i] < TotalDeadSlimes[resultTeam])
                            resultTeam = i;
                    }
                    else
                    {
                        if (AccScore[i] > AccScore[resultTeam])
                            resultTeam = i;
                        else if (AccScore[i] == AccScore[resultTeam])
                            resultTeam = (int)Team.Neutral; // 무승부
                        else
                            continue;
                    }
                }
            }
            CurrentWinningTeam = resultTeam;
        }
        #endregion
    }

    public class Team
    {
        public const int Red = 0;
        public const int Blue = 1;
        public const int Max = 2;
        public const int Neutral = -1;

    }
}
