/*
 * Screen layers for the game: each Board subclass is held in the shared boards list and overrides
 * update, draw and keyDown, and a board moves the game on by adding its successor to boards and
 * removing itself. At startup the splash boards chain in a fixed order: PriretraSplashBoard, then
 * SeldadorSplashBoard, then PrinomexSplashBoard, then SplashBoard(true). SplashBoard runs demo
 * GameBoards until a key is pressed, then adds a LevelIntroBoard, which in turn adds the playable
 * GameBoard and its InstructionBoard. GameOverBoard plays the ending, clears scores and adds
 * SplashBoard(false). The boards communicate through shared statics such as escPauses, escString,
 * inGame, allowSpawn and the board colour arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace FishieFishie {
	
	public partial class Game1 : Microsoft.Xna.Framework.Game {
		/// <summary>
		/// Base layer with empty virtual hooks, so a subclass overrides only the ones it needs.
		/// drawHeight and menuHeight start at 0, and each constructor below sets its own values.
		/// </summary>
		class Board {
			public int drawHeight = 0;
			public int menuHeight = 0;
			
			public virtual void doExit() {
			}
			public virtual void drawMenu() {
			}
			public virtual void drawShadow() {
			}
			public virtual void draw() {
			}
			public virtual void update(float delta) {
			}
			public virtual void keyDown(int key) {
			}
			public virtual void keyUp(int key) {
			}
		}
		class LogoAndOptionsBoard : Board {
			public static Texture2D image;
			public static Texture2D overlayImage;
			
			float imageWidth;
			float imageHeight;
			
			public LogoAndOptionsBoard() {
				drawHeight = 0;
				menuHeight = 0;
				imageWidth = PCR.imageWidth(image);
				imageHeight = PCR.imageHeight(image);
			}
			/// <summary>
			/// The anchor x is 775 in widescreen and 700 otherwise. Both images scale with the
			/// volume around a fixed centre at imageHeight/2, so growth spreads in every direction
			/// from the position of the unscaled image.
			/// </summary>
			public override void drawMenu() {
				float w = widescreen ? 800f - 25f : 700;
				PC.setColour(255, 255, 255, 255);
				float iw = imageWidth * (1f+PC.getVolume()*(2f-1f));
				float ih = imageHeight * (1f+PC.getVolume()*(2f-1f));
				PC.drawImageScaled(overlayImage, w-iw/2f, -ih/2f+imageHeight/2f, iw, ih);
				iw = imageWidth * (1f+PC.getVolume()*2f);
				ih = imageHeight * (1f+PC.getVolume()*2f);
				PC.drawImageScaled(image, w-iw/2f, -ih/2f+imageHeight/2f, iw, ih);
			}
		}
		class GameOverBoard : Board {
			float imageWidth;
			float imageHeight;
			
			public static Texture2D satedImage;
			public static Texture2D winnerImage;
			public static Texture2D starImage;
			
			public static SoundEffect burp;
			public static SoundEffect ding;
			
			float time = 0;
			float alpha = 0;
			
			bool awaitingStop = true;
			
			public List<Particle> particles;
			
			bool done = false;
			
			float backSplashCooldown;
			
			/// <summary>
			/// The constructor stops the tune, and update then waits until isTunePlaying turns
			/// false before starting the sequence.
			/// </summary>
			public GameOverBoard() {
				drawHeight = 0;
				menuHeight = 0;
				imageWidth = PCR.imageWidth(satedImage);
				imageHeight = PCR.imageHeight(satedImage);
				particles = new List<Particle>();
				done = false;
				backSplashCooldown = 0;
				PC.stopTune();
				allowSpawn = true;
				
				scoreBoard.sortScores();
			}
			public override void update(float delta) {
				// Until the tune has stopped, update returns early, so time and alpha stay at 0
				// and no particles advance. The burp and rumble happen once, when the wait ends.
				if (awaitingStop) {
					if (PC.isTunePlaying()) return;
					awaitingStop = false;
					PC.playSound(burp, 1, 0, -1);
					PC.rumble(850, 850);
				}
				
				time += delta;
				float oldAlpha = alpha;
				// alpha is time/1000: 1 at time 1000 marks the ding and the star burst, and 1.2 at
				// time 1200 triggers the reset.
				alpha = time / 1000f;
				
				// This runs once, guarded by done. It starts a new game, zeroes every player's
				// scores and active flag, and queues a non-first-run SplashBoard. This board stays
				// in boards until its particles have finished.
				if (alpha >= 1.2f && !done) {
					levels.newGame();
					for (int i=0; i<numPlayers; i++) {
						Game1.scores[i] = 0;
						Game1.levelScores[i] = 0;
						Game1.playersActive[i] = false;
					}
					boards.Add(new SplashBoard(false));
					done = true;
					
					PC.playSound(LevelIntroBoard.inSplashSound);
				}
				else {
					// The else branch also runs on every frame after done is set. With f at 1 the
					// target colour is (0, 40.8, 124.95), because 40.8*3.0625 is 124.95.
					float f = alphaSubset(0, 0.25f, alpha);
					
					targetBoardColour[0] = 0 * f;
					targetBoardColour[1] = 40.8f * f;
					targetBoardColour[2] = 40.8f * 3.0625f * f;
					targetBoardColourize[0] = 255 * f;
					targetBoardColourize[1] = 255 * f;
					targetBoardColourize[2] = 255 * f;
				}
				
				// Spawning is paced by a cooldown: each particle adds 1+alpha to
				// backSplashCooldown and each update subtracts delta. So with delta 16, about 16
				// particles spawn at alpha 0 and about 11 at alpha 0.5.
				if (alpha < 0.9) {
					backSplashCooldown -= delta;
					while (backSplashCooldown <= 0) {
						float rot = random.getFloat() * math.pi * 2;
						// The square root of the random value spreads the spawn points evenly over
						// a disc around (300, 320). The radius shrinks as (1-alpha)^2.5, so the
						// 300 maximum at alpha 0 falls to about 53 at alpha 0.5.
						float amt = pow(random.getFloat(), 0.5f) * pow(1f - alpha, 2.5f) * 300;
						Vector3 col = getColourFromHue(random.getFloat());
						col = levels.cl(col, new Vector3(255, 255, 255), 0.5f);
						particles.Add(new Vom(
							random.getFloat() < 0.5f ? GameBoard.Fishie.smallLeftImage : GameBoard.Fishie.smallRightImage,
							GameBoard.flareImage,
							300 + math.sin(rot)*amt, 300 + 20 + math.cos(rot)*amt, //x, y
							((random.getFloat()*10) + 10) * -1f * (1-pow(alphaSubset(0, 0.95f, alpha),2)), (random.getFloat()*2-1)*2, //x speed, y speed
							random.getFloat() * math.pi * 2, //rotation
							(random.getFloat()*2-1) * 0.1f, //rotation speed
							50, //size
							col,
							1,1,1, false));
						
						backSplashCooldown += 1 + alpha;
					}
				}
				
				// This comparison with the previous alpha makes the ding and the burst happen on
				// exactly one frame.
				if (oldAlpha < 1 && alpha >= 1) {
					PC.playSound(ding);
					
					// The burst makes 16 by 4 = 64 stars, all starting at (300, 300) because
					// explodeAmt is 0. When j is 0, amt is 0, which gives speed 2 and colour (255,
					// 128, 0). As j grows, random speeds up to 8 are possible, with colours
					// towards white.
					for (int i = 0; i < 16; i++) {
						float baseRot = (i+0.5f) / 16f * math.pi * 2f;
						for (int j = 0; j < 4; j++) {
							float explodeAmt = 0;
							float _x = 300 + math.sin(baseRot)*explodeAmt;
							float _y = 300 + math.cos(baseRot)*explodeAmt;
							float amt = (j/3f) * random.getFloat();
							float spd = amt * 6f + 2;
							float rot = random.getFloat() * math.pi * 2;
							float _xs = math.sin(rot) * spd;
							float _ys = math.cos(rot) * spd - 4;
							Vector3 col = new Vector3(255, 128+127*pow(amt,0.5f), 255*pow(amt, 1f));
							particles.Add(new Vom(
								starImage,
								GameBoard.flareImage,
								_x, _y, //x, y
								_xs, _ys, //x speed, y speed
								random.getFloat() * math.pi * 2, //rotation
								(random.getFloat()*2-1) * 0.2f, //rotation speed
								25 + random.getFloat() * (0f + 125f), //size
								col,
								0,0,1, false));
						}
					}
					
					particles.Add(new Exploder(GameBoard.splashImage, null, 300, 300, 900, 900, 175, new Vector3(255, 255, 255), 1, 0,0,0));
				}
				
				// Finished particles are collected first and removed after the loop, because C#
				// does not allow a List to be changed while foreach is iterating over it.
				List<Particle> delList = new List<Particle>();
				foreach (Particle p in particles) {
					p.update(delta*alphaSubset(0, 1, alpha));
					if (p.done()) delList.Add(p);
				}
				foreach (Particle p in delList) particles.Remove(p);
				
				// The board removes itself only after the reset has run and every particle has
				// finished.
				if (done && particles.Count == 0) boards.Remove(this);
			}
			/// <summary>
			/// Draws the sated image, or the winner image once alpha reaches 1, hue-shifted and
			/// colourised in winColour at half alpha. Hue shift and colourise are switched off
			/// again at the end.
			/// </summary>
			public void drawWinner() {
				PC.hueShift(1);
				PC.setColourize(1);
				PC.setColour((int)winColour.X, (int)winColour.Y, (int)winColour.Z, 127);
				
				// With subset value p, the scale s is 1/(0.001+0.999p²). When p is 0, s is 1000,
				// so the image starts huge; when p is 1, s is exactly 1.
				float s = 1f / (0.001f + pow(alphaSubset(0, 0.9f, alpha),2f)*0.999f);
				
				Texture2D tex = satedImage;
				if (alpha >= 1) tex = winnerImage;
				
				float mult = 1-pow(alphaSubset(0, 0.9f, alpha),2);
				
				float x = 300 + (random.getFloat()*2-1) * 50 * mult;
				// The jitter amplitude is 50*mult and fades as p approaches 1. The drop term is
				// (q*1.2-0.2)²*650 for q taken from the 1.17..1.2 window: it is 26 at q=0 and 650
				// at q=1.
				float y = 300 + (random.getFloat()*2-1) * 50 * mult + pow(alphaSubset(1.17f, 1.2f, alpha)*1.2f-0.2f,2) * 650;
				
				PC.drawImageScaled(tex, x - imageWidth * 0.5f * s, y - imageHeight * 0.5f * s, imageWidth * s, imageHeight * s);
				
				PC.hueShift(0);
				PC.setColourize(0);
			}
			/// <summary>
			/// Particles are drawn in two passes. Bodies are drawn normally, then every flare in
			/// additive mode, and normal mode is restored afterwards for the boards drawn next.
			/// </summary>
			public void drawParticles() {
				foreach (Particle p in particles) {
					p.draw();
				}
				PC.drawmodeAdd();
				foreach (Particle p in particles) {
					p.drawFlare();
				}
				PC.drawmodeNormal();
			}
			/// <summary>
			/// Before alpha 1 the particles are drawn over the image; from the ding on, the winner
			/// image is drawn on top of them.
			/// </summary>
			public override void draw() {
				if (alpha < 1) {
					drawWinner();
					drawParticles();
				}
				else {
					drawParticles();
					drawWinner();
				}
			}
		}
		/// <summary>
		/// A timed splash that keyDown cannot skip. It ends at time 250 and hands over to
		/// SeldadorSplashBoard.
		/// </summary>
		class PriretraSplashBoard : Board {
			public static Texture2D background;
			public static Texture2D priretra;
			public static Texture2D wwworg;
			
			public static SoundEffect sound;
			
			public float time;
			
			public PriretraSplashBoard() {
				drawHeight = 20;
				menuHeight = 20;
				time = 0;
				escPauses = false;
				escString = "";
				inGame = false;
				
				PC.playSound(sound);
			}
			public override void update(float delta) {
				time += delta;
				if (time > 250) doEnd();
			}
			/// <summary>
			/// Replacing boardColour and targetBoardColourize with new float[3] resets them to
			/// zeros for the next board.
			/// </summary>
			public void doEnd() {
				boards.Add(new SeldadorSplashBoard());
				boards.Remove(this);
				boardColour = new float[3];
				targetBoardColourize = new float[3];
			}
			public override void keyDown(int key) {
			}
			public override void draw() {
				PC.drawmodeNormal();
				PC.setColourize(1);
				int i;
				float amt;
				
				// The background brightness uses the 200..250 window, so the dimming happens after
				// the logos have faded out.
				i = 255 - (int)(255 * alphaSubset(200, 250, time));
				PC.setColour(i, i, i, 255);
				PC.drawImage(background, 0, 0);
				
				int priretraHeight = PCR.imageHeight(priretra);
				int wwworgHeight = PCR.imageHeight(wwworg);
				
				PC.drawmodeNormal();
				
				// Timeline: the logos fade in over 0..50 with alpha amt²*255. Over 50..150 they
				// bounce, and over 150..200 they fade out. After 200 only the background is drawn.
				if (time < 50) {
					amt = (time-0)/50;
					i = (int)(pow(amt, 2) * 255);
					PC.setColour(255, 255, 255, i);
					PC.drawImageF(priretra, 50, 300-priretraHeight);
					PC.drawImageF(wwworg, 50, 300-wwworgHeight);
					PC.setColour(255, 255, 255, 255);
				}
				else if (time < 150) {
					amt = (time-50)/100;
					// mcWiggle is sqrt(sin(amt*pi)), which is 0 at both ends of the bounce phase
					// and 1 in its middle, so the bounces start and stop smoothly. The two logos
					// bounce at 8 and 12 half-cycles, and negative sine values are clamped to 0 by
					// max.
					float mcWiggle = pow(math.sin(amt * math.pi),0.5f);
					PC.setColour(255, 255, 255, 255);
					PC.drawImageF(priretra, 50, 300-priretraHeight - max(math.sin(amt * math.pi*8),0)*25 * mcWiggle);
					PC.drawImageF(wwworg, 50, 300-wwworgHeight - max(math.sin(-amt * math.pi*12), 0)*25 * mcWiggle);
				}
				else if (time < 200) {
					amt = (time-150)/50;
					i = (int)(255 - pow(amt, 2) * 255);
					PC.setColour(255, 255, 255, i);
					PC.drawImageF(priretra, 50, 300-priretraHeight);
					PC.drawImageF(wwworg, 50, 300-wwworgHeight);
					PC.setColour(255, 255, 255, 255);
				}
				PC.drawmodeNormal();
				PC.setColourize(0);
			}
		}
		class PrinomexSplashBoard : Board {
			public static Texture2D image;
			
			public static SoundEffect sound;
			public SoundEffectInstance soundInstance;
			
			public float time;
			
			/// <summary>
			/// The sound instance is kept so that keyDown can stop it. When the board ends by
			/// timeout, the sound is not stopped here.
			/// </summary>
			public PrinomexSplashBoard() {
				drawHeight = 20;
				menuHeight = 20;
				time = 0;
				escPauses = false;
				escString = "";
				inGame = false;
				
				soundInstance = PC.playSoundInstance(sound, 0.5f);
			}
			public override void update(float delta) {
				time += delta;
				if (time > 250) doEnd();
			}
			public void doEnd() {
				boards.Add(new SplashBoard(true));
				boards.Remove(this);
				boardColour = new float[3];
			}
			/// <summary>
			/// Any key ends the splash at once and hands over to SplashBoard(true).
			/// </summary>
			public override void keyDown(int key) {
				doEnd();
				soundInstance.Stop();
			}
			public override void draw() {
				PC.drawmodeNormal();
				PC.setColourize(1);
				
				// The brightness is a ramp up over time 0..50 minus a ramp down over 200..250,
				// both applied to a 600x600 fill and the image centred at (300, 300).
				int i = (int)(255 * alphaSubset(0, 50, time)) - (int)(255 * alphaSubset(200, 250, time));
				PC.setColour(i, i, i, 255);
				PC.fillRect(0, 0, 600, 600);
				PC.drawImage(image, 300 - PCR.imageWidth(image)/2, 300 - PCR.imageHeight(image)/2);
				
				PC.drawmodeNormal();
				PC.setColourize(0);
			}
		}
		class SeldadorSplashBoard : Board {
			public static Texture2D image;
			
			public static SoundEffect sound;
			public SoundEffectInstance soundInstance;
			
			public float time;
			
			public SeldadorSplashBoard() {
				drawHeight = 20;
				menuHeight = 20;
				time = 0;
				escPauses = false;
				escString = "";
				inGame = false;
				
				soundInstance = PC.playSoundInstance(sound, 0.5f);
			}
			public override void update(float delta) {
				time += delta;
				if (time > 250) doEnd();
			}
			/// <summary>
			/// Hands over to PrinomexSplashBoard, either by timeout or on a key press.
			/// </summary>
			public void doEnd() {
				boards.Add(new PrinomexSplashBoard());
				boards.Remove(this);
				boardColour = new float[3];
			}
			public override void keyDown(int key) {
				doEnd();
				soundInstance.Stop();
			}
			public override void draw() {
				PC.drawmodeNormal();
				PC.setColourize(1);
				
				int i = (int)(255 * alphaSubset(0, 50, time)) - (int)(255 * alphaSubset(200, 250, time));
				PC.setColour(i, i, i, 255);
				PC.fillRect(0, 0, 600, 600);
				PC.drawImage(image, 300 - PCR.imageWidth(image)/2, 300 - PCR.imageHeight(image)/2);
				
				PC.drawmodeNormal();
				PC.setColourize(0);
			}
		}
		class SplashBoard : Board {
			public static Texture2D image;
			public static Texture2D overlayImage;
			
			/// <summary>
			/// Each state is a timed animation. stateTime restarts on every transition, and amt is
			/// stateTime divided by a duration computed with integer division: 1000/10 is 100,
			/// 1000/11 is 90 and 1000/20 is 50.
			/// </summary>
			public static int STATE_STARTUP	=	0;
			public static int STATE_RESTART	=	1;
			public static int STATE_IDLE		=	2;
			public static int STATE_NEWBOARD	=	3;
			public static int STATE_SHUTDOWN	=	4;
			
			public float stateTime;
			public float time;
			
			public float hideAlpha;
			
			public float imageWidth, imageHeight;
			
			public float x,y,a;
			
			public Board demoBoard;
			public Board instructionBoard;
			
			/// <summary>
			/// The callback runs when the NEWBOARD exit animation completes. doPlay sets it to
			/// newPlay; it must be non-null by the time a NEWBOARD animation finishes.
			/// </summary>
			public delegate void newBoardFunctionClass();
			public newBoardFunctionClass newBoard;
			
			public int state;
			
			public SplashBoard(bool firstRun) {
				stateTime = 0;
				time = 0;
				drawHeight = 20;
				menuHeight = 20;
				hideAlpha = 0;
				
				demoBoard = null;
				newBoard = null;
				
				// The logo starts off-screen at (1000, 1000) until the first update positions it.
				x = y = 1000;
				a = 0;
				
				state = firstRun ? STATE_STARTUP : STATE_RESTART;
				
				imageWidth = PCR.imageWidth(image) * 0.5f;
				imageHeight = PCR.imageHeight(image) * 0.5f;
				
				// Each SplashBoard starts the PeppyPepe tune and adds its own "Do anything to
				// start!" InstructionBoard, which startExit and doQuit later dismiss.
				PC.playTune(songs["PeppyPepe"], 1);
				
				string[] instructions;
				instructions = new string[] {"Do anything to start!"};
				instructionBoard = new InstructionBoard(instructions, 450, 400, 21);
				boards.Add(instructionBoard);
				
				escPauses = false;
				escString = "";
				inGame = false;
			}
			public override void update(float delta) {
				stateTime += delta;
				time += delta;
				float amt, sqAmt;
				if (state == STATE_STARTUP) {
					// In STARTUP the logo eases in from the left, with x = amt²*300 +
					// (1-amt²)*(-imageWidth). At amt 0.5 that is 75 - 0.75*imageWidth. Spin a
					// falls from 2 to 0 and the black cover hideAlpha fades as 1-amt⁴.
					amt = stateTime / (1000/10);
					if (amt >= 1) {
						x = 300; y = 300; a = 0;
						hideAlpha = 0;
						state = STATE_IDLE;
						stateTime = 0;
						
						escString = "*SNORE* ...or ESC to quit\"";
						
						// Only the first-run path sets allowSpawn. The restart path from
						// GameOverBoard relies on GameOverBoard having already set it.
						allowSpawn = true;
					}
					else {
						sqAmt = amt * amt;
						x = sqAmt * 300 + (1-sqAmt) * -imageWidth;
						y = 300;
						a = max((1-amt) * 2, 0);
						hideAlpha = 1-(amt*amt*amt*amt);
					}
				}
				else if (state == STATE_RESTART) {
					amt = stateTime / (1000/10);
					if (amt >= 1) {
						x = 300; y = 300; a = 0;
						hideAlpha = 0;
						state = STATE_IDLE;
						stateTime = 0;
						
						escString = "*SNORE* ...or ESC to quit\"";
					}
					else {
						sqAmt = amt * amt;
						// RESTART slides the logo in from the right edge (600+imageWidth) and
						// leaves hideAlpha at 0.
						x = sqAmt * 300 + (1-sqAmt) * (600 + imageWidth);
						y = 300;
						a = (1-amt) * 2;
					}
				}
				else if (state == STATE_IDLE) {
					// In IDLE a demo GameBoard is created on entry, and every 90 time units the
					// current one is exited and replaced with a fresh demo.
					amt = stateTime / (1000/11);
					if (demoBoard == null) {
						levels.demoGame();
						demoBoard = new GameBoard(true);
						boards.Add(demoBoard);
					}
					if (amt >= 1) {
						if (demoBoard != null) demoBoard.doExit();
						levels.demoGame();
						demoBoard = new GameBoard(true);
						boards.Add(demoBoard);
						
						stateTime = 0;
					}
				}
				else if (state == STATE_NEWBOARD) {
					// NEWBOARD eases with amt*0.5+amt²*0.5 and slides the logo out to the right
					// over 50 units. It then calls newBoard and removes this board.
					amt = stateTime / (1000/20);
					if (amt >= 1) {
						newBoard();
						
						boards.Remove(this);
						highScoreHighlight = -1;
					}
					else {
						sqAmt = amt * 0.5f + amt * amt * 0.5f;
						x = sqAmt * (600 + imageWidth) + (1-sqAmt) * 300;
						y = 300;
						a = amt;
					}
				}
				else if (state == STATE_SHUTDOWN) {
					// SHUTDOWN slides the logo out to the left while hideAlpha rises as
					// 1-(1-amt)⁴, then sets doAppExit.
					amt = stateTime / (1000/20);
					if (amt >= 1) {
						doAppExit = true;
					}
					else {
						sqAmt = amt * 0.5f + amt * amt * 0.5f;
						x = sqAmt * -imageWidth + (1-sqAmt) * 300;
						y = 300;
						a = amt;
						hideAlpha = 1-pow(1-amt,4);
					}
				}
			}
			/// <summary>
			/// startExit runs first to begin the exit animation and dismiss the demo and
			/// instruction boards; newBoard is set before the next update can complete the state.
			/// </summary>
			public void doPlay() {
				startExit();
				escPauses = true;
				inGame = true;
				
				newBoard = newPlay;
				
				escString = "*SNORE* ...or ESC to end the game\"";
			}
			public void doQuit() {
				state = STATE_SHUTDOWN;
				stateTime = 0;
				if (demoBoard != null) demoBoard.doExit();
				instructionBoard.doExit();
				
				canPause = false;
			}
			public void startExit() {
				state = STATE_NEWBOARD;
				stateTime = 0;
				if (demoBoard != null) demoBoard.doExit();
				instructionBoard.doExit();
			}
			public void newPlay() {
				levels.newGame();
				boards.Add(new LevelIntroBoard());
			}
			/// <summary>
			/// Keys are ignored during the slide-in animations, so play can start only once the
			/// logo has settled in IDLE.
			/// </summary>
			public override void keyDown(int key) {
				if (state == STATE_IDLE) doPlay();
			}
			public override void draw() {
				PC.drawmodeNormal();
				// hideAlpha is clamped to 0..1 before it becomes a 0..255 alpha for the black
				// cover.
				if (hideAlpha != 0) {
					PC.setColourize(1);
					PC.setColour(0,0,0, (int)(max(min(hideAlpha,1),0) * 255f));
					PC.fillRect(0, 0, 800, 600);
				}
				
				PC.setColourize(0);
				// The logo hops with period 90 units, lifted by |sin|*100, and sways by up to 0.5
				// radians on top of the a*5 spin. The overlay moves by 0.75 of both, so it lags a
				// little behind the image.
				PC.drawImageRotF(image, x - imageWidth, y - imageHeight - abs(math.sin(time / (1000/11) * math.pi*2) * 100), a*5 + math.sin(time / (1000/11) * math.pi*2) * 0.5f);
				
				PC.drawImageRotF(overlayImage, x - imageWidth, y - imageHeight - abs(math.sin(time / (1000/11) * math.pi*2) * 100) * 0.75f, a*5 + math.sin(time / (1000/11) * math.pi*2) * 0.5f * 0.75f);
			}
		}
		partial class LevelIntroBoard : Board {
			public static PCFont font;
			public static PCFont scruffyFont;
			public static Texture2D titleImage;
			public static Texture2D illusImage;
			public static Texture2D howToPlay;
			public static Texture2D teacher;
			public static Texture2D post;
			public static Texture2D welcomeBottom;
			public static Texture2D welcomeTop;
			
			public static SoundEffect inSplashSound;
			public static SoundEffect outSplashSound;
			
			public static Texture2D droplet;
			
			public static SoundEffect startSound;
			
			public int state;
			public float time;
			public float stateTime;
			public float stateAlpha;
			
			public GameBoard gameBoard;
			public bool showZone;
			public List<string> instructions;
			public List<float> instructionWidths;
			public InstructionBoard instructionBoard;
			
			public string[] strings;
			public List<float> stringWidths;
			public List<float> scruffyWidths;
			public float titleImageWidth;
			public float titleImageHeight;
			public float illusImageWidth;
			public float illusImageHeight;
			public float howToPlayWidth;
			public float howToPlayHeight;
			public float teacherWidth;
			public float teacherHeight;
			public float stringAscent;
			
			/// <summary>
			/// Creates the level's GameBoard, inactive until a key press calls activate, and adds
			/// it to boards beneath this intro and its instruction prompt. It also zeroes every
			/// player's levelScores.
			/// </summary>
			public LevelIntroBoard() {
				drawHeight = 30;
				menuHeight = 20;
				time = 0;
				stateTime = 0;
				stateAlpha = 0;
				
				state = STATE_ENTERING;
				
				gameBoard = new GameBoard(false);
				showZone = gameBoard.showZone;
				
				for (int i = 0; i < levelScores.Count(); i++) {
					levelScores[i] = 0;
				}
				
				boards.Add(gameBoard);
				
				instructions = new List<string>();
				
				// The prompt width is 500 on level 0 and 400 on later levels.
				int instructionWidth = levels.currentLevel == 0 ? 500 : 400;
				
				if (gameBoard.instructions.Count() == 0) {
					string[] nextInstructions;
					nextInstructions = new string[] {"Do anything to start"};
					instructionBoard = new InstructionBoard(nextInstructions, instructionWidth, 125, 31);
					boards.Add(instructionBoard);
				}
				else {
					instructionWidths = new List<float>();
					foreach (string s in gameBoard.instructions) {
						instructions.Add(s);
					}
					
					// Quote marks are added to the start of the first line and the end of the
					// last. Whenever this runs there is at least one line, because empty
					// instructions take the branch above.
					instructions[0] = "\"" + instructions[0];
					instructions[instructions.Count()-1] = instructions[instructions.Count()-1] + "\"";
					
					foreach (string s in instructions) {
						// Widths are stored halved so that text can be centred by subtracting them
						// from an x position.
						instructionWidths.Add(PCR.stringWidth(s, LevelIntroBoard.font) * 0.5f);
					}
					
					float instructionY = showZone ? 50 : 125;
					string[] nextInstructions;
					nextInstructions = new string[] {"Do anything to continue"};
					instructionBoard = new InstructionBoard(nextInstructions, instructionWidth, instructionY, 31);
					boards.Add(instructionBoard);
				}
				
				// The zone lines are used as given, while the title lines get the same opening and
				// closing quotes as the instructions. The quoting indexes strings[0], so the title
				// needs at least one line.
				if (showZone) {
					strings = gameBoard.zone;
				}
				else {
					strings = gameBoard.title;
					strings[0] = "\"" + strings[0];
					strings[strings.Count()-1] = strings[strings.Count()-1] + "\"";
				}
				
				stringWidths = new List<float>();
				scruffyWidths = new List<float>();
				foreach (string s in strings) {
					stringWidths.Add(PCR.stringWidth(s, LevelIntroBoard.font) * 0.5f);
					scruffyWidths.Add(PCR.stringWidth(s, LevelIntroBoard.scruffyFont) * 0.5f);
				}
				
				titleImageWidth = PCR.imageWidth(titleImage) * 0.5f;
				titleImageHeight = PCR.imageHeight(titleImage) * 0.5f;
				illusImageWidth = PCR.imageWidth(illusImage) * 0.5f;
				illusImageHeight = PCR.imageHeight(illusImage) * 0.5f;
				howToPlayWidth = PCR.imageWidth(howToPlay) * 0.5f;
				howToPlayHeight = PCR.imageHeight(howToPlay) * 0.5f;
				teacherWidth = PCR.imageWidth(teacher) * 0.5f;
				teacherHeight = PCR.imageHeight(teacher) * 0.5f;
				stringAscent = PCR.fontAscent(font) * 0.5f;
				
				if (showZone) PC.playSound(outSplashSound);
				else PC.playSound(outSplashSound, 1, -1);
				
				scoreBoard.sortScores();
			}
			public override void update(float delta) {
				// Scaling delta by 1.5 makes every duration below run faster: ENTERING takes 75
				// scaled units, INSTENTERING 100, and each exit 50.
				delta *= 1.5f;
				
				time += delta;
				stateTime += delta;
				if (state == STATE_ENTERING) {
					float x = showZone ? 75 : 75;
					stateAlpha = stateTime / x;
					if (stateAlpha >= 1) {
						state = STATE_IDLE;
						stateTime = 0;
						stateAlpha = 0;
					}
				}
				else if (state == STATE_IDLE) {
				}
				else if (state == STATE_EXITING) {
					stateAlpha = stateTime / (1000/20);
					if (stateAlpha >= 1) {
						// The board removes itself after the exit; the GameBoard it added stays,
						// already activated by keyDown.
						boards.Remove(this);
					}
				}
				else if (state == STATE_INSTENTERING) {
					stateAlpha = stateTime / (1000/10);
					if (stateAlpha >= 1) {
						state = STATE_INSTIDLE;
						stateTime = 0;
						stateAlpha = 0;
					}
				}
				else if (state == STATE_INSTIDLE) {
				}
				else if (state == STATE_INSTEXITING) {
					stateAlpha = stateTime / (1000/20);
					if (stateAlpha >= 1) {
						boards.Remove(this);
					}
				}
				PC.markDirty();
			}
			/// <summary>
			/// There are two paths. With instructions, the first key shows them with a fresh "Do
			/// anything to start" prompt, and the second key (in INSTIDLE) starts play. Without
			/// instructions, the first key starts play straight away. Keys pressed during
			/// transitions are ignored.
			/// </summary>
			public override void keyDown(int key) {
				if (state == STATE_IDLE) {
					if (instructions.Count() > 0) {
						state = STATE_INSTENTERING;
						instructionBoard.doExit();
						
						string[] nextInstructions;
						nextInstructions = new string[] {"Do anything to start"};
						instructionBoard = new InstructionBoard(nextInstructions, 500, 125, 31);
						boards.Add(instructionBoard);
					}
					else {
						gameBoard.activate();
						state = STATE_EXITING;
						instructionBoard.doExit();
						
						// The last sound argument rises with the level: -1 at level 0, 0 at level
						// 2 and 1 at level 4, because currentLevel/4f is a float division.
						PC.playSound(startSound, 0.25f, 0, -1 + levels.currentLevel / 4f * 2);
					}
					
					stateTime = 0;
					stateAlpha = 0;
					
					if (showZone) PC.playSound(inSplashSound);
					else PC.playSound(inSplashSound, 1, 1);
				}
				else if (state == STATE_INSTIDLE) {
					gameBoard.activate();
					state = STATE_INSTEXITING;
					stateTime = 0;
					stateAlpha = 0;
					instructionBoard.doExit();
					
					PC.playSound(startSound, 0.35f, 0,  -1 + levels.currentLevel / 4f * 2);
				}
			}
		}
    }
}
