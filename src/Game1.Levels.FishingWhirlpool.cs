/*
 * Builds the piece layouts for two zones through two static methods, fishing and whirlpool. Each
 * sets board's two target values, calls zone and tune, then branches on currentLevel, and any
 * value not matched takes the final branch. Layouts mix fixed grids with draws from
 * random.getFloat, so the order of the draws shapes the result, and positions advance step by step
 * along (sin a, cos a). Pieces are placed through fsas, fb, esas, ere, fce and ece, and each level
 * also calls pf with a position and an angle. All shared state is static (board, currentLevel,
 * random, white), so currentLevel must hold the wanted level before either method runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace FishieFishie
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        private partial class levels
        {
            /// <summary>
            /// Lays out the reef zone. Levels 0 to 3 are matched exactly and every other value
            /// falls to the last branch. Each branch builds short chains whose positions come from
            /// a column grid, a shuffled pool and a random walk, and passes pf the point (300, 550)
            /// with an angle of π/2 or 3π/2.
            /// </summary>
            public static void fishing()
            {
                // Both targets are set before any level branch, so every level of this zone shares
                // them.
                board.targetBoardColour = cf(new Vector3(0.1f, 0.1f, 0.2f));
                board.targetBoardColourize = cf(new Vector3(0.6f, 0.8f, 1f));

                zone(new[] { "Angler's Reef", "Fishing contest today!" });
                tune("Dangerous");
                // pinkish is the base vector for every chain. Neighbouring pieces get ca of it
                // with (-1,-1,-1) and a weight that alternates between 0.3 and 0.
                var pinkish = new Vector3(1, 0.7f, 0.7f);

                #region level 0 - init
                if (currentLevel == 0)
                {
                    title(new[] { "Hmm..." });
                    // y_s is a draw-without-replacement pool: each chain picks a random index,
                    // uses that entry and removes it, so no entry is used twice while the chains
                    // are placed.
                    var y_s = range(6);
                    for (var i = 0; i < 6; i++)
                    {
                        // Columns are 90 apart from 75, giving x = 75, 165, 255, 345, 435, 525 for
                        // i = 0 to 5.
                        float x = 75 + 90 * i;
                        var j = (int)(random.getFloat() * y_s.Count());
                        // A drawn entry e maps to y = 50 + 100·e, so e = 2 gives 250.
                        float y = 50 + 100 * y_s[j];
                        y_s.RemoveAt(j);
                        // The heading starts near π/2, offset by (r − 0.5)·0.6 for a random float
                        // r; r = 0.75 gives π/2 + 0.15.
                        var a = math.pi * 0.5f + (random.getFloat() - 0.5f) * 0.6f;
                        // a2 is the per-step turn of the forward half, 0.1 plus 0.3 times a random
                        // float. ao keeps that starting turn for the backward half, and fr_x,
                        // fr_y, fr_a remember the centre so the second loop can grow from it.
                        var a2 = random.getFloat() * 0.3f + 0.1f;
                        var ao = a2;
                        var fr_x = x;
                        var fr_y = y;
                        var fr_a = a;
                        // The centre piece goes first. The two loops add two pieces ahead and two
                        // behind, so each i yields five calls that all carry the same index i.
                        fsas(x, y, 0, a, pinkish, i);
                        for (var k = 0; k < 2; k++)
                        {
                            // Each forward step jitters the turn by up to ±0.1, adds it to the
                            // heading and moves 17 units along (sin a, cos a); with a = π/2 a step
                            // moves about 17 in x and 0 in y.
                            a2 += (random.getFloat() - 0.5f) * 0.2f;
                            a += a2;
                            x += math.sin(a) * 17;
                            y += math.cos(a) * 17;
                            // The weight 0.3 − k % 2·0.3 is 0.3 for k = 0 and 0 for k = 1, so the
                            // two pieces on each side differ from each other.
                            fsas(x, y, 0, a, ca(pinkish, new Vector3(-1, -1, -1), 0.3f - k % 2 * 0.3f), i);
                        }
                        for (var k = 0; k < 2; k++)
                        {
                            ao += (random.getFloat() - 0.5f) * 0.2f;
                            // The backward half mirrors the forward one: it subtracts ao from the
                            // heading and steps against (sin, cos), so the chain extends on the
                            // opposite side of the centre.
                            fr_a -= ao;
                            fr_x -= math.sin(fr_a) * 17;
                            fr_y -= math.cos(fr_a) * 17;
                            fsas(fr_x, fr_y, 0, fr_a, ca(pinkish, new Vector3(-1, -1, -1), 0.3f - k % 2 * 0.3f), i);
                        }
                    }
                    // The coin flip adds π or nothing, so the angle is exactly π/2 or 3π/2.
                    pf(300, 550, math.pi * 0.5f + (random.getFloat() < 0.5f ? 1 : 0) * math.pi);
                } // level 0
                #endregion

                #region level 1 - worms
                else if (currentLevel == 1)
                {
                    title(new[] { "What is this? A present from heaven to me?", "How lucky to find all these worms in the sea!" });
                    var y_s = range(6);
                    for (var i = 0; i < 6; i++)
                    {
                        float x = 75 + 90 * i;
                        var j = (int)(random.getFloat() * y_s.Count());
                        var y = 75f;
                        var z = 0f;
                        // Here the drawn entry sets scale instead of y: (e + 1)·0.15, so e = 0
                        // gives 0.15 and e = 5 gives 0.9, while every chain starts on y = 75.
                        var scale = (y_s[j] + 1) * 0.15f;
                        // Remove deletes the first entry equal to the drawn value rather than the
                        // one at index j. The pool still shrinks by one each pass, because the
                        // value is always present.
                        y_s.Remove(y_s[j]);
                        // Unlike level 0, the heading starts in any direction and the turn is
                        // signed, (r − 0.5)·0.75, so a chain can curl either way by up to 0.375
                        // per step before jitter.
                        var a = random.getFloat() * math.pi * 2;
                        var a2 = (random.getFloat() - 0.5f) * 0.75f;
                        var ao = a2;
                        var fr_x = x;
                        var fr_y = y;
                        var fr_a = a;
                        fb(x, y, z, scale, pinkish, i);
                        for (var k = 0; k < 2; k++)
                        {
                            a2 += (random.getFloat() - 0.5f) * 0.2f;
                            a += a2;
                            x += math.sin(a) * 17;
                            y += math.cos(a) * 17;
                            fb(x, y, z, scale, ca(pinkish, new Vector3(-1, -1, -1), 0.3f - k % 2 * 0.3f), i);
                        }
                        for (var k = 0; k < 2; k++)
                        {
                            ao += (random.getFloat() - 0.5f) * 0.2f;
                            fr_a -= ao;
                            fr_x -= math.sin(fr_a) * 17;
                            fr_y -= math.cos(fr_a) * 17;
                            fb(fr_x, fr_y, z, scale, ca(pinkish, new Vector3(-1, -1, -1), 0.3f - k % 2 * 0.3f), i);
                        }
                    }
                    pf(300, 550, math.pi * 0.5f + (random.getFloat() < 0.5f ? 1 : 0) * math.pi);
                } // level 1
                #endregion

                #region level 2 - hook
                else if (currentLevel == 2)
                {
                    title(new[] { "A hook on a string? What a thing. It's a trap!", "I feel like a fool. It makes my fins flap!" });
                    var y_s = range(6);
                    // i runs 0 to 6 but skips 3, so six chains use the six pool entries at x = 75,
                    // 150, 225, 375, 450, 525, and x = 300 stays free for the line built below.
                    for (var i = 0; i < 7; i++)
                    {
                        if (i != 3)
                        {
                            float x = 75 + 75 * i;
                            var j = (int)(random.getFloat() * y_s.Count());
                            var y = 75f;
                            var z = 0f;
                            // Sizes step by 0.05 here, so entries 0 to 5 give 0.05 to 0.3.
                            var scale = (y_s[j] + 1) * 0.05f;
                            y_s.RemoveAt(j);
                            var a = random.getFloat() * math.pi * 2;
                            var a2 = (random.getFloat() - 0.5f) * 0.75f;
                            var ao = a2;
                            var fr_x = x;
                            var fr_y = y;
                            var fr_a = a;
                            fb(x, y, z, scale, pinkish, i);
                            for (var k = 0; k < 2; k++)
                            {
                                a2 += (random.getFloat() - 0.5f) * 0.2f;
                                a += a2;
                                x += math.sin(a) * 17;
                                y += math.cos(a) * 17;
                                fb(x, y, z, scale, ca(pinkish, new Vector3(-1, -1, -1), 0.3f - k % 2 * 0.3f), i);
                            }
                            for (var k = 0; k < 2; k++)
                            {
                                ao += (random.getFloat() - 0.5f) * 0.2f;
                                fr_a -= ao;
                                fr_x -= math.sin(fr_a) * 17;
                                fr_y -= math.cos(fr_a) * 17;
                                fb(fr_x, fr_y, z, scale, ca(pinkish, new Vector3(-1, -1, -1), 0.3f - k % 2 * 0.3f), i);
                            }
                        }
                    }
                    float x3 = 300;
                    float y3 = 0;
                    // The straight part is nine pieces 30 apart from y = 0 to 240, then three more
                    // at 270, 295 and 320, which leaves y3 at 345 for the curve.
                    for (var k = 0; k < 9; k++)
                    {
                        esas(x3, y3, 0, 0f, new Vector3(1, 0.8f, 0.5f));
                        y3 += 30;
                    }
                    for (var k = 0; k < 3; k++)
                    {
                        esas(x3, y3, 0, 0f, white);
                        y3 += 25;
                    }
                    var a3 = math.pi * 0.5f;
                    // Each curve piece is placed before the turn. a3 then drops by 2π·0.75/10 =
                    // 0.15π (27°) and the point moves 25 along the new heading, so ten steps turn
                    // 270° in all; the first step moves about +22.3 in x and +11.3 in y.
                    for (var k = 0; k < 10; k++)
                    {
                        esas(x3, y3, 0, a3, white);
                        a3 -= math.pi * 2 * 0.75f / 10;
                        x3 += math.sin(a3) * 25;
                        y3 += math.cos(a3) * 25;
                    }
                    pf(300, 550, math.pi * 0.5f + (random.getFloat() < 0.5f ? 1 : 0) * math.pi);
                } // level 2
                #endregion

                #region level 3 - full + hook
                else if (currentLevel == 3)
                {
                    title(new[] { "I'm fuller than full and the danger keeps growing.", "I'll take all their bait, but then I'll get going..." });
                    // A seven-entry pool matches seven columns 75 apart from 75 to 525, this time
                    // including x = 300.
                    var y_s = range(7);
                    for (var i = 0; i < 7; i++)
                    {
                        float x = 75 + 75 * i;
                        var j = (int)(random.getFloat() * y_s.Count());
                        var y = 75f;
                        var z = 0f;
                        var scale = (y_s[j] + 1) * 0.05f;
                        y_s.RemoveAt(j);
                        var a = random.getFloat() * math.pi * 2;
                        var a2 = (random.getFloat() - 0.5f) * 0.75f;
                        var ao = a2;
                        var fr_x = x;
                        var fr_y = y;
                        var fr_a = a;
                        fb(x, y, z, scale, pinkish, i);
                        for (var k = 0; k < 2; k++)
                        {
                            a2 += (random.getFloat() - 0.5f) * 0.2f;
                            a += a2;
                            x += math.sin(a) * 17;
                            y += math.cos(a) * 17;
                            fb(x, y, z, scale, ca(pinkish, new Vector3(-1, -1, -1), 0.3f - k % 2 * 0.3f), i);
                        }
                        for (var k = 0; k < 2; k++)
                        {
                            ao += (random.getFloat() - 0.5f) * 0.2f;
                            fr_a -= ao;
                            fr_x -= math.sin(fr_a) * 17;
                            fr_y -= math.cos(fr_a) * 17;
                            fb(fr_x, fr_y, z, scale, ca(pinkish, new Vector3(-1, -1, -1), 0.3f - k % 2 * 0.3f), i);
                        }
                    }
                    float x2 = 300;
                    float y2 = 0;
                    // hook_a is π/2 or 3π/2 by coin flip and is shared by every ere call in this
                    // line, with b fixed at 0.01.
                    var hook_a = math.pi * 0.5f + (random.getFloat() < 0.5f ? 1 : 0) * math.pi;
                    var b = 0.01f;
                    for (var i = 0; i < 9; i++)
                    {
                        // i_v runs from 0 to 1 over the nine straight pieces, so the third
                        // argument grows from 100 to 150 and then holds at 150. The y argument is
                        // offset by −50, the same as the fourth argument.
                        var i_v = i / 8f;
                        ere(
                         x2, y2 - 50, 100 + 50 * i_v, 50, 0, 0, b, hook_a, math.pi * 0.5f,
                         new Vector3(1, 0.8f, 0.5f));
                        y2 += 30;
                    }
                    for (var i = 0; i < 3; i++)
                    {
                        ere(
                         x2, y2 - 50, 150, 50, 0, 0, b, hook_a, math.pi * 0.5f,
                         white);
                        y2 += 25;
                    }
                    // The position follows the same 27° turns as level 2's curve, while each ere
                    // call still receives hook_a rather than a3.
                    var a3 = math.pi * 0.5f;
                    for (var i = 0; i < 10; i++)
                    {
                        ere(
                         x2, y2 - 50, 150, 50, 0, 0, b, hook_a, math.pi * 0.5f,
                         white);
                        a3 -= math.pi * 2 * 0.75f / 10;
                        x2 += math.sin(a3) * 25;
                        y2 += math.cos(a3) * 25;
                        pf(300, 550, math.pi * 0.5f + (random.getFloat() < 0.5f ? 1 : 0) * math.pi);
                    }
                } // level 3
                #endregion

                #region levels 4-5
                else
                {
                    title(new[] { "...to bed, where my head will be rested upstream", "in a nice quiet river. I'll sleep and I'll dream." });
                    var worm_ys = range(7);
                    for (var i = 0; i < 7; i++)
                    {
                        float x = 75 + 75 * i;
                        var j = (int)(random.getFloat() * worm_ys.Count());
                        var y = 75f;
                        var z = 0f;
                        var scale = (worm_ys[j] + 1) * 0.05f;
                        worm_ys.RemoveAt(j);
                        var a = random.getFloat() * math.pi * 2;
                        var a2 = (random.getFloat() - 0.5f) * 0.75f;
                        var ao = a2;
                        var fr_x = x;
                        var fr_y = y;
                        var fr_a = a;
                        fb(x, y, z, scale, pinkish, i);
                        for (var k = 0; k < 2; k++)
                        {
                            a2 += (random.getFloat() - 0.5f) * 0.2f;
                            a += a2;
                            x += math.sin(a) * 17;
                            y += math.cos(a) * 17;
                            fb(x, y, z, scale, ca(pinkish, new Vector3(-1, -1, -1), 0.3f - k % 2 * 0.3f), i);
                        }
                        for (var k = 0; k < 2; k++)
                        {
                            ao += (random.getFloat() - 0.5f) * 0.2f;
                            fr_a -= ao;
                            fr_x -= math.sin(fr_a) * 17;
                            fr_y -= math.cos(fr_a) * 17;
                            fb(fr_x, fr_y, z, scale, ca(pinkish, new Vector3(-1, -1, -1), 0.3f - k % 2 * 0.3f), i);
                        }
                    }
                    // Three lines sit at x = 100, 300 and 500. Each has its own a2 of 0, 2π/3 or
                    // 4π/3 and its own b of 0.002 plus 0.003 times a random float.
                    for (var j = 0; j < 3; j++)
                    {
                        float x2 = 100 + 200 * j;
                        float y2 = 0;
                        var a2 = math.pi * 2 / 3 * j;
                        var b = 0.002f + random.getFloat() * 0.003f;
                        for (var i = 0; i < 9; i++)
                        {
                            // Here the third argument grows from 0 to 50, and the y argument is
                            // offset by −400 to match the fourth argument of 400.
                            var i_v = i / 8f;
                            ere(
                             x2, y2 - 400, 50 * i_v, 400, 0, 0, b, a2, math.pi * 0.5f,
                             new Vector3(1, 0.8f, 0.5f));
                            y2 += 30;
                        }
                        for (var i = 0; i < 3; i++)
                        {
                            ere(
                             x2, y2 - 400, 50, 400, 0, 0, b, a2, math.pi * 0.5f,
                             white);
                            y2 += 25;
                        }
                        // a3 is declared inside the j loop, so it restarts at π/2 for each of the
                        // three lines.
                        var a3 = math.pi * 0.5f;
                        for (var i = 0; i < 10; i++)
                        {
                            ere(
                             x2, y2 - 400, 50, 400, 0, 0, b, a2, math.pi * 0.5f,
                             white);
                            a3 -= math.pi * 2 * 0.75f / 10;
                            x2 += math.sin(a3) * 25;
                            y2 += math.cos(a3) * 25;
                        }
                    }
                    pf(300, 550, math.pi * 0.5f + (random.getFloat() < 0.5f ? 1 : 0) * math.pi);
                } // levels4-5
                #endregion
            }

            /// <summary>
            /// Lays out the pond zone as rings around (300, 300), each built from pairs of fce
            /// calls set π apart. The fifth fce argument changes size and sign from level to level.
            /// Levels 2 and 3 add six random-walk chains that start 450 from the centre, and the
            /// last branch adds one 15-step chain anchored at the centre. pf gets (300, 550) and π
            /// on levels 0 and 1, and (300, 300) with a random angle otherwise.
            /// </summary>
            public static void whirlpool()
            {
                board.targetBoardColour = cf(new Vector3(0.01f, 0.11f, 0.11f));
                board.targetBoardColourize = cf(new Vector3(0.35f, 0.65f, 0.35f));

                zone(new[] { "Whirligig Pond", "DANGER!" });
                tune("KoolKats");

                #region level 0 - init
                if (currentLevel == 0)
                {
                    title(new[] { "Hmm...", "What do these ripples mean?" });
                    for (var i = 4; i < 8; i++)
                    {
                        // Radius grows with the square of i/7: i = 4 to 7 give about 88.2, 137.8,
                        // 198.4 and 270, and a is each ring's random starting angle.
                        var r = pow(i / 7f, 2) * 270;
                        var a = random.getFloat() * math.pi * 2;
                        // count = 2 + floor(r/30) is at least 2, so count − 1 below is never zero;
                        // these rings get 4, 6, 8 and 11 pieces.
                        for (int count = 2 + (int)(r / 30f), a_i = 0; a_i < count; a_i++)
                        {
                            // Pieces spread evenly by a_i/count over an arc of 0.3π that starts at
                            // a.
                            var a2 = a + a_i / (float)count * math.pi * 0.3f;
                            // The weight 1 − |1 − 2·a_i/(count − 1)| is a tent: 0 at both ends of
                            // the arc and highest in the middle. With count = 4 it gives 0, 0.667,
                            // 0.667, 0.
                            var scale = cl(new Vector3(0.50f, 1.00f, 0.50f), white, 1 - abs(1 - a_i / (float)(count - 1) * 2));
                            // Odd pieces sit 10 further out, so each arc zigzags between r and r +
                            // 10.
                            var radius = r + a_i % 2 * 10;
                            // (1 − (r/300)^0.05)·0.02 shrinks as r grows: about 0.00119 at r ≈
                            // 88.2 and 0.000105 at r = 270. Each piece is placed twice, the second
                            // copy π further round, and the pair gets indices 2i and 2i + 1.
                            fce(300, 300, radius, radius, (1 - pow(r / 300, 0.05f)) * 0.02f, a2, scale, 2 * i);
                            fce(300, 300, radius, radius, (1 - pow(r / 300, 0.05f)) * 0.02f, a2 + math.pi, scale, 2 * i + 1);
                        }
                    }
                    pf(300, 550, math.pi);
                } // level 0
                #endregion

                #region level 1 - tiny whirlpool
                else if (currentLevel == 1)
                {
                    title(new[] { "WHEE! It's a whirlpool, all spinning around.", "I'm glad I'm a fish 'cos I cannot be drowned..." });
                    for (var i = 1; i < 5; i++)
                    {
                        // Rings i = 1 to 4 give r = 16.875, 67.5, 151.875 and 270, with 2, 4, 7
                        // and 11 pieces. The innermost ring has only its two end pieces, both with
                        // tent weight 0.
                        var r = pow(i / 4f, 2) * 270;
                        var a = random.getFloat() * math.pi * 2;
                        for (int count = 2 + (int)(r / 30f), a_i = 0; a_i < count; a_i++)
                        {
                            var a2 = a + a_i / (float)count * math.pi * 0.3f;
                            var scale = cl(new Vector3(0.50f, 1.00f, 0.50f), white, 1 - abs(1 - a_i / (float)(count - 1) * 2));
                            var radius = r + a_i % 2 * 10;
                            // The same falloff is scaled by −0.5 and shifted by −0.001, giving
                            // about −0.068 at r = 16.875 and −0.0036 at r = 270. The magnitude
                            // stays at least 0.001 for r up to 300.
                            fce(300, 300, radius, radius, (1 - pow(r / 300, 0.05f)) * -0.5f - 0.001f, a2, scale, 2 * i);
                            fce(300, 300, radius, radius, (1 - pow(r / 300, 0.05f)) * -0.5f - 0.001f, a2 + math.pi, scale, 2 * i + 1);
                        }
                    }
                    pf(300, 550, math.pi);
                } // level 1
                #endregion

                #region level 2 - tiny whirlpool + little tree
                else if (currentLevel == 2)
                {
                    title(new[] { "...but I can run aground, so beware of that tree", "and it's sticks that are straining to shish-kebab me." });
                    float a;
                    for (var i = 1; i < 5; i++)
                    {
                        var r = pow(i / 4f, 2) * 270;
                        a = random.getFloat() * math.pi * 2;
                        // r / 30d divides as double before truncating, which yields the same
                        // counts as the float form for these radii.
                        for (int count = 2 + (int)(r / 30d), a_i = 0; a_i < count; a_i++)
                        {
                            var a2 = a + a_i / (float)count * math.pi * 0.3f;
                            var scale = cl(new Vector3(0.50f, 1.00f, 0.50f), white, 1 - abs(1 - a_i / (float)(count - 1) * 2));
                            var radius = r + a_i % 2 * 10;
                            // The sign is positive again: ×0.05 plus 0.002, about 0.0087 at r =
                            // 16.875.
                            fce(300, 300, radius, radius, (1 - pow(r / 300, 0.05f)) * 0.05f + 0.002f, a2, scale, 2 * i);
                            fce(300, 300, radius, radius, (1 - pow(r / 300, 0.05f)) * 0.05f + 0.002f, a2 + math.pi, scale, 2 * i + 1);
                        }
                    }
                    // a1 is a random float times 2, used directly as a starting angle in radians.
                    var a1 = random.getFloat() * 2;
                    for (var j = 0; j < 6; j++)
                    {
                        // j/3·2π gives 0, 2π/3, 4π/3, 2π, 8π/3 and 10π/3, so chains j and j + 3
                        // start at the same point. The six chains leave from three points.
                        a = a1 + j / 3f * math.pi * 2;
                        // The start is 300 − 450·(sin a, cos a) while each step adds 30·(sin a,
                        // cos a), so the first step heads back toward (300, 300). Ten straight
                        // steps would cover 300 and stop 150 short of it.
                        var x2 = 300 - math.sin(a) * 450;
                        var y2 = 300 - math.cos(a) * 450;
                        for (var k = 0; k < 10; k++)
                        {
                            // Each step turns by up to ±0.5 and the turns accumulate, so the
                            // heading drifts along the chain.
                            a += (random.getFloat() * 2 - 1) * 0.5f;
                            x2 += math.sin(a) * 30;
                            y2 += math.cos(a) * 30;
                            // The weight is the square of a random float, halved, so squaring
                            // pulls it toward 0.
                            var horScale = cl(new Vector3(1.00f, 0.80f, 0.50f), new Vector3(0.50f, 1.00f, 0.50f), pow(random.getFloat(), 2) * 0.5f);
                            esas(x2, y2, 0, a, horScale);
                        }
                    }
                    a = random.getFloat() * math.pi * 2;
                    pf(300, 300, a);
                }
                else if (currentLevel == 3)
                {
                    title(new[] { "Faster it goes! There must be a flood.", "The branches are bouncing around in the mud." });
                    float a;
                    for (var i = 1; i < 5; i++)
                    {
                        var r = pow(i / 4f, 2) * 270;
                        a = random.getFloat() * math.pi * 2;
                        for (int count = 2 + (int)(r / 30f), a_i = 0; a_i < count; a_i++)
                        {
                            var a2 = a + a_i / (float)count * math.pi * 0.3f;
                            var scale = cl(new Vector3(0.50f, 1.00f, 0.50f), white, 1f - abs(1f - a_i / (float)(count - 1) * 2));
                            var radius = r + a_i % 2 * 10;
                            // The factor is ×0.7 plus 0.005, about 0.099 at r = 16.875.
                            fce(300, 300, radius, radius, (1f - pow(r / 300, 0.05f)) * 0.7f + 0.005f, a2, scale, 2 * i);
                            fce(300, 300, radius, radius, (1f - pow(r / 300, 0.05f)) * 0.7f + 0.005f, a2 + math.pi, scale, 2 * i + 1);
                        }
                    }
                    var a1 = random.getFloat() * 2 * math.pi;
                    for (var j = 0; j < 6; j++)
                    {
                        a = a1 + j / 3f * math.pi * 2;
                        var x2 = 300 - math.sin(a) * 450;
                        var y2 = 300 - math.cos(a) * 450;
                        // x0 and y0 keep each chain's start point, and every ere call in the loop
                        // is anchored there.
                        var x0 = x2;
                        var y0 = y2;
                        for (var k = 0; k < 10; k++)
                        {
                            a += (random.getFloat() * 2 - 1) * 0.5f;
                            x2 += math.sin(a) * 30;
                            y2 += math.cos(a) * 30;
                            var horScale = cl(new Vector3(1, 0.8f, 0.5f), new Vector3(0.5f, 1, 0.5f), pow(random.getFloat(), 2) * 0.5f);
                            // len and rot_x run from the start to the current point, so each call
                            // spans from the anchor to the k-th point; a straight first step gives
                            // len = 30.
                            var len = length(x2 - x0, y2 - y0);
                            var rot_x = vToA(x2 - x0, y2 - y0, 0);
                            ere(x0, y0, len, len, 0, rot_x, 0.03f, a, 0.15f, horScale);
                        }
                    }
                    a = random.getFloat() * math.pi * 2;
                    pf(300, 300, a);
                }

                else
                {
                    title(new[] { "*CRACKITTY-SPLASH* Hey, what hit my fin?", "The tree's lost its ground and it's all fallen in!" });
                    for (var i = 1; i < 5; i++)
                    {
                        var whirlpool_r = pow(i / 4f, 2) * 270;
                        var whirlpool_a = random.getFloat() * math.pi * 2;
                        for (int count = 2 + (int)(whirlpool_r / 30f), a_i = 0; a_i < count; a_i++)
                        {
                            var whirlpool_a2 = whirlpool_a + a_i / (float)count * math.pi * 0.3f;
                            var scale = cl(new Vector3(0.5f, 1, 0.5f), white, 1 - abs(1 - a_i / (float)(count - 1) * 2));
                            var radius = whirlpool_r + a_i % 2 * 10;
                            // This is the negative of level 3's value: about −0.099 at r = 16.875
                            // and −0.0087 at r = 270.
                            fce(300, 300, radius, radius, (1 - pow(whirlpool_r / 300, 0.05f)) * -0.7f - 0.005f, whirlpool_a2, scale, 2 * i);
                            fce(300, 300, radius, radius, (1 - pow(whirlpool_r / 300, 0.05f)) * -0.7f - 0.005f, whirlpool_a2 + math.pi, scale, 2 * i + 1);
                        }
                    }
                    var a = random.getFloat() * 2 * math.pi;
                    // A single chain starts at a random point 450 from the centre, and tree_a
                    // keeps that starting heading.
                    var tree_a = a;
                    var x2 = 300 - math.sin(a) * 450;
                    var y2 = 300 - math.cos(a) * 450;
                    for (var k = 0; k < 15; k++)
                    {
                        // Each step's heading is drawn afresh within ±1 radian of tree_a instead
                        // of accumulating, so the chain keeps a general direction toward the
                        // centre. Fifteen straight steps would cover the full 450.
                        a = tree_a + (random.getFloat() * 2 - 1) * 1f;
                        x2 += math.sin(a) * 30;
                        y2 += math.cos(a) * 30;
                        var horScale = cl(new Vector3(1, 0.8f, 0.5f), new Vector3(0.5f, 1, 0.5f), pow(random.getFloat(), 2) * 0.5f);
                        // Length and angle are measured from (300, 300), and ece is anchored there
                        // with −0.005, so every call spans from the centre to the k-th point.
                        var len = length(x2 - 300, y2 - 300);
                        var rot_x = vToA(x2 - 300, y2 - 300, 0);
                        ece(300, 300, len, len, -0.005f, rot_x, horScale);
                    }
                    // pf gets the centre and a fresh random full-circle angle, as in levels 2 and
                    // 3.
                    a = random.getFloat() * math.pi * 2;
                    pf(300, 300, a);
                }
                #endregion
            }
        }
    }
}
