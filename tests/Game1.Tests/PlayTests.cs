using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static Game1.Tests.Game1State;
using static Game1.Tests.GameRun;

namespace Game1.Tests
{
    public class PlayTests
    {
        const int Human = 2; // pad one's X

        [Fact]
        public void ALevelPlayedToItsEnd()
        {
            GameRun.Play(LevelScript);
        }

        /// <summary>Sets the levels' test settings so that a new game starts at the given level, and plays on to the idle title.</summary>
        internal static IEnumerable<Func<bool>> TitleWithTestLevel(GameRun run, int set, int level)
        {
            Set("levelTest", Get<int>("LEVELTEST_SINGLE", Levels), Levels);
            Set("testSet", set, Levels);
            Set("testLevel", level, Levels);
            return JoinTests.TitleScreen(run);
        }

        /// <summary>Joins pad one's inputs from the title and starts the given level (through the levels' test settings).</summary>
        internal static IEnumerable<Func<bool>> StartLevel(GameRun run, int set, int level, params PadInput[] players)
        {
            foreach (var step in TitleWithTestLevel(run, set, level)) yield return step;
            foreach (var player in players)
            {
                foreach (var step in run.Tap(player)) yield return step;
            }
            yield return () => Board("LevelIntroBoard") is object intro && Field<int>(intro, "state") == 1;
            foreach (var step in run.Tap(players[0])) yield return step;
        }

        /// <summary>The level being played, once its intro has gone.</summary>
        internal static object RunningLevel => Boards.FirstOrDefault(b => b.GetType().Name == "GameBoard" && Field<int>(b, "state") == 1);

        internal static object Fish(object level, int player) => Field<IList>(level, "playerFishies").Cast<object>().FirstOrDefault(f => Field<int>(f, "playerNum") == player);

        internal static IEnumerable<object> Uneaten(object level) => Field<IList>(level, "food").Cast<object>().Where(f => Field<int>(f, "state") != 1);

        internal static double Distance(object a, object b) =>
            Math.Pow(Field<float>(a, "positionx") - Field<float>(b, "positionx"), 2) + Math.Pow(Field<float>(a, "positiony") - Field<float>(b, "positiony"), 2);

        /// <summary>
        /// Steers the fish toward the nearest food ahead of it (one close beside it is inside its turning
        /// circle), passing over for a while a food chased for three seconds, which it may be circling.
        /// </summary>
        internal sealed class FoodChaser
        {
            private readonly HashSet<object> passedOver = new HashSet<object>();
            private object food;
            private int frames;

            public void Steer(GameRun run, object level, object fish, PadInput input = PadInput.X)
            {
                var next = Uneaten(level).Where(f => !passedOver.Contains(f)).OrderBy(f => Math.Sqrt(Distance(f, fish)) + 100 * Math.Abs(Math.IEEERemainder(
                    Math.Atan2(Field<float>(f, "positionx") - Field<float>(fish, "positionx"), Field<float>(f, "positiony") - Field<float>(fish, "positiony")) - Field<float>(fish, "angle"), 2 * Math.PI))).FirstOrDefault();
                frames = next == food ? frames + 1 : 0;
                food = next;
                if (frames > 180 || food == null)
                {
                    passedOver.Clear();
                    passedOver.Add(food);
                }
                if (food != null)
                {
                    run.Steer(input, fish, Field<float>(food, "positionx"), Field<float>(food, "positiony"));
                }
            }
        }

        internal static object Nearest(IEnumerable<object> fishies, object to) => fishies.OrderBy(f => Distance(f, to)).FirstOrDefault();

