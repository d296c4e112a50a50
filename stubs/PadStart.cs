// Stand-in start for a machine with no gamepad: the real game with the virtual pad of VirtualPad.cs
// added, so that the keyboard drives pad one. Program.Main stays the start for a machine with pads.
using FishieFishie;

namespace Stubs
{
    static class PadStart
    {
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                game.Components.Add(new VirtualPad(game));
                game.Run();
            }
        }
    }
}
