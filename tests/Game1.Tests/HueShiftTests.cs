/*
 * Draws four one-texel squares through the game's hue-shift effect into a 4 by 1 render target on
 * the game's own device, then reads the pixels back and checks each one against an expected
 * colour.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using static Game1.Tests.Game1State;
using static Game1.Tests.GameRun;

namespace Game1.Tests
{
    public class HueShiftTests
    {
        [Fact]
        public void TexelsTakeTheDrawHueWithTheAlphaAsALightnessVariant()
        {
            GameRun.Play(Script);
        }

        private static IEnumerable<Func<bool>> Script(GameRun run)
        {
            // Frames(1) fails on its first check and holds on the next, so drawing starts from the
            // game's second update.
            yield return Frames(1);
            var device = run.Game.GraphicsDevice;
            var target = new RenderTarget2D(device, 4, 1);
            var batch = new SpriteBatch(device);
            device.SetRenderTarget(target);
            device.Clear(Color.Black);
            // Opaque blending writes each drawn colour whole, so the alpha reaches only the effect
            // and never mixes the texel with the black clear.
            batch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, Get<Effect>("hueShift"));
            // White texels under player colours of one hue (cyan) at the alphas that tell players apart, and under white.
            var texel = Get<Texture2D>("blankTexture", Nested("PC"));
            batch.Draw(texel, new Rectangle(0, 0, 1, 1), new Color(0, 127, 127, 0));
            batch.Draw(texel, new Rectangle(1, 0, 1, 1), new Color(0, 127, 127, 127));
            batch.Draw(texel, new Rectangle(2, 0, 1, 1), new Color(0, 127, 127, 255));
            batch.Draw(texel, new Rectangle(3, 0, 1, 1), new Color(255, 255, 255, 0));
            batch.End();
            device.SetRenderTarget(null);
            var pixels = new Color[4];
            target.GetData(pixels);
            // Cyan at alpha 0 comes out at half strength (128), at 127 at full strength (255), and
            // at 255 lightened toward white (red 128); white at alpha 0 becomes mid grey.
            AssertNear(new Color(0, 128, 128), pixels[0]);
            AssertNear(new Color(0, 255, 255), pixels[1]);
            AssertNear(new Color(128, 255, 255), pixels[2]);
            AssertNear(new Color(128, 128, 128), pixels[3]);
        }

        /// <summary>
        /// Allows 2 either way in red, green and blue and ignores alpha, so anything from 126 to
        /// 130 matches 128.
        /// </summary>
        private static void AssertNear(Color expected, Color actual)
        {
            Assert.True(Math.Abs(expected.R - actual.R) <= 2 && Math.Abs(expected.G - actual.G) <= 2 && Math.Abs(expected.B - actual.B) <= 2,
                "expected " + expected + ", drawn " + actual);
        }
    }
}