        private static IEnumerable<Func<bool>> LevelScript(GameRun run)
        {
            // Two players, so that no computer fish join.
            foreach (var step in StartLevel(run, 2, 2, PadInput.X, PadInput.B)) yield return step;
            object level = null, fish = null;
            yield return () => (level = RunningLevel) != null;
            fish = Fish(level, Human);

            // Holding turns the fish one way (its angle falls), releasing it the other, each change with a splash.
            run.Pad.Set(PadInput.X, false);
            yield return () => !Field<bool>(fish, "goLeft") && !Field<bool>(fish, "doSplash");
            foreach (bool hold in new[] { true, false })
            {
                run.Pad.Set(PadInput.X, hold);
                yield return () => Field<bool>(fish, "goLeft") == hold;
                Assert.True(Field<bool>(fish, "doSplash"), "no splash");
                float before = Field<float>(fish, "angle");
                yield return Frames(3);
                Assert.Equal(hold, Math.IEEERemainder(Field<float>(fish, "angle") - before, 2 * Math.PI) < 0);
            }

            var levelScores = Get<List<int>>("levelScores");
            var scores = Get<List<int>>("scores");
            var scoreBoard = Get<object>("scoreBoard");
            bool dropped = false;
            // A hit while pulling a group in is chancy: the level is played again (the test settings
            // replay it) until one comes, three times at most.
            for (int round = 1; ; round++)
            {
                int[] before = scores.ToArray(), lastLevelScores = null;
                float scale = Field<float>(fish, "scale");
                bool wasTowing = false, running = false;
                object food = null;
                int lining = 0;
                var chaser = new FoodChaser();
                // The second player goes for food too, so that no food is left waiting on its fish.
                var second = new FoodChaser();
                var secondFish = Fish(level, 1);
                while (!Field<bool>(scoreBoard, "isAwaitingNextLevel"))
                {
                    if (secondFish != null)
                    {
                        second.Steer(run, level, secondFish, PadInput.B);
                    }
                    lastLevelScores = levelScores.ToArray();
                    var towed = Uneaten(level).Where(f => Field<object>(f, "consumer") == fish).ToList();
                    bool stunned = Field<float>(fish, "stunTime") > 0;
                    // A hit this frame (the stun has not yet counted down) while pulling a group in, or in
                    // the frame of the bite itself, which leaves the dropped group reviving from where it was.
                    bool justHit = Field<float>(fish, "stunTime") == 30 && (wasTowing || Uneaten(level).Any(f => Field<int>(f, "state") == 2 && Field<float>(f, "stateTime") == 0));
                    if (justHit && !dropped)
                    {
                        // The threat's hit made the fish let go of the group it was pulling in (the code
                        // releases swimming fish only: one still reviving from an earlier release stays caught).
                        Assert.DoesNotContain(towed, f => Field<int>(f, "state") == 0);
                        dropped = true;
                    }
                    wasTowing = towed.Count > 0 && !stunned;
                    var threats = Field<IList>(level, "threats").Cast<object>().ToList();
                    var free = Uneaten(level).Where(f => Field<object>(f, "consumer") == null).ToList();
                    if (dropped || free.Count == 0)
                    {
                        chaser.Steer(run, level, fish);
                    }
                    else
                    {
                        // Line up behind the food nearest a threat, then swim straight through it into the threat.
                        if (!free.Contains(food) || stunned || ++lining > 300)
                        {
                            food = free.OrderBy(f => Distance(Nearest(threats, f), f)).First();
                            running = false;
                            lining = 0;
                        }
                        var threat = Nearest(threats, food);
                        float fx = Field<float>(food, "positionx"), fy = Field<float>(food, "positiony");
                        float tx = Field<float>(threat, "positionx"), ty = Field<float>(threat, "positiony");
                        float away = (float)Math.Sqrt(Distance(food, threat));
                        float sx = Math.Clamp(fx + (fx - tx) / away * 90, 60, 540), sy = Math.Clamp(fy + (fy - ty) / away * 90, 60, 540);
                        running |= wasTowing || Math.Pow(sx - Field<float>(fish, "positionx"), 2) + Math.Pow(sy - Field<float>(fish, "positiony"), 2) < 30 * 30;
                        run.Steer(PadInput.X, fish, running ? tx : sx, running ? ty : sy);
                    }
                    yield return Frames(1);
                }
                run.Pad.Set(PadInput.X, false);
                run.Pad.Set(PadInput.B, false);
                // Eating raised the player's level score, and the fish grew with it.
                Assert.True(lastLevelScores[Human] > 0, "the player ate nothing");
                Assert.True(Field<float>(fish, "scale") > scale, "the fish did not grow");
                Assert.Empty(Uneaten(level));
                Assert.All(levelScores, score => Assert.Equal(0, score));
                // Each share of the 36 food is banked times set+1 (3), rounded down.
                int initial = FishieFishie.Game1.initialFoodCount;
                Assert.InRange(scores.Sum() - before.Sum(), 3000 - 4, 3000);
                for (int i = 0; i < scores.Count; i++)
                {
                    Assert.True(scores[i] >= before[i] + 3000 * lastLevelScores[i] / initial, "player " + i + " banked " + scores[i]);
                }

                // The next level's intro follows, and the score board ranks the players by score.
                object intro = null;
                yield return () => (intro = Board("LevelIntroBoard")) != null;
                var active = Enumerable.Range(0, scores.Count).Where(i => Get<List<bool>>("playersActive")[i]).ToList();
                var desired = Get<List<int>>("desiredScorePositions");
                Assert.Equal(active.OrderByDescending(i => scores[i]).Select(i => scores[i]), active.OrderBy(i => desired[i]).Select(i => scores[i]));
                if (dropped || round == 3)
                {
                    break;
                }
                yield return () => Field<int>(intro, "state") == 1;
                foreach (var step in run.Tap(PadInput.X)) yield return step;
                level = Field<object>(intro, "gameBoard");
                fish = Fish(level, Human);
            }
            Assert.True(dropped, "the fish was never hit while pulling in a group");
        }

