/*
 * Keeps each turn's orders for every team along with the two team names, and reads or writes them
 * as text. The format is a header line of team count, slime count and turn count, then one line
 * per team name. After that, each turn has one line per team of D, L, R or U letters. Save writes
 * record.txt and copies it into Records under a name stamped when the object was created. Load
 * reads record.txt back through Clear and Record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FENVETIA.SlimeAI.Logic
{
    public class Replay
    {
        public const string loadFilePath = @"./record.txt";
        public const string saveDirectory = @"./Records";
        /// <summary>
        /// The timestamp is taken once at construction, so repeated saves from one object overwrite
        /// the same copy.
        /// </summary>
        string saveFilePath = string.Concat(@"./Records/record", DateTime.Now.ToString("_yyMMdd-HHmmss"), @".txt");
        public string[] TeamNames = new string[2];
        public List<Direction[,]> Inputs = new List<Direction[,]>();

        public Replay()
        {
            
        }

        /// <summary>
        /// Does nothing when the file is absent; separators may be commas, spaces or tabs.
        /// </summary>
        public void Load()
        {
            if (File.Exists(loadFilePath))
            {
                using (StreamReader sr = File.OpenText(loadFilePath))
                {
                    string s = "";
                    string[] words = new string[0];
                    if ((s = sr.ReadLine()) != null)
                    {
                        words = s.Split(',', ' ', '\t');
                    }

                    var teamNum = Convert.ToInt32(words[0]);
                    var slimeNum = Convert.ToInt32(words[1]);
                    var turnNum = Convert.ToInt32(words[2]);

                    var teamNames = new string[teamNum];
                    for (int i = 0; i < teamNum; i++)
                    {
                        teamNames[i] = sr.ReadLine();
                    }

                    // Clear copies exactly two names, so a header with fewer than two teams throws
                    // here.
                    Clear(teamNames);

                    for (int j = 0; j < turnNum; j++)
                    {
                        var order = new Direction[teamNum, slimeNum];
                        for (int i = 0; i < teamNum; i++)
                        {
                            if ((s = sr.ReadLine()) != null)
                            {
                                words = s.Split(',', ' ', '\t');
                            }

                            for (int k = 0; k < slimeNum; k++)
                            {
                                var word = words[k];
                                // Any word other than D, L or R reads as Up, matching Save, which
                                // writes U for every other direction.
                                order[i, k] = "D" == word ? Direction.Down : "L" == word ? Direction.Left : "R" == word ? Direction.Right : Direction.Up;
                            }
                        }
                        Record(j, order);
                    }
                }
            }
            
        }

        public void Save()
        {
            var teamNum = TeamNames.GetLength(0);
            // The slime count comes from the first turn, so Save throws when nothing has been
            // recorded.
            var slimeNum = Inputs[0].GetLength(1);
            var turnNum = Inputs.Count;

            using (StreamWriter sw = new StreamWriter(loadFilePath, false))
            {
                sw.WriteLine(String.Join(" ", teamNum, slimeNum, turnNum));
                for (int i = 0; i < teamNum; i++)
                {
                    sw.WriteLine(TeamNames[i]);
                }

                for (int j = 0; j < turnNum; j++)
                {
                    var order = Inputs[j];
                    for (int i = 0; i < teamNum; i++)
                    {
                        string[] words = new string[slimeNum];
                        for (int k = 0; k < slimeNum; k++)
                        {
                            words[k] = order[i, k] == Direction.Down ? "D" : order[i, k] == Direction.Left ? "L" : order[i, k] == Direction.Right ? "R" : "U";
                        }
                        sw.WriteLine(string.Join(" ", words));
                    }
                }

            }

            // The Records folder is created if needed before the copy overwrites any file of the
            // same name.
            Directory.CreateDirectory(saveDirectory);
            File.Copy(loadFilePath, saveFilePath, true);
        }

        public void Clear(string[] teamNames)
        {
            for (int i = 0; i < 2; i++)
            {
                this.TeamNames[i] = teamNames[i];
            }

            Inputs.Clear();
        }

        public void Record(int turn, Direction[,] order)
        {
            // Copies the orders, so later changes to the caller's array don't alter the recording.
            Direction[,] member = new Direction[order.GetLength(0), order.GetLength(1)];
            for (int i = 0; i < order.GetLength(0); i++)
            {
                for (int j = 0; j < order.GetLength(1); j++)
                {
                    member[i, j] = order[i, j];
                }
            }
            this.Inputs.Add(member);
        }

        public Direction[,] GetTurnInput(int p)
        {
            // A turn past the end, or a negative one, yields the last recorded turn; with nothing
            // recorded, Last throws.
            try
            {
                return Inputs[p];
            }
            catch (ArgumentOutOfRangeException)
            {
                return Inputs.Last();
            }
        }
    }
}
