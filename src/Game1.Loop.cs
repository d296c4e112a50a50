/*
 * Runs the per-frame game loop: updating the boards, reading gamepad input and drawing the boards
 * in layers. Update first stops early while the system guide is up, the window is inactive or the
 * trial gate applies. After that it polls four gamepads into keydown and keyup calls that fire
 * only when an input changes, updates every board from a copy of the static board list, and eases
 * two colour triplets toward their targets. Draw layers the background, board shadows, an additive
 * colour wash, the boards, the foreground twice and then the board menus, ordering boards by
 * height each time. All state is static and shared across the partial Game1 class. The slot
 * numbering in updateInput is the same numbering padHasPlayers reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
namespace FishieFishie
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// Update checks this only after the guide and trial-gate returns; once it is true, the
        /// next frame that gets that far calls Exit and skips input and board updates.
        /// </summary>
        private static bool doAppExit = false;
        /// <summary>
        /// These three flags choose which dialog the trial gate in Update opens. The sign-in
        /// notification is checked first, then sign-in, then marketplace, and the upsell is shown
        /// when none of them is set.
        /// </summary>
        private static bool wantMarketplace = false;
        private static bool wantSignInNotification = false;
        private static bool wantSignIn = false;
        private static bool wantTrialAlert = true;
        /// <summary>
        /// Holds a shuffled queue of lines and hands them out from the end, moving each spoken line
        /// back into the front half of the queue. Lines are stored as objects and are cast to
        /// string only when a format argument is given.
        /// </summary>
        private class SpeechManager{
            private List<object> lines;
            /// <summary>
            /// Shuffles by picking a random position in a working copy and moving that element to
            /// the new list until the copy is empty, so every input line appears exactly once. The
            /// position is the random float times the remaining count, truncated; it stays a valid
            /// index only if getFloat returns values in [0, 1).
            /// </summary>
            public SpeechManager(object[] linesIn){
                // This local list is the working copy that gets drained; the field of the same
                // name, reached through this, receives the result.
                List<object> lines = new List<object>(linesIn);
                this.lines = new List<object>();
                while(lines.Count()>0){
                    int index = (int)((Game1.random.getFloat()*lines.Count()));
                    this.lines.Add(lines[index]);
                    lines.RemoveAt(index);
                }
            }

            /// <summary>
            /// Takes the last line, removes it and reinserts it at (f*n+1)/2, where n is the count
            /// after removal and f is the random float. With five lines n is 4, and f = 0.9 gives
            /// (3.6+1)/2 = 2.3, so index 2. The index never passes about half the list, so the line
            /// just spoken lands away from the end where the next line is taken. With a single line
            /// n is 0, the index is 0 and that line repeats. An empty queue makes Last throw.
            /// </summary>
            public object say(string param){
                object r = this.lines.Last();
                this.lines.RemoveAt(this.lines.Count()-1);
                this.lines.Insert((int)((Game1.random.getFloat()*this.lines.Count()+1)/2), r);
                // With a non-empty param the line must be a string, and param fills its {0} slot
                // if it has one. With an empty string the stored object is returned uncast.
                if(param!=""){
                    return string.Format((string)r, param);
                }else{
                    return r;
                }
            }
        }

        //audio
        private static SoundEffect alertSound = null;
        private static SoundEffect registerSound = null;
        private static SoundEffect spawnSound = null;

        //game state
        private static List<Board> boards = new List<Board>();
        private static Texture2D background = null;
        private static Texture2D foreground = null;
        /// <summary>
        /// Update counts active players over the first numPlayers entries of playersActive, so that
        /// list needs at least this many entries.
        /// </summary>
        private static int numPlayers = 55;
        private static List<bool> playersActive = new List<bool>();
        /// <summary>
        /// Indexed with the same slot numbers updateInput gives to pad inputs; padHasPlayers reads
        /// each pad's slots from this list.
        /// </summary>
        private static List<bool> playersConfirmedActive = new List<bool>();
        private static List<int> scores = new List<int>();
        private static List<int> levelScores = new List<int>();
        private static List<float> scorePositions = new List<float>();
        private static List<int> desiredScorePositions = new List<int>();
        public static int initialFoodCount = 0;
        private static List<float> playerActiveTimes = new List<float>();
        private static List<float> playerHues = new List<float>();
        private static List<Vector4> playerColours = new List<Vector4>();
        private static List<Texture2D> playerImages = new List<Texture2D>();
        /// <summary>
        /// Colour of the additive wash in Draw, in 0–255 units per channel. Update moves it toward
        /// targetBoardColour by at most dt per channel each frame, which is about 100 units per
        /// second, so from the starting white it fades to black in about 2.55 seconds.
        /// </summary>
        private static float[] boardColour = new float[]{255, 255, 255};
        private static float[] targetBoardColour = new float[]{0, 0, 0};
        /// <summary>
        /// Tint for the background and foreground; Draw also uses its complement for the
        /// foreground's additive flicker pass. It eases toward targetBoardColourize at the same
        /// rate as boardColour, and because both start equal it stays white until the target
        /// changes.
        /// </summary>
        private static float[] boardColourize = new float[]{255, 255, 255};
        private static float[] targetBoardColourize = new float[]{255, 255, 255};
        private static bool allowSpawn = false;
        private static int activePlayerCount = 0;
        private static bool widescreen = false;
        private static Vector4 winColour = new Vector4(255, 0, 0, 127);

        //music
        private static Dictionary<string, Song> songs = new Dictionary<string, Song>();

        //misc
        private static bool paused = false;
        private static PCFont baseFont = null;
        private static PCFont smallFont = null;
        private static string escString = "";
        private static bool escPauses = false;
        private static bool canPause = false;
        private static bool inGame = false;
        private static int highScoreHighlight = -1;
        private static float roarTimer = 0;
        private static float screamTimer = 0;
        private static float digestionMult = 2.0f;

        /// <summary>
        /// Runs once per frame, and its early returns decide how much of the frame happens. Guide
        /// or inactive window: music is muted and only postUpdate runs. Trial gate: music is muted
        /// and a dialog opens. Exit: leaves at once. Otherwise input is polled, then PC.update, the
        /// boards and the colour easing run, and PC.postUpdate closes the frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // base.Update runs before any early return, so the framework's game components still
            // update while the guide is showing.
            base.Update(gameTime);
            // While the system guide overlay is visible or the window lacks focus, music is muted
            // and nothing else advances, which acts as an automatic pause.
            if(Guide.IsVisible || !IsActive){
                PC.setTuneVolume(0.0f);
                PC.postUpdate();
                return;
            }

            // Forces a full garbage collection on every frame that gets this far.
            GC.Collect();

            // Restores full music volume on each active frame, undoing the mute set by the early
            // returns.
            PC.setTuneVolume(1f);

            // Trial gate: in trial mode, once the first level of set 5 is loaded on a non-demo
            // board, every frame stops here and shows one of the dialogs below for as long as this
            // condition holds.
            if(levels.currentSet==5 && levels.currentLevel==0 && levels.board!=null && !levels.board.demo && Guide.IsTrialMode && !Guide.IsVisible){
                if(wantSignInNotification){
                    showSignInNotification();
                }else if(wantSignIn){
                    showSignIn();
                }else if(wantMarketplace){
                    showMarketplace();
                }else{
                    showUpsell();
                }
                // Unlike the guide branch, this return skips PC.postUpdate as well as input and
                // board updates.
                PC.setTuneVolume(0.0f);
                return;
            }

            // This check comes after the trial gate, so a pending exit does not take effect while
            // the gate holds.
            if(doAppExit){
                base.Exit();
                return;
            }


            // Elapsed time scaled so that one unit is a hundredth of a second; at 60 frames per
            // second dt is about 0.0167*100 = 1.67. The board updates and the colour easing below
            // both take this value.
            float dt = (float)(gameTime.ElapsedGameTime.TotalSeconds*100);

            // Input is polled before PC.update and the board updates, so keydown and keyup run
            // ahead of them with this frame's pad state.
            updateInput();
            PC.update(dt);

            // Pausing freezes the player count and the boards but not the colour easing below, so
            // colours keep fading while paused.
            if(!paused){
                activePlayerCount = 0;
                // Rebuilt from zero on every unpaused frame by reading playersActive[0] through
                // playersActive[numPlayers-1].
                for(int i=0; i<numPlayers; ++i){
                    if(playersActive[i]){
                        activePlayerCount++;
                    }
                }

                // Boards are updated from a copy, so a board's update can add to or remove from
                // boards without breaking this enumeration. A board added during the loop gets its
                // first update on the next frame.
                List<Board> sortBoards = new List<Board>(boards);
                foreach(Board b in sortBoards)
                {
                    b.update(dt);
                }
            }

            {
                // Each channel moves toward its target by the difference clamped to ±step, so it
                // never overshoots and lands exactly on the target. Example with dt 1.67 and a
                // channel at 100: a target of 99 gives a difference of −1, inside the clamp, so
                // the channel becomes 99; a target of 0 makes it drop by 1.67 instead.
                float step = dt*1;
                boardColour[0] = boardColour[0] + min(step, max(-step, targetBoardColour[0] - boardColour[0]));
                boardColour[1] = boardColour[1] + min(step, max(-step, targetBoardColour[1] - boardColour[1]));
                boardColour[2] = boardColour[2] + min(step, max(-step, targetBoardColour[2] - boardColour[2]));
                // The colourize triplet eases at the same rate of dt units per frame.
                step = dt*1;
                boardColourize[0] = boardColourize[0] + min(step, max(-step, targetBoardColourize[0] - boardColourize[0]));
                boardColourize[1] = boardColourize[1] + min(step, max(-step, targetBoardColourize[1] - boardColourize[1]));
                boardColourize[2] = boardColourize[2] + min(step, max(-step, targetBoardColourize[2] - boardColourize[2]));
            }

            PC.postUpdate();
        }

        /// <summary>
        /// Thin wrappers over Math with float and int overloads; pow computes in double and narrows
        /// the result to float.
        /// </summary>
        public static float max(float a, float b){
            return Math.Max(a, b);
        }
        public static int max(int a, int b){
            return Math.Max(a, b);
        }
        public static float min(float a, float b){
            return Math.Min(a, b);
        }
        public static int min(int a, int b){
            return Math.Min(a, b);
        }
        public static float pow(float a, float b){
            return (float)Math.Pow(a, b);
        }
        public static float abs(float a){
            return Math.Abs(a);
        }
        /// <summary>
        /// Returns the list 0, 1, …, a−1; range(3) gives [0, 1, 2], and any a of zero or less gives
        /// an empty list.
        /// </summary>
        public static List<int> range(int a){
            List<int> list = new List<int>();
            for(int i=0; i<a; ++i){
                list.Add(i);
            }
            return list;
        }

        /// <summary>
        /// Turns the four pads into 52 numbered on/off inputs and reports only changes: keydown
        /// when an input turns on while buttons[index] is false, keyup when it turns off while
        /// true. buttons[index] holds the last reported state. Slots 0–7 are pad 1's A, B, X, Y,
        /// left shoulder, right shoulder, Start and Back, and 8–15, 16–23 and 24–31 repeat that for
        /// pads 2–4. Slots 32–39 are the left and right triggers, two per pad; 40–43 are one D-pad
        /// per pad; 44–51 are the left and right sticks, two per pad. buttons needs at least 52
        /// entries.
        /// </summary>
        public static void updateInput(){
            GamePadState state = GamePad.GetState(PlayerIndex.One);
            GamePadState state2 = GamePad.GetState(PlayerIndex.Two);
            GamePadState state3 = GamePad.GetState(PlayerIndex.Three);
            GamePadState state4 = GamePad.GetState(PlayerIndex.Four);

            GamePadButtons buttons1 = state.Buttons;
            GamePadButtons buttons2 = state2.Buttons;
            GamePadButtons buttons3 = state3.Buttons;
            GamePadButtons buttons4 = state4.Buttons;

            GamePadTriggers triggers1 = state.Triggers;
            GamePadTriggers triggers2 = state2.Triggers;
            GamePadTriggers triggers3 = state3.Triggers;
            GamePadTriggers triggers4 = state4.Triggers;

            GamePadDPad dpad1 = state.DPad;
            GamePadDPad dpad2 = state2.DPad;
            GamePadDPad dpad3 = state3.DPad;
            GamePadDPad dpad4 = state4.DPad;

            GamePadThumbSticks thumbs1 = state.ThumbSticks;
            GamePadThumbSticks thumbs2 = state2.ThumbSticks;
            GamePadThumbSticks thumbs3 = state3.ThumbSticks;
            GamePadThumbSticks thumbs4 = state4.ThumbSticks;
            // index goes up by one after every block, in the fixed order below, so inserting or
            // reordering a block shifts every later slot and changes the numbering padHasPlayers
            // uses.
            int index = 0;

            //pad 1
                //buttons[i]
            {
                // A held button fires keydown once on the frame it goes down and keyup once on the
                // frame it comes up; nothing fires while its state stays the same.
                if(!buttons[index]){
                    if(buttons1.A==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons1.A==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons1.B==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons1.B==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons1.X==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons1.X==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons1.Y==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons1.Y==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons1.LeftShoulder==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons1.LeftShoulder==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons1.RightShoulder==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons1.RightShoulder==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons1.Start==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons1.Start==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons1.Back==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons1.Back==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


            //pad 2
                //buttons[i]
            {
                // Pad 2's buttons start at slot 8, after pad 1's eight buttons.
                if(!buttons[index]){
                    if(buttons2.A==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons2.A==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons2.B==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons2.B==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons2.X==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons2.X==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons2.Y==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons2.Y==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons2.LeftShoulder==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons2.LeftShoulder==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons2.RightShoulder==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons2.RightShoulder==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons2.Start==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons2.Start==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons2.Back==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons2.Back==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


            //pad 3
                //buttons[i]
            {
                // Pad 3's buttons are slots 16 to 23.
                if(!buttons[index]){
                    if(buttons3.A==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons3.A==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons3.B==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons3.B==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons3.X==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons3.X==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons3.Y==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons3.Y==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons3.LeftShoulder==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons3.LeftShoulder==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons3.RightShoulder==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons3.RightShoulder==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons3.Start==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons3.Start==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons3.Back==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons3.Back==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


            //pad 4
                //buttons[i]
            {
                // Pad 4's buttons are slots 24 to 31.
                if(!buttons[index]){
                    if(buttons4.A==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons4.A==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons4.B==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons4.B==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons4.X==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons4.X==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons4.Y==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons4.Y==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons4.LeftShoulder==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons4.LeftShoulder==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons4.RightShoulder==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons4.RightShoulder==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons4.Start==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons4.Start==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                if(!buttons[index]){
                    if(buttons4.Back==ButtonState.Pressed){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(buttons4.Back==ButtonState.Released){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


            //pad 1
                //triggers[i]
            {
                // A trigger counts as on above 0.5 and as off at or below it, so a trigger at
                // exactly 0.5 reads as off. Pad 1's left trigger is slot 32 and its right trigger
                // is slot 33.
                float value = triggers1.Left;
                if(!buttons[index]){
                    if(value>0.5f){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(value <= 0.5f){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                float value = triggers1.Right;
                if(!buttons[index]){
                    if(value>0.5f){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(value <= 0.5f){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


            //pad 2
                //triggers[i]
            {
                // Pad 2's triggers are slots 34 and 35.
                float value = triggers2.Left;
                if(!buttons[index]){
                    if(value>0.5f){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(value <= 0.5f){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                float value = triggers2.Right;
                if(!buttons[index]){
                    if(value>0.5f){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(value <= 0.5f){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


            //pad 3
                //triggers[i]
            {
                // Pad 3's triggers are slots 36 and 37.
                float value = triggers3.Left;
                if(!buttons[index]){
                    if(value>0.5f){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(value <= 0.5f){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                float value = triggers3.Right;
                if(!buttons[index]){
                    if(value>0.5f){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(value <= 0.5f){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


            //pad 4
                //triggers[i]
            {
                // Pad 4's triggers are slots 38 and 39.
                float value = triggers4.Left;
                if(!buttons[index]){
                    if(value>0.5f){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(value <= 0.5f){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                float value = triggers4.Right;
                if(!buttons[index]){
                    if(value>0.5f){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(value <= 0.5f){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


                //dpad[i]
            {
                // Any of the four D-pad directions turns on this pad's single D-pad slot: 40 for
                // pad 1, then 41, 42 and 43. Rolling from one direction to another without letting
                // go of all of them fires no new event.
                bool value = dpad1.Down==ButtonState.Pressed || dpad1.Up==ButtonState.Pressed || dpad1.Left==ButtonState.Pressed || dpad1.Right==ButtonState.Pressed;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                bool value = dpad2.Down==ButtonState.Pressed || dpad2.Up==ButtonState.Pressed || dpad2.Left==ButtonState.Pressed || dpad2.Right==ButtonState.Pressed;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                bool value = dpad3.Down==ButtonState.Pressed || dpad3.Up==ButtonState.Pressed || dpad3.Left==ButtonState.Pressed || dpad3.Right==ButtonState.Pressed;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                bool value = dpad4.Down==ButtonState.Pressed || dpad4.Up==ButtonState.Pressed || dpad4.Left==ButtonState.Pressed || dpad4.Right==ButtonState.Pressed;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


            //pad 1
                //thumbs[i]
            {
                // A stick counts as on when its squared length exceeds 0.125, that is, when it is
                // pushed past about 0.354 of full travel (the square root of 0.125). Pad 1's left
                // stick is slot 44 and its right stick is slot 45.
                bool value = thumbs1.Left.LengthSquared()>0.125f;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                bool value = thumbs1.Right.LengthSquared()>0.125f;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


            //pad 2
                //thumbs[i]
            {
                // Pad 2's sticks are slots 46 and 47.
                bool value = thumbs2.Left.LengthSquared()>0.125f;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                bool value = thumbs2.Right.LengthSquared()>0.125f;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


            //pad 3
                //thumbs[i]
            {
                // Pad 3's sticks are slots 48 and 49.
                bool value = thumbs3.Left.LengthSquared()>0.125f;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                bool value = thumbs3.Right.LengthSquared()>0.125f;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }


            //pad 4
                //thumbs[i]
            {
                // Pad 4's sticks are slots 50 and 51.
                bool value = thumbs4.Left.LengthSquared()>0.125f;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }

            {
                bool value = thumbs4.Right.LengthSquared()>0.125f;
                if(!buttons[index]){
                    if(value){
                        keydown(index);
                        buttons[index] = true;
                    }
                }else if(!value){
                    keyup(index);
                    buttons[index] = false;
                }
                index += 1;
            }
        }

        /// <summary>
        /// Reports whether any slot belonging to a pad is set in playersConfirmedActive, using the
        /// numbering from updateInput: eight buttons at i*8, two triggers at 32+i*2, one D-pad at
        /// 40+i and two sticks at 44+i*2. For PlayerIndex.Two, i is 1 and the slots checked are
        /// 8–15, 34–35, 41 and 46–47. It returns on the first set slot. The list needs at least 52
        /// entries for pad Four, whose last slot is 51.
        /// </summary>
        public static bool padHasPlayers(PlayerIndex enumeratedPad){
            int i = (int)enumeratedPad;
            for(int j=0; j<8; ++j){
                if(playersConfirmedActive[i*8+j]){
                    return true;
                }
            }
            for(int j=0; j<2; ++j){
                if(playersConfirmedActive[32+i*2+j]){
                    return true;
                }
            }
            for(int j=0; j<1; ++j){
                if(playersConfirmedActive[40+i*1+j]){
                    return true;
                }
            }
            for(int j=0; j<2; ++j){
                if(playersConfirmedActive[44+i*2+j]){
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws in a fixed layer order: tinted background, board shadows, an additive colour wash,
        /// boards, tinted foreground, an additive flicker copy of the foreground, then board menus.
        /// Shadows, boards and menus are each ordered by repeatedly picking the lowest board from a
        /// fresh copy of boards.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            PC.initDraw();

            PC.drawmodeNormal();

            // Colourize mode tints the background with boardColourize, with each channel truncated
            // to an int.
            PC.setColourize(1);
            PC.setColour((int)boardColourize[0], (int)boardColourize[1], (int)boardColourize[2], 255);
            PC.drawImageF(background, 0, 0);
            PC.setColourize(0);

            // Each pass scans the boards that remain, draws the one with the smallest drawHeight
            // and removes it, so boards draw from lowest to highest. The comparison is strict, so
            // among equal heights the board earlier in boards goes first. The work grows with the
            // square of the board count.
            List<Board> sortBoards = new List<Board>(boards);
            while(sortBoards.Count()>0)
            {
                // smallestValue starts at 0, but the null check makes the first board the starting
                // pick whatever its height.
                Board smallestHeight = null;
                int smallestValue = 0;
                foreach(Board b in sortBoards)
                {
                    if(smallestHeight==null || smallestValue > b.drawHeight){
                        smallestHeight = b;
                        smallestValue = smallestHeight.drawHeight;
                    }
                }
                // All shadows are drawn before any board, so no shadow is drawn over a board.
                smallestHeight.drawShadow();
                sortBoards.Remove(smallestHeight);
            }

            // The additive fill over the 600 by 600 area brightens everything drawn so far by
            // boardColour; with boardColour at 0 it adds nothing.
            PC.drawmodeAdd();
            PC.setColourize(1);
            PC.setColour((int)boardColour[0], (int)boardColour[1], (int)boardColour[2], 255);
            PC.fillRect(0, 0, 600, 600);
            PC.setColourize(0);
            PC.drawmodeNormal();

            // Boards draw in the same height order as their shadows, after the wash, so the wash
            // does not brighten the boards themselves.
            sortBoards = new List<Board>(boards);
            while(sortBoards.Count()>0)
            {
                Board smallestHeight = null;
                int smallestValue = 0;
                foreach(Board b in sortBoards)
                {
                    if(smallestHeight==null || smallestValue > b.drawHeight){
                        smallestHeight = b;
                        smallestValue = smallestHeight.drawHeight;
                    }
                }
                smallestHeight.draw();
                sortBoards.Remove(smallestHeight);
            }

            PC.setColourize(1);
            PC.setColour((int)boardColourize[0], (int)boardColourize[1], (int)boardColourize[2], 255);
            PC.drawmodeNormal();
            // The foreground is centred on an 800 by 600 area; for example, an image 700 pixels
            // wide lands at x = (800−700)/2 = 50.
            PC.drawImageF(foreground, (800-PCR.imageWidth(foreground))/2, (600-PCR.imageHeight(foreground))/2);

            {
                // Flicker alpha rises with the square root of PC.getVolume: volume 0 gives
                // 255*0.5, truncated to 127; volume 0.25 gives 255*0.75, truncated to 191; volume
                // 1 gives 255. The added colour is 255 minus boardColourize, so with a white tint
                // this pass adds nothing and with a black tint it adds the most.
                int flickerAmount = (int)(255*(0.5f+(pow(PC.getVolume(), 0.5f)*0.5f)));
                PC.setColour(255-(int)boardColourize[0], 255-(int)boardColourize[1], 255-(int)boardColourize[2], flickerAmount);
                PC.drawmodeAdd();
                PC.drawImageF(foreground, (800-PCR.imageWidth(foreground))/2, (600-PCR.imageHeight(foreground))/2);
                // Colourize is switched off and normal blending restored before the menu pass.
                PC.setColourize(0);
                PC.drawmodeNormal();
            }

            {
                // Menus are ordered by menuHeight rather than drawHeight, so a board's menu can
                // stack differently from the board itself; the same strict comparison keeps list
                // order among ties.
                sortBoards = new List<Board>(boards);
                while(sortBoards.Count()>0)
                {
                    Board smallestHeight = null;
                    int smallestValue = 0;
                    foreach(Board b in sortBoards)
                    {
                        if(smallestHeight==null || smallestValue > b.menuHeight){
                            smallestHeight = b;
                            smallestValue = smallestHeight.menuHeight;
                        }
                    }
                    smallestHeight.drawMenu();
                    sortBoards.Remove(smallestHeight);
                }
            }

            // Closes the drawing begun by initDraw at the top of Draw.
            PC.finiDraw();
        }
    }
}