        [Fact]
        public void ComputerFishJoinASoloPlayerAndLeaveWhenASecondJoins()
        {
            GameRun.Play(ComputerFishScript);
        }

        private static IEnumerable<Func<bool>> ComputerFishScript(GameRun run)
        {
            var active = Get<List<bool>>("playersActive");
            foreach (var step in StartLevel(run, 3, 0, PadInput.X)) yield return step;
            object level = null;
            yield return () => (level = RunningLevel) != null;
            var computers = new[] { 52, 53, 54 };
            Assert.All(computers, i => Assert.True(active[i]));
            Assert.All(computers, i => Assert.False(Field<bool>(Fish(level, i), "playerDriven")));

            // A second player joins during the level, and it is played to its end.
            foreach (var step in run.Tap(PadInput.B)) yield return step;
            Assert.NotNull(Fish(level, 1));
            var fish = Fish(level, Human);
            var chaser = new FoodChaser();
            yield return () =>
            {
                chaser.Steer(run, level, fish);
                return Field<bool>(Get<object>("scoreBoard"), "isAwaitingNextLevel");
            };

            // The next level starts with two players: the computer fish leave it, each with a splash.
            run.Pad.Set(PadInput.X, false);
            object intro = null;
            yield return () => (intro = Board("LevelIntroBoard")) != null && Field<int>(intro, "state") == 1;
            level = Field<object>(intro, "gameBoard");
            var places = computers.Select(i => (Field<float>(Fish(level, i), "positionx"), Field<float>(Fish(level, i), "positiony"))).ToList();
            foreach (var step in run.Tap(PadInput.X)) yield return step;
            Assert.All(computers, i => Assert.False(active[i]));
            Assert.All(computers, i => Assert.Null(Fish(level, i)));
            var splashes = Field<IList>(level, "particles").Cast<object>().Where(p => p.GetType().Name == "Exploder")
                .Select(p => (Field<float>(p, "x"), Field<float>(p, "y"))).ToList();
            Assert.All(places, place => Assert.Contains(place, splashes));
        }
    

        // The last level is another set's last level picked at random, and a few of those take long to
        // clear: one not cleared in a minute is given up, and the game started again, three times at most.
        const int SlowFrames = 3600;
        const string SlowLastLevel = "The last level was not cleared in a minute.";

        [Fact]
        public void FinishingTheLastLevelShowsGameOverThenTheTitleWithScoresCleared()
        {
            string output = "";
            for (int attempt = 0; attempt < 3 && (attempt == 0 || output.Contains(SlowLastLevel)); attempt++)
            {
                output = GameRun.Play(GameOverScript);
            }
            Assert.DoesNotContain(SlowLastLevel, output);
        }

        private static IEnumerable<Func<bool>> GameOverScript(GameRun run)
        {
            Guide.IsTrialMode = false;
            foreach (var step in StartLevel(run, 12, 4, PadInput.X)) yield return step;
            object level = null;
            yield return () => (level = RunningLevel) != null;
            var fish = Fish(level, Human);
            var chaser = new FoodChaser();
            int frames = 0;
            yield return () =>
            {
                chaser.Steer(run, level, fish);
                return Board("GameOverBoard") != null || ++frames > SlowFrames;
            };
            if (frames > SlowFrames)
            {
                Console.WriteLine(SlowLastLevel);
                yield break;
            }
            Assert.Contains(Get<List<int>>("scores"), score => score > 0);
            Assert.Null(Board("LevelIntroBoard"));
            yield return () => Board("SplashBoard") is object title && Field<int>(title, "state") == 2;
            Assert.All(Get<List<int>>("scores"), score => Assert.Equal(0, score));
            Assert.All(Get<List<int>>("levelScores"), score => Assert.Equal(0, score));
            Assert.DoesNotContain(true, Get<List<bool>>("playersActive"));
        }
    }
}
