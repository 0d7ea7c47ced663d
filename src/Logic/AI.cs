/*
 * Answers one game turn from a raw byte message. readData unpacks the turn number, a 25 by 13
 * board and both teams' slime coordinates into fields. run then picks a random direction for each
 * of five slimes, and writeData encodes them as one byte each. sendmsg separately builds a 41-byte
 * message carrying a name.
 */
using System;
using System.Drawing;

namespace FENVETIA.SlimeAI.Logic
{
    public class AI
    {
        int team;
        static int turn;
        Point[][] Locations;
        int[,] BoardState;
        #region 나만의 함수

        private AI()
        {
            Locations = new Point[2][];
            Locations[0] = new Point[5];
            Locations[1] = new Point[5];
            BoardState = new int[25, 13];
        }
        #endregion
        public void setTeam(byte team)
        {
            this.team = team;
        }
        public byte[] sendmsg(string s)
        {
            // Byte 0 is 255 and bytes 1 to 40 hold the name's characters cut to their low 8 bits;
            // longer names are truncated, and shorter ones leave zeros.
            byte[] msg = new byte[41];
            msg[0] = 255;
            char[] name = s.ToCharArray();
            for (int i = 0; i < 40 && i < name.Length; i++)
                msg[i + 1] = (byte)name[i];

            return msg;
        }
        private void readData(byte[] data)
        {
            // The first two bytes form a big-endian count, e.g. 1 and 44 give 300. Board bytes
            // follow column by column, 13 per column, and the last 20 bytes are the coordinates.
            turn = data[0] * 256 + data[1];
            int i = 0;
            //Board 정보 제공
            for (i = 2; i < data.Length - 5 * 2 * 2; i++)
            {
                BoardState[(i - 2) / 13, (i - 2) % 13] = data[i];
                if (data[i] == 255)
                    BoardState[(i - 2) / 13, (i - 2) % 13] = -1;
            }
            //슬라임 좌표 제공
            int x = 0;
            int y = 0;
            // Coordinate pairs fill team 0's five slimes first, then team 1's.
            while (i < data.Length)
            {
                Locations[x][y].X = data[i];
                Locations[x][y].Y = data[i + 1];
                y++;
                if (y == 5)
                {
                    y = 0;
                    x++;
                }
                i += 2;
            }
        }
        private Direction[] run()
        {
            Direction[] ret = new Direction[5];
            Random r = new Random();
            Direction[] promise = { Direction.Up, Direction.Left, Direction.Right, Direction.Down };
            for (int i = 0; i < 5; i++)
                ret[i] = promise[r.Next(4)];
            return ret;
        }
        private byte[] writeData(Direction[] ret)
        {
            byte[] order = new byte[5];
            for (int i = 0; i < 5; i++)
            {
                // Right, Up, Left and Down become 0, 1, 2 and 3, and any other value also becomes
                // 3.
                if (ret[i] == Direction.Right)
                    order[i] = 0;
                else if (ret[i] == Direction.Up)
                    order[i] = 1;
                else if (ret[i] == Direction.Left)
                    order[i] = 2;
                else
                    order[i] = 3;
            }
            return order;
        }
        public byte[] main(byte[] data)
        {
            readData(data);
            return writeData(run());
        }
    }
}
