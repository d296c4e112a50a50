/*
 * Runs the game unpaid up to set five, level 0, through PlayTests.TitleWithTestLevel, then reads
 * GameRun's captured output for the purchase prompts. The first Play argument sets the message-box
 * answer: "no button" leaves it null and the game is expected to quit, while "0" answers 0. The
 * second argument signs player one in, with or without the right to purchase, or leaves nobody
 * signed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static Game1.Tests.Game1State;
using static Game1.Tests.GameRun;

namespace Game1.Tests
{
    public class TrialTests
    {
        const string Upsell = "[message box] OH NOES!: You need to purchase the game";

        [Fact]
        public void UnpaidTheGameStopsAtSetFiveAndQuitsWhenNoButtonIsChosen()
        {
            string output = GameRun.Play(TrialScript, "no button", "nobody");
            Assert.Contains(Upsell, output);
            Assert.DoesNotContain("[marketplace]", output);
        }

        [Theory]
        [InlineData("allowed", "[marketplace] opened for One")]
        [InlineData("not allowed", "[sign-in] panel for 1 profile(s), online only")]
        [InlineData("nobody", "[sign-in] panel for 1 profile(s), online only")]
        public void BuyNowGoesToTheMarketplaceOnlyForAProfileAllowedToPurchase(string signedIn, string shown)
        {
            string output = GameRun.Play(TrialScript, "0", signedIn);
            Assert.Contains(Upsell, output);
            Assert.Contains(shown, output);
            // Only a profile allowed to purchase reaches the marketplace; without one, the second
            // message box and the sign-in panel appear instead.
            Assert.Equal(signedIn == "allowed", output.Contains("[marketplace]"));
            Assert.Equal(signedIn != "allowed", output.Contains("[message box] OH NOES!: Either you're not signed in"));
        }

        private static IEnumerable<Func<bool>> TrialScript(GameRun run)
        {
            Guide.MessageBoxAnswer = run.Args[0] == "no button" ? null : int.Parse(run.Args[0]);
            if (run.Args[1] != "nobody")
            {
                Gamer.SignedInGamers.SignIn(PlayerIndex.One, run.Args[1] == "allowed");
            }
            foreach (var step in PlayTests.TitleWithTestLevel(run, 5, 0)) yield return step;
            // This is set before the X tap that leads to the upsell, because with no button chosen
            // the run ends during that wait.
            run.EndsWithExit = run.Args[0] == "no button";
            foreach (var step in run.Tap(PadInput.X)) yield return step;
            yield return () => Board("LevelIntroBoard") != null;
            if (run.EndsWithExit)
            {
                // Backing out of the upsell quits: the game ends while the script waits here.
                yield return () => false;
            }
            var intro = Board("LevelIntroBoard");
            // While unpaid, nothing goes on: the intro stands still whatever is pressed.
            for (int i = 0; i < 5; i++)
            {
                foreach (var step in run.Tap(PadInput.X)) yield return step;
            }
            // State 0, time 0 and an unchanged set and level show that the five presses moved
            // nothing.
            Assert.Equal(0, Field<int>(intro, "state"));
            Assert.Equal(0f, Field<float>(intro, "time"));
            Assert.Equal(5, Get<int>("currentSet", Levels));
            Assert.Equal(0, Get<int>("currentLevel", Levels));
        }
    }
}
