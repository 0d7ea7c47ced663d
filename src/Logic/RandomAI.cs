/*
 * Picks a direction for each of five slimes every turn using simple rules. Run copies the enemy
 * positions into a static field shared by every MySlime and gives each slime its position. Then,
 * by turn count, it sets each slime's mode and target before asking it to move. A slime in attack
 * mode steps toward nearby enemies, or else toward its target. In defence mode it steps away from
 * nearby enemies. Targets are written in team 0's frame and mirrored for team 1.
 */
using System;
using System.Drawing;
using System.Collections.Generic;


namespace FENVETIA.SlimeAI.Logic
{
    public class RandomAI
    {
        class MySlime
        {
            public const int X_first = 0;
            public const int Y_first = 1;
            /// <summary>
            /// Mode values. draw and random match neither branch in move, so a slime in those modes
            /// moves Up.
            /// </summary>
            public const int attack = 0;
            public const int defence = 1;
            public const int draw = 2;
            public const int random = 3;
            public static Direction[] DirList = new Direction[] { Direction.Up, Direction.Left, Direction.Right, Direction.Down };
            int team;
            /// <summary>
            /// Static, so every MySlime of every RandomAI sees the same array; Run replaces it at
            /// the start of each turn before any move.
            /// </summary>
            static Point[] enemy;
            /// <summary>
            /// 0이면 x먼저, 1이면 y먼저 성큼성큼 다가가도록 한다.
            /// </summary>
            static int xy;
            /// <summary>
            /// Slime index, passed to goPoint: slime 0 closes the X gap first, and slimes 1 to 4
            /// close the Y gap first.
            /// </summary>
            int _xy;
            /// <summary>
            /// Set by move when the position at call time equals the target; Run reads it on the
            /// next turn.
            /// </summary>
            public bool arrive = false;

            int mode = 0;
            Point loc;
            Point target;
            List<Point> previousloc;
            Random r;

            public MySlime(int team, int _xy)
            {
                previousloc = new List<Point>();
                this.team = team;
                r = new Random(Guid.NewGuid().GetHashCode());
                mode = draw;
                arrive = false;
                this._xy = _xy;
            }
            /// <summary>
            /// Attack mode takes a random direction toward an enemy within distance 2, or heads for
            /// the target when none is close. Defence mode moves randomly when every direction is
            /// blocked and heads for the target when none is blocked; otherwise it picks among the
            /// open ones.
            /// </summary>
            public Direction move()
            {
                List<Direction> move;
                Direction mv = Direction.Up;
                if (mode == attack) 
                {
                    move = chaseEnemy();
                    if (move.Count == 0)
                    {
                        mv = goPoint(_xy);
                    }
                    else
                        mv = move[r.Next(move.Count)];
                }
                else if (mode == defence)
                {
                    move = evadeEnemy();
                    if (move.Count == 0)
                        mv = DirList[r.Next(4)];
                    else if(move.Count ==4)
                    {
                        mv = goPoint(_xy);
                    }
                    else
                        mv = move[r.Next(move.Count)];
                }
               
                // Compares the position before this step, so arrive turns true on the turn the
                // slime stands on its target.
                if (target == loc)
                {
                    this.arrive = true;
                }
                else
                    this.arrive = false;
                return mv;
            }
            /// <summary>
            /// Closes the gap on one axis before the other; Up raises Y and Down lowers it. E.g.
            /// from (3,5) to (10,2) with mode 0 it goes Right until X is 10, then Down. At the
            /// target it returns a random direction.
            /// </summary>
            public Direction goPoint(int mode)
            {
                evadeEnemy();
                Direction move;

                if(mode == 0)
                {
                    if (target.X > this.loc.X)
                    {
                        move = Direction.Right;
                    }
                    else if (target.X < this.loc.X)
                    {
                        move = Direction.Left;
                    }
                    else if (target.Y > this.loc.Y)
                    {
                        move = Direction.Up;
                    }
                    else
                        move = Direction.Down;

                }
                else
                {
                    if (target.Y > this.loc.Y)
                    {
                        move = Direction.Up;
                    }
                    else if (target.Y < this.loc.Y)
                    {
                        move = Direction.Down;
                    }
                    else if (target.X > this.loc.X)
                    {
                        move = Direction.Right;
                    }
                    else
                        move = Direction.Left;
                }
                if (target == loc)
                {
                    move = DirList[r.Next(DirList.Length)];
                }
                return move;

            }
            Direction reverse(Direction d)
            {
                switch (d)
                {
                    case Direction.Up:
                        return Direction.Down;
             
                    case Direction.Down:
                        return Direction.Up;
                   
                    case Direction.Left:
                        return Direction.Right;
                    
                    case Direction.Right:
                        return Direction.Left;
                    default:
                        return Direction.Left;
                }
            }
            public static void updateEnemy(Point[] enemy)
            {
                MySlime.enemy = enemy;
            }
            public void updateLoc(Point xy)
            {
                loc = xy;
                previousloc.Add(xy);

            }
            /// <summary>
            /// Starts from all four directions and, for each enemy within Manhattan distance 2,
            /// removes the ones pointing toward it. E.g. at (5,5) with an enemy at (6,6), Up and
            /// Right are removed, leaving Left and Down.
            /// </summary>
            List<Direction> evadeEnemy()
            {
                List<Direction> runlist = new List<Direction>();
                Point ene;
                
                runlist.Add(Direction.Up);
                runlist.Add(Direction.Left);
                runlist.Add(Direction.Right);
                runlist.Add(Direction.Down);
                for (int i = 0; i < enemy.Length; i++)
                {
                    ene = enemy[i];

                    if (getDistance(ene) <= 2)
                    {
                        if (ene.Y > this.loc.Y)
                        {
                            //enemy가 위에서 쳐들어왔으니까 위로 못감
                            runlist.Remove(Direction.Up);
                        }
                        if (ene.Y < loc.Y)
                        {
                            runlist.Remove(Direction.Down);
                        }
                        if (ene.X > loc.X)
                        {
                            runlist.Remove(Direction.Right);
                        }
                        if (ene.X < loc.X)
                        {
                            runlist.Remove(Direction.Left);
                        }
                    }

                }
                return runlist;
            }
            /// <summary>
            /// Collects, for each enemy within distance 2, the directions toward it; an empty list
            /// means no enemy is near.
            /// </summary>
            List<Direction> chaseEnemy()
            {
                List<Direction> moveList = new List<Direction>();
                Point point;

                for (int i = 0; i < enemy.Length; i++)
                {
                    point = enemy[i];
                    
                    if (getDistance(point) <= 2)
                    {
                        if (point.Y > loc.Y)
                        {
                            moveList.Add(Direction.Up);
                        }
                        if (point.Y < loc.Y)
                        {
                            moveList.Add(Direction.Down);
                        }
                        if (point.X > loc.X)
                        {
                            moveList.Add(Direction.Right);
                        }
                        if (point.X < loc.X)
                        {
                            moveList.Add(Direction.Left);
                        }
                    }
                }
                // Removes repeats of each of the first four entries; four passes suffice because
                // at most four distinct directions exist. E.g. from (5,5), enemies at (6,6) and
                // (7,5) give Up, Right, Right, which becomes Up, Right.
                for(int j=0;j < 4;j++)
                    for (int jj = j+1; jj < moveList.Count; jj++)
                    {
                        if(moveList[j]== moveList[jj])
                        {
                            moveList.RemoveAt(jj--);
                        }
                    }
                return moveList;
            }
            public void setMode(int i)
            {
                mode = i;
            }
            int getDistance(Point xy)
            {
                return (Math.Abs(xy.X - loc.X) + Math.Abs(xy.Y - loc.Y));
            }

