/*
 * Loads bitmap fonts from a text description plus a matching texture, wraps content-pipeline
 * loads, measures text, and decides which level of which set plays next. loadFont reads its file
 * in a fixed order (character list, widths, rects, offsets, ascent, space width, point size), with
 * each search starting from the previous section's closing semicolon. The levels methods share
 * static state: currentLevel, currentSet and setsRemaining. Each set has five levels, 0 to 4.
 * makeLevel advances currentLevel before building, so newGame, demoGame and restartSet leave it
 * one step behind the level that should play next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace FishieFishie {
/// <summary>
/// This is the main type for your game
/// </summary>

	public partial class Game1: Game {

		private partial class PCR {

			/// <summary>
			/// Reads the file as one string. The first section lists quoted characters; the next
			/// three sections are parenthesised number lists matched to those characters by
			/// position.
			/// </summary>
			public static PCFont loadFont(string fileName) {
				StreamReader reader = new StreamReader(TitleContainer.OpenStream("Content\\"+fileName+".txt"));
				String fileContents = reader.ReadToEnd();
				reader.Close();
			
				int markerInd = 0;
				PCFont pcFont = new PCFont();
				
				// Each entry's character sits just after its opening quote. The list ends when the
				// character two places further on is not a comma.
				markerInd = fileContents.IndexOf("\x27");
				bool donelooping = false;
				while (!donelooping) {
					PCFont.PCFontChar pcFontChar = new PCFont.PCFontChar();
					pcFontChar.character = fileContents[markerInd+1];
					
					pcFont.chars.Add(pcFontChar);
					
					if (fileContents[markerInd+3] == ',') {
						// The next entry may open with a single or a double quote, whichever comes
						// first.
						int ind1 = fileContents.IndexOf("\x27", markerInd+3);
						int ind2 = fileContents.IndexOf("\x22", markerInd+3);
						if (ind1 != -1) {
							if (ind2 != -1) {
								markerInd = min(ind1, ind2);
							} else {
								markerInd = ind1;
							}
						}
						else if (ind2 != -1) {
							markerInd = ind2;
						}
					} else {
						donelooping = true;
					}
				}
				//get widths
				markerInd = fileContents.IndexOf("(",markerInd);
				int end = fileContents.IndexOf(";",markerInd);
				
				// Takes the text after the parenthesis through the semicolon; betterSplit drops
				// the parentheses, spaces, line breaks and semicolon, leaving only numbers.
				string widths = fileContents.Substring(markerInd+1, end-markerInd);
				string[] a = {",",")","(", " ", "\r\n", ";"};
				string[] widthsS = betterSplit(widths, a);
				
				int w = 0;
				foreach (string s in widthsS) {
					pcFont.chars[w].width = int.Parse(s);
					w++;
				}
				
				
				//get rects
				markerInd = end;
				markerInd = fileContents.IndexOf("(", markerInd);
				end = fileContents.IndexOf(";",markerInd);
				
				string rects = fileContents.Substring(markerInd+1, end-markerInd);
				
				string[] rectsS = betterSplit(rects, a);
				
				w = 0;
				// Four values per character (X, Y, Width, Height); t is advanced inside the body,
				// so w counts characters.
				for (int t = 0; t < rectsS.Count(); t++) {
					pcFont.chars[w].rect.X = int.Parse(rectsS[t]); t++;
					pcFont.chars[w].rect.Y = int.Parse(rectsS[t]); t++;
					pcFont.chars[w].rect.Width = int.Parse(rectsS[t]); t++;
					pcFont.chars[w].rect.Height = int.Parse(rectsS[t]);
					w++;
				}
				
				
				//get offsets
				markerInd = end;
				markerInd = fileContents.IndexOf("(", markerInd);
				end = fileContents.IndexOf(";",markerInd);
				
				string offsets = fileContents.Substring(markerInd+1, end-markerInd);
				
				string[] offsetsS = betterSplit(offsets, a);
				
				w = 0;
				// Two values per character: X then Y.
				for (int t = 0; t < offsetsS.Count(); t++) {
					pcFont.chars[w].offset.X = int.Parse(offsetsS[t]); t++;
					pcFont.chars[w].offset.Y = int.Parse(offsetsS[t]);
					w++;
				}
				
				
				//get ascent
				markerInd = end;
				markerInd = fileContents.IndexOf("LayerSetAscent", markerInd);
				end = fileContents.IndexOf(";", markerInd);
				
				// The substring still holds the rest of the keyword and its punctuation, so only
				// the last token is parsed as the number.
				string ascent = fileContents.Substring(markerInd+1, end-markerInd);
				
				string[] ascentS = betterSplit(ascent, a);
				
				pcFont.ascent = int.Parse(ascentS.Last());
				
				
				//get space character width
				markerInd = end;
				markerInd = fileContents.IndexOf("(' ')", markerInd);
				end = fileContents.IndexOf(";",markerInd);
				
				string spaceWidth = fileContents.Substring(markerInd+1, end-markerInd);
				string[] spaces = betterSplit(spaceWidth, a);
				// The space is found by its literal "(' ')" entry and appended after every listed
				// character. It keeps a default rect and offset; only its width is read.
				PCFont.PCFontChar pcCh = new PCFont.PCFontChar();
				pcCh.character = ' ';
				pcCh.width = int.Parse(spaces.Last());
				pcFont.chars.Add(pcCh);
				
				
				//get default point size
				markerInd = end;
				markerInd = fileContents.IndexOf("SetDefaultPointSize", markerInd);
				end = fileContents.IndexOf(";",markerInd);
				
				string pointSize = fileContents.Substring(markerInd+1, end-markerInd);
				string[] points = betterSplit(pointSize, a);
				pcFont.pointSize = int.Parse(points.Last());
				
				
				markerInd = end;
				
				pcFont.scale = 1;
				pcFont.image = loadImage(fileName);
				// Wraps rects that run past x = 1024: move 900 left and one rect height down until
				// the rect fits. Example: X = 1000, Width = 40 gives 1040 > 1024, so X becomes 100
				// and Y grows by Height.
				for (int t = 0; t < pcFont.chars.Count; t++) {
					while (pcFont.chars[t].rect.X + pcFont.chars[t].rect.Width > 1024) {
						pcFont.chars[t].rect.X -= 900;
						pcFont.chars[t].rect.Y += pcFont.chars[t].rect.Height;
					}
				}
				
				
				return pcFont;
			}
			
			/// <summary>
			/// Maps every other delimiter to the first character of delimiters[0], collapses
			/// repeats, trims both ends, then splits. Example: "3, 5)\r\n;" becomes "3,,5,,," and
			/// then "3,5", giving {"3","5"}.
			/// </summary>
			private static string[] betterSplit(string source, string[] delimiters) {
				String cloned = (String)source.Clone();
				
				foreach (string s in delimiters) {
					if (s!=delimiters[0]) {
						cloned = cloned.Replace(s, delimiters[0].Substring(0,1));
					}
				}
				while(cloned.IndexOf(delimiters[0].Substring(0,1)+delimiters[0].Substring(0,1)) != -1) {
					cloned = cloned.Replace(delimiters[0].Substring(0,1)+delimiters[0].Substring(0,1), delimiters[0].Substring(0,1));
				}
				while(cloned.IndexOf(delimiters[0]) == 0) {
					cloned = cloned.Substring(1);
				}
				while(cloned.LastIndexOf(delimiters[0]) == cloned.Length-1) {
					cloned = cloned.Substring(0, cloned.Length-1);
				}
				
				return cloned.Split(delimiters[0][0]);
			}
			
			public static Texture2D loadImage(string fileName) {
				return game.Content.Load<Texture2D>(fileName);
			}
			
			public static Effect loadEffect(string fileName) {
				return game.Content.Load<Effect>(fileName);
			}
			
			public static SoundEffect loadSound(string fileName) {
				return game.Content.Load<SoundEffect>(fileName);
			}
			
			public static Song loadTune(string fileName) {
				return game.Content.Load<Song>(fileName);
			}
			
			public static void setFontScale(PCFont font, float scale) {
				font.scale = scale;
			}
			
			/// <summary>
			/// Adds the width of each character that PC.getChar resolves, skipping nulls, then
			/// applies the scale and truncates. Example: widths 10 and 12 at scale 0.5 give 11.
			/// </summary>
			public static int stringWidth(string inString, PCFont font) {
				if (font==null) return 0;
				
				int totalWidth = 0;
				
				for (int t = 0; t < inString.Length; t++) {
					PCFont.PCFontChar ch = PC.getChar(inString[t], font);
					if (ch!=null) totalWidth += ch.width;
				}
				
				return (int)(totalWidth*font.scale);
			}
			
			public static int sysFont(string faceName, int pointSize, string script, int bold, int italics, int underline) {
				return 0;
			}
			
			public static void unloadFont(PCFont font) {
			
			}
			
			
			public static void unloadImage(Texture2D image) {
			
			}
			
			public static void unloadSound(int sound) {
			
			}
			
			public static void unloadTune(int tune) {
			
			}
		}

		/// <summary>
		/// One bitmap font. chars keeps file order with the space last; each rect is a region of
		/// image.
		/// </summary>
		private class PCFont {
			public class PCFontChar {
				public char character;
				public int width;
				public Rectangle rect;
				public Vector2 offset;
			}
			
			public List<PCFontChar> chars;
			public int ascent;
			public Texture2D image;
			public int pointSize;
			public int defaultPointSize;
			public float scale;
			
			public PCFont() {
				chars = new List<PCFontChar>();
				ascent = 0;
				image = null;
				pointSize = 0;
				defaultPointSize = 0;
				scale = 1;
			}
		}
		
		/// <summary>
		/// The shared generator makes getFloat return values in [0,1), so (int)(getFloat()*count)
		/// is always an index from 0 to count-1.
		/// </summary>
		private class random {
			private static System.Random rand = new System.Random();
			public static float getFloat() {
				return (float)rand.NextDouble();
			}
		}
		
		private class math {
			
			public static float pi = (float)System.Math.PI;
			public static float sin(float a) {
				return (float)System.Math.Sin(a);
			}
			public static float cos(float a) {
				return (float)System.Math.Cos(a);
			}
		}
		
		private partial class levels {
			
			/// <summary>
			/// Registers instructions0 under key 0, which makeLevel computes as set*5+level for set
			/// 0, level 0.
			/// </summary>
			public static void setup() {
				remainingInstructions.Add(0, instructions0);
			}
			
			/// <summary>
			/// Starts at level -1 so the first makeLevel call lands on level 0. setsRemaining gets
			/// range(setsAvailable) minus the starting set.
			/// </summary>
			public static void newGame() {
				if (levelTest == LEVELTEST_NONE) {
					currentLevel = -1;
					currentSet = 0;
				} else if (levelTest == LEVELTEST_SET) {
					currentLevel = -1;
					currentSet = testSet;
				} else {
					currentLevel = testLevel;
					currentSet = testSet;
				}
				setsRemaining = range(setsAvailable);
				setsRemaining.Remove(currentSet);
			}
			
			/// <summary>
			/// Picks a level other than the current one, then steps it back one so makeLevel's
			/// increment lands on it. Example: picking 3 stores 2. Picking 0 stores -1, because C#
			/// % keeps the sign.
			/// </summary>
			public static void demoGame() {
				List<int> list = new List<int>();
				for (int t = 0; t < 5; t++) {
					if (t != currentLevel) list.Add(t);
				}
				currentLevel = list[(int)(random.getFloat()*list.Count)];
				currentLevel = (currentLevel-1)%5;
				currentSet = validDemoSets[(int)(random.getFloat()*validDemoSets.Count())];
			}
			
			/// <summary>
			/// Set 0 replays only the current level; other sets go back to their first level. Both
			/// work by leaving currentLevel one below its target for makeLevel.
			/// </summary>
			public static void restartSet() {
				if (currentSet != 0) {
					currentLevel = -1;
				} else {
					currentLevel--;
				}
			}
			
			public static bool isFinished() {
				return (currentLevel == 4 && currentSet == setsAvailable-1);
			}
			
			/// <summary>
			/// In normal play, passing level 4 wraps to level 0 of a new set. Demo boards pick any
			/// other set at random. Otherwise the front of setsRemaining is taken, and when that
			/// list empties it is refilled with a shuffled order of all sets. With only one set,
			/// currentSet stays put.
			/// </summary>
			public static void makeLevel(GameBoard gameBoard) {
				board = gameBoard;
				if (levelTest == LEVELTEST_NONE) {
					currentLevel++;
					if (currentLevel >= 5) {
						currentLevel = 0;
						if (setsAvailable > 1) {
							if (board.demo) {
								List<int> temp = range(setsAvailable);
								temp.Remove(currentSet);
								currentSet = temp[(int)(random.getFloat()*temp.Count())];
							} else {
								currentSet = setsRemaining[0];
								setsRemaining.Remove(currentSet);
								if (setsRemaining.Count() <= 0) {
									List<int> temp = range(setsAvailable);
									while (temp.Count() > 0) {
										int a = temp[(int)(random.getFloat()*temp.Count())];
										setsRemaining.Add(a);
										temp.Remove(a);
									}
								}
							}
						}
					}
				} else if (levelTest == LEVELTEST_SET) {
					currentLevel++;
					currentSet = testSet;
					if (currentLevel >= 5) currentLevel = 0;
				} else {
					currentLevel = testLevel;
					currentSet = testSet;
				}
				// Speed grows by 7.5% per set index. Example: set 2 gives 1.075² ≈ 1.156.
				board.levelSpeed = pow(1.075f, currentSet);
				setFuncs[currentSet]();
				
				
				if (levelTest == LEVELTEST_NONE || testHelp) {
					if (!gameBoard.demo) {
						// Example: set 1, level 2 gives key 7. Instructions are shown only on
						// non-demo boards, and in test modes only when testHelp is set.
						int ind = currentSet*5+currentLevel;
						if (remainingInstructions.ContainsKey(ind)) {
							if (remainingInstructions[ind] != null) {
								instructions(remainingInstructions[ind]);
							}
						}
					}
				}
			}
			
			/// <summary>
			/// Builds the hardest level of a randomly chosen set by forcing currentLevel to 4 while
			/// that set's function runs. It then restores the real level, which picks the title
			/// line. Removing randomEasy and randomHard keeps the draw from landing on either of
			/// them.
			/// </summary>
			public static void randomHard() {
				int level = currentLevel;
				currentLevel = 4;
				List<levelCreationFunction> a = new List<levelCreationFunction>();
				for (int t = 0; t < setsAvailable; t++) {
					a.Add(setFuncs[t]);
				}
				a.Remove(randomEasy);
				a.Remove(randomHard);
				a[(int)(random.getFloat()*a.Count())]();
				currentLevel = level;
				
				string[] zoneMessage = new string[] {"Subconscious Stream", "(Another dream sequence)"};
				zone(zoneMessage);
				
				board.targetBoardColour = cf(new Vector3(0, 0, 0));
				board.targetBoardColourize = cf(new Vector3(0.1f, 0, 0));
				
				
				if (currentLevel == 0) {
					string[] message = new string[] {"asdf"};
					title(message);
				} else if (currentLevel == 1) {
					string[] message = new string[] {"ARGH! What is this? Such a horrible dream!", "Oh those wickedly fish! In their eyes there's a gleam..."};
					title(message);
				} else if (currentLevel == 2) {
					string[] message = new string[] {"...of anger? No. Sadness? No. Joyness? No. Sin?", "No, it's none of these things! Tell me, why do they grin?"};
					title(message);
				} else if (currentLevel == 3) {
					string[] message = new string[] {"Was it something I've done? Was it something I said?", "Was it eating them? Yes! They don't want to be dead!"};
					title(message);
				} else {
					string[] message = new string[] {"They're taunting me! Haunting me! Please make them stop!", "My tummy's so sore that I think it might..."};
					title(message);
				}
				
				tune("WhatYouWant");
				
				
				// Passes each food and threat colour through cl with black and 0.8. The result is
				// truncated back into the integer colour slots.
				foreach (GameBoard.Fishie f in board.food) {
					Vector3 d = new Vector3(f.colour[0], f.colour[1], f.colour[2]);
					d = cl(d, black, 0.8f);
					f.colour[0] = (int)d.X;
					f.colour[1] = (int)d.Y;
					f.colour[2] = (int)d.Z;
				}
				foreach (GameBoard.Fishie f in board.threats) {
					Vector3 d = new Vector3(f.colour[0], f.colour[1], f.colour[2]);
					d = cl(d, black, 0.8f);
					f.colour[0] = (int)d.X;
					f.colour[1] = (int)d.Y;
					f.colour[2] = (int)d.Z;
				}
				
				
			}
			

			
			/// <summary>
			/// Like randomHard, but it uses level 0 of one of the first five set functions. It also
			/// changes only the food colours, passing them through cl with a pale pink at 0.5.
			/// </summary>
			public static void randomEasy() {
				int level = currentLevel;
				currentLevel = 0;
				List<levelCreationFunction> a = new List<levelCreationFunction>();
				for (int t = 0; t < 5; t++) {
					a.Add(setFuncs[t]);
				}
				a.Remove(randomEasy);
				a.Remove(randomHard);
				a[(int)(random.getFloat()*a.Count())]();
				currentLevel = level;
				
				string[] zoneMessage = new string[] {"Siesta Springs", "(Dream sequence ahead)"};
				zone(zoneMessage);
				
				board.targetBoardColour = cf(new Vector3(0.5f, 0.3f, 0.3f));
				board.targetBoardColourize = cf(new Vector3(1, 1, 1));
				
				
				if (currentLevel == 0) {
					string[] message = new string[] {"asdf"};
					title(message);
				} else if (currentLevel == 1) {
					string[] message = new string[] {"My belly is telling me now it feels great.", "Let's rest and remember the things that we ate."};
					title(message);
				} else if (currentLevel == 2) {
					string[] message = new string[] {"I'm dreaming of all our adventures today,", "before all the mean fish had come out to play."};
					title(message);
				} else if (currentLevel == 3) {
					string[] message = new string[] {"Such crunching and munching, and so much to eat,", "finding fast food in the fish that we meet."};
					title(message);
				} else if (currentLevel == 4) {
					string[] message = new string[] {"Thinking back on this snacking has boosted my mood.", "I no longer hunger, but let's get more food."};
					title(message);
				}
				
				tune("SomewhereSunny");
				
				foreach (GameBoard.Fishie f in board.food) {
					Vector3 d = new Vector3(f.colour[0], f.colour[1], f.colour[2]);
					d = cl(d, new Vector3(255, 200, 200), 0.5f);
					f.colour[0] = (int)d.X;
					f.colour[1] = (int)d.Y;
					f.colour[2] = (int)d.Z;
				}
				
				
			}
		}
	}
}
