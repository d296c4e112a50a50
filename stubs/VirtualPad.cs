// Stand-in for a gamepad on a machine that has none: an SDL virtual game controller in the game's
// own process, which MonoGame reports as pad one. Its 13 inputs that the game reads are pressed from
// the keyboard (the key map is in README.md) or by a test's own call to Set.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Stubs
{
    public enum PadInput { A, B, X, Y, LeftShoulder, RightShoulder, Start, Back, LeftTrigger, RightTrigger, DPad, LeftStick, RightStick }

    public class VirtualPad : GameComponent
    {
        private const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        // SDL's controller button for each input, or -1 - axis for the inputs that are axes.
        private static readonly int[] sdlInput = { 0, 1, 2, 3, 9, 10, 6, 4, -5, -6, 11, -1, -3 };
        private static readonly Keys[] keyFor = { Keys.A, Keys.B, Keys.X, Keys.Y, Keys.D1, Keys.D2, Keys.Enter, Keys.Back,
                                                  Keys.D3, Keys.D4, Keys.Up, Keys.Z, Keys.C };

        private readonly IntPtr joystick;
        private KeyboardState lastKeys;

        public VirtualPad(Game game) : base(game)
        {
            joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
            if (joystick == IntPtr.Zero)
            {
                throw new InvalidOperationException("SDL could not attach a virtual game controller");
            }
            Set(PadInput.LeftTrigger, false);
            Set(PadInput.RightTrigger, false);
        }

        /// <summary>Presses or releases one input; the game reads it from the next frame on.</summary>
        public void Set(PadInput input, bool pressed)
        {
            int target = sdlInput[(int)input];
            if (target >= 0)
            {
                SDL_JoystickSetVirtualButton(joystick, target, (byte)(pressed ? 1 : 0));
            }
            else
            {
                // A trigger rests at the bottom of its range; a stick is pushed fully to one side.
                bool trigger = input == PadInput.LeftTrigger || input == PadInput.RightTrigger;
                SDL_JoystickSetVirtualAxis(joystick, -1 - target, pressed ? short.MaxValue : trigger ? short.MinValue : (short)0);
            }
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();
            for (int i = 0; i < keyFor.Length; i++)
            {
                if (keys.IsKeyDown(keyFor[i]) != lastKeys.IsKeyDown(keyFor[i]))
                {
                    Set((PadInput)i, keys.IsKeyDown(keyFor[i]));
                }
            }
            lastKeys = keys;
            base.Update(gameTime);
        }
    }
}
