/*
 * Describes a map area where battles happen: a difficulty range, the monsters that may appear
 * there with their own difficulty, and the outline points with their bounding rectangle. The copy
 * constructor gives the new zone its own lists, so changing one zone's monsters or points leaves
 * the other zone as it was.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ClassLibrary
{
    public class BattleZone
    {
        public int MinDifficulty;
        public int MaxDifficulty;
        public List<BattleZoneMonster> BattleZoneMonsters = new List<BattleZoneMonster>();
        public List<Vector2> BattleZonePoints = new List<Vector2>();
        public Rectangle BattleZonePointsRectangle;

        public BattleZone() { }
        public BattleZone(BattleZone original)
        {
            MinDifficulty = original.MinDifficulty;
            MaxDifficulty = original.MaxDifficulty;
            // Each monster is rebuilt from its name and difficulty, so the copy shares no monster
            // objects with the original.
            foreach (BattleZoneMonster battleZoneMonster in original.BattleZoneMonsters)
            {
                BattleZoneMonsters.Add(new BattleZoneMonster(battleZoneMonster.Name, battleZoneMonster.Difficulty));
            }

            foreach (Vector2 v2 in original.BattleZonePoints)
            {
                BattleZonePoints.Add(v2);
            }

            BattleZonePointsRectangle = original.BattleZonePointsRectangle;

        }

    }


    public class BattleZoneMonster
    {
        public string Name;
        public int Difficulty;

        public BattleZoneMonster() { }
        public BattleZoneMonster(string name, int difficulty)
        {
            Name = name;
            Difficulty = difficulty;
        }

    }
}
