using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Linq;
using Stubs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Game1.Tests.Game1State;

namespace Game1.Tests
{
    /// <summary>
    /// Runs the real Game1 with its content and the virtual pad, as the stand-in start does, and
    /// steps a script with it: the script yields a condition, and goes on once the game meets it.
    /// </summary>
    sealed class GameRun : GameComponent
    {
        public readonly VirtualPad Pad;
        /// <summary>The arguments that the test passed on to its script.</summary>
        public string[] Args;
        /// <summary>Set by a script whose last step is the game quitting by itself.</summary>
        public bool EndsWithExit;
        /// <summary>The game time that a script may take.</summary>
        private const double Seconds = 150;
        private readonly IEnumerator<Func<bool>> script;
        private bool finished;

        private GameRun(FishieFishie.Game1 game, Func<GameRun, IEnumerable<Func<bool>>> script) : base(game)
        {
            Pad = new VirtualPad(game);
            this.script = script(this).GetEnumerator();
        }

        /// <summary>
        /// Plays the script in a program of its own, so that every game starts afresh (its state is
        /// static, and the graphics driver does not open a second window in one process).
        /// </summary>
        public static string Play(Func<GameRun, IEnumerable<Func<bool>>> script, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in new[] { typeof(GameRun).Assembly.Location, script.Method.DeclaringType.FullName, script.Method.Name }.Concat(args))
            {
                start.ArgumentList.Add(arg);
            }
            using (var game = Process.Start(start))
            {
                var output = game.StandardOutput.ReadToEndAsync();
                var errors = game.StandardError.ReadToEndAsync();
                if (!game.WaitForExit(600_000))
                {
                    game.Kill(true);
                }
                Console.Write(output.Result);
                Assert.True(game.HasExited && game.ExitCode == 0, output.Result + errors.Result);
                return output.Result;
            }
        }

        /// <summary>The game's program for one script: Game1 with the virtual pad, as the stand-in start has it.</summary>
        public static int Main(string[] args)
        {
            var script = (Func<GameRun, IEnumerable<Func<bool>>>)Delegate.CreateDelegate(typeof(Func<GameRun, IEnumerable<Func<bool>>>),
                typeof(GameRun).Assembly.GetType(args[0]).GetMethod(args[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));
            using (var game = new FishieFishie.Game1())
            {
                var run = new GameRun(game, script) { Args = args.Skip(2).ToArray() };
                game.Components.Add(run.Pad);
                game.Components.Add(run);
                game.Run();
                if (!run.finished && !run.EndsWithExit)
                {
                    Console.WriteLine("The game stopped before the script ended, waiting at " + run.script.Current?.Method);
                    return 1;
                }
            }
            return 0;
        }

        public override void Update(GameTime gameTime)
        {
            Assert.True(gameTime.TotalGameTime.TotalSeconds < Seconds, "timed out waiting in the script at " + script.Current?.Method + " (active " + Game.IsActive + ", boards " + string.Join(" ", Boards.Select(b => b.GetType().Name + (b.GetType().GetField("state") is FieldInfo f ? ":" + f.GetValue(b) : ""))) + ")");
            while (!finished && (script.Current == null || script.Current()))
            {
                if (!script.MoveNext())
                {
                    finished = true;
                    Game.Exit();
                }
            }
        }

        /// <summary>A condition that holds after the given number of frames.</summary>
        public static Func<bool> Frames(int count) => () => count-- <= 0;

        /// <summary>Presses an input and releases it a few frames later.</summary>
        /// <remarks>
        /// It waits for the game to read each change: a slow frame can hold several updates, and the pad
        /// is read anew only once a frame.
        /// </remarks>
        public IEnumerable<Func<bool>> Tap(PadInput input)
        {
            Pad.Set(input, true);
            yield return () => Reads(input);
            Pad.Set(input, false);
            yield return () => !Reads(input);
        }

        private static bool Reads(PadInput input)
        {
            GamePadState state = GamePad.GetState(PlayerIndex.One);
            switch (input)
            {
                case PadInput.A: return state.Buttons.A == ButtonState.Pressed;
                case PadInput.B: return state.Buttons.B == ButtonState.Pressed;
                case PadInput.X: return state.Buttons.X == ButtonState.Pressed;
                default: return state.Triggers.Left > 0.5f;
            }
        }

        /// <summary>Holds or releases the input so that its fish turns toward (x, y), as a player steering it would.</summary>
        public void Steer(PadInput input, object fish, float x, float y)
        {
            double target = Math.Atan2(x - Field<float>(fish, "positionx"), y - Field<float>(fish, "positiony"));
            // Holding turns the fish left, its angle falling; releasing turns it right.
            Pad.Set(input, Math.IEEERemainder(target - Field<float>(fish, "angle"), 2 * Math.PI) < 0);
        }

        public static List<object> Boards => Get<IList>("boards").Cast<object>().ToList();

        public static object Board(string type) => Boards.FirstOrDefault(b => b.GetType().Name == type);

        public static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name).GetValue(owner);
    }
}
