/*
 * Plays from the splash screens to the idle title and joins pad one with a tap of X. It then
 * checks that only that player is active, and that the first level's intro shows its zone and then
 * its instructions. TitleScreen is also how PlayTests reaches the title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using Microsoft.Xna.Framework;
using Xunit;
using static Game1.Tests.Game1State;
using static Game1.Tests.GameRun;

namespace Game1.Tests
{
    public class JoinTests
    {
        [Fact]
        public void APressOnTheTitleJoinsThatPlayerAndStartsTheFirstLevel()
        {
            GameRun.Play(Script);
        }

        private static IEnumerable<Func<bool>> Script(GameRun run)
        {
            foreach (var step in TitleScreen(run)) yield return step;
            Assert.DoesNotContain(true, Get<List<bool>>("playersActive"));
            foreach (var step in run.Tap(PadInput.X)) yield return step;
            // Pad one's X is input 2: that player alone is active, on the first score row.
            Assert.Equal(new[] { 2 }, Enumerable.Range(0, 55).Where(i => Get<List<bool>>("playersActive")[i]));
            Assert.Equal(0, Get<List<int>>("desiredScorePositions")[2]);

            yield return () => Board("LevelIntroBoard") != null;
            var intro = Board("LevelIntroBoard");
            var level = Field<object>(intro, "gameBoard");
            Assert.Equal(0, Get<int>("currentLevel", Levels));
            Assert.True(Field<bool>(intro, "showZone"));
            Assert.Equal(Field<string[]>(level, "zone"), Field<string[]>(intro, "strings"));
            // X is tapped only once the intro reaches state 1; the script then waits for state 4
            // before it reads the instructions page.
            yield return () => Field<int>(intro, "state") == 1;
            foreach (var step in run.Tap(PadInput.X)) yield return step;
            yield return () => Field<int>(intro, "state") == 4;
            var page = Field<List<string>>(intro, "instructions");
            // The page's lines joined with | must equal the level's lines joined the same way
            // inside quote marks: lines a and b give "a|b", so the first line opens the quote and
            // the last one closes it.
            Assert.Equal("\"" + string.Join("|", Field<string[]>(level, "instructions")) + "\"", string.Join("|", page));
        }

        /// <summary>Plays through the splashes, skipping the two that can be skipped, to the idle title.</summary>
        internal static IEnumerable<Func<bool>> TitleScreen(GameRun run)
        {
            yield return () => Board("SeldadorSplashBoard") != null;
            foreach (var step in run.Tap(PadInput.A)) yield return step;
            foreach (var step in run.Tap(PadInput.A)) yield return step;
            yield return () => Board("SplashBoard") is object title && Field<int>(title, "state") == 2;
        }
    }
}
