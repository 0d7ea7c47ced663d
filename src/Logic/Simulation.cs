/*
 * Runs the board game for two teams of five slimes on a 25 by 13 grid. NextTurn is the single
 * step. It moves every slime one tile, kills slimes that collide with an enemy and paints the
 * tiles survivors reach. Any region a team has walled off from the board edge then turns that
 * team's colour, and slimes left on tiles taken from them die. Finally the dead respawn and scores
 * and the leader are recounted. DeadEvent reports each death as it is found, and public arrays
 * expose the state.
 */
using System.Drawing;
using System.Collections.Generic;

namespace FENVETIA.SlimeAI.Logic
{
    public class Simulation
    {
        // 협의 완료된 인자
        public const int MaxSlime = 5;
        /// <summary>
        /// Tiles run x 0 to 24 and y 0 to 12; Up raises y.
        /// </summary>
        public const int Width = 25;
        public const int Height = 13;
        public const int MaxTurn = 180;
        public const double TurnLength = 0.6667f;

        /// <summary>
        /// One per team: Red's is (0,0) and Blue's is (24,12); several dead slimes may share it.
        /// </summary>
        public Point[] RespawnPoint;
        /// <summary>
        /// Indexed by team; its two rows are the same arrays as RedSlimes and BlueSlimes, so writes
        /// through either are seen by both.
        /// </summary>
        public Point[][] SlimePosition;
        public Point[] RedSlimes;
        public Point[] BlueSlimes;
        public int CurrentTurn;
        public Direction[] InitialDirection;

        // 인터페이스 : 이벤트
        public event DeadHandler DeadEvent = (team, slimeIndex) => { return; };

        /// <summary>
        /// Each tile holds Team.Red, Team.Blue or Team.Neutral.
        /// </summary>
        public int[,] BoardState = new int[Width, Height];
        /// <summary>
        /// Last flip result per tile: -2 for untouched, otherwise the value written into
        /// BoardState.
        /// </summary>
        public int[,] FlipState = new int[Width, Height];
        public int[] Score = new int[Team.Max];
        public int[] TotalDeadSlimes = new int[Team.Max];
        /// <summary>
        /// Sum of every turn's Score, used as the last tie-breaker.
        /// </summary>
        public int[] AccScore = new int[Team.Max];
        /// <summary>
        /// Each slime's previous direction, used when a new order is out of range; it starts as
        /// Left for Red and Right for Blue.
        /// </summary>
        public Direction[,] LastOrder = new Direction[Team.Max, MaxSlime];
        /// <summary>
        /// Holds -1 (Team.Neutral) before the first turn and after a full tie.
        /// </summary>
        public int CurrentWinningTeam = -1;
        
        #region Functions

        public Simulation()
        {
            SlimePosition = new Point[Team.Max][];
            RedSlimes = new Point[MaxSlime];
            BlueSlimes = new Point[MaxSlime];
            SlimePosition[Team.Red] = RedSlimes;
            SlimePosition[Team.Blue] = BlueSlimes;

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
                    BoardState[i, j] = Team.Neutral;
                }
            }

            RespawnPoint = new Point[Team.Max];
            RespawnPoint[Team.Red] = new Point(0, 0);
            RespawnPoint[Team.Blue] = new Point(24, 12);

            InitialDirection = new Direction[Team.Max];
            InitialDirection[Team.Red] = Direction.Left;
            InitialDirection[Team.Blue] = Direction.Right;

            for (int i = 0; i < MaxSlime; i++)
            {
                LastOrder[Team.Red, i] = InitialDirection[Team.Red];
                LastOrder[Team.Blue, i] = InitialDirection[Team.Blue];
            }

            // Paints the ten start tiles, which is why Score starts at 5 per team.
            for (int i = 0; i < MaxSlime; i++)
            {
                var pos = RedSlimes[i];
                BoardState[pos.X, pos.Y] = Team.Red;
                pos = BlueSlimes[i];
                BoardState[pos.X, pos.Y] = Team.Blue;
            }