            public void setTarget(Point xy)
            {
                target = xy;
            }
            

            /// <summary>
            /// A respawn moves a slime farther than one tile, so any distance other than 1 between
            /// the last two recorded positions counts as a death. Needs at least two entries in
            /// previousloc.
            /// </summary>
            public bool checkDie()
            {
                if (getDistance(previousloc[previousloc.Count - 2]) != 1)
                    return true;
                else
                    return false;
            }
        }
        int team;
        int[] role;
        Point[] target;
        /// <summary>
        /// This team's positions for the current turn, read by getClosest.
        /// </summary>
        Point[] myteamLoc;
        Random r;
        MySlime[] slimes;

        /// <summary>
        /// Counts calls to Run and selects the phase: below 30, below 150, then the rest.
        /// </summary>
        int turncount;
        bool setAttack = false;
        int defender = 0;
        public RandomAI(int team)
        {
            this.team = team;
            myteamLoc = new Point[5];
            target = new Point[5];
            role = new int[5];
            r = new Random(Guid.NewGuid().GetHashCode());
            slimes = new MySlime[5];
            for (int i = 0; i < slimes.Length; i++)
            {
                slimes[i] = new MySlime(team, i);
            }
        }
        /// <summary>
        /// slimePos is indexed by team, and 1 - team picks the other team's array, so team must be
        /// 0 or 1. boardState uses the same team numbers.
        /// </summary>
        public Direction[] Run(Point[][] slimePos, int[,] boardState)
        {

            Direction[] direct = new Direction[5];
            MySlime.updateEnemy(slimePos[-(team) + 1]); //공용 변수에 enemy 좌표를 일단 업뎃(좌표들이다)
            for (int i = 0; i < slimes.Length; i++)
            {
                myteamLoc[i] = slimePos[team][i];
                slimes[i].updateLoc(myteamLoc[i]); //각각의 슬라임이 각각 가지고있는 loc을 업뎃
            }
            // Opening phase, turns 0 to 29: slimes 0, 1 and 4 attack toward fixed points, while
            // slimes 2 and 3 defend on their way to (24,12). All of these points are mirrored by
            // convertTeam.
            if (turncount < 30)
            {
                for (int i = 0; i < 2; i++)
                {
                    slimes[i].setTarget(convertTeam(new Point(10, 5)));
                    slimes[i].setMode(MySlime.attack);
                }
                slimes[2].setTarget(convertTeam(new Point(24, 12)));
                slimes[2].setMode(MySlime.defence);
                slimes[3].setTarget(convertTeam(new Point(24, 12)));
                slimes[3].setMode(MySlime.defence);
                slimes[4].setTarget(convertTeam(new Point(16, 8)));
                slimes[4].setMode(MySlime.attack);
                for (int i = 0; i < 5; i++)
                {
                    direct[i] = slimes[i].move();
                }
            }
            else if (turncount < 150)
            {
                // Middle phase, turns 30 to 149: the slime nearest (24,6) becomes defender once
                // and keeps that role until checkDie reports it respawned; the next turn then
                // picks again.
                if (!setAttack)
                {
                    defender = getClosest(convertTeam(new Point(24, 6)));
                    slimes[defender].setMode(MySlime.defence);
                    slimes[defender].setTarget(convertTeam(new Point(24, 6)));
                    setAttack = true;
                }
                // arrive comes from the previous move, so once the defender reaches its target it
                // gets a new random one on column 10, mirrored for team 1.
                if (slimes[defender].arrive)
                    slimes[defender].setTarget(convertTeam(new Point(10, r.Next(13))));
                if (slimes[defender].checkDie())
                    setAttack = false;

                for (int i = 0; i < 3; i++)
                {
                    if (i == defender)
                        continue;
                    slimes[i].setMode(MySlime.attack);
                    slimes[i].setTarget(convertTeam(new Point(10, 5)));
                }
                for (int i = 3; i < direct.Length; i++)
                {
                    if (i == defender)
                        continue;
                    slimes[i].setMode(MySlime.attack);
                    // getTargetTiles is built twice, but from the same board, so the random index
                    // stays within the second list.
                    slimes[i].setTarget(getTargetTiles(boardState)[r.Next(getTargetTiles(boardState).Count)]);
                }
                for (int i = 0; i < direct.Length; i++)
                {
                    direct[i] = slimes[i].move();
                }
            }
            else
            {
                // Final phase, turn 150 on: every slime attacks toward a random target tile,
                // picked afresh each turn.
                for (int i = 0; i < direct.Length; i++)
                {
                    slimes[i].setTarget(getTargetTiles(boardState)[r.Next(getTargetTiles(boardState).Count)]);
                    slimes[i].setMode(MySlime.attack);
                    direct[i] = slimes[i].move();
                }
            }
            turncount++;
            return direct;
        }
        int[] getDistance(Point xy)
        {
            int[] distance = new int[5];
            for (int i = 0; i < myteamLoc.Length; i++)
            {
                distance[i] = Math.Abs(myteamLoc[i].X - xy.X) + Math.Abs(myteamLoc[i].Y - xy.Y);
            }
            return distance;
        }
        /// <summary>
        /// Returns the index of the slime nearest the point by Manhattan distance; ties go to the
        /// lower index, e.g. distances 5, 3, 3, 7, 9 give 1.
        /// </summary>
        int getClosest(Point xy)
        {
            int[] distance = getDistance(xy);
            int closest = distance[0];
            int ret = 0;
            for(int i=1;i<distance.Length;i++)
            {
                if (distance[i] < closest)
                {
                    closest = distance[i];
                    ret = i;
                }
            }
            return ret;
        }
        /// <summary>
        /// Mirrors a point through the board centre for team 1, e.g. (10,5) becomes (14,7); team 0
        /// points pass unchanged.
        /// </summary>
        Point convertTeam(Point xy)
        {
            return this.team == 1 ? new Point(24 - xy.X, 12 - xy.Y) : xy;
        }
        /// <summary>
        /// Scans interior tiles only, so the neighbour reads stay inside the board.
        /// </summary>
        List<Point> getTargetTiles(int[,] board)
        {
            List<Point> ret = new List<Point>();
            
            for (int x = 1; x < board.GetLength(0)-1; x++)
            {
                for (int y = 1; y < board.GetLength(1)-1; y++)
                {
                    // By C# precedence this reads as three cases: both vertical neighbours are the
                    // team's; or both horizontal neighbours are the team's and the tile is not; or
                    // the tile holds -1.
                    if (((board[x, y - 1] == team) && (board[x, y + 1] == team))
                        || ((board[x - 1, y] == team) && (board[x + 1, y] == team)) && board[x, y] != team
                        || (board[x, y] == -1))
                    {
                        ret.Add(new Point(x, y));
                    }
                }
            }

            // Falls back to the team's (10,5), so the caller's random pick never sees an empty
            // list.
            if (ret.Count == 0)
                ret.Add(convertTeam(new Point(10, 5)));
            return ret;
        }
    }

}
