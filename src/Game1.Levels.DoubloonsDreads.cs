/*
 * Sets up two themed stages, doubloons and dreads, that each pick a layout by the shared
 * currentLevel value and build it from the shared random source. Each method first sets the board
 * colour targets and calls zone and tune, then runs one branch that calls title and places groups
 * of objects. A group is usually four calls set a quarter turn apart on a radius-15 circle, and
 * every call in a group gets the same trailing integer. Each branch of doubloons, and each of the
 * five branches of dreads, ends with a pf call. iToC supplies the three-way cycling colours that
 * dreads uses.
 */
using Microsoft.Xna.Framework;

namespace FishieFishie
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        partial class levels
        {
            /// <summary>
            /// Any currentLevel other than 0 to 3 falls through to the last branch, so values of 4
            /// or more and negative values all get the three heaving chests.
            /// </summary>
            public static void doubloons()
            {
                // The target colour is given black, while the colourize target is given pure blue.
                board.targetBoardColour = cf(black);
                board.targetBoardColourize = cf(new Vector3(0, 0, 1));

                zone(new string[] { "Shipwreck Reef", "(It's a secret. Shh!)" });
                tune("SanchoPanzaGetsALatte");
                if (currentLevel == 0)
                {
                    title(new string[] { "What's that sparkle, down below?", "That twinkly, twonkly, golden show?" });
                    // Five clusters, each with four calls that share the cluster index i as their
                    // trailing argument.
                    for (int i = 0; i < 5; i++)
                    {
                        // A yellow base is blended toward white by a random amount scaled by 0.5,
                        // and the next line blends that result a fixed 0.25 toward blue.
                        Vector3 col = cl(new Vector3(1, 1, 0), white, random.getFloat() * 0.5f);
                        col = cl(col, new Vector3(0, 0, 1), 0.25f);

                        // chestOffset turns the whole four-point ring by a random angle, so the
                        // clusters do not all line up the same way.
                        float chestOffset = random.getFloat() * math.pi * 2;
                        // Cluster centres are an offset of 50 plus a scaled random draw. A draw of
                        // 0.5 on both axes puts the centre at (300, 300).
                        float xo = random.getFloat() * 500 + 50;
                        float yo = random.getFloat() * 500 + 50;
                        float rad = 15;

                        for (int p = 0; p < 4; p++)
                        {
                            // For p = 0..3 the angle steps 0, π/2, π and 3π/2, plus chestOffset,
                            // so the four points sit evenly on a circle of radius rad around (xo,
                            // yo).
                            float pAngle = p / 4.0f * math.pi * 2 + chestOffset;
                            // The blend amount -cos(pAngle) * 0.3 ranges from -0.3 to +0.3. At
                            // pAngle 0 it is -0.3 and at π it is +0.3, so the four points of one
                            // cluster get different shades.
                            Vector3 col2 = ca(col, new Vector3(1, 1, 1), -math.cos(pAngle) * 0.3f);

                            // The angle argument is pAngle plus a quarter turn, which is
                            // perpendicular to that point's radial direction.
                            fsas(xo + math.sin(pAngle) * rad, yo + math.cos(pAngle) * rad, 0, pAngle + math.pi * 0.5f, col2, i);
                        }

                    }

                    // The pf call gets a random position offset by 100 on each axis and a random
                    // angle in the range of math.pi * 2.
                    pf(random.getFloat() * 400 + 100, random.getFloat() * 400 + 100, random.getFloat() * math.pi * 2);
                }
                else if (currentLevel == 1)
                {
                    title(new string[] { "What's that sparkle, down below?", "That twinkly, twonkly, golden show?" });
                    // Fifteen clusters, placed closer to the middle than in level 0: offset 150
                    // with a draw scaled by 300.
                    for (int i = 0; i < 15; i++)
                    {
                        Vector3 col = cl(new Vector3(1, 1, 0), white, random.getFloat() * 0.5f);

                        float chestOffset = random.getFloat() * math.pi * 2;
                        float xo = random.getFloat() * 300 + 150;
                        float yo = random.getFloat() * 300 + 150;
                        float rad = 15;

                        // direction comes from vToA applied to the vector from the cluster centre
                        // to (300, 300), so it depends on which side of the middle the cluster
                        // lies.
                        float direction = vToA(300 - xo, 300 - yo, 0);
                        // xForce is +0.015 for clusters left of x = 300 and -0.015 otherwise. The
                        // angle passed below is shifted by -xForce * 50, which is ∓0.75, giving
                        // the two halves opposite skews.
                        float xForce = (xo < 300 ? 1 : 0) * 0.03f - 0.015f;

                        for (int p = 0; p < 4; p++)
                        {
                            float pAngle = p / 4.0f * math.pi * 2 + chestOffset;
                            Vector3 col2 = ca(col, new Vector3(1, 1, 1), -math.cos(pAngle) * 0.3f);
                            
                            // Every fce call gets 100 for both its third and fourth arguments.
                            // xForce and the shifted direction are the same for all four points of
                            // a cluster.
                            fce(xo + math.sin(pAngle) * rad, yo + math.cos(pAngle) * rad, 100, 100, xForce, direction - xForce * 50, col2, i);
                        }

                    }

                    // The pf call gets fixed values: (300, 550) with angle math.pi.
                    pf(300, 550, math.pi);

                }
                else if (currentLevel == 2)
                {
                    title(new string[] { "It's gold doubloons in chests. How kitsch.", "Forget that though. I'm rich! I'm rich!" });

                    // Three chests. For c = 0, 1, 2, xo is 100, 300 and 500.
                    for (int c = 0; c < 3; c++)
                    {
                        float num = random.getFloat();
                        float xo = 300 + (c - 1) * 200;
                        float yo = 450 + random.getFloat() * 75;
                        // angleo tilts each chest by up to ±0.1π, from a draw mapped to -1..1.
                        float angleo = (random.getFloat() * 2 - 1) * math.pi * 0.1f;
                        float rad = 15;

                        for (int i = 0; i < 6; i++)
                        {
                            // The offsets given to rv are horizontal jitter of (draw - 0.5) * 45,
                            // which is within ±22.5 for draws in 0..1, and a row step of -15 per
                            // i. Six rows therefore run from 0 to -75 along the negative y side,
                            // tilted by angleo.
                            Vector2 v = rv((random.getFloat() - 0.5f) * rad * 3, -i * rad, angleo);
                            // Each row gets one random yellow-white base, and each of its four
                            // points is then shaded by angle.
                            Vector3 col = cl(new Vector3(1, 1, 0), white, random.getFloat() * 0.5f);

                            for (int p = 0; p < 4; p++)
                            {
                                // Here the ring is turned by angleo rather than by a random
                                // offset, so the points in every row of a chest share the same
                                // orientation.
                                float pAngle = p / 4.0f * math.pi * 2 + angleo;
                                Vector3 col2 = ca(col, white, -math.cos(pAngle) * 0.3f);
                                // The third argument is 0.01 here, where level 0 passed 0. The
                                // trailing argument is the chest index c, so all 24 calls for one
                                // chest share it.
                                fsas(xo + v.X + math.sin(pAngle) * rad, yo + v.Y + math.cos(pAngle) * rad, 0.01f, pAngle + math.pi * 0.5f, col2, c);

                            }
                        }

                        // The chest outline uses a larger unit of 20. The seven offsets, in units,
                        // are (-3,-1), (-2.5,1), (-2,2.5), (0,2.5), (2,2.5), (3,-1) and (2.5,1),
                        // forming a U whose open side faces the negative y offsets where the coin
                        // rows stack.
                        rad = 20;
                        Vector2 byv = rv(-3 * rad, -1 * rad, angleo);
                        // For example, (-3,-1) units becomes (-60,-20) before rv applies angleo.
                        // Every outline piece gets the same angle, angleo + π/2, and the same
                        // brown colour.
                        esas(xo + byv.X, yo + byv.Y, 0, angleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(-2.5f * rad, 1 * rad, angleo);
                        esas(xo + byv.X, yo + byv.Y, 0, angleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(-2 * rad, 2.5f * rad, angleo);
                        esas(xo + byv.X, yo + byv.Y, 0, angleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(0 * rad, 2.5f * rad, angleo);
                        esas(xo + byv.X, yo + byv.Y, 0, angleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(2 * rad, 2.5f * rad, angleo);
                        esas(xo + byv.X, yo + byv.Y, 0, angleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(3 * rad, -1 * rad, angleo);
                        esas(xo + byv.X, yo + byv.Y, 0, angleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(2.5f * rad, 1 * rad, angleo);
                        esas(xo + byv.X, yo + byv.Y, 0, angleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));

                    }

                    // The pf call gets fixed values: (300, 100) with angle 0.
                    pf(300, 100, 0);

                }
                else if (currentLevel == 3)
                {
                    title(new string[] { "Snap! This chest is like a trap.", "There's gold untold within its lap."});

                    // A single chest is placed at x = 300, with a random y from 450 and a random
                    // tilt of up to ±0.1π, as in level 2.
                    float cxo = 300;
                    float cyo = 450 + random.getFloat() * 75;
                    float cangleo = (random.getFloat() * 2 - 1) * math.pi * 0.1f;
                    // cangleboMult is passed both to the arm calls and to the lid calls below, so
                    // the coins and the lid get the same value.
                    float cangleboMult = 0.01f;
                    float rad2 = 15;

                    // Twelve arms. Odd i get a negative spread and zo = 0. Even i keep a positive
                    // spread, get zo = π and have armAngle negated. This alternates the arms
                    // between the two sides with mirrored angles.
                    for (int i = 0; i < 12; i++)
                    {
                        // armSpread is 100 plus a draw scaled by 150, and armAngle is π/4 plus a
                        // draw scaled by π/4. A draw of 0.5 gives 175 and 3π/8.
                        float armSpread = random.getFloat() * 150 + 100;
                        float armAngle = random.getFloat() * math.pi * 0.25f + math.pi * 0.25f;
                        float zo = 0;
                        if (i % 2 != 0)
                        {
                            armSpread = -armSpread;
                            zo = 0;
                        }
                        else
                        {
                            zo = math.pi;
                            armAngle = -armAngle;
                        }

                        // armPos2 is produced by rv from an offset of armSpread along x with zero
                        // y, at the chest tilt cangleo.
                        Vector2 armPos2 = rv(armSpread, 0, cangleo);

                        Vector3 bdcol = cl(new Vector3(1, 1, 0), white, random.getFloat() * 0.5f);
                        float f = random.getFloat() * math.pi * 2;

                        for (int p = 0; p < 4; p++)
                        {
                            float dangle = p / 4.0f * math.pi * 2 + f;
                            Vector3 col = ca(bdcol, new Vector3(1, 1, 1), -math.cos(dangle) * 0.3f);

                            // armSpread, which is negative for odd i, goes into both the third and
                            // fourth arguments. The angle argument adds zo, vToA of the arm offset
                            // and half of armAngle, and half of armAngle is also passed again
                            // further along the argument list.
                            fre(armPos2.X + cxo + math.sin(dangle) * rad2, armPos2.Y + cyo + math.cos(dangle) * rad2, armSpread, armSpread, 0, zo + vToA(armPos2.X, armPos2.Y, 0) + armAngle * 0.5f, cangleboMult, 0, armAngle * 0.5f, col, i);

                        }

                    }

                    // The chest body reuses the seven-point U outline from level 2 with a unit of
                    // 20, here called boxWidth.
                    float boxWidth = 20;


                    Vector2 fbc2 = rv(-3 * boxWidth, -1 * boxWidth, cangleo);
                    esas(cxo + fbc2.X, cyo + fbc2.Y, 0, cangleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    fbc2 = rv(-2.5f * boxWidth, 1 * boxWidth, cangleo);
                    esas(cxo + fbc2.X, cyo + fbc2.Y, 0, cangleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    fbc2 = rv(-2 * boxWidth, 2.5f * boxWidth, cangleo);
                    esas(cxo + fbc2.X, cyo + fbc2.Y, 0, cangleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    fbc2 = rv(0 * boxWidth, 2.5f * boxWidth, cangleo);
                    esas(cxo + fbc2.X, cyo + fbc2.Y, 0, cangleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    fbc2 = rv(2 * boxWidth, 2.5f * boxWidth, cangleo);
                    esas(cxo + fbc2.X, cyo + fbc2.Y, 0, cangleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    fbc2 = rv(3 * boxWidth, -1 * boxWidth, cangleo);
                    esas(cxo + fbc2.X, cyo + fbc2.Y, 0, cangleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    fbc2 = rv(2.5f * boxWidth, 1 * boxWidth, cangleo);
                    esas(cxo + fbc2.X, cyo + fbc2.Y, 0, cangleo + math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));

                    // cbc1 is one fixed anchor, at (-3.5, -1.75) boxWidths before rv. Each of the
                    // seven ere calls below starts there and is given the length and vToA angle
                    // (plus π/2) of the line from cbc1 to a different point of the lid.
                    Vector2 cbc1 = rv(-3.5f * boxWidth, -1.75f * boxWidth, cangleo);
                    Vector2 cbc2 = rv(-3 * boxWidth, -2.5f * boxWidth, cangleo);
                    // lidLength is recomputed for every target point, so each of the seven calls
                    // gets its own length.
                    float lidLength = length(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y);
                    ere(cxo + cbc1.X, cyo + cbc1.Y, lidLength, lidLength, 0, vToA(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y, 0) + math.pi * 0.5f, cangleboMult, 0, math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    // The targets move across the top, through (-3,-2.5), (-1,-2.5), (1,-2.5) and
                    // (3,-2.5), and then up through (-2,-3.5), (0,-4) and (2,-3.5), all in
                    // boxWidth units.
                    cbc2 = rv(-1 * boxWidth, -2.5f * boxWidth, cangleo);
                    lidLength = length(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y);
                    ere(cxo + cbc1.X, cyo + cbc1.Y, lidLength, lidLength, 0, vToA(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y, 0) + math.pi * 0.5f, cangleboMult, 0, math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    cbc2 = rv(1 * boxWidth, -2.5f * boxWidth, cangleo);
                    lidLength = length(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y);
                    ere(cxo + cbc1.X, cyo + cbc1.Y, lidLength, lidLength, 0, vToA(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y, 0) + math.pi * 0.5f, cangleboMult, 0, math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    cbc2 = rv(3 * boxWidth, -2.5f * boxWidth, cangleo);
                    lidLength = length(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y);
                    ere(cxo + cbc1.X, cyo + cbc1.Y, lidLength, lidLength, 0, vToA(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y, 0) + math.pi * 0.5f, cangleboMult, 0, math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    cbc2 = rv(-2 * boxWidth, -3.5f * boxWidth, cangleo);
                    lidLength = length(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y);
                    ere(cxo + cbc1.X, cyo + cbc1.Y, lidLength, lidLength, 0, vToA(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y, 0) + math.pi * 0.5f, cangleboMult, 0, math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    cbc2 = rv(0 * boxWidth, -4 * boxWidth, cangleo);
                    lidLength = length(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y);
                    ere(cxo + cbc1.X, cyo + cbc1.Y, lidLength, lidLength, 0, vToA(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y, 0) + math.pi * 0.5f, cangleboMult, 0, math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));
                    cbc2 = rv(2 * boxWidth, -3.5f * boxWidth, cangleo);
                    lidLength = length(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y);
                    ere(cxo + cbc1.X, cyo + cbc1.Y, lidLength, lidLength, 0, vToA(cbc2.X - cbc1.X, cbc2.Y - cbc1.Y, 0) + math.pi * 0.5f, cangleboMult, 0, math.pi * 0.5f, new Vector3(0.7f, 0.5f, 0.3f));


                    // The pf call gets the same fixed values as in level 2.
                    pf(300, 100, 0);

                }
                else
                {
                    title(new string[] { "The final chests, they heave about.", "I'll leave, but first I'll clean them out."});


                    for (int c = 0; c < 3; c++)
                    {
                        float num = random.getFloat();
                        // Three chests. For c = 0, 1, 2, xo is 150, 300 and 450, and y starts
                        // higher at 350.
                        float xo = 300 + (c - 1) * 150;
                        float yo = 350 + random.getFloat() * 75;
                        float angleo = (random.getFloat() * 2 - 1) * math.pi * 0.1f;
                        float rad = 15;

                        // awayMult is +0.01 when the draw is below 0.5 and -0.01 otherwise. It is
                        // shared by every coin and outline piece of the chest.
                        float awayMult = (random.getFloat() < 0.5f ? 1 : 0) * 0.02f - 0.01f;
                        // moveAngle is the draw times 2, with no factor of math.pi.
                        float moveAngle = random.getFloat() * 2;
                        // s2width of 25 and s2height of 75 are passed to both the coin fce calls
                        // and the outline ece calls, so coins and chest get the same pair of
                        // values.
                        float s2width = 25;
                        float s2height = 75;
                        for (int i = 0; i < 6; i++)
                        {
                            Vector2 v = rv((random.getFloat() - 0.5f) * rad * 3, -i * rad, angleo);
                            Vector3 col = cl(new Vector3(1, 1, 0), white, random.getFloat() * 0.5f);

                            for (int p = 0; p < 4; p++)
                            {
                                float pAngle = p / 4.0f * math.pi * 2 + angleo;
                                Vector3 col2 = ca(col, new Vector3(1, 1, 1), -math.cos(pAngle) * 0.3f);

                                // The angle argument is moveAngle - awayMult * i * 20. For
                                // awayMult 0.01 and row i = 5, that is moveAngle - 1.0, so higher
                                // rows get a larger shift away from the chest's angle.
                                fce(xo + v.X + math.sin(pAngle) * rad, yo + v.Y + math.cos(pAngle) * rad, s2width, s2height, awayMult, moveAngle - awayMult * i * 20, col2, c);

                            }

                        }
                        rad = 20;
                        Vector2 byv = rv(-3 * rad, -1 * rad, angleo);
                        // The outline pieces get moveAngle unshifted, so the chest outline matches
                        // row 0 of its coins.
                        ece(xo + byv.X, yo + byv.Y, s2width, s2height, awayMult, moveAngle, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(-2.5f * rad, 1 * rad, angleo);
                        ece(xo + byv.X, yo + byv.Y, s2width, s2height, awayMult, moveAngle, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(-2 * rad, 2.5f * rad, angleo);
                        ece(xo + byv.X, yo + byv.Y, s2width, s2height, awayMult, moveAngle, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(0 * rad, 2.5f * rad, angleo);
                        ece(xo + byv.X, yo + byv.Y, s2width, s2height, awayMult, moveAngle, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(2 * rad, 2.5f * rad, angleo);
                        ece(xo + byv.X, yo + byv.Y, s2width, s2height, awayMult, moveAngle, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(3 * rad, -1 * rad, angleo);
                        ece(xo + byv.X, yo + byv.Y, s2width, s2height, awayMult, moveAngle, new Vector3(0.7f, 0.5f, 0.3f));
                        byv = rv(2.5f * rad, 1 * rad, angleo);
                        ece(xo + byv.X, yo + byv.Y, s2width, s2height, awayMult, moveAngle, new Vector3(0.7f, 0.5f, 0.3f));

                    }

                    pf(300, 100, 0);

                }
            }

            /// <summary>
            /// Chooses a base colour by i % 3, giving red for 0, yellow for 1 and anything else
            /// green, and blends it toward black by a random amount scaled by 0.5. In C#, a
            /// negative i yields a remainder of 0, -1 or -2, so negative values that are not
            /// multiples of 3 take the green branch. For example, -1 and -2 both give green.
            /// </summary>
            public static Vector3 iToC(int i)
            {
                if (i % 3 == 0)
                    return cl(new Vector3(1, 0, 0), black, random.getFloat() * 0.5f);
                else if (i % 3 == 1)
                    return cl(new Vector3(1, 1, 0), black, random.getFloat() * 0.5f);
                else
                    return cl(new Vector3(0, 1, 0), black, random.getFloat() * 0.5f);
            }

            /// <summary>
            /// Only levels 0 to 4 have branches. Any other currentLevel value gets the board
            /// colours, zone and tune but no title, objects or pf call.
            /// </summary>
            public static void dreads()
            {
                board.targetBoardColour = cf(new Vector3(0.11f, 0.0f, 0.31f));
                board.targetBoardColourize = cf(new Vector3(1, 1, 1));

                zone(new string[] { "Starfish Cove", "Celebrity Hangout" });
                tune("CheeZeeBeach");


                if (currentLevel == 0)
                {
                    title(new string[] { "I've found all these colourful beads on the floor.", "I wonder I wonder... what could they be for?" });

                    // sep is the random direction of the single line of beads in level 0.
                    float sep = random.getFloat() * math.pi * 2;

                    // i runs from -5 to 5, which is 11 spots spaced 40 apart on a line through
                    // (300, 300). At i = 5 a spot is 200 from the centre.
                    for (int i = -5; i <= 5; i++)
                    {
                        float xo = math.sin(sep) * i * 40 + 300;
                        float yo = math.cos(sep) * i * 40 + 300;
                        float single = 15;
                        for (int p = 0; p < 4; p++)
                        {
                            // iToC is called once per point, so each of the four points in a spot
                            // gets its own random darkening of the same base colour.
                            Vector3 col = iToC(i);
                            float angle = p / 4.0f * math.pi * 2;

                            // The angle argument gets an extra i * 0.1 per spot, and the eighth
                            // argument steps by i * 2π/3. Both vary along the line.
                            fre(xo, yo, single, single, 0, angle + i * 0.1f, 0.02f, i * math.pi * 2 / 3, math.pi, col, i);



                        }
                    }

                    // pf is given a point 250 from the centre at a random angle constAng, and an
                    // angle argument half a turn from constAng.
                    float constAng = random.getFloat() * math.pi * 2;

                    pf(300 + math.sin(constAng) * 250, 300 + math.cos(constAng) * 250, constAng + math.pi);
                }
                else if (currentLevel == 1)
                {
                    title(new string[] { "I've found all these colourful beads on the floor.", "I wonder I wonder... what could they be for?" });

                    float sep = random.getFloat() * math.pi * 2;
                    
                    int count = 0;

                    for (int e = 0; e < 8; e++)
                    {
                        // sep advances by π/4 before each spoke, so the first spoke is already π/4
                        // past the random start and the eighth ends a full turn on.
                        sep += (math.pi * 2) / 8;

                        for (int i = 0; i < 3; i++)
                        {
                            // count runs from 1 to 24 across the eight spokes of three beads each,
                            // and serves as the trailing argument.
                            count++;
                            float single = 15;

                            for (int p = 0; p < 4; p++)
                            {
                                Vector3 col = iToC(i);
                                float angle = p / 4.0f * math.pi * 2;

                                // All rings start within 15 of the centre. Their third and fourth
                                // arguments grow by i, taking the values 100, 140 and 180, and the
                                // eighth argument is i * -0.1.
                                fre(300 + math.sin(angle) * single, 300 + math.cos(angle) * single, i * 40 + 100, i * 40 + 100, 0, sep, 0.01f, i * -0.1f, math.pi * 0.5f, col, count);
                            }
                        }
                    }

                    float constAng = random.getFloat() * math.pi * 2;

                    pf(300 + math.sin(constAng) * 270, 300 + math.cos(constAng) * 270, constAng + math.pi);
                }
                else if (currentLevel == 2)
                {
                    title(new string[] { "Wow! Get an autograph, don't be a wuss.", "It's the famous and fabulous Dreadloctopus!" });

                    float sep = random.getFloat() * math.pi * 2;

                    int count = 0;
                    Vector3 col = new Vector3();

                    for (int e = 0; e < 8; e++)
                    {
                        sep += (math.pi * 2) / 8;

                        for (int i = 0; i < 3; i++)
                        {
                            count++;
                            // ag bends each spoke by up to ±0.1 rad, with an amount that depends
                            // on the radius r = i * 40 + 130 through sin(r * 0.03 + sep). The
                            // beads at r = 130, 170 and 210 therefore sit on a slight curve.
                            float ag = sep + math.sin((i * 40 + 130) * 0.03f + sep) * 0.1f;
                            float xo = math.sin(ag) * (i * 40 + 130) + 300;
                            float yo = math.cos(ag) * (i * 40 + 130) + 300;
                            float single = 15;

                            for (int p = 0; p < 4; p++)
                            {
                                col = iToC(i);
                                float angle = p / 4.0f * math.pi * 2;

                                fre(xo, yo, single, single, 0, angle, 0.02f, i * math.pi * 2 / 3, math.pi, col, count);
                            }
                        }

                        for (int i = 0; i < 3; i++)
                        {
                            // Three esas calls are placed at radii 30, 60 and 90. Their pink blend
                            // factors are 0.2, 0.45 and 0.7, from i / 2 * 0.5 + 0.2.
                            float single = 30 + i * 30;
                            float ag = sep + math.sin(single * 0.03f + sep) * 0.1f;
                            float xo = math.sin(ag) * (single) + 300;
                            float yo = math.cos(ag) * (single) + 300;
                            col = cl(white, new Vector3(1, 0, 1), i / (float)2 * 0.5f + 0.2f);
                            esas(xo, yo, 0, sep, col);
                        }

                        // The tip at radius 240 uses the same bend formula and reuses col, which
                        // still holds the last colour set in the loop above, with factor 0.7.
                        float lal = 240;
                        float agl = sep + math.sin(lal * 0.03f + sep) * 0.1f;
                        float xol = math.sin(agl) * (lal) + 300;
                        float yol = math.cos(agl) * (lal) + 300;
                        esas(xol, yol, 0, sep, col);
                    }

                    // After eight steps of π/4, sep equals the start plus 2π, so the spokes lie at
                    // the start plus multiples of π/4. Adding π/16 puts pf just off one of those
                    // spokes, at radius 270.
                    float constAng = sep + (math.pi * 2) / 16;

                    pf(300 + math.sin(constAng) * 270, 300 + math.cos(constAng) * 270, constAng + math.pi);
                }
                else if (currentLevel == 3)
                {
                    title(new string[] { "Shall we dance? Oh I say, your hair looks divine.", "Oh thankyou! Let's lunch. Have your people call mine." });

                    float sep = random.getFloat() * math.pi * 2;

                    int count = 0;
                    // single and base2 are shared across the loops and reset before each use.
                    float single = 15;
                    float base2 = 0;
                    Vector3 col = new Vector3();

                    for (int e = 0; e < 8; e++)
                    {
                        sep += (math.pi * 2) / 8;

                        for (int i = 0; i < 3; i++)
                        {
                            count++;
                            single = 15;
                            // base2 takes the values 130, 170 and 210 and is passed where level 2
                            // used positions. The eighth argument, base2 * -0.0025 + π/2, gives
                            // π/2 - 0.325 for 130.
                            base2 = i * 40 + 130;

                            for (int p = 0; p < 4; p++)
                            {
                                col = iToC(i);
                                float angle = p / 4.0f * math.pi * 2;
                                // The trailing argument is the spoke index e (0 to 7), not count,
                                // so all three beads on a spoke share it.
                                fre(300 + math.sin(angle) * single, 300 + math.cos(angle) * single, base2, base2, 0, sep, 0.005f, base2 * -0.0025f + math.pi * 0.5f, math.pi * 0.5f, col, e);
                            }
                        }

                        for (int i = 0; i < 3; i++)
                        {
                            base2 = 30 + i * 30;
                            col = cl(white, new Vector3(1, 0, 1), i / (float)2 * 0.5f + 0.2f);
                            // These calls are all centred at (300, 300) with base2 at 30, 60 and
                            // 90. The fourth call below, at 240, reuses the last col, whose factor
                            // is 0.7.
                            ere(300, 300, base2, base2, 0, sep, 0.005f, base2 * -0.0025f + math.pi * 0.5f, math.pi * 0.5f, col);
                        }

                        base2 = 240;
                        ere(300, 300, base2, base2, 0, sep, 0.005f, base2 * -0.0025f + math.pi * 0.5f, math.pi * 0.5f, col);
                    }

                    float constAng = sep + (math.pi * 2) / 16;

                    pf(300 + math.sin(constAng) * 270, 300 + math.cos(constAng) * 270, constAng + math.pi);
                }
                else if (currentLevel == 4)
                {
                    title(new string[] { "Your hair's come undone! Oh my, I'm so sorry.", "It's a follicle tent... I mean, tentacle folly." });

                    float sep = random.getFloat() * math.pi * 2;

                    int count = 0;
                    float base2 = 0;
                    Vector3 col = new Vector3();

                    for (int e = 0; e < 8; e++)
                    {
                        sep += (math.pi * 2) / 8;

                        for (int i = 0; i < 4; i++)
                        {
                            // Four ere calls per spoke, at 30, 60, 90 and 120. Their blend factors
                            // are 0.2, 0.45, 0.7 and 0.95, and the 0.02 and -0.005 factors are
                            // larger than those in level 3.
                            base2 = 30 + i * 30;
                            col = cl(white, new Vector3(1, 0, 1), i / (float)2 * 0.5f + 0.2f);
                            ere(300, 300, base2, base2, 0, sep, 0.02f, base2 * -0.005f + math.pi * 0.5f, math.pi * 0.5f, col);
                        }

                        count++;
                        // base2 is redrawn here as a random radius starting at 50 with a draw
                        // scaled by 100, for the single bead group on this spoke.
                        base2 = 50 + random.getFloat() * 100;
                        // The bend is small. For base2 = 100 the inner value is π/2 - 0.5 ≈ 1.071,
                        // times 0.02 is about 0.0214, and its sine times π/2 is about 0.034, so
                        // ang ≈ sep + 0.034.
                        float ang = sep + math.sin(0.02f * (base2 * -0.005f + math.pi * 0.5f)) * math.pi * 0.5f;
                        // The velocity-like arguments are sin(ang) * 2 and cos(ang) * 2, which
                        // point along the same direction as the group's offset from the centre.
                        float obspeed = 2;
                        float startAngle = math.pi * random.getFloat() * 2;
                        float step = 15;

                        for (int p = 0; p < 4; p++)
                        {
                            
                            // count runs from 1 to 8, so iToC cycles yellow, green, red and so on
                            // across the spokes, with each of the four points darkened separately.
                            col = iToC(count);
                            float angle = p / 4.0f * math.pi * 2 + startAngle;
                            
                            fb(300 + math.sin(ang) * base2 + math.sin(angle) * step, 300 + math.cos(ang) * base2 + math.cos(angle) * step, math.sin(ang) * obspeed, math.cos(ang) * obspeed, col, count);
                            
                        }

                    }

                    // As in levels 2 and 3, pf is given a point at radius 270 just off one of the
                    // spokes.
                    float constAng = sep + (math.pi * 2) / 16;

                    pf(300 + math.sin(constAng) * 270, 300 + math.cos(constAng) * 270, constAng + math.pi);
                }
            }
        }
    }
}
