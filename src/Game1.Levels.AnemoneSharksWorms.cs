/*
 * Builds the level layouts for three zones: anemone, sharks and worms. Each method sets the
 * board's target colours, the zone strings and the tune, then branches on levels.currentLevel.
 * Values 0 to 3 each have their own branch, and any other value falls to a final layout. Each
 * branch sets the title lines and makes a series of calls whose positions lie on rings, arms and
 * grids around (300, 300), mostly built from angles drawn from the shared random source, so each
 * load of a level can differ in orientation. The methods share only board, levels.currentLevel and
 * random, so the level number must already hold the wanted value when one of them is called.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FishieFishie
{
	public partial class Game1 : Microsoft.Xna.Framework.Game
	{
		private partial class levels
		{
            /// <summary>
            /// Levels 0 and 1 put a single cluster at a random point 100 to 175 from (300, 300).
            /// Levels 2 onward centre their clusters on (300, 300) itself.
            /// </summary>
            public static void anemone()
            {
			board.targetBoardColour = cf(new Vector3(0.2f, 0.2f, 0.2f));
			board.targetBoardColourize = cf(new Vector3(1, 1, 0.8f));
			
			zone(new String[] { "Sore-foot Sands", "Watch your step!" });
			tune("HappyAlley");
			
			// Level 0
			if (levels.currentLevel == 0) {
				title(new String[] {
					"Blah"
				});
				
				// Yellow dyeing jelly fishies
				var c = 0;
				// The loop body runs once (i < 1), so one cluster is made; extra iterations would
				// draw a new centre and keep counting c upward.
				for(int i = 0; i < 1; ++i) {
					// With a getFloat value in [0, 1), slant is an angle in [0, 2π) and dist lies
					// in [100, 175); for example slant = π/2 and dist = 100 give cx = 400 and cy =
					// 300.
					float slant = math.pi * 2 * random.getFloat();
					float dist = random.getFloat() * 75 + 100;
					float cx = math.sin(slant) * dist + 300;
					float cy = math.cos(slant) * dist + 300;
					float rot = random.getFloat() * math.pi * 2;
					// Eight calls 2π/8 apart, starting from rot, each on a radius-25 ring around
					// (cx, cy); all eight pass c = 0 and their own angle ar.
					for(var a = 0; a < 8; ++a) {
						float ar = rot + a * math.pi * 2 / 8;
						fce ((cx + math.sin(ar) * 25), 
							 (cy + math.cos(ar) * 25), 
							 25, 25, 0.0001f, ar, 
							 new Vector3(1, 1, 0.5f), c);
					}
					// c is bumped after the ring and after each arm, so the ring passes 0 and the
					// five arms pass 1 to 5.
					c += 1;
					// Each of five arms, 72° apart, starts 20 out from the centre and takes three
					// 20-unit steps. The heading is jittered by up to ±0.25 rad before each step,
					// so the arm bends slightly.
					for(var a = 0; a < 5; ++a) {
						var ang = rot + a * math.pi * 2 / 5;
						var x = cx + math.sin(ang) * 20;
						var y = cy + math.cos(ang) * 20;
						for(var j = 0; j < 3; ++j) {
							ang += (random.getFloat() - 0.5f) * 0.5f;
							x += math.sin(ang) * 20;
							y += math.cos(ang) * 20;
							// The third argument to cl runs 1/3, 2/3, 1 as j goes 0, 1, 2, so each
							// segment of an arm gets a different value.
							fsas (x, y, 0.0f, ang,
								 cl (
							   	   new Vector3(1, 1, 0.5f),
								   new Vector3(0.65f, 0.50f, 0.25f),
								   (j + 1) / 3.0f)
							      ,c
							);
						}
						c += 1;
					}
				}
				pf(300, 300, random.getFloat() * math.pi * 2);
			}
			
			// Level 1
			else if (levels.currentLevel == 1) {
				title(new String[] {
					"I can say \"Queequeg\", \"Madras\" and \"Persephone\"",
					"One word I can't say is \"Amenomemone\""
				});
				
				// Anemome yellow dyeing jelly fishies
				var c = 0;
				for (int i = 0; i < 1; ++i) {
					float slant = math.pi * 2 * random.getFloat();
					float dist = random.getFloat() * 75 + 100;
					float cx = math.sin(slant) * dist + 300;
					float cy = math.cos(slant) * dist + 300;
					float rot = random.getFloat() * math.pi * 2;
					// (dx, dy) has length 2 and points along slant, the same direction as the
					// cluster's offset from (300, 300), and every call in the cluster receives
					// this same pair.
					float dx = math.sin(slant) * 2;
					float dy = math.cos(slant) * 2;
					for (var j = 0; j < 8; ++j) {
						float ar = rot + j * math.pi * 2 / 8;
						fb (cx + math.sin(ar) * 25, 
							cy + math.cos(ar) * 25, 
							dx, dy,
							new Vector3(1, 1, 0.5f), c);
					}
					c += 1;
					for (var j = 0; j < 5; ++j) {
						float ang = rot + j * math.pi * 2 / 5;
						// The modulo and the −π shift put ang in [−π, π), so that the later
						// multiply by 0.9 pulls it toward zero rather than toward some other
						// angle.
						ang %= math.pi * 2;
						ang -= math.pi;
						// Arm steps go along ang + slant + π; as ang shrinks this approaches slant
						// + π, which points from the cluster centre back toward (300, 300).
						float x = cx + math.sin(ang + slant + math.pi) * 20;
						float y = cy + math.cos(ang + slant + math.pi) * 20;
						for (var k = 0; k < 3; ++k) {
							x += math.sin(ang + slant + math.pi) * 20;
							y += math.cos(ang + slant + math.pi) * 20;
							// The step uses the current ang before the shrink, so a starting ang
							// of 1.0 gives steps at 1.0, 0.9 and 0.81 rad off slant + π, curling
							// each arm inward.
							ang *= 0.9f;
							fb(x, y, dx, dy,
								cl (
									new Vector3(1, 1, 0.5f),
									new Vector3(0.65f, 0.50f, 0.25f),
									(k + 1) / 3.0f
								   )
								, c
							  );
						}
						c += 1;
					}
				}
				pf (300, 300, random.getFloat() * math.pi * 2);
			}
			
			// Level 2
			else if (levels.currentLevel == 2) {
				title(new String[] {
					"Anomony? Enamory? Oratory lobotomy?",
					"Look out! Right up ahead I see an enemy anemone!"
				});
				// Here the cluster centre is fixed at (300, 300), and the eight ring calls all
				// pass that same point with 50, 50 and a different angle ar.
				var c = 0;
				for (var i = 0; i < 1; ++i) {
					float cx = 300;
					float cy = 300;
					float rot = random.getFloat() * math.pi * 2;
					for(var j = 0; j < 8; ++j) {
						float ar = rot + j * math.pi * 2 / 8;
						ece ( cx, 
							 cy, 
							 50, 50, 0.0001f, ar, 
							 new Vector3(1, 1, 0.5f)
						);
					}
					for(var j = 0; j < 5; ++j) {
						var ang = rot + j * math.pi * 2 / 5;
						var x = cx + math.sin(ang) * 50;
						var y = cy + math.cos(ang) * 50;
						// Unlike level 0, the step comes before the jitter, which here is up to
						// ±0.5 rad. The first segment lies straight along the arm's angle, 70 from
						// the centre.
						for(var k = 0; k < 3; ++k) {
							x += math.sin(ang) * 20;
							y += math.cos(ang) * 20;
							ang += (random.getFloat() - 0.5f) * 1f;
							fsas ( (x), (y), 0.0f, ang,
								 cl (
							   	   new Vector3(1, 1, 0.5f),
								   new Vector3(0.65f, 0.50f, 0.25f),
								   (k + 1) / 3.0f)
							      ,c
							 );
						}
						c += 1;
					}
				}
				// The closing call is placed 250 from (300, 300) at random angle or and given
				// angle or + π; or = 0 gives (300, 550) with angle π.
				var or = random.getFloat() * math.pi * 2;
				pf (300 + (math.sin(or) * 250), 300 + (math.cos(or) * 250), or + math.pi);
			}
			
			// Level 3
			else if (levels.currentLevel == 3) {
				title(new String[] {
					"Anemome. I said it. Great!",
					"Let's eat one more to celebrate."
				});
				var c = 0;
				for (var i = 0; i < 1; ++i) {
					float slant = math.pi * 2 * random.getFloat();
					float cx = 300;
					float cy = 300;
					float rot = random.getFloat() * math.pi * 2;
					float dx = math.sin(slant) * 1;
					float dy = math.cos(slant) * 1;
					// Twenty calls on a radius-100 ring, each passing the same unit-length (dx,
					// dy) along slant.
					for(var j = 0; j < 20; ++j) {
						float ar = rot + j * math.pi * 2 / 20;
						eb ( cx + (math.sin(ar) * 100), 
							 cy + (math.cos(ar) * 100), 
							 dx, dy,
							 new Vector3(1, 1, 0.5f)
						);
					}
					// c is still bumped even though the eb ring takes no counter, so the arms pass
					// 1 to 5.
					c += 1;
					for(var j = 0; j < 5; ++j) {
						float ang = rot + j * math.pi * 2 / 5;
						ang %= math.pi * 2;
						ang -= math.pi;
						// Arms begin at radius 105, just outside the ring, and take four 20-unit
						// steps; their cl argument runs 1/4 up to 1.
						float x = (cx + math.sin(ang + slant + math.pi) * 105);
						float y = (cy + math.cos(ang + slant + math.pi) * 105);
						for(var k = 0; k < 4; ++k) {
							x += (math.sin(ang + slant + math.pi) * 20);
							y += (math.cos(ang + slant + math.pi) * 20);
							ang *= 0.9f;
							fb (
							  x, y,
							  dx, dy,
							  cl ( new Vector3(1, 1, 0.5f), 
							       new Vector3(0.65f, 0.50f, 0.25f),
								   (k + 1) / 4.0f )
							  , c );
						}
						c += 1;
					}
				}
				var or = random.getFloat() * math.pi * 2;
				pf(300 + (math.sin(or) * 250), 300 + (math.cos(or) * 250), or + math.pi);
			}
			
			// Level 4 - final
			else {
				title(new String[] {
					"Their stingers sting inside my tum,",
					"I'll finish these then find more fun."
				});
				var c = 0;
				// Three clusters share the centre (300, 300). Their slants are spaced 2π/3 apart
				// plus a random offset of under 1 rad, so their length-0.3 (dx, dy) pairs point
				// roughly 120° apart.
				for(var i = 0; i < 3; ++i) {
					float slant = i * math.pi * 2 / 3 + random.getFloat();
					float cx = 300;
					float cy = 300;
					float rot = random.getFloat() * math.pi * 2;
					float dx = math.sin(slant) * 0.3f;
					float dy = math.cos(slant) * 0.3f;
					for(var j = 0; j < 6; ++j) {
						float ar = rot + j * math.pi * 2 / 6;
						eb ( cx + (math.sin(ar) * 40), 
							 cy + (math.cos(ar) * 40), 
							 dx, dy,
							 new Vector3(1, 1, 0.5f)
						);
					}
					// c carries across clusters: the first cluster's arms pass 1 to 5, the
					// second's pass 7 to 11 and the third's pass 13 to 17, leaving 0, 6 and 12
					// unused.
					c += 1;
					for(var j = 0; j < 5; ++j) {
						float ang = rot + j * math.pi * 2 / 5;
						ang %= math.pi * 2;
						ang -= math.pi;
						// Arms start at radius 55, outside the radius-40 ring, and take five
						// steps, so the last segment sits 155 from the centre.
						var x = (cx + math.sin(ang + slant + math.pi) * 55);
						var y = (cy + math.cos(ang + slant + math.pi) * 55);
						for(var k = 0; k < 5; ++k) {
							x += (math.sin(ang + slant + math.pi) * 20);
							y += (math.cos(ang + slant + math.pi) * 20);
							ang *= 0.9f;
							fb (
							  x, y,
							  dx, dy,
							  cl ( new Vector3(1, 1, 0.5f), 
							       new Vector3(0.65f, 0.50f, 0.25f),
								   (k + 1) / 5.0f )
							  , c );
						}
						c += 1;
					}
				}
				var or = random.getFloat() * math.pi * 2;
				pf (300 + (math.sin(or) * 250), 300 + (math.cos(or) * 250), or + math.pi);
			}
			}
			
			public static void sharks()
			{
				board.targetBoardColour = cf(black);
				board.targetBoardColourize = cf(new Vector3(1, 0, 0));
				
				zone(new String[] { "White Pointer Bay", "Bring a bigger boat!" });
				tune("80sAction");
				
				// Read as triples of x offset, y offset and flag; 42 numbers give 14 triples. In
				// levels 2 and 3, flag 1 selects white and flag 0 selects cl(white, black, 0.5f).
				var spl = new int[] {
					65, 0, 0, 50, -10, 0, 50, 10, 1, 30, -12, 0, 30, 12, 1, 10, -12, 0, 10, 12, 1,
					-10, -10, 0, -10, 10, 1, -35, 0, 0, -55, -10, 0, -55, 10, 0, -75, -20, 0, -5, -25, 0
				};
				
				if (levels.currentLevel == 0)
				{
					title(new String[] {
						"Huh?",
						"There's blood in the water."
					});
					
					// Five groups, each with one random r in [50, 250) used for both size
					// arguments and ten calls sharing the group index i.
					for(var i = 0; i < 5; ++i)
					{
						var ar = i / 5.0f * math.pi * 2;
						var r = random.getFloat() * 200 + 50;
						var off = random.getFloat() * math.pi * 2;
						for(var j = 0; j < 10; ++j)
						{
							// rd runs 0 to 0.9 in tenths. The cl argument 1 − rd falls from 1 to
							// 0.1, and the angle rd·π/2 + off spreads the ten calls over a quarter
							// turn from a random start.
							var rd = j / 10.0f;
							Vector3 cl = levels.cl(white, new Vector3(1, 0, 0), (1 - rd));
							fre ( 275 + 50 * random.getFloat(), 275 + 50 * random.getFloat(), r, r,
							      0*(1 - 2 * (i % 2)),
								  ar, 0.02f,
							      rd * math.pi * 0.5f + off, 
								  math.pi * 0.075f, cl,  i
							);
						}
					}
					pf(300, 300, math.pi);
				}
				
				else if(levels.currentLevel == 1) {
					title(new String[] {
						"Why are these fishies all nervous and sorta",
						"all red? What's that smell? Is there blood in the water?"
					});
					
					for(var i = 0; i < 50; ++i) {
						var ar = random.getFloat() * math.pi * 2;
						var r = 25 + random.getFloat() * 100;
						Vector3 cl;
						cl = levels.cl(white, new Vector3(1, 0, 0), i / 50.0f);
						float rotation = ar + random.getFloat() * math.pi * 0.25f;
						// (1 − i % 2 * 2) evaluates as 1 − (i % 2)·2, giving +1 for even i and −1
						// for odd i, so the fifth argument alternates +0.02 and −0.02.
						fre (	300 + math.sin(ar) * r, 300 + math.cos(ar) * r, r, r, 
								(1 - i % 2 * 2) * 0.02f,
								rotation,
								0.2f, random.getFloat() * math.pi * 2, 0.05f,
								cl,  i);
						// The second call of each pair has its rotation moved by 20/r against the
						// sign of the first's fifth argument; i = 1 and r = 100 add +0.2 rad while
						// passing −0.02.
						rotation += (i % 2 * 2 - 1) * 20 / r;
						// The second call's cl value is built from the first's, not from white.
						cl = levels.cl(cl, new Vector3(1, 0, 0), 0.5f);
						fre (	300 + math.sin(ar) * r, 300 + math.cos(ar) * r, r, r, 
								(1 - i % 2 * 2) * 0.02f,
								rotation,
								0.2f, random.getFloat() * math.pi * 2, 0.05f,
								cl,  i);
					}
					var ar2 = random.getFloat() * math.pi * 2;
					pf(300 + 250 * math.sin(ar2), 300 + 250 * math.cos(ar2), ar2 + math.pi * 0.5f);
				}
				
				else if(levels.currentLevel == 2) {
					title(new String[] {
						"Shark! It's a shark! It's a shark! We must swim,",
						"for I fear all the terrible teeth trapped within!"
					});
					
					for(var i = 0; i < 20; ++i) {
						var ar = random.getFloat() * math.pi * 2;
						var r = 25 + random.getFloat() * 100;
						Vector3 cl;
						// The divisor stays 50 while only 20 iterations run, so this third
						// argument goes from 0 to 0.38.
						cl = levels.cl(white, new Vector3(1, 0, 0), i / 50.0f);
						float rotation = ar + random.getFloat() * math.pi * 0.25f;
						fce (300 + math.sin(ar) * r, 300 + math.cos(ar) * r, r, r,
							(1 - i % 2 * 2) * 0.015f,
							rotation, cl, i);
						rotation += (i % 2 * 2 - 1) * 20 / r;
						cl = levels.cl(cl, new Vector3(1, 0, 0), 0.5f);
						fce (300 + math.sin(ar) * r, 300 + math.cos(ar) * r, r, r,
							(1 - i % 2 * 2) * 0.015f,
							rotation, cl, i);
					}
					
					// Each triple makes two ece calls. One is at (300 + x, y); the other is at
					// (300 − x, 600 + y), mirrored in x about 300. Fourteen triples give 28 calls.
					for(var i = 0; i < spl.Count(); i += 3)
					{
						Vector3 cl;
						if(spl[i+2] == 1)
							cl = white;
						else
							cl = levels.cl(white, black, 0.5f);
						ece(300 + spl[i], spl[i+1], 1000, 300, 0.0075f, math.pi * 0.35f, cl);
						ece(300 - spl[i], 600 + spl[i+1], 1000, 300, 0.0075f, math.pi * 0.35f, cl);
					}
					pf(300, 550, math.pi);
				}
				
				else if(levels.currentLevel == 3) {
					title(new String[] {
						"My appetite's gone, but the dangers abound.",
						"Two sharks have us parked as they circle around."
					});
					
					for(var i = 0; i < 50; ++i) {
						var r = 25 + random.getFloat() * 200;
						Vector3 cl;
						cl = levels.cl(white, new Vector3(1, 0, 0), i / 50.0f);
						// Fifty pairs centred on (300, 300) with a random first size in [25, 225)
						// and 150 as the second. Both the fifth argument and the rotation take
						// their sign from the parity of i.
						fce(300, 300, r, 150, 
						(1 - i % 2 * 2) * 0.015f,
						(1 - i % 2 * 2) * random.getFloat() * math.pi * 0.25f,
						cl, i);
						// The second call of each pair gets a first size 20 larger.
						r += 20;
						cl = levels.cl(cl, new Vector3(1, 0, 0), 0.5f);
						fce(300, 300, r, 150, 
						(1 - i % 2 * 2) * 0.015f,
						(1 - i % 2 * 2) * random.getFloat() * math.pi * 0.25f,
						cl, i);
					}
					for(var i = 0; i < spl.Count(); i += 3)
					{
						Vector3 cl;
						if(spl[i+2] == 1)
							cl = white;
						else
							cl = levels.cl(white, black, 0.5f);
						// Four calls per triple: two copies about y = 150 and two mirrored in x
						// about y = 450. The two calls sharing a position differ in angle by
						// exactly π.
						ece(300 + spl[i], 150 + spl[i+1], 1000, 300, 0.0075f, - math.pi * 0.125f, cl);
						ece(300 - spl[i], 450 + spl[i+1], 1000, 300, 0.0075f, - math.pi * 0.625f, cl);
						ece(300 + spl[i], 150 + spl[i+1], 1000, 300, 0.0075f, math.pi - math.pi * 0.125f, cl);
						ece(300 - spl[i], 450 + spl[i+1], 1000, 300, 0.0075f, math.pi - math.pi * 0.625f, cl);
					}
					pf(300, 550, math.pi);
				}
				
				else
				{
					title(new String[] {
						"WHAT IS THAT? There's a monster about to arrive!",
						"I must take a break if I somehow survive."
					});
										
					// The grid has 15 columns (−300 to 260 by 40) and 30 rows (−300 to 280 by 20).
					for(var i = -300; i < 300; i += 40)
						for(var j = -300; j < 300; j += 20)
						{
							// j % 40 shifts alternate rows by 20 in x. C# keeps the dividend's
							// sign, so j = −300 shifts by −20 and j = 20 shifts by +20.
							var px = i + j % 40;
							var py = j;
							// With pow(x, 2) as the square, a point is kept when |py| < (1 −
							// (px/1000 − 0.75)²)·300 and py lies outside [−150, −50]; for px = 0
							// the bound is 131.25.
							if((py > (pow(px / 1000.0f - 0.75f, 2) - 1) * 300) 
							&& (py < -(pow(px / 1000.0f - 0.75f, 2) - 1) * 300) && (abs(-100 - py) > 50))
							{
								Vector3 cl;
								// A 60 by 60 square around (−50, 50) selects black, rows with py <
								// −100 select white, and the rest use cl(white, black, 0.5f).
								if(abs(px + 50) < 30 && abs(py - 50) < 30)
									cl = black;
								else if (py < -100)
									cl = white;
								else
									cl = levels.cl(white, black, 0.5f);
								// y is negated and offset, so a point at py = 0 is passed as y =
								// 1300 and larger py gives smaller y.
								ere (300 + px , 1000 - py + 300, 1000, 1000, 0, math.pi - 0.5f, 0.001f, 0, 0.5f, 
									 cl);
							}
						}
					// Four fre calls on a radius-20 ring around (450, 1400). Their cl argument
					// runs 0, 1/3, 2/3, 1, and they pass the same size and motion arguments as the
					// grid.
					for(var i = 0; i < 4; ++i)
					{
						var rot = i / 4.0f * math.pi * 2;
						var ox = 450 + 20 * math.sin(rot);
						var oy = 400 + 20 * math.cos(rot);
						Vector3 cl = levels.cl(white, new Vector3(1, 0, 0), i / 3.0f);
						fre (ox, 1000 + oy, 1000, 1000, 
							 0, math.pi - 0.5f, 0.001f, 0, 0.5f, cl, 0);
					}
					pf(50, 400, math.pi / 2);
				}
			}
			
			public static void worms()
			{
				board.targetBoardColour = cf(new Vector3(0.1f, 0.0f, 0.0f));
				board.targetBoardColourize = cf(new Vector3(0.3f, 0.3f, 0.3f));
				
				zone(new String[] {"Wrigglesworth Farm", "Worms $2 a kilo"});
				tune("SuperPolka");
				
				if(levels.currentLevel == 0) {
					title(new String[] {
						"Hello there little worms!"
					});
					
					// Ten worms whose base angles are 36° apart, each at a random (sx, sy) in [0,
					// 275). Each worm makes five calls that pass the worm index i.
					for(var i = 0; i < 10; ++i) {

						float rot = Game1.math.pi * 2.0f / 10 * i;
						
						var sx = random.getFloat() * 275;
						var sy = random.getFloat() * 275;
						
						for(var j = 0; j < 5; ++j) {
							// (i % 2 * 2 − 1) is −1 for even i and +1 for odd i. It sets both the
							// direction the five segment angles fan by 0.125 rad and the sign of
							// the fifth argument.
							var nr = rot + j * 0.125f * (i % 2 * 2 - 1);
							
							// The ca argument j/4 runs 0 to 1 over five segments, while the second
							// vector's middle component alternates 0.5 and 1 with j.
							var cl = ca (new Vector3(0.2f, 0.1f, 0.1f), new Vector3(1f, 0.5f + 0.5f * (j % 2), 0f), j / 4f);
							fce(	300, 300, sx, sy, 
									0.002f * (i % 2 * 2 - 1), nr, cl, i);
						}
					}
				}
				
				else if (levels.currentLevel == 1) {
					title(new String[] {
						"Some say that worms are a food for the friendless,",
						"the jibes I endure to eat them are endless."
					});
					
					for(var i = 0; i < 10; ++i) {

						float rot = Game1.math.pi * 2.0f / 10 * i;
						
						var sx = random.getFloat() * 275;
						var sy = random.getFloat() * 275;
						
						for(var j = 0; j < 5; ++j) {
							var nr = rot + j * 0.125f;
							
							var cl = ca (new Vector3(0.2f, 0.1f, 0.1f), new Vector3(1f, 0.5f + 0.5f * (j % 2), 0f), j / 4f);
							fce(	300, 300, sx, sy, 
									0.01f, nr, cl, i);
						}
					}
				}
				
				else if (levels.currentLevel == 2) {
					title(new String[] {
						"But how can I stop when they all taste so yummy",
						"(Except for that big one that's bad for my tummy)?"
					});
					
					// Bits of worm
					for(var i = 0; i < 10; ++i) {

						float rot = Game1.math.pi * 2.0f / 10 * i;
						
						var sx = random.getFloat() * 275;
						var sy = random.getFloat() * 275;
						
						for(var j = 0; j < 5; ++j) {
							var nr = rot + j * 0.125f;
							
							var cl = ca (new Vector3(0.2f, 0.1f, 0.1f), new Vector3(1f, 0.5f + 0.5f * (j % 2), 0f), j / 4f);
							fce(	300, 300, sx, sy, 
									0.002f, nr, cl, i);
						}
					}
					
					// The bad worm
					float badRot = math.pi * 2 * random.getFloat();
					float badSx = random.getFloat() * 100 + 150;
					float badSy = random.getFloat() * 100 + 150;
					for(var j = 0; j < 10; ++j) {
						var nr = badRot + j * 0.15f;
						
						// The first vector alternates between (0.5, 1, 0.5) and (1, 0.5, 1), and
						// the cl argument j/16 runs 0 to 0.5625 over ten segments.
						var cl = levels.cl(new Vector3(0.5f + 0.5f * (j % 2), 1 - 0.5f * (j % 2), 0.5f + 0.5f * (j % 2)), 
									new Vector3(0.2f, 0.1f, 0.1f), j / 4.0f * 0.25f);
						ece(300, 300, badSx, badSy, -0.01f, nr, cl);
					}
				}
				
				else if (levels.currentLevel == 3) {
					title(new String[]{
						"But though they may also be good for my health,",
						"they're not good for people. Don't try this yourself!"
					});
					
					// Bits of worm
					for(var i = 0; i < 10; ++i) {

						float rot = Game1.math.pi * 2.0f / 10 * i;
						
						// Small worms take sx in [0, 100) and sy in [175, 275). The bad worm below
						// takes sx in [225, 275) and sy in [50, 100).
						var sx = random.getFloat() * 100;
						var sy = random.getFloat() * 100 + 175;
						
						for(var j = 0; j < 5; ++j) {
							var nr = rot + j * 0.125f;
							
							var cl = ca (new Vector3(0.2f, 0.1f, 0.1f), new Vector3(1f, 0.5f + 0.5f * (j % 2), 0f), j / 4f);
							fce(	300, 300, sx, sy, 
									0.01f, nr, cl, i);
						}
					}
					
					// The bad worm
					float badRot = math.pi * 2 * random.getFloat();
					float badSx = random.getFloat() * 50 + 225;
					float badSy = random.getFloat() * 50 + 50;
					
					// With twenty segments the argument j/16 reaches 19/16 at j = 19.
					for(var j = 0; j < 20; ++j) {
						var nr = badRot + j * 0.15f;
						
						var cl = levels.cl(new Vector3(0.5f + 0.5f * (j % 2), 1 - 0.5f * (j % 2), 0.5f + 0.5f * (j % 2)), 
									new Vector3(0.2f, 0.1f, 0.1f), j / 4.0f * 0.25f);
						ece(300, 300, badSx, badSy, -0.01f, nr, cl);
					}
				}
				
				else {
					title(new String[]{
						"Hiding inside of the biggerest worm",
						"are the tastiest treats. Let's go make them squirm!"
					});
					
					var prot = random.getFloat() * math.pi * 2;
					
					// Squirmy, squirmy worms
					for(var i = 0; i < 10; ++i) {
						// The base angle reduces to i·π/10 + prot, so the ten worms fan over half
						// a turn from a random start.
						float rot = Game1.math.pi * 2.0f / 10 * i * 0.5f + prot;
						
						var sx = random.getFloat() * 75 + 175;
						var sy = random.getFloat() * 75 + 175;
						
						for(var j = 0; j < 5; ++j) {
							var nr = rot + j * 0.125f;
							
							var cl = ca (new Vector3(0.2f, 0.1f, 0.1f), new Vector3(1f, 0.5f + 0.5f * (j % 2), 0f), j / 4f);
							fce(	300, 300, sx, sy, 
									0.01f, nr, cl, i);
						}
					}
					
					// Green jelly for our use!
					float jellyRot = 0;
					for(var i = 0; i < 20; ++i) {
						// The step π/19 makes the twenty angles span exactly π, from prot to prot
						// + π. Each angle is passed twice, once at 275 and once at 150.
						var nr = jellyRot + i * Game1.math.pi / (20 - 1) + prot;
						// The cl argument 1 − i/16 falls from 1 at i = 0 to −0.1875 at i = 19.
						var cl = levels.cl(new Vector3(0.5f + 0.5f * (i % 2), 1 - 0.5f * (i % 2), 0.5f + 0.5f * (i % 2)), 
									new Vector3(0.2f, 0.1f, 0.1f), 1.0f - i / 4.0f * 0.25f);
						ece(300, 300, 275, 275, 0.01f, nr, cl);
						ece(300, 300, 150, 150, 0.01f, nr, cl);
					}
				}
				
				// This call follows whichever branch ran, so every worms level ends with (300,
				// 300) and angle 0.
				pf(300, 300, 0);
			}
		}
	}
}
