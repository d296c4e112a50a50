/*
 * Builds every level of 13 sets of 5 through the levels' test settings, one level per frame with
 * the game paid. For each board it checks the food and threat colours, title, zone, tune and pond
 * colour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static Game1.Tests.Game1State;
using static Game1.Tests.GameRun;

namespace Game1.Tests
{
    public class LevelTests
    {
        [Fact]
        public void EveryLevelOfEverySetBuilds()
        {
            GameRun.Play(Script);
        }

        private static IEnumerable<Func<bool>> Script(GameRun run)
        {
            yield return Frames(1);
            // Paid, so that the trial check does not hold the game at set 5.
            Guide.IsTrialMode = false;
            // The mode value is read from the game rather than written into the test, so the test
            // follows its definition.
            Set("levelTest", Get<int>("LEVELTEST_SINGLE", Levels), Levels);
            for (int set = 0; set < 13; set++)
            {
                for (int level = 0; level < 5; level++)
                {
                    Set("testSet", set, Levels);
                    Set("testLevel", level, Levels);
                    Call("newGame", Levels);
                    // Each board is built directly, not taken from the game's boards, and is
                    // checked before the next one is made.
                    var board = Activator.CreateInstance(Nested("GameBoard"), new object[] { false });
                    string where = set + "/" + level;
                    var fishies = Field<IList>(board, "food").Cast<object>().Concat(Field<IList>(board, "threats").Cast<object>()).ToList();
                    Assert.True(FishieFishie.Game1.initialFoodCount > 0, where + " has no food");
                    // Every channel of every food and threat colour must lie between 0 and 255.
                    Assert.All(fishies, f => Assert.All(Field<int[]>(f, "colour"), c => Assert.InRange(c, 0, 255)));
                    Assert.NotEmpty(Field<string[]>(board, "title"));
                    Assert.NotEmpty(Field<string[]>(board, "zone"));
                    // Only level 0 of each set shows its zone; levels 1 to 4 must not.
                    Assert.Equal(level == 0, Field<bool>(board, "showZone"));
                    Assert.NotNull(Field<Song>(board, "tune"));
                    // The level's colours reach the pond.
                    var colour = Field<Vector3>(board, "targetBoardColourize");
                    // The vector's X, Y and Z must equal Game1's static array in that order,
                    // exactly.
                    Assert.Equal(new[] { colour.X, colour.Y, colour.Z }, Get<float[]>("targetBoardColourize"));
                    // 65 boards are built in all, with one game update between each.
                    yield return Frames(1);
                }
            }
        }
    }
}
