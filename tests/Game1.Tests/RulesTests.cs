/*
 * Sets Game1's static fields through Game1State's Set and Get, then checks the results of its
 * scoring, pause, colour and input-ownership rules. xUnit builds a new RulesTests for every test
 * and every InlineData row, so initPlayers runs before each of them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;
using static Game1.Tests.Game1State;

namespace Game1.Tests
{
    public class RulesTests
    {
        public RulesTests()
        {
            FishieFishie.Game1.initPlayers();
        }

        [Fact]
        public void TotalScoreBanksTheLevelShareTimesSetPlusOne()
        {
            // Worked case: 30 of 60 food gives 30 * 1000 / 60 = 500, and set 2 multiplies that by
            // 3, so 1500 is added to the 500 already scored.
            Set("currentSet", 2, Levels);
            FishieFishie.Game1.initialFoodCount = 60;
            Get<List<int>>("scores")[0] = 500;
            Get<List<int>>("levelScores")[0] = 30;
            Assert.Equal(500 + 1500, FishieFishie.Game1.getTotalScore(0));

            // The share is taken before the integer division, so one of seven food still counts.
            Set("currentSet", 0, Levels);
            FishieFishie.Game1.initialFoodCount = 7;
            Get<List<int>>("levelScores")[1] = 1;
            // 1 * 1000 / 7 truncates to 142, and set 0 multiplies it by 1.
            Assert.Equal(142, FishieFishie.Game1.getTotalScore(1));

            // An index past the players and a zero food count both give 0 rather than throwing;
            // with no food, even player 0's 500 is not returned.
            Assert.Equal(0, FishieFishie.Game1.getTotalScore(55));
            FishieFishie.Game1.initialFoodCount = 0;
            Assert.Equal(0, FishieFishie.Game1.getTotalScore(0));
        }

        [Fact]
        public void ThePauseKeyReachesNoPlayerWhenItCannotPauseOrWhenItResumes()
        {
            // Nothing is running to pause, so this press of the pause key (input -1) must change
            // nothing.
            FishieFishie.Game1.keydown(-1);
            Set("paused", true);
            // While paused, the same key resumes play and still joins no player.
            FishieFishie.Game1.keydown(-1);
            Assert.False(Get<bool>("paused"));
            Assert.DoesNotContain(true, Get<List<bool>>("playersActive"));
        }

        [Fact]
        public void PlayerColoursTakeTheirAlphaFromTheIndexBand()
        {
            var colours = Get<List<Vector4>>("playerColours");
            Assert.Equal(55, colours.Count);
            Assert.Equal(new Vector4(255, 0, 0, 127), colours[3]);
            Assert.Equal(255, colours[4].W);
            Assert.Equal(255, colours[15].W);
            Assert.Equal(63, colours[6].W);
            Assert.Equal(63, colours[29].W);
            Assert.Equal(127, colours[30].W);
            Assert.Equal(191, colours[32].W);
            // Indexes 40 and 43 are pinned to white with zero alpha, and 44 keeps zero alpha but
            // must not be white.
            Assert.Equal(new Vector4(255, 255, 255, 0), colours[40]);
            Assert.Equal(new Vector4(255, 255, 255, 0), colours[43]);
            Assert.Equal(0, colours[44].W);
            Assert.NotEqual(new Vector3(255, 255, 255), new Vector3(colours[44].X, colours[44].Y, colours[44].Z));
            Assert.Equal(127, colours[52].W);
        }

        [Theory]
        [InlineData(9, PlayerIndex.Two)]    // pad 2's B
        [InlineData(31, PlayerIndex.Four)]  // pad 4's Back
        [InlineData(35, PlayerIndex.Two)]   // pad 2's right trigger
        [InlineData(42, PlayerIndex.Three)] // pad 3's D-pad
        [InlineData(51, PlayerIndex.Four)]  // pad 4's right stick
        public void PadHasPlayersFollowsTheInputLayout(int input, PlayerIndex pad)
        {
            // Flagging one input must make only the pad that owns it, per the row's comment,
            // report players.
            Get<List<bool>>("playersConfirmedActive")[input] = true;
            foreach (PlayerIndex each in new[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four })
            {
                Assert.Equal(each == pad, FishieFishie.Game1.padHasPlayers(each));
            }
        }
    }
}
