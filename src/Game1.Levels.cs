/*
 * Fills the shared static board with one level of a set. A set function from setFuncs reads
 * currentLevel and sets the background colours, the zone and title text, a tune, the food and
 * threat fish, and the player spawn point. The fsas/fb/fce/fre helpers add edible fish, and
 * esas/eb/ece/ere add threats; each wraps a movement object in a GameBoard.Fishie and converts its
 * 0..1 colour to 0..255 through cf. The coral set grows branching chains through the recursive p,
 * which takes its branch decisions from a shared deck list and hands group numbers back to the
 * caller. board must be assigned before any set runs, and pf repositions only the player fish
 * already in board.playerFishies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace FishieFishie
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        private partial class levels {

        /// <summary>
        /// Mode values that levelTest holds; it starts at LEVELTEST_NONE.
        /// </summary>
        public static int LEVELTEST_NONE = 0;
        public static int LEVELTEST_SET = 1;
        public static int LEVELTEST_SINGLE = 2;
        public static int levelTest = LEVELTEST_NONE;
        public static int testLevel = 1;
        public static int testSet = 1;
        public static bool testHelp = false;
        public static int POWERUPTEST_NONE = 0;
        public static int POWERUPTEST_SINGLE = 1;
        public static int powerupTest = POWERUPTEST_SINGLE;
        public static int powerupToTest = 0;
        /// <summary>
        /// Both counts equal the 13 entries in setFuncs.
        /// </summary>
        public static int setsAvailable = 13;
        public static int totalSets = 13;
        /// <summary>
        /// Indices into setFuncs; 6 and 12 are left out, and those are randomEasy and randomHard.
        /// </summary>
        public static int[] validDemoSets = new int[] { 0, 1, 2, 3, 4, 5, 7, 8, 9, 10, 11 };
        public static int powerupsAvailable = 5;
        /// <summary>
        /// powerupOrder and powerupNasty are parallel arrays with powerupsAvailable entries each;
        /// powerupNasty marks entries 2 and 4.
        /// </summary>
        public static int[] powerupOrder = new int[] { 0, 1, 2, 3, 4 };
        public static int[] powerupNasty = new int[] { 0, 0, 1, 0, 1 };
        public delegate void levelCreationFunction();
        /// <summary>
        /// Signature p calls to place each coral segment; csas and cce match it.
        /// </summary>
        public delegate void coralCreateFunction(float x, float y, float a, Vector3 c, int g);

        public static int currentLevel = 0;
        public static int currentSet = 0;
        public static List<int> setsRemaining = new List<int>();

        /// <summary>
        /// Centre point and heading written by pf and read by getPlayerSpawn.
        /// </summary>
        public static float playerSpawnX = 300;
	    public static float playerSpawnY = 300;
	    public static float playerSpawnAngle = 0;

        /// <summary>
        /// Indexed by set number, so reordering it changes what validDemoSets and the set counters
        /// refer to.
        /// </summary>
        public static levelCreationFunction[] setFuncs = new levelCreationFunction[] {
		    sunshinePools, mangroveChomp, surfBreak,
		    doubloons, worms, sharks,
		    randomEasy, whirlpool, dreads, coral,
		    anemone, fishing, randomHard
	    };

/* level instructions */
        public static Dictionary<int, string[]> remainingInstructions = new Dictionary<int,string[]>();

        private static string[] instructions0 = new string[]
        {
            "Hold anything to spin right.",
            "Release it to spin left.",
            "CONSUME!"
        };
        
        private static string[] instructions5 = new string[]
        {
            "Things aren't so easy upon leaving school",
            "and now if I die we must restart the pool.",
            "This isn't so awful though, really it's fine.",
            "You'll see each pool passing, they're marked with a sign."
        };

        /// <summary>
        /// Colours in the 0..1 range, used as blend targets for cl before cf scales them.
        /// </summary>
        public static Vector3 black = new Vector3(0, 0, 0);
        public static Vector3 white = new Vector3(1, 1, 1);

        /// <summary>
        /// Every helper in this class writes to this board, so it must be set before any set
        /// function or helper runs.
        /// </summary>
        public static GameBoard board;

        /// <summary>
        /// Levels 0 to 3 each have their own layout and return early; any higher currentLevel falls
        /// through to the final layout.
        /// </summary>
        public static void surfBreak() {
            board.targetBoardColour = cf(new Vector3(0.01f, 0.11f, 0.31f));
            board.targetBoardColourize = cf(new Vector3(0.55f, 0.55f, 0.55f));

            string[] zones = new string[] {
                "Pipeline Beach", "Caution: Gnarly surf"
            };
            zone(zones);

            tune("BeachBum");

            if(currentLevel == 0) {
                string[] inst = {
                    "Splishetty splash! Woohoo! Weehee!",
                    "Let's play in the waves on the top of the sea!"
                };
                title(inst);

                // Nine clusters on a 3x3 grid with 150 px cells: j%3 picks the column and j/3 the
                // row. If getFloat returns values in 0..1, j=4 puts x and y between 225 and 375.
                for(int j = 0; j < 9; ++j) {
                    float x = random.getFloat()*150+75+(j%3)*150;
                    float y = random.getFloat()*150+75+(j/3)*150;

                    // Builds a five-fish chevron. i=0 is the apex, and i=1 and 2 are mirrored to
                    // either side. cl with 1-f makes the apex pure white and the tips the base
                    // blue.
                    for(int i = 0; i < 3; ++i) {
                        float f = i/2f;
                        Vector3 c = cl(new Vector3(0.53f, 0.8f, 1f), white, 1-f);
                        fsas(x+i*20, y+i*10, -0.03f, j*0.1f*math.pi+i*0.5f, c, j);
                        // Skipping i=0 here keeps two fish from stacking on the apex.
                        if(i != 0)
                            fsas(x-i*20, y+i*10, -0.03f, j*0.1f*math.pi+i*0.5f, c, j);
                    }
                }

                pf(300, 300, random.getFloat()*math.pi*2);

                return;
            }
            if(currentLevel == 1) {
                string[] inst = {
                    "Splishetty splash! Woohoo! Weehee!",
                    "Let's play in the waves on the top of the sea!"
                };
                title(inst);

                for(int j = 0; j < 9; ++j) {
                    float x = random.getFloat()*150+75+(j%3)*150;
                    float y = random.getFloat()*150+75+(j/3)*150;

                    for(int i = 0; i < 3; ++i) {
                        float f = i/2f;
                        Vector3 c = cl(new Vector3(0.53f, 0.8f, 1f), white, 1-f);
                        // Gives -1 for even j and +1 for odd j, so neighbouring clusters drift in
                        // opposite horizontal directions.
                        int d = j%2*2-1;
                        fb(x+i*20, y+i*-10, 0.1f*d, 1f, c, j);
                        if(i != 0)
                            fb(x-i*20, y+i*-10, 0.1f*d, 1f, c, j);
                    }
                }

                pf(300, 300, random.getFloat()*math.pi*2);

                return;
            }
            if(currentLevel == 2) {
                string[] inst = {
                    "Surfing is awesome! It's gnarlies and rad!",
                    "It's totally tubular, sickness and mad!"
                };
                title(inst);

                // Four larger clusters on a 2x2 grid of 200 px cells, each a nine-fish chevron. f
                // runs in quarters, so the colour fades over five steps.
                for(int j = 0; j < 4; ++j) {
                    float x = random.getFloat()*200+100+(j%2)*200;
                    float y = random.getFloat()*200+100+(j/2)*200;
                    for(int i = 0; i < 5; ++i) {
                        float f = i/4f;
                        Vector3 c = cl(new Vector3(0.53f, 0.8f, 1f), white, 1-f);
                        fsas(x+i*20, y+i*20, -0.05f, j*0.2f*math.pi+i*0.25f, c, j);
                        if(i != 0)
                            fsas(x-i*20, y+i*20, -0.05f, j*0.2f*math.pi+i*0.25f, c, j);
                    }
                    // Puts one threat 70 px below each cluster's apex, with a slower spin than the
                    // food.
                    esas(x, y+70, -0.015f, j*0.2f*math.pi, new Vector3(0.53f, 0.8f, 1f));
                }

                pf(300, 300, random.getFloat()*math.pi*2);

                return;
            }
            if(currentLevel == 3) {
                string[] inst = {
                    "EEK! That's a dumper. Look out for that wave!",
                    "It could pound me right down to a watery grave."
                };
                title(inst);

                for(int j = 0; j < 4; ++j) {
                    float x = random.getFloat()*200+100+(j%2)*200;
                    float y = random.getFloat()*200+100+(j/2)*200;
                    int d = j%2*2-1;
                    for(int i = 0; i < 5; ++i) {
                        float f = i/4f;
                        Vector3 c = cl(new Vector3(0.53f, 0.8f, 1f), white, 1-f);
                        fb(x+i*20, y+i*-20, 0.1f*d, 1f, c, j);
                        if(i != 0)
                            fb(x-i*20, y+i*-20, 0.1f*d, 1f, c, j);
                    }
                    // The threat sits 70 px above the apex and moves with the same velocity as its
                    // cluster, so it travels with it.
                    eb(x, y-70, 0.1f*d, 1f, new Vector3(0.53f, 0.8f, 1f));
                }

                pf(300, 300, random.getFloat()*math.pi*2);

                return;
            }

            string[] inst2 = {
                "This up-ing and down-ing and to-ing and fro",
                "has burbled my belly. I think we should go."
            };
            title(inst2);

            // Speed shared by every fish in a group and its threat.
            float fa = 1.5f;
            for(int j = 0; j < 5; ++j) {
                float x = random.getFloat()*300+150;
                float y = random.getFloat()*300+150;
                float f = random.getFloat()*math.pi*2;
                // The chevron axes are rotated by a random f; (xy, yy) is the direction of travel.
                // Example with f=0: xx=0, yx=1, xy=1, yy=0. Fish go to (x-20i, y±20i), velocity is
                // (1.5, 0), and the threat sits at (x-70, y), so the apex leads and the threat
                // trails.
                float xx = math.sin(f);
                float yx = math.cos(f);
                float xy = math.sin(f+math.pi*0.5f);
                float yy = math.cos(f+math.pi*0.5f);
                for(int i = 0; i < 5; ++i) {
                    float g = i/4f;
                    Vector3 c = cl(new Vector3(0.53f, 0.8f, 1f), white, 1-g);
                    fb(x+xx*i*20+xy*i*-20, y+yy*i*-20+yx*i*20, fa*xy, fa*yy, c, j);
                    if(i != 0)
                        fb(x-xx*i*20+xy*i*-20, y+yy*i*-20-yx*i*20, fa*xy, fa*yy, c, j);
                }
                eb(x+xy*-70, y+yy*-70, fa*xy, fa*yy, new Vector3(0.53f, 0.8f, 1f));
            }

            // The player starts on a 275 px circle around the centre, with the heading turned by
            // pi from the direction it was placed in.
            float fc = random.getFloat()*math.pi*2;
            pf(300+math.sin(fc)*275, 300+math.cos(fc)*275, fc+math.pi);
	    }

        /// <summary>
        /// Random warm colour with red full and only one of green or blue nonzero, so it is a
        /// yellow-orange or a pink-magenta.
        /// </summary>
        public static Vector3 cc() {
            if(random.getFloat() > 0.5f)
                return new Vector3(1f, random.getFloat(), 0f);
            return new Vector3(1f, 0f, random.getFloat());
        }
        /// <summary>
        /// Deals branch decisions from the end of the list. An empty deck is refilled with four
        /// falses, one of them set true, so one draw in four is a branch. If getFloat stays below
        /// 1, the true lands at index 0 to 2, so the first card after a refill is always false.
        /// </summary>
        public static bool branchTest(List<bool> deck) {
            if(deck.Count() <= 0) {
                deck.Clear();
                for(int i = 0; i < 4; ++i)
                    deck.Add(false);
                deck[(int)(random.getFloat()*3)] = true;
            }
            bool result = deck.Last();
            deck.RemoveAt(deck.Count()-1);
            return result;
        }
	    /// <summary>
	    /// Places n segments 30 px apart along a wandering heading. When the deck says to branch
	    /// and more than two segments remain, it first recurses with the remaining n-i segments
	    /// turned by ±0.35 pi. The trunk uses group g and each branch takes the next free number,
	    /// which is what comes back. Example: g=0 with no branch returns 1; one branch gives the
	    /// trunk 0 and the branch 1, and returns 2.
	    /// </summary>
	    public static int p(float x, float y, float a, int g, int n, Vector3 c, List<bool> deck, coralCreateFunction f) {
		    int h = g+1;
		    Vector3 cc = new Vector3(c.X, c.Y, c.Z);
		    for(int i = 0; i < n; ++i) {
			    bool h2 = branchTest(deck);
			    if(h2 && n-i > 2) {
				    if(random.getFloat() < 0.5f)
					    h = p(x, y, a+math.pi*0.35f, h, n-i, cc, deck, f);
				    else
					    h = p(x, y, a-math.pi*0.35f, h, n-i, cc, deck, f);
			    }

			    // A branch starts at the current segment's position and colour before that segment
			    // is placed.
			    f(x, y, a, cc, g);
			    // Segment k is k/n of the way from c to white, so the first segment is pure c. The
			    // last computed value, pure white, is never used.
			    cc = cl(c, white, (i+1f)/n);
			    // Random drift of up to ±0.1 pi per step makes the chain curve.
			    a += (random.getFloat()*2f-1f)*math.pi*0.1f;
			    x += math.sin(a)*30f;
			    y += math.cos(a)*30f;
			    // Keeps segments 20 px inside the 600 px board.
			    x = max(20, min(580, x));
			    y = max(20, min(580, y));
		    }
		    return h;
	    }
        /// <summary>
        /// Adapts fsas to coralCreateFunction with its third argument fixed at zero.
        /// </summary>
        public static void csas(float x, float y, float a, Vector3 c, int g) {
            fsas(x, y, 0f, a, c, g);
        }
        /// <summary>
        /// Turns the segment into food orbiting the board centre on a circle whose radius is its
        /// distance from (300, 300).
        /// </summary>
        public static void cce(float x, float y, float a, Vector3 c, int g) {
            float r = length(x-300, y-300);
            fre(300, 300, r, r, 0.005f, vToA(x-300, y-300, a), 0.05f, 0.0f, 0.06f, c, g);
        }
	    /// <summary>
	    /// Levels 0 to 3 have their own layouts, and any later level uses the last one.
	    /// </summary>
	    public static void coral() {
            board.targetBoardColour = cf(black);
            board.targetBoardColourize = cf(new Vector3(0.2f, 0.4f, 1f));

            string[] zones = new string[] {
                "Neon Reef", "Tour departs 10pm"
            };
            zone(zones);
            // Base colour for threats; ca adds up to 0.25 white to each channel.
            Vector3 c = new Vector3(0.5f,0.35f,0.05f);

            tune("OffToOsaka");

            // One deck is shared by every p call in the level, so the branch rhythm carries across
            // chains.
            List<bool> deck = new List<bool>();
            if(currentLevel == 0) {
                    string[] inst2 = {
                        "This coral is very",
                        "pretty."
                    };
                    title(inst2);

                    int g = 0;
                    // Chains grow inward from the left edge, the right edge and the bottom; g is
                    // threaded through so each branch gets a new group.
                    g = p(20, 300+random.getFloat()*100, math.pi*0.5f, g, 7, cc(), deck, csas);
                    g = p(580, 300+random.getFloat()*100, math.pi*1.5f, g, 7, cc(), deck, csas);
                    g = p(250+random.getFloat()*100, 580, math.pi*1.0f, g, 9, cc(), deck, csas);
                    pf(300, 300, math.pi);
            }
            else if(currentLevel == 1) {
                    string[] inst2 = {
                        "Coral is pretty but not very yummy,",
                        "and yet I keep feeding it into my tummy."
                    };
                    title(inst2);

                    int g = 0;
                    g = p(20, 200, math.pi*0.5f, g, 12, cc(), deck, csas);
                    g = p(580, 200, math.pi*1.5f, g, 8, cc(), deck, csas);
                    g = p(20, 400, math.pi*0.5f, g, 8, cc(), deck, csas);
                    g = p(580, 400, math.pi*1.5f, g, 12, cc(), deck, csas);
                    pf(300, 300, math.pi);
            }
            else if(currentLevel == 2) {
                    string[] inst2 = {
                        "It grows up so slowly in fact that I might",
                        "feel guilty for eating so much in one bite."
                    };
                    title(inst2);

                    int g = 0;
                    float f = math.pi*random.getFloat()*2;
                    for(int i = 0; i < 3; ++i) {
                        // Three chains start on a 110 by 60 ellipse, a third of a turn apart,
                        // heading outward along f.
                        g = p(300+math.sin(f)*110, 300+math.cos(f)*60, f, g, 9, cc(), deck, csas);
                        f += math.pi*2f/3;
                    }
                    f = math.pi*random.getFloat()*2;
                    // Ring of 20 threats on an 80 by 40 ellipse inside the coral, each facing
                    // f+pi.
                    for(int i = 0; i < 20; ++i) {
                        esas(300+math.sin(f)*80, 300+math.cos(f)*40, 0, f+math.pi, ca(c, white, random.getFloat()*0.25f));
                        f += math.pi*2/20f;
                    }
                    pf(300, 550, math.pi);
            }
            else if(currentLevel == 3) {
                    string[] inst2 = {
                        "I really should leave it for others to see.",
                        "It's sad that it's gone, and it's gone 'cos of me."
                    };
                    title(inst2);

                    int g = 0;
                    float f = math.pi*random.getFloat()*2;
                    // Steps a tenth of a turn over 20 passes, so it circles twice, and each start
                    // is jittered by up to one step. With only four segments, a chain can branch
                    // only on its first two segments.
                    for(int i = 0; i < 20; ++i) {
                        float fa = f + random.getFloat()*math.pi*2/10;
                        g = p(300+math.sin(fa)*250, 300+math.cos(fa)*200, fa+math.pi, g, 4, cc(), deck, csas);
                        f += math.pi*2/10;
                    }
                    f = math.pi*random.getFloat()*2;
                    // Steps of a fiftieth of a turn for 70 passes, so the first 20 positions get a
                    // second threat.
                    for(int i = 0; i < 70; ++i) {
                        esas(300+math.sin(f)*280, 300+math.cos(f)*230, 0, f, ca(c, white, random.getFloat()*0.25f));
                        f += math.pi*2/50f;
                    }
                    pf(300, 300, random.getFloat()*math.pi*2);
            }
            else {
                    string[] inst2 = {
                        "Alright then my conscience, I'll start to head back", 
			            "(but quickly and quietly pack up a snack)."
                    };
                    title(inst2);

                    int g = 0;
                    float f = math.pi*random.getFloat()*2;
                    for(int i = 0; i < 3; ++i) {
                        // Same layout as level 2, but the segments become orbiting food through
                        // cce.
                        g = p(300+math.sin(f)*110, 300+math.cos(f)*60, f, g, 9, cc(), deck, cce);
                        f += math.pi*2/3;
                    }
                    f = math.pi*random.getFloat()*2;
                    for(int i = 0; i < 20; ++i) {
                        float x = 300+math.sin(f)*80;
                        float y = 300+math.cos(f)*40;
                        float r = length(x-300, y-300);
                        // Builds threats the same way cce builds food, with the ring point as the
                        // radius and the starting angle.
                        ere(300, 300, r, r, 0.005f, vToA(x-300, y-300, f), 0.05f, 0.0f, 0.06f, ca(c, white, random.getFloat()*0.25f));
                        f += math.pi*2/20f;
                    }
                    pf(300, 550, math.pi);
            }
	    }
        public static void instructions(string[] inst) {
            board.instructions = inst;
        }
        public static void title(string[] t) {
            board.title = t;
        }
        public static void zone(string[] z) {
            board.zone = z;
            // The zone banner is shown only on a set's first level.
            board.showZone = currentLevel == 0;
        }
        /// <summary>
        /// The food helpers pass false and the caller's group; the threat helpers below pass true
        /// and group 0.
        /// </summary>
        public static void fsas(float x, float y, float f, float a, Vector3 c, int g) {
            board.food.Add(new GameBoard.Fishie(new SitAndSpin(x, y, f, a), false, cf(c), g));
        }
        public static void fb(float x, float y, float dx, float dy, Vector3 c, int g) {
            board.food.Add(new GameBoard.Fishie(new Bouncer(x, y, dx, dy, GameBoard.bigRadius), false, cf(c), g));
        }
        public static void fce(float x, float y, float rx, float ry, float f, float a, Vector3 c, int g) {
            board.food.Add(new GameBoard.Fishie(new CentredEllipsis(x, y, rx, ry, f, a), false, cf(c), g));
        }
        public static void fre(float x, float y, float rx, float ry, float f, float a, float af, float aa, float ar, Vector3 c, int g) {
            board.food.Add(new GameBoard.Fishie(new ReversibleEllipsis(x, y, rx, ry, f, a, af, aa, ar), false, cf(c), g));
        }
        public static void esas(float x, float y, float f, float a, Vector3 c) {
            board.threats.Add(new GameBoard.Fishie(new SitAndSpin(x, y, f, a), true, cf(c), 0));
        }
        public static void eb(float x, float y, float dx, float dy, Vector3 c) {
            board.threats.Add(new GameBoard.Fishie(new Bouncer(x, y, dx, dy, GameBoard.bigRadius), true, cf(c), 0));
        }
        public static void ece(float x, float y, float rx, float ry, float f, float a, Vector3 c) {
            board.threats.Add(new GameBoard.Fishie(new CentredEllipsis(x, y, rx, ry, f, a), true, cf(c), 0));
        }
        public static void ere(float x, float y, float rx, float ry, float f, float a, float af, float aa, float ar, Vector3 c) {
            board.threats.Add(new GameBoard.Fishie(new ReversibleEllipsis(x, y, rx, ry, f, a, af, aa, ar), true, cf(c), 0));
        }
        /// <summary>
        /// Saves the spawn for later getPlayerSpawn calls and moves the player fish already on the
        /// board there.
        /// </summary>
        public static void pf(float x, float y, float a) {
            playerSpawnX = x;
            playerSpawnY = y;
            playerSpawnAngle = a;

            foreach(PlayerFishie pf in board.playerFishies) {
                Vector3 spawn = getPlayerSpawn(pf);
                pf.positionx = spawn.X;
                pf.positiony = spawn.Y;
                pf.angle = spawn.Z;
            }
        }
        /// <summary>
        /// Offsets each player 50 px from the spawn at angle hue*2pi: hue 0 gives +50 in y and hue
        /// 0.25 gives +50 in x. The result is clamped so half the eat-left image stays inside the
        /// 600 px board. Z holds the heading.
        /// </summary>
        public static Vector3 getPlayerSpawn(PlayerFishie pf) {
            Vector3 spawn;
            spawn.X = 0;
            spawn.Y = 0;
            spawn.Z = 0;

            float d = 50;
            float a = pf.hue*math.pi*2;
            spawn.X = playerSpawnX + math.sin(a)*d;
            spawn.Y = playerSpawnY + math.cos(a)*d;
            spawn.Z = playerSpawnAngle;
            spawn.X = max(spawn.X, (PCR.imageWidth(PlayerFishie.imageEatLeft)/2));
            spawn.X = min(spawn.X, (600-PCR.imageWidth(PlayerFishie.imageEatLeft)/2));
            spawn.Y = max(spawn.Y, (PCR.imageHeight(PlayerFishie.imageEatLeft)/2));
            spawn.Y = min(spawn.Y, (600-PCR.imageHeight(PlayerFishie.imageEatLeft)/2));
            return spawn;
        }
        /// <summary>
        /// Scales 0..1 channels to whole numbers clamped to 0..255; for example 0.53 gives 135 and
        /// 1.2 gives 255.
        /// </summary>
        public static Vector3 cf(Vector3 c) {
            return new Vector3(min(max((int)(c.X*255), 0), 255), min(max((int)(c.Y*255), 0), 255), min(max((int)(c.Z*255), 0), 255));
        }
        /// <summary>
        /// Linear blend: a=0 returns c1 and a=1 returns c2.
        /// </summary>
        public static Vector3 cl(Vector3 c1, Vector3 c2, float a) {
            float ra = 1-a;
            return new Vector3(c1.X*ra + c2.X*a, c1.Y*ra + c2.Y*a, c1.Z*ra + c2.Z*a);
        }
        /// <summary>
        /// Adds a scaled c2 without clamping; cf clamps later.
        /// </summary>
        public static Vector3 ca(Vector3 c1, Vector3 c2, float a) {
            return new Vector3(c1.X + a*c2.X, c1.Y + a*c2.Y, c1.Z + a*c2.Z);
        }
        public static Vector3 ca(Vector3 c1, Vector3 c2) {
            return new Vector3(c1.X + c2.X, c1.Y + c2.Y, c1.Z + c2.Z);
        }
        /// <summary>
        /// Return the components of rv; for example rv(1, 0, pi/2) gives (0, -1).
        /// </summary>
        public static float rvx(float x, float y, float a) {
            return x*math.cos(a) + y*math.sin(a);
        }
        public static float rvy(float x, float y, float a) {
            return y*math.cos(a) - x*math.sin(a);
        }
        // Does vector rotation with angles, that is, takes point (x,y)_a and puts it in global space.
        public static Vector2 rv(float x, float y, float a) {
            return new Vector2(x*math.cos(a) + y*math.sin(a),
                y*math.cos(a) - x*math.sin(a));
        }

        /// <summary>
        /// Picks the level's music by title from songs.
        /// </summary>
        public static void tune(string songTitle) {
            board.tune = songs[songTitle];
        }
        }
    }
}
