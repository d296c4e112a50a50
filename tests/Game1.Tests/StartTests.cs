/*
 * Plays the start-up from launch to the title's demo round as a script of predicates that it hands
 * to GameRun.Play, each marking a point the script waits for before its next step. It checks the
 * order of the splashes, that the first splash ignores a press while a button or a trigger skips
 * each later one, and the title's start instruction. It also checks that none of these presses
 * joined a player.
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
    public class StartTests
    {
        [Fact]
        public void SplashesPlayIntoTheTitleWithItsDemoRound()
        {
            GameRun.Play(Script);
        }

        private static IEnumerable<Func<bool>> Script(GameRun run)
        {
            var seen = new List<string>();
            yield return () => Board("PriretraSplashBoard") != null;
            seen.Add("PriretraSplashBoard");
            // The first splash cannot be skipped: a press leaves it in place.
            foreach (var step in run.Tap(PadInput.A)) yield return step;
            Assert.NotNull(Board("PriretraSplashBoard"));
            yield return () => Board("SeldadorSplashBoard") != null;
            seen.Add("SeldadorSplashBoard");
            foreach (var step in run.Tap(PadInput.B)) yield return step;
            Assert.Null(Board("SeldadorSplashBoard"));
            // The null-conditional records null instead of throwing when the board is missing, so
            // the order assert below shows where the chain broke.
            seen.Add(Board("PrinomexSplashBoard")?.GetType().Name);
            foreach (var step in run.Tap(PadInput.LeftTrigger)) yield return step;
            Assert.Null(Board("PrinomexSplashBoard"));
            seen.Add(Board("SplashBoard")?.GetType().Name);
            Assert.Equal(new[] { "PriretraSplashBoard", "SeldadorSplashBoard", "PrinomexSplashBoard", "SplashBoard" }, seen);

            var instructions = Boards.Where(b => b.GetType().Name == "InstructionBoard").Select(b => Field<string[]>(b, "instructions"));
            Assert.Contains(instructions, lines => lines.SequenceEqual(new[] { "Do anything to start!" }));
            yield return () => Boards.Any(b => b.GetType().Name == "GameBoard" && Field<bool>(b, "demo"));
            // The splashes' presses joined nobody: spawning opens with the title.
            Assert.DoesNotContain(true, Get<List<bool>>("playersActive"));
        }
    }
}
