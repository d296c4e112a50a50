/*
 * Holds the drawing, update and input code for four boards that run through the shared
 * Game1.boards list: an animated level intro with an optional how-to-play overlay, a delayed
 * instruction caption, the side score column, and the play field. GameBoard.update moves the fish
 * at a speed scaled by the level and a start-up ramp, and tests each player fish against food and
 * threats by squared distance. When no food is left it adds the level's points to the scores and
 * calls ScoreBoard.onGameEnd. ScoreBoard then counts down 100 time units and adds either a new
 * LevelIntroBoard or a GameOverBoard. The boards share state through Game1's static arrays such as
 * scores, levelScores, playersActive, scorePositions and playerImages: GameBoard writes each
 * player's image on every update, and ScoreBoard.drawMenu reads it and clears it.
 */
using System;
using System.Collections.Generic;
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
        private partial class LevelIntroBoard
            : Game1.Board
        {
            /// <summary>
            /// The first three states animate the level title or zone posts in, hold them and move
            /// them out; stateAlpha is the progress through the current state.
            /// </summary>
            public static int STATE_ENTERING = 0;

            public static int STATE_IDLE = 1;

            public static int STATE_EXITING = 2;

            /// <summary>
            /// The INST states show the how-to-play overlay. INSTENTERING also keeps drawing the
            /// intro so it can leave while the overlay arrives.
            /// </summary>
            public static int STATE_INSTENTERING = 3;

            public static int STATE_INSTIDLE = 4;

            public static int STATE_INSTEXITING = 5;

            public override void  draw()
            {
                var posts = 0f;
                var left = 0f;
                var right = 0f;
                var teacherPosts = 0f;
                var bottomPosts = 0f;
                var topPosts = 0f;
                if (state == STATE_ENTERING)
                {
                    // Entering: posts, which sets the dim overlay, grows as a square over the
                    // first quarter, and the title (left) squares in over the first 40%. The
                    // illustration (right) eases out over 40%..100%, with a 10% linear part added
                    // so it never stalls.
                    posts = Game1.pow(Game1.alphaSubset(0f, 0.25f, stateAlpha), 2f);
                    left = Game1.pow(Game1.alphaSubset(0f, 0.4f, stateAlpha), 2f);
                    right = (1f - Game1.pow(1f - Game1.alphaSubset(0.4f, 1f, stateAlpha), 2f)) * 0.9f + stateAlpha * 0.1f;
                    var slice = Game1.alphaSubset(0f, 0.8f, stateAlpha);
                    // s + 3(s - s²) overshoots before settling. At s = 0.5 it gives 0.5 + 0.75 =
                    // 1.25, and at s = 1 it gives 1. The three posts use windows that start 0.1
                    // apart, so they arrive one after another.
                    teacherPosts = slice + 3f * (slice - slice * slice);
                    slice = Game1.alphaSubset(0.1f, 0.9f, stateAlpha);
                    bottomPosts = slice + 3f * (slice - slice * slice);
                    slice = Game1.alphaSubset(0.2f, 1f, stateAlpha);
                    topPosts = slice + 3f * (slice - slice * slice);
                }
                else if (state == STATE_IDLE)
                {
                    posts = 1f;
                    left = 1f;
                    right = 1f;
                    teacherPosts = 1f;
                    bottomPosts = 1f;
                    topPosts = 1f;
                }
                else if (state == STATE_EXITING)
                {
                    // Exiting runs the other way. left and right grow from 1 to 3, and the x
                    // formula then pushes their images past the right edge.
                    posts = Game1.pow(1f - Game1.alphaSubset(0f, 0.25f, stateAlpha), 2f);
                    left = 1f + 2f * Game1.pow(stateAlpha, 2f);
                    right = 1f + 2f * Game1.pow(Game1.alphaSubset(0.4f, 1f, stateAlpha), 2f);
                    var slice = Game1.alphaSubset(0f, 0.8f, stateAlpha);
                    // 1 - s + 3(s - s²) rises first and then falls to 0. At s = 0.5 it is 1.25, so
                    // each post lifts a little before dropping off-screen.
                    teacherPosts = 1f - slice + 3f * (slice - slice * slice);
                    slice = Game1.alphaSubset(0.1f, 0.9f, stateAlpha);
                    bottomPosts = 1f - slice + 3f * (slice - slice * slice);
                    slice = Game1.alphaSubset(0.2f, 1f, stateAlpha);
                    topPosts = 1f - slice + 3f * (slice - slice * slice);
                }
                // These three factors stay 0 outside the INST states. They move the overlay text,
                // the how-to-play image and the teacher in the same way that left and right move
                // the title and illustration.
                var postsInst = 0f;
                var leftInst = 0f;
                var rightInst = 0f;
                if (state == STATE_INSTENTERING)
                {
                    // The intro leaves in the first half of stateAlpha (left and right grow
                    // towards 3, the posts drop), while the overlay parts come in over the later
                    // windows.
                    posts = Game1.pow(Game1.alphaSubset(0f, 0.25f, stateAlpha), 2f);
                    postsInst = Game1.pow(Game1.alphaSubset(0.35f, 0.9f, stateAlpha), 2f);
                    leftInst = (1f - Game1.pow(1f - Game1.alphaSubset(0.4f, 0.95f, stateAlpha), 2f)) * 0.9f + stateAlpha * 0.1f;
                    rightInst = Game1.pow(Game1.alphaSubset(0.45f, 1f, stateAlpha), 2f);
                    left = 1f + 2f * Game1.pow(Game1.alphaSubset(0f, 0.5f, stateAlpha), 2f);
                    right = 1f + 2f * Game1.pow(Game1.alphaSubset(0.2f, 0.5f, stateAlpha), 2f);
                    var slice = Game1.alphaSubset(0f, 0.4f, stateAlpha);
                    teacherPosts = 1f - slice + 3f * (slice - slice * slice);
                    slice = Game1.alphaSubset(0.05f, 0.45f, stateAlpha);
                    bottomPosts = 1f - slice + 3f * (slice - slice * slice);
                    slice = Game1.alphaSubset(0.1f, 0.5f, stateAlpha);
                    topPosts = 1f - slice + 3f * (slice - slice * slice);
                }
                else if (state == STATE_INSTIDLE)
                {
                    // In INSTIDLE only the overlay factors are set. The intro block below is not
                    // drawn in this state, so its zeroed factors never show.
                    posts = 1f;
                    postsInst = 1f;
                    leftInst = 1f;
                    rightInst = 1f;
                }
                else if (state == STATE_INSTEXITING)
                {
                    // Leaving the overlay pushes its three parts from 1 towards 3, each on its own
                    // window, so they go off to the right one after another.
                    posts = Game1.pow(1f - Game1.alphaSubset(0f, 0.25f, stateAlpha), 2f);
                    postsInst = 1f + 2f * Game1.pow(Game1.alphaSubset(0.2f, 1f, stateAlpha), 2f);
                    rightInst = 1f + 2f * Game1.pow(Game1.alphaSubset(0.1f, 0.9f, stateAlpha), 2f);
                    leftInst = 1f + 2f * Game1.pow(Game1.alphaSubset(0f, 0.8f, stateAlpha), 2f);
                }

                Game1.PC.setColourize(0);
                // The overlay is drawn first, so the intro drawn after it sits on top during
                // INSTENTERING.
                if (state == STATE_INSTENTERING || state == STATE_INSTIDLE || state == STATE_INSTEXITING)
                {
                    Game1.PC.drawmodeNormal();
                    Game1.PC.setColourize(1);
                    // The dim fill reaches alpha 127 when posts is 1 and fades with posts.
                    Game1.PC.setColour(0, 0, 0, (int) (posts * 255f * 0.5f));
                    Game1.PC.fillRect(0, 0, 600, 600);
                    Game1.PC.setColourize(0);
                    Game1.PC.setColour(255, 255, 255, 255);
                    Game1.PC.setFont(font);
                    for (int i = 0; i < instructions.Count(); i++)
                    {
                        // With width w, x = (350 + w)·k - 2w - 50. That is -2w - 50 (off the left
                        // edge) at k = 0, 300 - w at k = 1, and 1000 + w (past the 600-wide area)
                        // at k = 3. Lines are three ascents apart, starting one ascent below 300.
                        Game1.PC.drawString(instructions[i], (300f + instructionWidths[i] + 50f) * rightInst - instructionWidths[i] * 2f - 50f, 300f + stringAscent * (1 + 3 * i));
                    }
                    Game1.PC.drawImageF(howToPlay, (300f + howToPlayWidth + 50f) * postsInst - howToPlayWidth * 2f - 50f, 150f - howToPlayHeight);
                    // The phase repeats every 75 time units. sway is a triangle wave from -10 up
                    // to 10 and back, which both sways the teacher sideways and tilts it.
                    var phase = time % 75f / 75f;
                    float sway;
                    if (phase < 0.5f)
                    {
                        sway = phase * 40f - 10f;
                    }
                    else
                    {
                        sway = (1f - phase) * 40f - 10f;
                    }
                    // phase % 0.5 · 4 - 1 runs -1..1 twice per cycle, so 1 - x² is a parabola. The
                    // teacher hops up to 25 pixels twice per sway.
                    var hop = (1f - Game1.pow(phase % 0.5f * 2f * 2f - 1f, 2f)) * -25f;
                    // The teacher is tilted in the opposite direction to its sideways sway, by
                    // 0.02 per pixel.
                    Game1.PC.drawImageRotF(teacher, (550f + teacherWidth + 50f) * leftInst - teacherHeight * 2f + sway - 50f, 125f - teacherHeight + hop, sway * -0.02f);
                }
                // The intro part is drawn in the first three states and also while the
                // instructions enter, so it can still be seen leaving.
                if (state == STATE_ENTERING || state == STATE_IDLE || state == STATE_EXITING || state == STATE_INSTENTERING)
                {
                    float phase;
                    float sway;
                    if (showZone)
                    {
                        Game1.PC.setColourize(0);
                        // Post y is 600 - 500·p: 600 (below the bottom) at p = 0, 100 at p = 1,
                        // and -25 at the 1.25 overshoot.
                        Game1.PC.drawImageF(post, 0f, 600f - 500f * teacherPosts);
                        // The lower post and its text appear only when there is a second string.
                        // strings[0] is always read below, so strings must not be empty.
                        if (strings.Count() > 1)
                        {
                            Game1.PC.drawImageF(welcomeBottom, 0f, 600f - 500f * bottomPosts);
                            Game1.PC.setFont(scruffyFont);
                            Game1.PC.setColour(255, 255, 255, 255);
                            // The text rides with its post, 280 pixels below the post's top edge
                            // (880 against 600).
                            Game1.PC.drawString(strings[1], 300f - scruffyWidths[1], 880f - 500f * bottomPosts);
                        }
                        Game1.PC.drawImageF(welcomeTop, 0f, 600f - 500f * topPosts);
                        Game1.PC.setFont(scruffyFont);
                        Game1.PC.setColour(255, 255, 255, 255);
                        // The first line is centred on 300 unless its width would put its left
                        // edge before x = 150; then it starts at 150.
                        Game1.PC.drawString(strings[0], Game1.max(300f - scruffyWidths[0], 150f), 760f - 500f * topPosts);
                    }
                    else
                    {
                        // Without a zone the illustration sways between -50 and 50 over each
                        // 75-unit cycle, 200 pixels per unit of phase.
                        phase = time % 75f / 75f;
                        if (phase < 0.5f)
                        {
                            sway = phase * 200f - 50f;
                        }
                        else
                        {
                            sway = (1f - phase) * 200f - 50f;
                        }
                        // The same parabola as the teacher's hop, but up to 100 pixels, twice per
                        // cycle.
                        var hop = (1f - Game1.pow(phase % 0.5f * 2f * 2f - 1f, 2f)) * -100f;
                        Game1.PC.drawImageRotF(illusImage, (300f + illusImageWidth + 50f) * right - illusImageWidth * 2f + sway - 50f, 250f - illusImageHeight + hop, sway * -0.005f);
                        // phase·2 % 1 starts again every 37.5 units. It goes through
                        // alphaSubset(0, 0.25, …) before the parabola, so the title's 12.5-pixel
                        // hop is packed into the start of each half-cycle.
                        hop = (1f - Game1.pow(Game1.alphaSubset(0f, 0.25f, phase * 2f % 1f) * 2f - 1f, 2f)) * -12.5f;
                        Game1.PC.drawImageF(titleImage, (300f + titleImageWidth + 50f) * left - titleImageWidth * 2f - 50f, 300f - titleImageHeight + hop);
                    }
                }
            }
        }

        /// <summary>
        /// A block of text lines that waits waitTime units, then rises from the bottom of the
        /// screen to minHeight, and stays there until doExit starts a fade out.
        /// </summary>
        private class InstructionBoard
            : Game1.Board
        {
            public float time;

            /// <summary>
            /// The y the text block settles at when alpha reaches 1.
            /// </summary>
            public float minHeight;

            public float alpha;

            public int state;

            /// <summary>
            /// Counts down by delta while WAITING. When it reaches zero or below, the board starts
            /// entering.
            /// </summary>
            public float waitTime;

            public string[] instructions;

            public static int STATE_WAITING = 0;

            public static int STATE_ENTERING = 1;

            public static int STATE_IDLE = 2;

            public static int STATE_EXITING = 3;

            public float stringAscent;

            public float maxWidth;

            public static Game1.PCFont font;

            /// <summary>
            /// The left edge that centres the widest line on x = 300. Every line starts at this x,
            /// so narrower lines are left-aligned to the widest one.
            /// </summary>
            public float x;

            /// <summary>
            /// The array is cloned, so later changes by the caller do not reach the board. With an
            /// empty array, maxWidth, x and stringAscent stay 0.
            /// </summary>
            public InstructionBoard(string[] instructionsIn, int minHeightIn, float waitTimeIn, int drawHeightIn)
            {
                time = 0f;
                minHeight = minHeightIn;
                alpha = 0f;
                state = STATE_WAITING;
                waitTime = waitTimeIn;
                instructions = (string[]) instructionsIn.Clone();
                drawHeight = drawHeightIn;
                menuHeight = 20;
                maxWidth = 0f;
                foreach (string text in instructions)
                {
                    maxWidth = Game1.max(maxWidth, Game1.PCR.stringWidth(text, font));
                    x = 300f - maxWidth * 0.5f;
                    stringAscent = Game1.PCR.fontAscent(font);
                }
            }
            /// <summary>
            /// Moves through WAITING, ENTERING, IDLE and EXITING. Only doExit leaves IDLE.
            /// </summary>
            public override void  update(float delta)
            {
                time += delta;
                if (state == STATE_WAITING)
                {
                    waitTime -= delta;
                    if (waitTime <= 0f)
                    {
                        state = STATE_ENTERING;
                    }
                }
                else if (state == STATE_ENTERING)
                {
                    // At 0.04 per unit, entering and exiting each take 25 time units.
                    alpha += delta * 0.04f;
                    if (alpha >= 1f)
                    {
                        alpha = 1f;
                        state = STATE_IDLE;
                    }
                }
                else
                {
                    if (state == STATE_IDLE)
                    {
                        // IDLE does nothing. The board stays until doExit is called.
                        return;
                    }
                    if (state == STATE_EXITING)
                    {
                        alpha -= delta * 0.04f;
                        if (alpha <= 0f)
                        {
                            // The board removes itself from Game1.boards once it has faded out.
                            Game1.boards.Remove(this);
                        }
                    }
                }
            }
            public override void  doExit()
            {
                state = STATE_EXITING;
            }
            public override void  draw()
            {
                // Nothing is drawn before the wait runs out.
                if (state == STATE_WAITING)
                {
                    return;
                }
                // Ease-out of alpha. alpha = 0.5 gives ease = 0.75, so top = 0.75·minHeight + 150.
                var ease = 1f - (1f - alpha) * (1f - alpha);
                Game1.PC.setFont(font);
                Game1.PC.drawmodeNormal();
                // The colour flickers between white and grey, 25 units each.
                if (time % 50f < 25f)
                {
                    Game1.PC.setColour(255, 255, 255, 255);
                }
                else
                {
                    Game1.PC.setColour(200, 200, 200, 255);
                }
                var top = minHeight * ease + 600f * (1f - ease);
                // The whole block shakes by up to ±2.5 pixels, with a new offset on each draw
                // call.
                var lineX = x + (Game1.random.getFloat() - 0.5f) * 5f;
                var lineY = top + (Game1.random.getFloat() - 0.5f) * 5f;
                for (var i = 0; i < instructions.Length; i++)
                {
                    string msg = instructions[i];
                    Game1.PC.drawString(msg, lineX, lineY);
                    // Line spacing is 1.2 ascents.
                    lineY += stringAscent * 1.2f;
                }
            }
        }

        /// <summary>
        /// Draws the score column, moves each player's row towards its rank, and after each level
        /// counts down to the next board.
        /// </summary>
        private class ScoreBoard
            : Game1.Board
        {
            public static Game1.PCFont font;

            /// <summary>
            /// Set to 100 by onGameEnd and counted down in update. At zero or below, the next board
            /// is added.
            /// </summary>
            public float postLevelCooldown;

            /// <summary>
            /// Runs from 1 to 0 over the cooldown (postLevelCooldown / 100), and is 0 when no level
            /// is waiting.
            /// </summary>
            public float cooldownAlpha;

            public bool isAwaitingNextLevel;

            public float time;

            public ScoreBoard()
            {
                postLevelCooldown = 0f;
                cooldownAlpha = 0f;
                isAwaitingNextLevel = false;
                menuHeight = -1;
                time = 0f;
            }
            /// <summary>
            /// Called on every update. The row easing and active times go on running even while no
            /// cooldown is in progress.
            /// </summary>
            public override void  update(float delta)
            {
                time += delta;
                for (var i = 0; i < Game1.playersActive.Count; i++)
                {
                    if (Game1.playersActive[i])
                    {
                        Game1.playerActiveTimes[i] += delta;
                        // Each update closes a share 1 - 0.5^(delta·0.1) of the gap between the
                        // shown row and the target row, so half the gap is gone every 10 units of
                        // time at any frame rate. delta = 1 gives about 0.067.
                        Game1.scorePositions[i] += (1f - Game1.pow(0.5f, delta * 0.1f)) * (Game1.desiredScorePositions[i] - Game1.scorePositions[i]);
                    }
                }
                if (isAwaitingNextLevel)
                {
                    postLevelCooldown -= delta;
                    if (postLevelCooldown <= 0f)
                    {
                        // When the cooldown ends the flag is cleared, and either a new
                        // LevelIntroBoard is added or, if the levels are finished, a
                        // GameOverBoard.
                        if (!Game1.levels.isFinished())
                        {
                            isAwaitingNextLevel = false;
                            postLevelCooldown = 0f;
                            Game1.boards.Add(new LevelIntroBoard());
                            cooldownAlpha = 0f;
                        }
                        else
                        {
                            isAwaitingNextLevel = false;
                            postLevelCooldown = 0f;
                            Game1.boards.Add(new GameOverBoard());
                            cooldownAlpha = 0f;
                        }
                    }
                    else
                    {
                        cooldownAlpha = postLevelCooldown / 100f;
                    }
                }
                else
                {
                    cooldownAlpha = 0f;
                }
                Game1.PC.setTuneVolume(Game1.PC.getTuneVolume() * (cooldownAlpha > 0.5f ? 0.25f : 1f));
            }
            /// <summary>
            /// Called from GameBoard.update when the food runs out. It removes unconfirmed players
            /// through cullUnconfirmedPlayers and starts the 100-unit wait before the next board.
            /// </summary>
            public void  onGameEnd()
            {
                Game1.cullUnconfirmedPlayers();
                isAwaitingNextLevel = true;
                postLevelCooldown = 100f;
            }
            /// <summary>
            /// Selection sort over the active players: each pass takes the highest score left and
            /// gives it the next rank, starting at 0. The result goes into desiredScorePositions,
            /// and update then eases scorePositions towards it.
            /// </summary>
            public void  sortScores()
            {
                List<int> unranked = new List<int>();
                for (var i = 0; i < Game1.playersActive.Count; i++)
                {
                    if (Game1.playersActive[i])
                    {
                        unranked.Add(i);
                    }
                }
                var rank = 0;
                while (unranked.Count > 0)
                {
                    var bestScore = 0;
                    var bestIndex = -1;
                    for (var i = 0; i < unranked.Count; i++)
                    {
                        // bestIndex == -1 accepts the first candidate whatever its score. A later
                        // player replaces it only with a strictly higher score, so a tie keeps the
                        // lower player index ahead. Scores 5, 9, 9 rank players 1, 2, 0.
                        if (bestIndex == -1 || Game1.scores[unranked[i]] > bestScore)
                        {
                            bestScore = Game1.scores[unranked[i]];
                            bestIndex = i;
                        }
                    }
                    if (rank == 0)
                    {
                        // The rank-0 player's colour becomes the winner colour.
                        Game1.winColour = Game1.playerColours[unranked[bestIndex]];
                    }
                    Game1.desiredScorePositions[unranked[bestIndex]] = rank;
                    unranked.RemoveAt(bestIndex);
                    rank++;
                }
            }
            public override void  drawMenu()
            {
                Game1.PC.drawmodeNormal();
                Game1.PC.setFont(font);
                Game1.PC.setColourize(1);
                Game1.PC.hueShift(1);
                // The active player count sets the text scale, so the rows fit into roughly 350
                // pixels.
                var activeCount = 0;
                for (var player = 0; player < Game1.numPlayers; player++)
                {
                    if (player < Game1.playersActive.Count() && Game1.playersActive[player])
                    {
                        activeCount++;
                    }
                }
                var stringScale = 1.5f;
                if (activeCount > 0)
                {
                    // 350 / n / 20 falls below 1.5 only above 11 players. 12 players give about
                    // 1.46, and 20 give 0.875.
                    stringScale = Game1.min(1.5f, 350f / activeCount / 20f);
                }
                Game1.PCR.setFontScale(font, stringScale);
                // The score column sits at x 640, or 720 on widescreen.
                var columnX = Game1.widescreen ? 720 : 640;
                var rowY = 0f;
                var lowestRowY = 0f;
                for (var player = 0; player < Game1.numPlayers; player++)
                {
                    var colour = Game1.playerColours[player];
                    Game1.PC.setColour((int) colour.X, (int) colour.Y, (int) colour.Z, 127);
                    if (player < Game1.playersActive.Count() && Game1.playersActive[player])
                    {
                        var score = Game1.getTotalScore(player).ToString();
                        var shownScore = "";
                        for (var i = 0; i < score.Length; i++)
                        {
                            shownScore += score[i];
                            // A comma goes after a digit when the number of digits from there to
                            // the end, counted inclusively, is 4, 7, 10 and so on. 1234567 becomes
                            // 1,234,567, and 123 gets no comma.
                            if (score.Length - i > 1 && (score.Length - i) % 3 == 1)
                            {
                                shownScore += ',';
                            }
                        }
                        // The row y comes from the eased position, so a row slides between ranks
                        // instead of jumping.
                        rowY = 150f + Game1.PCR.fontAscent(font) * Game1.scorePositions[player];
                        lowestRowY = Game1.max(lowestRowY, rowY);
                        // A new player's score slides in from 200 pixels right over 50 units,
                        // easing as 1 - t². At t = 25 it is still 150 pixels out.
                        var scoreX = columnX + (1f - Game1.pow(Game1.min(Game1.playerActiveTimes[player], 50f) / 50f, 2f)) * 200f;
                        // The score is drawn only when this player index is inside both score
                        // arrays.
                        if (player < Game1.scores.Count() && player < Game1.levelScores.Count())
                        {
                            Game1.PC.drawString(shownScore, scoreX, rowY + Game1.PCR.fontAscent(font) * 0.5f);
                        }
                    }
                }
                // "Join in!" is shown only when there is room for two more ascents below the
                // lowest row before y 600.
                if (activeCount > 0 && lowestRowY + Game1.PCR.fontAscent(font) * 2f < 600f)
                {
                    // x is the midpoint between the fish column and the score column: (570 + 640)
                    // / 2 = 605, or 685 on widescreen.
                    columnX = (int) (((Game1.widescreen ? 650 : 570) + columnX) * 0.5f);
                    // The grey level pulses between about 63 and 127 as the sine goes from -1 to
                    // 1.
                    var i = (int) (127f * (Game1.math.sin(time * 0.1f) * 0.25f + 0.75f));
                    Game1.PC.setColour(i, i, i, 127);
                    rowY = Game1.PCR.fontAscent(font) + lowestRowY;
                    Game1.PC.drawString("Join in!", columnX, rowY + Game1.PCR.fontAscent(font) * 1f);
                }
                columnX = Game1.widescreen ? 650 : 570;
                for (var j = 0; j < Game1.numPlayers; j++)
                {
                    var colour = Game1.playerColours[j];
                    Game1.PC.setColour((int) colour.X, (int) colour.Y, (int) colour.Z, (int) colour.W);
                    if (j < Game1.playersActive.Count() && Game1.playersActive[j])
                    {
                        rowY = 150f + Game1.PCR.fontAscent(font) * Game1.scorePositions[j];
                        // If GameBoard left no image this frame, a left or right image is picked
                        // from the player's button state.
                        if (Game1.playerImages[j] == null)
                        {
                            if (Game1.buttons[j])
                            {
                                Game1.playerImages[j] = Game1.PlayerFishie.imageRight;
                            }
                            else
                            {
                                Game1.playerImages[j] = Game1.PlayerFishie.imageLeft;
                            }
                        }
                        // Fish icons slide in over 25 units with a square-root ease, which starts
                        // fast. At t = 6.25 the offset is 100 pixels.
                        var fishX = columnX + (1f - Game1.pow(Game1.min(Game1.playerActiveTimes[j], 25f) / 25f, 0.5f)) * 200f;
                        // The icon size comes from the width of the big fish shadow, whatever the
                        // player image's own size.
                        var fishRadius = Game1.PCR.imageWidth(Game1.GameBoard.Fishie.bigShadow) * 0.5f;
                        // The icon is turned a quarter turn and tipped 0.2 radians to one side or
                        // the other by the player's button.
                        Game1.PC.drawImageRotScaledF(Game1.playerImages[j], fishX, rowY - fishRadius, -Game1.math.pi * 0.5f + (Game1.buttons[j] ? -0.2f : 0.2f), fishRadius * 2f, fishRadius * 2f);
                    }
                    // Every slot is cleared after drawing, so a fish that stops being updated
                    // falls back to the button-based image on the next frame.
                    if (j < Game1.playerImages.Count())
                    {
                        Game1.playerImages[j] = null;
                    }
                }
                Game1.PC.hueShift(0);
                Game1.PC.setColourize(0);
                Game1.PC.drawmodeNormal();
            }
        }

        private partial class GameBoard
            : Game1.Board
        {
            /// <summary>
            /// A demo board starts in PLAYING and plays no tune. Its speed ramp and the
            /// end-of-level award are skipped.
            /// </summary>
            public bool demo;

            /// <summary>
            /// Game time, scaled by levelSpeed and the start-up ramp. Fish movement uses the scaled
            /// delta.
            /// </summary>
            public float time;

            /// <summary>
            /// Unscaled time, passed to fish drawing so the animation keeps its pace whatever the
            /// level speed.
            /// </summary>
            public float realTime;

            /// <summary>
            /// Counts only while playing in a non-demo game, and drives the speed ramp.
            /// </summary>
            public float realPlayingTime;

            public float levelSpeed;

            public string[] instructions;

            public Vector3 targetBoardColour;

            public Vector3 targetBoardColourize;

            public string[] title;

            public string[] zone;

            public bool showZone;

            public int state;

            /// <summary>
            /// Static, so every GameBoard shares the radii last read from the fish images in a
            /// constructor.
            /// </summary>
            public static float bigRadius;

            public static float smallRadius;

            public List<Game1.Particle> particles;

            public static Texture2D flareImage;

            public static Texture2D splashImage;

            public static Texture2D splashShadow;

            public List<Game1.PlayerFishie> playerFishies;

            public List<Game1.GameBoard.Fishie> food;

            public List<Game1.GameBoard.Fishie> threats;

            public float bigSwishPeriod;

            public float bigSwishOffset;

            public float smallSwishPeriod;

            public float smallSwishOffset;

            public Song tune;

            public GameBoard(bool demo)
            {
                this.demo = demo;
                time = 0f;
                realTime = 0f;
                realPlayingTime = 0f;
                drawHeight = 1;
                menuHeight = 20;
                playerFishies = new List<Game1.PlayerFishie>();
                // A real game spawns a fish for each active player, but the board starts inactive.
                if (!demo)
                {
                    for (var i = 0; i < Game1.numPlayers; i++)
                    {
                        if (Game1.playersActive[i])
                        {
                            spawnPlayerFishie(i);
                        }
                    }
                    state = STATE_INACTIVE;
                }
                else
                {
                    state = STATE_PLAYING;
                }
                smallRadius = Game1.PCR.imageWidth(Game1.GameBoard.Fishie.smallLeftImage) * 0.5f;
                bigRadius = Game1.PCR.imageWidth(Game1.GameBoard.Fishie.bigLeftImage) * 0.5f;
                food = new List<Game1.GameBoard.Fishie>();
                threats = new List<Game1.GameBoard.Fishie>();
                particles = new List<Game1.Particle>();
                bigSwishPeriod = 35f;
                bigSwishOffset = 12.5f;
                smallSwishPeriod = 15f;
                smallSwishOffset = 0f;
                // The defaults must be in place before makeLevel(this), which receives the board
                // and may overwrite them.
                instructions = new string[0];
                Game1.levels.makeLevel(this);
                // The level's target colours are copied into Game1's shared arrays after
                // makeLevel, so the values taken are whatever makeLevel left on this board.
                Game1.targetBoardColour[0] = targetBoardColour.X;
                Game1.targetBoardColour[1] = targetBoardColour.Y;
                Game1.targetBoardColour[2] = targetBoardColour.Z;
                Game1.targetBoardColourize[0] = targetBoardColourize.X;
                Game1.targetBoardColourize[1] = targetBoardColourize.Y;
                Game1.targetBoardColourize[2] = targetBoardColourize.Z;
                // Each fish gets a tiny update before the first frame, so it is in a valid state
                // when first drawn.
                foreach (Game1.GameBoard.Fishie fishie in food)
                {
                    fishie.update(0.01f);
                }
                foreach (Game1.GameBoard.Fishie threat in threats)
                {
                    threat.update(0.01f);
                }
                // The starting food count is the divisor for the level score and is passed to
                // bite.
                Game1.initialFoodCount = food.Count();
                if (!demo)
                {
                    // The tune is restarted only when it differs from the one playing or on level
                    // 0, so consecutive levels with the same song keep playing it.
                    if (Game1.PC.getTune() != tune || Game1.levels.currentLevel == 0)
                    {
                        Game1.PC.playTune(tune, 1);
                    }
                }
            }
            /// <summary>
            /// Order matters: player fish move first, then food is updated and tested for eating,
            /// then threats for stunning, then particles, then end-of-level checks.
            /// </summary>
            public override void  update(float inDelta)
            {
                realTime += inDelta;
                var speedRamp = 1f;
                if (state == STATE_PLAYING && !demo)
                {
                    realPlayingTime += inDelta;
                    // Ease-out speed ramp over the first 100 units of real play. At 50 units it is
                    // 1 - 0.5² = 0.75, and it is 1 from 100 on.
                    speedRamp = 1f - Game1.pow(1f - Game1.min(realPlayingTime * 0.01f, 1f), 2f);
                }
                float delta = inDelta * levelSpeed * speedRamp;
                time += delta;
                var foodLeft = 0;
                // Collisions and scoring run only while playing or exiting. In other states
                // foodLeft stays 0, but the end check below also needs PLAYING.
                if (state == STATE_PLAYING || state == STATE_EXITING)
                {
                    foreach (Game1.PlayerFishie playerFishie in playerFishies)
                    {
                        // The eat face is reset every frame and set again only when food is near.
                        playerFishie.eatExpression = false;
                        playerFishie.update(delta, this, inDelta);
                        if (playerFishie.doSplash)
                        {
                            // The splash is placed 20·scale pixels from the fish's centre, in the
                            // direction set by its angle.
                            particles.Add(new Exploder(splashImage, splashShadow, playerFishie.positionx - Game1.math.sin(playerFishie.angle) * 20f * playerFishie.scale, playerFishie.positiony - Game1.math.cos(playerFishie.angle) * 20f * playerFishie.scale, 0f, 60f * playerFishie.scale, 30f * playerFishie.scale, new Vector3(255f, 255f, 255f), 1f, 0f, 0f, 0f));
                        }
                    }
                    Game1.screamTimer = Game1.max(0f, Game1.screamTimer - delta);
                    bool bitten = false;
                    foreach (Game1.GameBoard.Fishie fishie in food)
                    {
                        // Last frame's overlay flag is saved before it is reset, so a scream plays
                        // only when a fish is first approached, not every frame.
                        fishie.didAltOverlay = fishie.doAltOverlay;
                        fishie.doAltOverlay = false;
                    }
                    foreach (Game1.GameBoard.Fishie fishie in food)
                    {
                        fishie.update(delta);
                        for (var i = 0; i < playerFishies.Count; i++)
                        {
                            var pf = playerFishies[i];
                            // Stunned players and food already eaten are skipped.
                            if (!pf.isStunned() && fishie.state != Game1.GameBoard.Fishie.STATE_INGESTED)
                            {
                                float distanceSquared = (fishie.positionx - pf.positionx) * (fishie.positionx - pf.positionx) + (fishie.positiony - pf.positiony) * (fishie.positiony - pf.positiony);
                                // "Near" means within twice the summed radii, compared squared.
                                // Radii summing to 20 give a scare range of 40 pixels.
                                if (distanceSquared <= (fishie.radius + pf.radius) * 2f * (fishie.radius + pf.radius) * 2f)
                                {
                                    // screamTimer lets at most one scream start per 10 units
                                    // across all food.
                                    if (!fishie.didAltOverlay && Game1.screamTimer == 0f)
                                    {
                                        fishie.scream();
                                        Game1.screamTimer = 10f;
                                    }
                                    fishie.doAltOverlay = true;
                                    pf.eatExpression = true;
                                }
                                // Eating needs 0.8 of the summed radii: 16 pixels when they sum to
                                // 20.
                                if (distanceSquared <= (fishie.radius + pf.radius) * (fishie.radius + pf.radius) * 0.8f * 0.8f)
                                {
                                    Game1.levelScores[pf.playerNum]++;
                                    // bitten limits bite to one call per frame, however many
                                    // pieces are eaten at once.
                                    if (!bitten)
                                    {
                                        pf.bite(Game1.initialFoodCount);
                                        bitten = true;
                                    }
                                    fishie.ingest();
                                    // For food with no consumer, every fish in the same group gets
                                    // groupConsume with this player.
                                    if (fishie.consumer == null)
                                    {
                                        foreach (Game1.GameBoard.Fishie mate in food)
                                        {
                                            if (mate.@group == fishie.@group)
                                            {
                                                mate.groupConsume(pf);
                                            }
                                        }
                                    }
                                    // The flare colour is a quarter of the fish's colour plus 63
                                    // in each channel, a paler tint of it.
                                    var flareColour = new Vector3(fishie.colour[0] / 4 + 63, fishie.colour[1] / 4 + 63, fishie.colour[2] / 4 + 63);
                                    particles.Add(new Exploder(flareImage, null, fishie.positionx, fishie.positiony, 100f, 200f, 30f, flareColour, 1f, 0f, 0f, 0f));
                                }
                            }
                        }
                    }
                    foreach (Game1.GameBoard.Fishie fishie in food)
                    {
                        if (fishie.state != Game1.GameBoard.Fishie.STATE_INGESTED)
                        {
                            foodLeft++;
                        }
                    }
                    // The roar timer works like the scream timer, but with a 20-unit gap.
                    Game1.roarTimer = Game1.max(Game1.roarTimer - delta, 0f);
                    foreach (Game1.GameBoard.Fishie threat in threats)
                    {
                        threat.didAltOverlay = threat.doAltOverlay;
                        threat.doAltOverlay = false;
                    }
                    foreach (Game1.GameBoard.Fishie threat in threats)
                    {
                        threat.update(delta);
                        foreach (Game1.PlayerFishie playerFishie in playerFishies)
                        {
                            if (!playerFishie.isStunned() && threat.state != Game1.GameBoard.Fishie.STATE_INGESTED)
                            {
                                float distanceSquared = (threat.positionx - playerFishie.positionx) * (threat.positionx - playerFishie.positionx) + (threat.positiony - playerFishie.positiony) * (threat.positiony - playerFishie.positiony);
                                if (distanceSquared <= (threat.radius + playerFishie.radius) * 2f * (threat.radius + playerFishie.radius) * 2f)
                                {
                                    if (!threat.didAltOverlay && Game1.roarTimer == 0f)
                                    {
                                        threat.roar();
                                        Game1.roarTimer = 20f;
                                    }
                                    threat.doAltOverlay = true;
                                }
                                // A threat stuns at 0.7 of the summed radii, a smaller range than
                                // eating.
                                if (distanceSquared <= (threat.radius + playerFishie.radius) * (threat.radius + playerFishie.radius) * 0.7 * 0.7)
                                {
                                    // Food this player was taking is released before the stun.
                                    foreach (Game1.GameBoard.Fishie fishie in food)
                                    {
                                        if (fishie.consumer == playerFishie)
                                        {
                                            fishie.groupConsumeRelease(playerFishie);
                                        }
                                    }
                                    playerFishie.stun(threat);
                                    particles.Add(new Exploder(flareImage, null, playerFishie.positionx, playerFishie.positiony, 400f, 400f, 45f, Game1.levels.white, 1f, 0f, 0f, 0f));
                                }
                            }
                        }
                    }
                }
                // Finished particles are collected first and removed after the loop, because the
                // list cannot change while foreach is walking it.
                var finished = new List<Game1.Particle>();
                foreach (Game1.Particle particle in particles)
                {
                    particle.update(delta);
                    if (particle.done())
                    {
                        finished.Add(particle);
                    }
                }
                foreach (Game1.Particle particle in finished)
                {
                    particles.Remove(particle);
                }
                // Each player's current image is published for ScoreBoard.drawMenu, which clears
                // the slots after drawing.
                foreach (Game1.PlayerFishie playerFishie in playerFishies)
                {
                    Game1.playerImages[playerFishie.playerNum] = playerFishie.getImage();
                }
                if (state == STATE_PLAYING)
                {
                    // The level ends when all food is eaten, but only if at least one player fish
                    // exists, so an empty board never ends itself.
                    if (foodLeft == 0 && playerFishies.Count != 0)
                    {
                        doExit();
                        for (var i = 0; i < Game1.numPlayers; i++)
                        {
                            // Points are 1000 × eaten × (set + 1) / starting food, in integer
                            // maths with the multiply first. Eating 5 of 20 in set 0 gives 250,
                            // and all 20 in set 1 give 2000.
                            Game1.scores[i] += 1000 * Game1.levelScores[i] * (Game1.levels.currentSet + 1) / Game1.initialFoodCount;
                            Game1.levelScores[i] = 0;
                        }
                        Game1.scoreBoard.onGameEnd();
                        // Removing the player fish stops collisions and input while the board
                        // exits. It is removed once its particles are gone.
                        playerFishies.Clear();
                    }
                }
                else if (state == STATE_EXITING && particles.Count == 0)
                {
                    Game1.boards.Remove(this);
                }
                Game1.PC.markDirty();
            }
            /// <summary>
            /// A press from a player without a fish spawns one, so players can join mid-level or
            /// during the inactive start.
            /// </summary>
            public override void  keyDown(int key)
            {
                // Negative keys are ignored.
                if (key < 0)
                {
                    return;
                }
                if (state == STATE_PLAYING || (state == STATE_INACTIVE && !demo))
                {
                    foreach (Game1.PlayerFishie playerFishie in playerFishies)
                    {
                        if (playerFishie.playerNum == key)
                        {
                            // Only a key press on an existing fish confirms the player, and
                            // onGameEnd removes unconfirmed players.
                            Game1.playersConfirmedActive[key] = true;
                            playerFishie.keyDown(key);
                            return;
                        }
                    }
                    spawnPlayerFishie(key);
                }
            }
            public Game1.PlayerFishie spawnPlayerFishie(int playerNum)
            {
                // Numbers below 52 are marked playerDriven.
                var playerFishie = new Game1.PlayerFishie(playerNum)
                {
                    playerDriven = (playerNum < 52)
                };
                var playerSpawn = Game1.levels.getPlayerSpawn(playerFishie);
                playerFishie.positionx = playerSpawn.X;
                playerFishie.positiony = playerSpawn.Y;
                playerFishie.angle = playerSpawn.Z;
                // The highest score among active players is the bar that setSmart compares
                // against.
                int maxScore = 0;
                for (int i = 0; i < Game1.numPlayers; i++)
                {
                    if (Game1.playersActive[i])
                    {
                        maxScore = Game1.max(Game1.scores[i], maxScore);
                    }
                }
                setSmart(playerFishie, maxScore);
                playerFishies.Add(playerFishie);
                return playerFishie;
            }
            /// <summary>
            /// Player 52 is smart only when behind the top score, and then with a 25% chance.
            /// Player 53 is smart whenever behind. All others are not.
            /// </summary>
            public void  setSmart(Game1.PlayerFishie pf, int maxScore)
            {
                if (pf.playerNum == 52)
                {
                    pf.smart = ((Game1.scores[pf.playerNum] < maxScore) && (Game1.random.getFloat() < 0.25f));
                    return;
                }
                if (pf.playerNum == 53)
                {
                    pf.smart = (Game1.scores[pf.playerNum] < maxScore);
                    return;
                }
                pf.smart = false;
            }
            /// <summary>
            /// Key releases reach a fish only while playing.
            /// </summary>
            public override void  keyUp(int key)
            {
                if (state == STATE_PLAYING)
                {
                    foreach (Game1.PlayerFishie playerFishie in playerFishies)
                    {
                        if (playerFishie.playerNum == key)
                        {
                            playerFishie.keyUp(key);
                            return;
                        }
                    }
                }
            }
            public override void  draw()
            {
                foreach (Game1.GameBoard.Fishie fishie in food)
                {
                    // Food and threats get animation flags from the beat count: food flips every
                    // beat, threats every two beats.
                    fishie.draw(Game1.PC.getBeatCount() % 2 == 0, realTime);
                }
                foreach (Game1.GameBoard.Fishie threat in threats)
                {
                    threat.draw(Game1.PC.getBeatCount() % 4 < 2, realTime);
                }
                // Flares are drawn after all fish, so they sit on top of them.
                foreach (Game1.GameBoard.Fishie fishie in food)
                {
                    fishie.drawFlare(realTime);
                }
                Game1.PC.drawmodeNormal();
                Game1.PC.setColourize(1);
                // The hue shift is on only for the player fish. Particles are drawn last, on top,
                // with it turned off.
                Game1.PC.hueShift(1);
                foreach (Game1.PlayerFishie playerFishie in playerFishies)
                {
                    playerFishie.draw();
                }
                Game1.PC.hueShift(0);
                foreach (Game1.Particle particle in particles)
                {
                    particle.draw();
                }
            }
            /// <summary>
            /// Shadows follow the same order as draw: food, threats, players, particles.
            /// </summary>
            public override void  drawShadow()
            {
                foreach (Game1.GameBoard.Fishie fishie in food)
                {
                    fishie.drawShadow();
                }
                foreach (Game1.GameBoard.Fishie threat in threats)
                {
                    threat.drawShadow();
                }
                foreach (Game1.PlayerFishie playerFishie in playerFishies)
                {
                    playerFishie.drawShadow();
                }
                foreach (Game1.Particle particle in particles)
                {
                    particle.drawShadow();
                }
            }
        }
    }
}
