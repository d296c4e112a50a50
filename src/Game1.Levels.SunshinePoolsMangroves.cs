/*
 * Builds the stages of two level zones, sunshinePools and mangroveChomp, each of which sets target
 * board colours, calls zone, tune and title, and then picks a layout by currentLevel. Every layout
 * computes positions, angles, speeds and colours around a 600-unit-wide area centred on (300, 300)
 * and passes them to the short placement helpers, with pf called last in every branch. crocPos
 * supplies the seven-point outline that the mangrove stages repeat for each crocodile group. The
 * methods keep no state of their own; they read currentLevel and random and write board fields.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace FishieFishie {
    public partial class Game1 : Game {
        partial class levels {
            static public void sunshinePools() {
                board.targetBoardColour = cf(new Vector3(0f, 0.16f, 0.49f));
                board.targetBoardColourize = cf(white);
                string[] zoneNames = { "Fishie Swim School", "New students welcome" };
                zone(zoneNames);
                tune("Comparsa");
                // Level 0 falls to the first branch; any level number above 3 reaches the final
                // else branch, so that layout is reused for every higher level.
                if (currentLevel == 0) {
                    string[] theTitle = { "Gosh,", "it sure is sunny today." };
                    title(theTitle);

                    // 80 entries: z = i / 5 makes 16 groups of five, and w steps 0, 0.2, 0.4, 0.6,
                    // 0.8 within a group. For example, i = 7 gives a = 7/80 of a full turn, z = 1,
                    // w = 0.4 and radius 150 + 40 = 190.
                    for (int i = 0; i < 80; i++) {
                        var a = i / 80f * math.pi * 2f;
                        var z = i / 5;
                        var w = (i % 5) * 0.2f;
                        // z % 2 alternates the third argument between 0 and 1 from group to group,
                        // while 1 - w shrinks from 1 to 0.2 across the five entries of a group.
                        var c2 = cl(new Vector3(1,1,0),new Vector3(1,0.5f,0),z%2);
                        c2 = ca(c2,white,1f - w);
                        fsas(300f + math.sin(a) * (150f + (100f * w)), 300f + math.cos(a) * (150f + (100f * w)), 0.02f, ((z - (w * 3))) * math.pi * 2f / 16f, c2, z);
                    }
                    pf(300f, 300f, random.getFloat()*math.pi*2);
                } else if (currentLevel == 1) {
                    string[] theTitle = { "I'm ever so hungry, please help me survive.", "It's too nice a day to stop being alive." };
                    title(theTitle);
                    // The random offset only rotates the ten evenly spaced spokes (w * 0.1 of a
                    // turn each) as a whole.
                    var offset = random.getFloat()*math.pi;
                    for (int w = 0; w < 10; w++) {
                        for (int y = 0; y < 10; y++) {
                            float x = w * 0.1f * math.pi * 2f + offset;
                            // Squaring y * 0.1 bunches the points toward the centre: z runs from 0
                            // to 0.81, so the radius z * 100 tops out at 81.
                            float z = pow(y * 0.1f, 2);
                            // Sideways scatter along the perpendicular (x + π/2) shrinks as z
                            // grows. For y = 5, z = 0.25, so the radius is 25 and j lies within
                            // ±15.
                            float j = (1 - z) * 20f * math.sin(random.getFloat()*math.pi*2);
                            var c2 = ca(new Vector3(1,0.5f,0),white,1f-z);

                            // The velocity (-sin x, -cos x) is the reverse of the spoke's outward
                            // direction (sin x, cos x), so each entry heads back through the
                            // centre.
                            fb(300f + math.sin(x) * z * 100f + math.sin(x+math.pi*0.5f) * j, 300f + math.cos(x) * z * 100f + math.cos(x+math.pi*0.5f)*j, math.sin(x)*-1, math.cos(x)*-1, c2, w);
                        }
                    }
                    var a = random.getFloat()*math.pi*2;
                    // The point sits on a circle of radius 250 at angle a, and the third argument
                    // a + π is the reverse of that angle.
                    pf(300f+math.sin(a)*250, 300f+math.cos(a)*250, a+math.pi);
                } else if (currentLevel == 2) {
                    string[] theTitle = { "The big fish are mean when they come out to play.", "They push me around if I get in their way." };
                    title(theTitle);
                    var l = random.getFloat()*math.pi*2;
                    // 60 entries in 12 groups (z = 0 to 11), one group per spoke at z / 12 of a
                    // turn, with five radial steps x from 0 to 0.8.
                    for (int w = 0; w < 60; w++) {
                        var z = w / 5;
                        var a = z / 12f * math.pi * 2f + l;
                        var x = (w % 5) * 0.2f;
                        var c2 = cl(new Vector3(1,1,0),new Vector3(1,0.5f,0),z%2);
                        c2 = ca(c2,white,1f - x);

                        // Groups 0, 4 and 8 (one spoke in four) go to esas; the other nine groups
                        // go to fsas with z as their last argument.
                        if (z % 4 != 0) {
                            fsas(300f + math.sin(a) * (150f + (100f * x)), 300f + math.cos(a) * (150f + (100f * x)), -0.05f, (x * 2), c2, z);
                        } else {
                            esas(300f + math.sin(a) * (150f + (100f * x)), 300f + math.cos(a) * (150f + (100f * x)), -0.05f, (x * 2), c2);
                        }
                    }
                    pf(300f, 300f, random.getFloat()*math.pi*2);
                } else if (currentLevel == 3) {
                    string[] theTitle = { "Your lefting and righting is guiding me great.", "Did you know that tapping will make me go straight?" };
                    title(theTitle);
                    var l = random.getFloat()*math.pi*2;
                    for (int w = 0; w < 60; w++) {
                        // Unlike level 2, each of the 60 entries gets its own angle, stepping
                        // backwards (negative) around the circle from the random start l.
                        var a = -w / 60f * math.pi * 2f+l;
                        var z = w / 5;
                        var x = (w % 5) * 0.2f;
                        var c2 = cl(new Vector3(1,1,0),new Vector3(1,0.5f,0),z%2);
                        c2 = ca(c2,white,1f - x);

                        // z % 6 == 0 sends groups 0 and 6 to ece and the remaining ten groups to
                        // fce. Both get the same centre, equal radii of 150 to 230 and 0.005.
                        if (z % 6 != 0) {
                            fce(300f, 300f, 150f + (100f * x), 150f + (100f * x), 0.005f, a, c2, z);
                        } else {
                            ece(300f, 300f, 150f + (100f * x), 150f + (100f * x), 0.005f, a, c2);
                        }
                    }
                    pf(300f, 300f, random.getFloat()*math.pi*2);
                } else {
                    string[] theTitle = { "It's fun in the sun, but I want to explore.", "Let's look for adventure. I need to eat more!" };
                    title(theTitle);
                    var offset = random.getFloat()*math.pi;
                    // Five spokes 72 degrees apart, each with ten entries and one extra eb entry.
                    for (int z = 0; z < 5; z++) {
                        var a = z*0.2f*math.pi*2+offset;
                        for (int w = 0; w < 10; w++) {
                            // As in level 1, x = (w * 0.1)^2 ranges from 0 to 0.81, here scaled by
                            // 150 (up to 121.5). The scatter amplitude is (1 - x) * 50, so it is
                            // widest near the centre.
                            float x = pow(w * 0.1f, 2);
                            float j = (1 - x) * 50f * math.sin(random.getFloat()*math.pi*2);
                            var c2 = ca(new Vector3(1,0.5f,0),white,1f-x);
                            fb(300f + math.sin(a) * x * 150f + math.sin(a+math.pi*0.5f) * j, 300f + math.cos(a) * x * 150f + math.cos(a+math.pi*0.5f)*j, math.sin(a)*-1.5f, math.cos(a)*-1.5f, c2, z);

                        }
                        // Placed 30 units from the centre on the side opposite the spoke, with the
                        // same inward velocity of 1.5 as the spoke's entries.
                        eb(300f - math.sin(a) * 30f, 300f - math.cos(a) * 30f, math.sin(a)*-1.5f, math.cos(a)*-1.5f, white);
                    }
                    var al = random.getFloat()*math.pi*2;
                    pf(300f+math.sin(al)*250, 300f+math.cos(al)*250, al+math.pi);
                }
            }


            /// <summary>
            /// Returns one of seven fixed points for w = 0 to 6, in units of scale: x = -2.5, -1.5,
            /// -0.5, 0.5, 1.5, 0.5, -0.5 with y = 0, 0, -0.3, -0.3, 0, 0.3, 0.3. Points 3 and 5 are
            /// the mirror pair at x = 0.5. Any other w gives (0, 0) without calling rv.
            /// </summary>
            static public Vector2 crocPos(float offset, int w, float scale) {
                // A quarter turn is taken off the caller's angle before it reaches rv.
                offset -= math.pi*0.5f;
                if (w == 0) {
                    return rv(-2.5f * scale,0,offset);
                } else if (w == 1) {
                    return rv(-1.5f * scale,0,offset);
                } else if (w == 2) {
                    return rv(-0.5f * scale,-0.3f * scale,offset);
                } else if (w == 3) {
                    return rv(0.5f * scale,-0.3f * scale,offset);
                } else if (w == 4) {
                    return rv(1.5f * scale,0,offset);
                } else if (w == 5) {
                    return rv(0.5f * scale,0.3f * scale,offset);
                } else if (w == 6) {
                    return rv(-0.5f * scale,0.3f * scale,offset);
                }
                return new Vector2(0f,0f);
            }

            static public void mangroveChomp() {
                board.targetBoardColour = cf(new Vector3(0.3f,0.2f,0.1f));
                board.targetBoardColourize = cf(new Vector3(0.5f));
                string[] zoneNames = { "Muckitty Swamp", "Crocodile Nursery" };
                zone(zoneNames);
                tune("Cumbia");
                if (currentLevel == 0) {
                    zoneNames = new string[] {"Yum! Eggs!"};
                    title(zoneNames);
                    // Ten clusters in two columns: i % 2 picks x near 100 or 500, and i / 2 picks
                    // rows y = 100 to 500. Each is jittered by up to ±20. For example, i = 5 lands
                    // near (500, 300).
                    for (int i = 0; i < 10; i++) {
                        var x = 100+400*(i % 2) + ((random.getFloat()*2-1) * 20);
                        var y = (i / 2) * 100 + 100 + ((random.getFloat()*2-1) * 20);
                        var c = cl(new Vector3(0,1,0),new Vector3(0.5f,0.5f,0),random.getFloat());
                        var eggRadius = 15f+random.getFloat()*10;
                        var a = random.getFloat()*math.pi*2;
                        
                        // Six entries evenly spaced on a ring of eggRadius (15 to 25) around the
                        // cluster centre, with a random ring rotation a and a2 + π/2 as the fourth
                        // argument.
                        for (int w = 0; w < 6; w++) {
                            var a2 = w/6.0f*math.pi*2+a;
                            var dx = math.sin(a2)*(eggRadius);
                            var dy = math.cos(a2)*(eggRadius);
                            // cos(a2) * 0.5 + 0.5 maps each ring position to 0..1, so the tint
                            // grades across the ring; the cluster colour c dominates at weight
                            // 0.95.
                            var c2 = cl(c,cl(white,new Vector3(1,0.8f,0.7f),math.cos(a2)*0.5f+0.5f),0.95f);
                            // Passing i as the last argument gives all seven entries of a cluster,
                            // ring plus centre, the same group value.
                            fsas(dx+x, dy+y,0f, a2+math.pi*0.5f, c2, i);
                        }
                        
                        var c3 = cl(c,white,0.95f);
                        fsas(x,y,0f, math.pi,c3, i);
                    }
                    // py is random.getFloat() * 500 + 50, and the third pf argument is π when py >
                    // 300 and 0 otherwise.
                    var py = random.getFloat()*500+50;
                    pf(300f,py,(py>300?1:0)*math.pi);
                } else if (currentLevel == 1) {
                    zoneNames = new string[] {"These eggs that I'm eating are starting to hatch.", "They're crocodile chicks! Can I catch the whole batch?"};
                    title(zoneNames);
                    for (int i = 0; i < 10; i++) {
                        var x = 100+400*(i % 2) + ((random.getFloat()*2-1) * 20);
                        var y = (i / 2) * 100 + 100 + ((random.getFloat()*2-1) * 20);
                        // Even i (left column) gets an angle near π/2 and odd i (right column)
                        // near 3π/2, each ±0.2. Since sin(π/2) = 1 and sin(3π/2) = -1, both
                        // columns move toward the middle.
                        var playerAngle = (i%2) * math.pi+math.pi*0.5f+(random.getFloat()*2-1)*0.2f;
                        var c = cl(new Vector3(1,0.75f,0.75f),new Vector3(1,0.95f,0.75f),random.getFloat());
                        var eggRadius = 15f+random.getFloat()*10;
                        var playerSpeed = 0.5f+random.getFloat()*2;
                        
                        // Seven entries laid out by crocPos, with eggRadius as the scale, so a
                        // cluster spans about 4 * eggRadius along its heading.
                        for (int w = 0; w < 7; w++) {
                            var pos = crocPos(playerAngle,w,eggRadius);
                            Vector3 c2;
                            // Entries 3 and 5, the mirrored pair at x = 0.5 in crocPos, get c
                            // mixed with red.
                            if (w==3 || w==5) {
                                c2 = cl(c,new Vector3(1,0,0),0.5f);
                            } else {
                                c2 = c;
                            }
                            // Every entry of a cluster shares one velocity, speed times (sin, cos)
                            // of playerAngle, so the seven points keep their shape while moving.
                            fb(pos.X+x, pos.Y+y,playerSpeed*math.sin(playerAngle), playerSpeed*math.cos(playerAngle), c2, i);
                        }
                    }
                    var py = random.getFloat()*500+50;
                    pf(300f,py,(py>300?1:0)*math.pi);
                } else if (currentLevel == 2) {
                    zoneNames = new string[] {
                        "They look all like logs laid along in a line.",
                        "Will they keep to their sleep in this belly of mine?"
                    };
                    title(zoneNames);
                    // Five random removals from the ten-entry list leave five values, and i found
                    // in the list marks that cluster for the smaller pink branch.
                    var list = range(10);
                    for (int y = 0; y < 5; y++) {
                        // The index is random.getFloat() scaled by the list's current count, which
                        // drops by one each pass, so each removal picks among the entries still
                        // left.
                        list.Remove(list[(int)(random.getFloat()*list.Count())]);
                    }
                    for (int i = 0; i < 10; i++) {
                        var x = 100+400*(i % 2) + ((random.getFloat()*2-1) * 20);
                        var y = (i / 2) * 100 + 100 + ((random.getFloat()*2-1) * 20);
                        var playerAngle = (i%2) * math.pi+math.pi*0.5f+(random.getFloat()*2-1)*0.2f;
                        var c = cl(new Vector3(0,1,0),new Vector3(0.5f,0.5f,0),random.getFloat());
                        float eggRadius;
                        if (list.Contains(i)) {
                            eggRadius = 15f+random.getFloat()*10;
                            c = cl(new Vector3(1,0.75f,0.75f),new Vector3(1,0.95f,0.75f),random.getFloat());
                        } else {
                            // Clusters not in the list keep the green colour and get a larger
                            // scale of 25 to 35.
                            eggRadius = 25f+random.getFloat()*10;
                        }

                        for (int w = 0; w < 7; w++) {
                            var pos = crocPos(playerAngle,w,eggRadius);
                            Vector3 c2;
                            if (w==3 || w==5) {
                                c2 = cl(c,new Vector3(1,0,0),0.5f);
                            } else {
                                c2 = c;
                            }
                            // List membership also picks the call: fsas with group i for listed
                            // clusters, esas without a group for the rest. Both are stationary
                            // (0f) and turned to playerAngle.
                            if (list.Contains(i)) {
                                fsas(pos.X+x, pos.Y+y,0f, playerAngle, c2, i);
                            } else {
                                esas(pos.X+x, pos.Y+y,0f, playerAngle, c2);
                            }
                        }
                    }
                    var py = random.getFloat()*500+50;
                    pf(300f,py,(py>300?1:0)*math.pi);
                } else if (currentLevel == 3) {
                    zoneNames = new string[] {
                        "The crocodiles woke, and they're moving about.",
                        "Can I munch on their young as I dart in and out?"
                    };
                    title(zoneNames);
                    var list = range(10);
                    for (int y = 0; y < 5; y++) {
                        list.Remove(list[(int)(random.getFloat()*list.Count())]);
                    }
                    for (int i = 0; i < 10; i++) {
                        // The columns move inward to x near 150 and 450, compared with 100 and 500
                        // in the earlier stages.
                        var x = 150+300*(i % 2) + ((random.getFloat()*2-1) * 20);
                        var y = (i / 2) * 100 + 100 + ((random.getFloat()*2-1) * 20);
                        var playerAngle = (i%2) * math.pi+math.pi*0.5f+(random.getFloat()*2-1)*0.2f;
                        var c = cl(new Vector3(0,1,0),new Vector3(0.5f,0.5f,0),random.getFloat());
                        float eggRadius;
                        float playerSpeed;
                        // Listed clusters are small and faster (speed 1 to 2). The rest are larger
                        // (scale 25 to 35) and slow (speed 0.25 to 0.75).
                        if (list.Contains(i)) {
                            eggRadius = 15f+random.getFloat()*10;
                            playerSpeed = 1f+random.getFloat()*1;
                            c = cl(new Vector3(1,0.75f,0.75f),new Vector3(1,0.95f,0.75f),random.getFloat());
                        } else {
                            eggRadius = 25f+random.getFloat()*10;
                            playerSpeed = 0.25f+random.getFloat()*0.5f;
                        }

                        for (int w = 0; w < 7; w++) {
                            var pos = crocPos(playerAngle,w,eggRadius);
                            Vector3 c2;
                            if (w==3 || w==5) {
                                c2 = cl(c,new Vector3(1,0,0),0.5f);
                            } else {
                                c2 = c;
                            }
                            // Moving version of level 2: fb with group i for listed clusters, eb
                            // for the others, each with its own cluster velocity.
                            if (list.Contains(i)) {
                                fb(pos.X+x, pos.Y+y,playerSpeed*math.sin(playerAngle), playerSpeed*math.cos(playerAngle), c2, i);
                            } else {
                                eb(pos.X+x, pos.Y+y,playerSpeed*math.sin(playerAngle), playerSpeed*math.cos(playerAngle), c2);
                            }
                        }
                    }
                    var py = random.getFloat()*500+50;
                    pf(300f,py,(py>300?1:0)*math.pi);
                } else if (currentLevel == 4) {
                    zoneNames = new string[] {
                        "They're cross and they're angry, and quite rightly too.",
                        "I've eaten their kids! Now I'm off. Toodeloo!"
                    };
                    title(zoneNames);
                    // Six clusters with three random removals, leaving three listed and three
                    // unlisted.
                    var list = range(6);
                    for (int y = 0; y < 3; y++) {
                        list.Remove(list[(int)(random.getFloat()*list.Count())]);
                    }
                    for (int i = 0; i < 6; i++) {
                        var x = 150+300*(i % 2) + ((random.getFloat()*2-1) * 20);
                        // Three rows at y = 150, 300 and 450, spaced 150 apart.
                        var y = (i / 2) * 150 + 150 + ((random.getFloat()*2-1) * 20);
                        // The heading spread widens to ±π/2, so a cluster can point anywhere
                        // within a half-turn centred on the inward direction.
                        var playerAngle = (i%2) * math.pi+math.pi*0.5f+(random.getFloat()*2-1)*math.pi*0.5f;
                        var c = cl(new Vector3(0,1,0),new Vector3(0.5f,0.5f,0),random.getFloat());
                        float eggRadius;
                        float playerSpeed;
                        if (list.Contains(i)) {
                            eggRadius = 15f+random.getFloat()*10;
                            playerSpeed = 1f+random.getFloat()*2;
                            c = cl(new Vector3(1,0.75f,0.75f),new Vector3(1,0.95f,0.75f),random.getFloat());
                        } else {
                            eggRadius = 25f+random.getFloat()*10;
                            // Unlisted clusters here move at 1 to 2, as fast as the small ones in
                            // level 3. Listed ones range from 1 to 3.
                            playerSpeed = 1f+random.getFloat()*1;
                        }

                        for (int w = 0; w < 7; w++) {
                            var pos = crocPos(playerAngle,w,eggRadius);
                            Vector3 c2;
                            if (w==3 || w==5) {
                                // A milder tint than earlier stages: c keeps weight 0.85 against a
                                // pale red.
                                c2 = cl(c,new Vector3(1,0.5f,0.5f),0.85f);
                            } else {
                                c2 = c;
                            }
                            if (list.Contains(i)) {
                                fb(pos.X+x, pos.Y+y,playerSpeed*math.sin(playerAngle), playerSpeed*math.cos(playerAngle), c2, i);
                            } else {
                                eb(pos.X+x, pos.Y+y,playerSpeed*math.sin(playerAngle), playerSpeed*math.cos(playerAngle), c2);
                            }
                        }
                    }
                    var py = random.getFloat()*500+50;
                    pf(300f,py,(py>300?1:0)*math.pi);
                }
            }
        }
    }
}