            ScoreInitialize();
        }

        void ScoreInitialize()
        {
            for (int i = 0; i < Team.Max; i++)
            {
                Score[i] = 5;
                TotalDeadSlimes[i] = 0;
                AccScore[i] = 0;
            }
        }

        public void NextTurn(Direction[,] order)
        {
            // prevPos shares the live position arrays rather than copying them; they are only
            // overwritten in the last loop, after every read of prevPos.
            var prevPos = new Point[Team.Max][];
            var nextPos = new Point[Team.Max][];
            prevPos[Team.Red] = RedSlimes;
            prevPos[Team.Blue] = BlueSlimes;
            nextPos[Team.Red] = new Point[MaxSlime];
            nextPos[Team.Blue] = new Point[MaxSlime];

            // Red팀의 이전 위치 저장 - Use prevPos[Team.Red]
            // Blue 팀의 이전 위치 저장 - Use prevPos[Team.Blue]

            // 각 팀의 다음 턴 위치 산출
            for (int i = 0; i < MaxSlime; i++)
            {
                // order is passed by ref, so out-of-range entries and bounced moves are written
                // back into the caller's array and then into LastOrder.
                nextPos[Team.Red][i] = NextPosition(prevPos[Team.Red][i], LastOrder[Team.Red, i], ref order[Team.Red, i]);
                nextPos[Team.Blue][i] = NextPosition(prevPos[Team.Blue][i], LastOrder[Team.Blue, i], ref order[Team.Blue, i]);
            }

            var collisionDead = new bool[Team.Max][];
            var redDead = new bool[MaxSlime];
            var blueDead = new bool[MaxSlime];
            collisionDead[Team.Red] = redDead;
            collisionDead[Team.Blue] = blueDead;
            var blueTemp = new bool[MaxSlime];
            var redTemp = new bool[MaxSlime];

            // 마주보는진 판단 & 표시
            for (int i = 0; i < MaxSlime; i++)
            {
                // A swap is when red moves into blue's old tile while blue moves into red's; both
                // are marked here and die later.
                for (int j = 0; j < MaxSlime; j++)
                {
                    if ((nextPos[Team.Red][i] == prevPos[Team.Blue][j])
                        && (prevPos[Team.Red][i] == nextPos[Team.Blue][j]))
                    {
                        redTemp[i] = true;
                        blueTemp[j] = true;
                    }
                }
            }
            // 충돌 판단 & 표시
            for (int i = 0; i < MaxSlime; i++)
            {
                for (int j = 0; j < MaxSlime; j++)
                {
                    // Two enemies ending on one tile both die, unless either is already in a swap,
                    // so a swap partner doesn't also kill a third slime landing on its tile.
                    // Same-team pairs are never compared.
                    if ((nextPos[Team.Red][i] == nextPos[Team.Blue][j])
                        && !redTemp[i] && !blueTemp[j])
                    {
                        collisionDead[Team.Red][i] = true;
                        collisionDead[Team.Blue][j] = true;
                    }
                }
            }
            // 배열 통합
            for (int i = 0; i < MaxSlime; i++)
            {
                if (redTemp[i]) collisionDead[Team.Red][i] = redTemp[i];
                if (blueTemp[i]) collisionDead[Team.Blue][i] = blueTemp[i];

                // 이전 행동 업데이트
                LastOrder[Team.Blue, i] = order[Team.Blue, i];
                LastOrder[Team.Red, i] = order[Team.Red, i];
            }

            // Collision deaths are reported now and their tiles left unpainted; survivors paint
            // their new tile before the flip check, so those tiles count as walls.
            for (int i = 0; i < MaxSlime; i++)
            {
                if (collisionDead[Team.Red][i])
                    DeadEvent(Team.Red, i);
                else
                    RepaintTile(nextPos[Team.Red][i], Team.Red);

                if (collisionDead[Team.Blue][i])
                    DeadEvent(Team.Blue, i);
                else
                    RepaintTile(nextPos[Team.Blue][i], Team.Blue);
            }

            // Flip 판단
            var RedFlipTile = GetFlippedTile(team: Team.Red);
            // Each team's map marks 1 on tiles it encloses. A tile enclosed by both becomes
            // neutral, one enclosed by a single team takes that colour, and one enclosed by
            // neither stays -2 and is left as is.
            var BlueFlipTile = GetFlippedTile(team: Team.Blue);
            var flipResult = new int[Width, Height];
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    var RF = RedFlipTile[i, j] == 1;
                    var BF = BlueFlipTile[i, j] == 1;
                    var b = -2;
                    if (RF) b = Team.Red;
                    if (BF) b = Team.Blue;
                    if (RF) if (BF) b = Team.Neutral;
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
            var flipDead = new bool[Team.Max][];
            var blueFlipDead = new bool[MaxSlime];
            var redFlipDead = new bool[MaxSlime];
            flipDead[Team.Red] = redFlipDead;
            flipDead[Team.Blue] = blueFlipDead;

            // A survivor standing on a tile just flipped to the enemy or to neutral dies; one on a
            // tile flipped to its own colour lives.
            for (int i = 0; i < MaxSlime; i++)
            {
                Point point; int index;
                if (!redFlipDead[i])
                {
                    point = nextPos[Team.Red][i];
                    index = flipResult[point.X, point.Y];
                    if (index == Team.Blue)
                        redFlipDead[i] = true;
                    if (index == Team.Neutral)
                        redFlipDead[i] = true;
                }

                if (!blueFlipDead[i])
                {
                    point = nextPos[Team.Blue][i];
                    index = flipResult[point.X, point.Y];
                    if (index == Team.Red)
                        blueFlipDead[i] = true;
                    if (index == Team.Neutral)
                        blueFlipDead[i] = true;
                }
            }

            // T 이벤트 및 사망자 pos Update
            for (int i = 0; i < MaxSlime; i++)
            {
                // A slime already reported for a collision is not reported twice.
                if (flipDead[Team.Red][i] && !collisionDead[Team.Red][i])
                    DeadEvent(Team.Red, i);

                if (flipDead[Team.Blue][i] && !collisionDead[Team.Blue][i])
                    DeadEvent(Team.Blue, i);
            }

            // 생존자 원위치, 사망자는 리스폰 포인트로
            for (int i = 0; i < MaxSlime; i++)
            {
                // Dead slimes go to the respawn point and repaint it after the flip, so it counts
                // for this turn's score.
                Point pos;
                if (collisionDead[Team.Red][i] || redFlipDead[i])
                {
                    pos = RespawnPoint[Team.Red];
                    SlimePosition[Team.Red][i] = pos;
                    BoardState[pos.X, pos.Y] = Team.Red;
                    TotalDeadSlimes[Team.Red]++;
                }
                else
                    SlimePosition[Team.Red][i] = nextPos[Team.Red][i];


                if (collisionDead[Team.Blue][i] || blueFlipDead[i])
                {
                    pos = RespawnPoint[Team.Blue];
                    SlimePosition[Team.Blue][i] = pos;
                    BoardState[pos.X, pos.Y] = Team.Blue;
                    TotalDeadSlimes[Team.Blue]++;
                }
                else
                    SlimePosition[Team.Blue][i] = nextPos[Team.Blue][i];
            }
            // 점수 판단 및 갱신
            ScoreUpdate();

            // 승자 판단 및 갱신 타일 갯수 - 산출법 
            CalculateCurrentWinningTeam(); // CurrentWinningTeam 값 갱신

            // 턴 증가
            CurrentTurn++;
        }

        /// <summary>
        /// Recounts every non-neutral tile, e.g. 60 red and 48 blue tiles give scores of 60 and 48,
        /// then adds them to AccScore.
        /// </summary>
        void ScoreUpdate()
        {
            for (int i = 0; i < Team.Max; i++)
            {
                Score[i] = 0;
            }
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    var index = BoardState[x, y];
                    if (index != Team.Neutral)
                        Score[index]++;
                }
            }
            for (int i = 0; i < Team.Max; i++)
            {
                AccScore[i] += Score[i];
            }
        }

        /// <summary>
        /// Labels connected regions of tiles not owned by team, using up and left neighbours and a
        /// union-find held in dict, where label 0 stands for the board edge. Each column run gets a
        /// new label and joins the run to its left, and any edge tile joins its region to 0. Tiles
        /// whose root is above 0 are enclosed and get 1, edge-reaching ones get 0, and the team's
        /// own tiles stay -1. E.g. a neutral tile with red on all four sides is 1 for Red.
        /// </summary>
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
                        // A run of non-team tiles in this column starts at row 0 or just below a
                        // team tile; the rest of the run keeps the same label.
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
                            // Points the larger root at the smaller, so roots only decrease and 0
                            // stays the smallest.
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

        /// <summary>
        /// Follows the chain from key down to its root, a label that maps to itself or to 0,
        /// re-pointing each visited entry one step further to shorten later walks.
        /// </summary>
        static int GetSmallest(Dictionary<int, int> dict, int key)
        {
            int value = dict[key];
            while (key > value)
            {
                dict[key] = dict[value];
                key = value; value = dict[value];
            }
            return value;
        }

        static bool IsEdge(int x, int y)
        {
            return x == 0 || y == 0 || x == Width - 1 || y == Height - 1;
        }

        /// <summary>
        /// Moves one tile. An order outside 0 to 3 is replaced by the last one, and a move off the
        /// board bounces one tile inward and reverses the order. E.g. Left from (0,5) gives (1,5)
        /// facing Right.
        /// </summary>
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

        /// <summary>
        /// Highest score leads; a tie goes to fewer total deaths, then to higher AccScore, and a
        /// full tie gives Team.Neutral. E.g. scores 40 and 40 with deaths 3 and 2 put Blue ahead.
        /// </summary>
        public void CalculateCurrentWinningTeam()
        {
            int resultTeam = 0;
            for (int i=1; i<Team.Max; i++)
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
                            resultTeam = Team.Neutral; // 무승부
                        else
                            continue;
                    }
                }
            }
            CurrentWinningTeam = resultTeam;
        }
        #endregion
    }

    /// <summary>
    /// Team numbers index the per-team arrays; Neutral is also the board's unpainted value.
    /// </summary>
    public class Team
    {
        public const int Red = 0;
        public const int Blue = 1;
        public const int Max = 2;
        public const int Neutral = -1;

    }
}
