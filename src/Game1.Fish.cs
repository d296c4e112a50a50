/*
 * Runs the fish of a tank game: food and threat fish, the fish each player steers with a single
 * button, and the particle effects. Each Fishie gets a raw position from a pluggable
 * MovementProvider, then update bends that position toward a revive point or toward the
 * PlayerFishie consuming it. PlayerFishie.update turns the fish by its button, pushes it along its
 * facing, keeps it inside the 600-by-600 area and resolves touches with other players.
 * GameBoard.activate adds or removes AI players at the start of a round, and doExit ends a round
 * by turning every fish into particles that fly away from the winners. Shared tables such as
 * buttons, levelScores, playerHues and the sound lists are read and written from several of these
 * classes.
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
        partial class GameBoard : Board
        {
            /// <summary>
            /// Board states: activate moves the board to PLAYING and doExit moves it to EXITING.
            /// </summary>
            public static int STATE_INACTIVE = 0;
            public static int STATE_PLAYING = 1;
            public static int STATE_EXITING = 2;

            /// <summary>
            /// A non-player fish; the board's food and threats lists hold these. Its raw path comes
            /// from movementProvider. update then blends that path with a revive point while
            /// REVIVING, and with the position of a consuming player while consumer is set.
            /// </summary>
            public class Fishie
            {
                /// <summary>
                /// INGESTED hides the fish from draw, drawFlare and drawShadow. REVIVING lasts
                /// until stateTime reaches 100, while update eases the fish from the revive point
                /// back onto its path.
                /// </summary>
                public static int STATE_SWIMMING = 0;
                public static int STATE_INGESTED = 1;
                public static int STATE_REVIVING = 2;

                /// <summary>
                /// Shared by every Fishie. The constructor copies whichever references these hold
                /// at that moment, so they must be assigned before any fish is built.
                /// </summary>
                public static Texture2D bigLeftImage;
                public static Texture2D bigRightImage;
                public static Texture2D bigShadow;
                public static Texture2D bigOverlay;
                public static Texture2D bigOverlayAlt;
                public static Texture2D smallLeftImage;
                public static Texture2D smallRightImage;
                public static Texture2D smallShadow;
                public static Texture2D smallOverlay;
                public static Texture2D smallOverlayAlt;
                /// <summary>
                /// Each list is used as a rotating queue: scream and roar play the last entry and
                /// reinsert it near the front.
                /// </summary>
                public static List<SoundEffect> screamSounds;
                public static List<SoundEffect> roarSounds;

                public MovementProvider movementProvider;
                public int group;
                /// <summary>
                /// The player currently pulling this fish in. While it is non-null, update slides
                /// the fish toward that player, and the pull is driven by consumeTime.
                /// </summary>
                public PlayerFishie consumer;
                public bool big;
                public Texture2D imageLeft;
                public Texture2D imageRight;
                public Texture2D shadow;
                public Texture2D overlay;
                public Texture2D overlayAlt;
                /// <summary>
                /// Half the body image width. Drawing subtracts it from the position so the image
                /// is centred on the fish.
                /// </summary>
                public float radius;
                public float shadowRadius;
                public float angle;
                /// <summary>
                /// The movement between the previous and the current final positions, measured
                /// after the revive and consume blending.
                /// </summary>
                public float dx;
                public float dy;
                /// <summary>
                /// Chooses overlayAlt instead of overlay in draw.
                /// </summary>
                public bool doAltOverlay;
                public bool didAltOverlay;
                public int state;
                public float stateTime;
                public float positionx;
                public float positiony;
                /// <summary>
                /// The start point of the revive easing. revive sets it, and the constructor sets
                /// it to the first position.
                /// </summary>
                public float revivex;
                public float revivey;
                /// <summary>
                /// Counts down from initialConsumeTime while a consumer is set. Their ratio is the
                /// share of the distance still left to travel.
                /// </summary>
                public float consumeTime;
                public float initialConsumeTime;
                public int[] colour = new int[3];

                /// <summary>
                /// Picks the big or small texture set, derives the radii from the image widths, and
                /// samples the provider with a zero delta to get the starting position. For the
                /// ellipse providers below, a zero delta leaves their phase unchanged, so the first
                /// frame starts from the same point.
                /// </summary>
                public Fishie(MovementProvider movementProvider, bool big, Vector3 colour, int group)
                {
                    consumer = null;
                    this.movementProvider = movementProvider;
                    this.group = group;
                    if (big)
                    {
                        imageLeft = bigLeftImage;
                        imageRight = bigRightImage;
                        shadow = bigShadow;
                        overlay = bigOverlay;
                        overlayAlt = bigOverlayAlt;
                    }
                    else
                    {
                        imageLeft = smallLeftImage;
                        imageRight = smallRightImage;
                        shadow = smallShadow;
                        overlay = smallOverlay;
                        overlayAlt = smallOverlayAlt;
                    }
                    // For example, a 64-pixel-wide image gives a radius of 32. The shadow gets its
                    // own radius because its width can differ.
                    radius = PCR.imageWidth(imageLeft) * 0.5f;
                    shadowRadius = PCR.imageWidth(shadow) * 0.5f;
                    angle = 0f;
                    dx = 0f;
                    dy = 0f;
                    this.big = big;
                    // Each channel is truncated to an int for the colour calls in draw and
                    // drawFlare.
                    this.colour[0] = (int)colour.X;
                    this.colour[1] = (int)colour.Y;
                    this.colour[2] = (int)colour.Z;
                    doAltOverlay = false;
                    state = Fishie.STATE_SWIMMING;
                    stateTime = 0f;
                    // The revive point below copies this position, so reviving before any revive
                    // call stays on the path.
                    Vector2 position = movementProvider.update(0f);
                    positionx = position.X;
                    positiony = position.Y;
                    if (movementProvider.providesAngle())
                    {
                        angle = movementProvider.getAngle();
                    }
                    revivex = positionx;
                    revivey = positiony;
                }

                /// <summary>
                /// The steps run in order: advance stateTime, take the provider's raw position, end
                /// reviving if it is due, blend toward the revive point, blend toward the consumer,
                /// then derive dx, dy and angle from the final position. Reordering the steps would
                /// change which position the heading is taken from.
                /// </summary>
                public void update(float delta)
                {
                    this.stateTime += delta;
                    float oldx = positionx;
                    float oldy = positiony;
                    Vector2 position = movementProvider.update(delta);
                    positionx = position.X;
                    positiony = position.Y;
                    if (movementProvider.providesAngle())
                    {
                        angle = movementProvider.getAngle();
                    }
                    // The check runs before the blend, so the frame that reaches 100 uses the raw
                    // path, which the blend would give anyway because its factor is 1.
                    if (state == Fishie.STATE_REVIVING && stateTime >= 100)
                    {
                        state = Fishie.STATE_SWIMMING;
                        stateTime = 0;
                    }
                    float factor;
                    if (state == Fishie.STATE_REVIVING)
                    {
                        // An ease-out curve. At stateTime 50, t is 0.5 and the factor is 1 - 0.25
                        // = 0.75, so the fish sits 75% of the way from the revive point to its
                        // path. At 0 the fish is exactly on the revive point.
                        factor = (this.stateTime / 100f);
                        factor = 1 - (1 - factor) * (1 - factor);
                        positionx = factor * positionx + (1 - factor) * revivex;
                        positiony = factor * positiony + (1 - factor) * revivey;
                    }
                    if (consumer != null)
                    {
                        consumeTime -= delta;
                        // The blend is linear in the remaining time and clamped at 0. With
                        // initialConsumeTime 101, after 50.5 units the fish is halfway to the
                        // consumer. Once the time runs out, the fish rides on the consumer until
                        // ingest clears it.
                        factor = max(consumeTime / initialConsumeTime, 0);
                        positionx = positionx * factor + consumer.positionx * (1 - factor);
                        positiony = positiony * factor + consumer.positiony * (1 - factor);
                    }
                    // oldx and oldy hold last frame's blended position, so dx and dy show the
                    // motion that was actually seen, including any pull.
                    dx = positionx - oldx;
                    dy = positiony - oldy;
                    // Providers that give no angle get a heading from the motion. vToA also
                    // receives the current angle.
                    if (!movementProvider.providesAngle())
                    {
                        angle = vToA(dx, dy, angle);
                    }
                    // While being pulled in, the heading is replaced by the direction from the
                    // consumer to the fish, which overrides the heading just set.
                    if (consumer != null)
                    {
                        angle = vToA(positionx - consumer.positionx, positiony - consumer.positiony, angle);
                    }
                }

                /// <summary>
                /// Tilts the fish slightly toward its facing: 0.05 radians for big fish and 0.1 for
                /// small ones, negative when facing left. The body is drawn with the fish colour
                /// set, then the overlay is drawn after colourize is set back to 0.
                /// </summary>
                public void draw(bool left, float time)
                {
                    if (state != Fishie.STATE_INGESTED)
                    {
                        float mangle = angle + (left ? -1 : 1) * (big ? 0.05f : 0.1f);
                        PC.drawmodeNormal();
                        PC.setColourize(1);
                        PC.setColour(colour[0], colour[1], colour[2], 255);
                        Texture2D image;
                        if (left)
                        {
                            image = imageLeft;
                        }
                        else
                        {
                            image = imageRight;
                        }
                        // The top-left corner is offset by radius so the image is centred on
                        // positionx and positiony.
                        PC.drawImageRotF(image, positionx - radius, positiony - radius, mangle);
                        PC.setColourize(0);
                        PC.drawmodeNormal();
                        if (doAltOverlay)
                        {
                            PC.drawImageRotF(overlayAlt, positionx - radius, positiony - radius, mangle);
                        }
                        else
                        {
                            PC.drawImageRotF(overlay, positionx - radius, positiony - radius, mangle);
                        }
                    }
                }

                /// <summary>
                /// Only small fish glint. Raising sin to the 15th power keeps alpha near zero
                /// except close to the peaks. A sine of 0.9 gives about 0.206 × 200 = 41 and is
                /// drawn, while 0.8 gives about 7, which falls under the cutoff of 10 and is
                /// skipped. The flare is 40 by 40, offset by 20 so it is centred.
                /// </summary>
                public void drawFlare(float time)
                {
                    if (state != Fishie.STATE_INGESTED)
                    {
                        if (!big)
                        {
                            int alpha = (int)(abs(pow(math.sin(angle + time * 0.01f), 15)) * 200);
                            if (alpha >= 10)
                            {
                                PC.drawmodeAdd();
                                PC.setColourize(1);
                                PC.setColour(colour[0], colour[1], colour[2], alpha);
                                PC.drawImageScaled(flareImage, positionx - 20, positiony - 20, 40, 40);
                            }
                        }
                    }
                }

                /// <summary>
                /// The shadow's corner is offset by shadowRadius before shadowPos maps each axis.
                /// </summary>
                public void drawShadow()
                {
                    if (state != Fishie.STATE_INGESTED)
                    {
                        float shadowx = shadowPos(positionx - shadowRadius, 1);
                        float shadowy = shadowPos(positiony - shadowRadius, 1);
                        PC.drawImageF(shadow, shadowx, shadowy);
                    }
                }

                /// <summary>
                /// Starts the ease back onto the path from (x, y). The provider keeps advancing
                /// meanwhile, so the fish rejoins its path at wherever the path has moved to.
                /// </summary>
                public void revive(float x, float y)
                {
                    state = Fishie.STATE_REVIVING;
                    stateTime = 0;
                    revivex = x;
                    revivey = y;
                }

                /// <summary>
                /// Clearing consumer stops the pull in update. The INGESTED state hides the fish,
                /// but update still advances its provider.
                /// </summary>
                public void ingest()
                {
                    state = Fishie.STATE_INGESTED;
                    this.stateTime = 0;
                    consumer = null;
                }

                /// <summary>
                /// Plays the last sound, then reinserts it at index (int)(getFloat() * 3), which is
                /// 0, 1 or 2 for values below one. A just-played sound therefore waits while the
                /// others come round. Pan is (x - 300) / 300, so x = 150 gives -0.5. The pitch
                /// offset lies within ±0.25 for getFloat values between 0 and 1.
                /// </summary>
                public void scream()
                {
                    SoundEffect sound = screamSounds[screamSounds.Count - 1];
                    screamSounds.RemoveAt(screamSounds.Count - 1);
                    PC.playSound(sound, 0.3f, ((positionx - 300) / 300), random.getFloat() * 0.5f - 0.25f);
                    screamSounds.Insert((int)(random.getFloat() * 3), sound);
                }

                /// <summary>
                /// Same rotating-queue and pan scheme as scream, but over roarSounds.
                /// </summary>
                public void roar()
                {
                    SoundEffect sound = roarSounds[roarSounds.Count - 1];
                    roarSounds.RemoveAt(roarSounds.Count - 1);
                    PC.playSound(sound, 0.3f, ((positionx - 300) / 300), random.getFloat() * 0.5f - 0.25f);
                    roarSounds.Insert((int)(random.getFloat() * 3), sound);
                }

                /// <summary>
                /// Only a change of consumer restarts the pull, so repeated calls from the same
                /// player do not reset the timer. The duration is the distance plus 1, so a fish
                /// 100 away takes 101 units, which gives a steady speed of about one unit per time
                /// unit. The +1 keeps the divisor in update above zero.
                /// </summary>
                public void groupConsume(PlayerFishie consumer)
                {
                    if (this.consumer != consumer)
                    {
                        this.consumer = consumer;
                        this.initialConsumeTime = pow(pow(consumer.positionx - positionx, 2) + pow(consumer.positiony - positiony, 2), 0.5f) + 1;
                        consumeTime = initialConsumeTime;
                    }
                }

                /// <summary>
                /// Only the player who holds the fish can let it go, and only while it is SWIMMING.
                /// The revive starts from the current blended position, so the fish eases back to
                /// its path instead of jumping.
                /// </summary>
                public void groupConsumeRelease(PlayerFishie releaser)
                {
                    if (consumer == releaser && state == Fishie.STATE_SWIMMING)
                    {
                        consumer = null;
                        revive(positionx, positiony);
                    }
                }
            }

            /// <summary>
            /// Finds the winners by the highest levelScores and averages the positions of tied
            /// winners. For example, with scores A=3, B=5 and C=5, A seeds the list, B replaces it,
            /// and C joins. The position is then the mean of B and C. With no players the point
            /// stays at (300, 300). Every remaining fish then becomes a particle pushed away from
            /// that point, and the fish lists are emptied.
            /// </summary>
            public override void doExit()
            {
                state = GameBoard.STATE_EXITING;
                List<int> winners = new List<int>();
                Vector2 winnerPosition = new Vector2(300, 300);
                int winningScore = 0;
                foreach (PlayerFishie playerFishie in playerFishies)
                {
                    // An empty winners list lets the first player seed the list whatever its score
                    // is.
                    if (winners.Count == 0 || levelScores[playerFishie.playerNum] > winningScore)
                    {
                        winners = new List<int>();
                        winners.Add(playerFishie.playerNum);
                        winnerPosition = new Vector2(playerFishie.positionx, playerFishie.positiony);
                        winningScore = levelScores[playerFishie.playerNum];
                    }
                    else if (levelScores[playerFishie.playerNum] == winningScore)
                    {
                        winners.Add(playerFishie.playerNum);
                        winnerPosition += new Vector2(playerFishie.positionx, playerFishie.positiony);
                    }
                }
                if (winners.Count > 0)
                {
                    winnerPosition /= winners.Count();
                }
                foreach (Fishie morsel in food)
                {
                    if (morsel.state != Fishie.STATE_INGESTED)
                    {
                        // Fish that are still visible splash outward from the winners with speed
                        // 3. Ingested fish are dropped without a splash.
                        Vector2 dForce = Vector2.Normalize(new Vector2(morsel.positionx - winnerPosition.X, morsel.positiony - winnerPosition.Y)) * 3;
                        particles.Add(new Exploder(
                            splashImage,
                            splashShadow,
                            morsel.positionx,
                            morsel.positiony,
                            0,
                            60 + random.getFloat() * 60,
                            60 + random.getFloat() * 60,
                            new Vector3(morsel.colour[0], morsel.colour[1], morsel.colour[2]),
                            1,
                            0,
                            dForce.X,
                            dForce.Y
                        ));
                    }
                }
                // Cleared after the loop, so the loop still sees every morsel.
                food.Clear();
                foreach (Fishie threat in threats)
                {
                    // Threats make a larger splash, growing to 120–240 instead of 60–120, and
                    // drift more slowly at speed 2.
                    Vector2 dForce = Vector2.Normalize(new Vector2(threat.positionx - winnerPosition.X, threat.positiony - winnerPosition.Y)) * 2;
                    particles.Add(new Exploder(
                        splashImage,
                        splashShadow,
                        threat.positionx,
                        threat.positiony,
                        0,
                        120 + random.getFloat() * 120,
                        60 + random.getFloat() * 60,
                        new Vector3(threat.colour[0], threat.colour[1], threat.colour[2]),
                        1,
                        0,
                        dForce.X,
                        dForce.Y
                    ));
                }
                threats.Clear();
                foreach (PlayerFishie playerFishie in playerFishies)
                {
                    if (winners.Contains(playerFishie.playerNum))
                    {
                        // A winner gets a white burst that grows from 100 to 1000 over 60 units,
                        // with shake 20 and no drift.
                        particles.Add(new Exploder(
                            splashImage,
                            splashShadow,
                            playerFishie.positionx,
                            playerFishie.positiony,
                            100,
                            1000f,
                            60f,
                            new Vector3(255, 255, 255),
                            1,
                            20,
                            0,
                            0
                        ));
                    }
                    else
                    {
                        // A loser spins away at speed 10 using the puke image. goLeft picks the
                        // Right image, which matches the mapping in getImage.
                        Vector2 dForce = Vector2.Normalize(new Vector2(playerFishie.positionx - winnerPosition.X, playerFishie.positiony - winnerPosition.Y)) * 10;
                        particles.Add(new Spinner(
                            playerFishie.goLeft ? PlayerFishie.imagePukeRight : PlayerFishie.imagePukeLeft,
                            Fishie.bigShadow,
                            playerFishie.positionx,
                            playerFishie.positiony,
                            dForce.X,
                            dForce.Y,
                            playerFishie.angle,
                            playerFishie.goLeft ? 0.25f : -0.25f,
                            150,
                            new Vector3(playerFishie.colour.X, playerFishie.colour.Y, playerFishie.colour.Z),
                            0,
                            0,
                            0.5f,
                            true
                        ));
                    }
                }
                // Winner particles are added in a separate pass, so they follow every splash and
                // spinner in particles.
                foreach (PlayerFishie playerFishie in playerFishies)
                {
                    if (winners.Contains(playerFishie.playerNum))
                    {
                        particles.Add(new Winner(playerFishie.playerNum, playerFishie.positionx, playerFishie.positiony));
                    }
                }
                playerFishies.Clear();
            }

            /// <summary>
            /// In demo mode this only sets the state. Otherwise it counts active slots: indexes
            /// below 52 count as human and the rest as bots. It also records the top score and the
            /// hue of the highest active slot. With fewer than two humans and no bots, it fills
            /// every AI slot. With two or more humans, it removes every AI fish. With fewer than
            /// two humans and some bots, it leaves the AI unchanged.
            /// </summary>
            public void activate()
            {
                state = STATE_PLAYING;
                if (!demo)
                {
                    // count active players
                    int topScore = 0;
                    int humanCount = 0;
                    int botCount = 0;
                    float baseHue = 0;
                    for (int playerNum = 0; playerNum < numPlayers; playerNum++)
                    {
                        if (playersActive[playerNum])
                        {
                            if (playerNum < 52)
                            {
                                humanCount++;
                            }
                            else
                            {
                                botCount++;
                            }
                            topScore = max(scores[playerNum], topScore);
                            // Overwritten on each active slot, so the value kept is the hue of the
                            // last active index.
                            baseHue = playerHues[playerNum];
                        }
                    }
                    if (humanCount < 2)
                    {
                        if (botCount == 0)
                        {
                            int j = 1;
                            for (int aiFishie = 52; aiFishie < numPlayers; aiFishie++)
                            {
                                spawnPlayer(aiFishie);
                                playersConfirmedActive[aiFishie] = true;
                                // Spaces the AI hues a quarter turn apart from baseHue, wrapping
                                // at 1. With baseHue 0.9, the first AI gets 1.15 % 1 = 0.15 and
                                // the next gets 0.4.
                                playerHues[aiFishie] = (j * 0.25f + baseHue) % 1.0f;
                                setPlayerColour(aiFishie);
                                j++;
                                PlayerFishie playerFishie = spawnPlayerFishie(aiFishie);
                                setSmart(playerFishie, topScore);
                            }
                        }
                    }
                    else
                    {
                        for (int aiFishie = 52; aiFishie < numPlayers; aiFishie++)
                        {
                            playersConfirmedActive[aiFishie] = false;
                        }
                        // The AI fish are collected first, because removing from playerFishies
                        // inside its own foreach would make the List enumerator throw.
                        List<PlayerFishie> toRemove = new List<PlayerFishie>();
                        foreach (PlayerFishie playerFishie in playerFishies)
                        {
                            if (playerFishie.playerNum >= 52)
                            {
                                toRemove.Add(playerFishie);
                            }
                        }
                        foreach (PlayerFishie playerFishie in toRemove)
                        {
                            playerFishies.Remove(playerFishie);
                            particles.Add(new Exploder(
                                splashImage,
                                splashShadow,
                                playerFishie.positionx,
                                playerFishie.positiony,
                                0,
                                120 + random.getFloat() * 120,
                                60 + random.getFloat() * 60,
                                new Vector3(255, 255, 255),
                                1,
                                0,
                                0,
                                0
                            ));
                        }
                    }
                    cullUnconfirmedPlayers();
                    scoreBoard.sortScores();
                    // Human confirmations are cleared only after cullUnconfirmedPlayers and
                    // sortScores have run. AI slots keep the flag set by the spawn branch.
                    for (int playerNum = 0; playerNum < numPlayers; playerNum++)
                    {
                        if (playerNum < 52)
                        {
                            playersConfirmedActive[playerNum] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One fish per player slot, steered by a single boolean. While goLeft is set, angle
        /// decreases; otherwise it increases. Human fish follow button through keyDown and keyUp,
        /// and AI fish choose their direction on a timer. Speed builds along the facing, scaled by
        /// size. Size grows with levelScores and shrinks as more players are active.
        /// </summary>
        class PlayerFishie
        {
            public static Texture2D imageLeft;
            public static Texture2D imageRight;
            public static Texture2D imageEatLeft;
            public static Texture2D imageEatRight;
            public static Texture2D imagePukeLeft;
            public static Texture2D imagePukeRight;
            public static SoundEffect eatSound;
            public static List<SoundEffect> splishSounds;

            public float positionx;
            public float positiony;
            public float angle;
            public bool button;
            public bool goLeft;
            public float velocityx;
            public float velocityy;
            public float turnTime;
            public bool playerDriven;
            public bool smart;
            public float radius;
            public float scale;
            public float shadowRadius;
            public bool doSplash;
            public float stunTime;
            public float time;
            public int playerNum;
            public bool eatExpression;
            public Vector4 colour;
            public float hue;

            /// <summary>
            /// Seeds button from the shared buttons table when the slot exists, and from a coin
            /// flip otherwise. The fish starts at (300, 300) facing angle pi. turnTime delays the
            /// first AI decision by 10 to 60 units when getFloat is between 0 and 1.
            /// </summary>
            public PlayerFishie (int playerNum)
            {
                if (playerNum < buttons.Count())
                {
                    this.button = buttons[playerNum];
                }
                else
                {
                    this.button = random.getFloat() < 0.5f;
                }
                this.goLeft = this.button;
                this.velocityx = 0;
                this.velocityy = 0;
                this.positionx = 300;
                this.positiony = 300;
                this.angle = math.pi;
                this.turnTime = 10 + random.getFloat() * 50;
                this.playerDriven = true;
                // Taken from the big fish shadow and never updated afterwards, so the shadow does
                // not follow scale.
                this.shadowRadius = PCR.imageWidth(GameBoard.Fishie.bigShadow) * 0.5f;
                this.doSplash = false;
                this.stunTime = 0;
                this.time = 0;
                this.playerNum = playerNum;
                this.eatExpression = false;
                this.hue = playerHues[this.playerNum];
                this.colour = playerColours[this.playerNum];
                updateScale();
            }

            /// <summary>
            /// More active players make fish smaller, and eating makes them bigger, more so in
            /// later sets. For example, with 10 players, a score of 4 and currentSet 1: 1.2 / 1.3 ≈
            /// 0.923, plus 4 × 0.05 × 0.2 = 0.04, gives a scale of about 0.963.
            /// </summary>
            public void updateScale ()
            {
                scale = 1.2f / (activePlayerCount * 0.03f + 1) + levelScores[playerNum] * 0.05f * ((levels.currentSet + 1) / 10f);
                radius = scale * PCR.imageWidth(GameBoard.Fishie.bigShadow) * 0.5f;
            }

            /// <summary>
            /// delta drives the motion, while realDelta drives the AI decision timer. Damping uses
            /// whichever is larger. mDelta slows turning and thrust to 80% of delta.
            /// </summary>
            public void update (float delta, GameBoard board, float realDelta)
            {
                updateScale();
                float mDelta = delta * 0.8f;
                // A splash fires only on the frame when the button state first differs from the
                // current direction.
                if (playerDriven)
                {
                    if (this.goLeft != this.button)
                    {
                        this.goLeft = this.button;
                        this.doSplash = true;
                    }
                    else
                    {
                        this.doSplash = false;
                    }
                }
                else
                {
                    // When the timer runs out, the next interval is 5 to 10 units, with a 5%
                    // chance of up to 100 more. The default choice reverses the current direction.
                    this.turnTime -= realDelta;
                    if (this.turnTime <= 0)
                    {
                        this.turnTime += 5 + random.getFloat() * 5;
                        if (random.getFloat() < 0.05)
                        {
                            this.turnTime += random.getFloat() * 100;
                        }
                        bool nextButton = !this.goLeft;
                        if (this.smart)
                        {
                            // find nearest food
                            float mAngle = this.angle;
                            GameBoard.Fishie furthest = null;
                            float furthestD = 0;
                            foreach (GameBoard.Fishie food in board.food)
                            {
                                if (food.state == GameBoard.Fishie.STATE_SWIMMING)
                                {
                                    // Squared distances pick the nearest swimming food without
                                    // square roots. The <= test hands ties to the later food in
                                    // the list.
                                    if (furthest == null || pow(food.positionx - positionx, 2) + pow(food.positiony - positiony, 2) <= furthestD)
                                    {
                                        furthest = food;
                                        furthestD = pow(food.positionx - positionx, 2) + pow(food.positiony - positiony, 2);
                                        mAngle = vToA(food.positionx - positionx, food.positiony - positiony, this.angle);
                                    }
                                }
                            }
                            if (furthest != null)
                            {
                                // dA is normalised into 0 to 2π. Going left, which lowers angle,
                                // is chosen when dA is over π, because that way round is shorter.
                                // For example, with angle 0 and the target at 3π/2, dA is 3π/2, so
                                // the fish turns left a quarter turn instead of three quarters.
                                float dA = mAngle - this.angle;
                                while (dA < 0)
                                {
                                    dA += math.pi * 2;
                                }
                                while (dA > math.pi * 2)
                                {
                                    dA -= math.pi * 2;
                                }
                                nextButton = dA > math.pi;
                            }
                        }
                        else
                        {
                            nextButton = random.getFloat() > 0.5f;
                        }
                        // Writes the choice back to the shared buttons table, which the
                        // constructor reads for this slot.
                        buttons[this.playerNum] = nextButton;
                        if (nextButton != this.goLeft)
                        {
                            this.goLeft = nextButton;
                            this.doSplash = true;
                        }
                    }
                    else
                    {
                        this.doSplash = false;
                    }
                }

                if (this.doSplash)
                {
                    // Same rotating-queue scheme as scream, with quieter playback and a pitch
                    // offset from 0 to 0.5.
                    SoundEffect sound = splishSounds[splishSounds.Count - 1];
                    splishSounds.RemoveAt(splishSounds.Count - 1);
                    PC.playSound(sound, 0.2f, ((positionx - 300) / 300), random.getFloat() * 0.5f);
                    splishSounds.Insert((int)(random.getFloat() * 3), sound);
                }

                // Clamped at zero so stunTime lands on exactly 0, which the == 0 and != 0 tests in
                // stun and isStunned rely on.
                stunTime = max(0, stunTime - delta);

                time += delta;

                float positionxOld = positionx;
                float positionyOld = positiony;
                // Damping by 0.98 to the power of time is independent of frame length. One frame
                // of delta 2 gives 0.9604, the same as two frames of delta 1.
                velocityx *= pow(0.98f, max(delta, realDelta));
                velocityy *= pow(0.98f, max(delta, realDelta));
                if (this.goLeft)
                {
                    angle -= 0.05f * mDelta;
                }
                else
                {
                    angle += 0.05f * mDelta;
                }
                // C# % keeps the sign of the left operand, so angle stays within ±2π and can be
                // negative.
                angle %= math.pi * 2;
                // sin drives x and cos drives y, so angle 0 thrusts toward +y and the starting
                // angle pi thrusts toward -y. Thrust scales with size.
                velocityx += math.sin(this.angle) * 0.05f * mDelta * scale;
                velocityy += math.cos(this.angle) * 0.05f * mDelta * scale;
                if (this.doSplash)
                {
                    // A direction change adds a one-off push of 0.3 × scale that does not depend
                    // on delta.
                    velocityx += math.sin(this.angle) * 0.3f * scale;
                    velocityy += math.cos(this.angle) * 0.3f * scale;
                }

                positionx += velocityx * delta;
                positiony += velocityy * delta;
                // Keeps the centre between radius × 0.7 + 15 and 600 minus that, on each axis.
                // Hitting a wall reflects the velocity at half speed. With radius 40, x stays
                // within 43 to 557.
                if (positionx > 600 - radius * 0.7f - 15f)
                {
                    positionx = 600 - radius * 0.7f - 15;
                    velocityx = -abs(velocityx) * 0.5f;
                }
                if (positionx < radius * 0.7f + 15f)
                {
                    positionx = radius * 0.7f + 15;
                    velocityx = abs(velocityx) * 0.5f;
                }
                if (positiony > 600 - radius * 0.7f - 15f)
                {
                    positiony = 600 - radius * 0.7f - 15;
                    velocityy = -abs(velocityy) * 0.5f;
                }
                if (positiony < radius * 0.7f + 15f)
                {
                    positiony = radius * 0.7f + 15;
                    velocityy = abs(velocityy) * 0.5f;
                }
                bool collision = false;
                foreach (PlayerFishie fishie in board.playerFishies)
                {
                    if (fishie != this)
                    {
                        // The first pass tests this fish's previous position against the others'
                        // current positions, within 1.5 × this fish's radius. Each overlap nudges
                        // the velocity away by 0.01 × delta and skips the second pass.
                        if ((fishie.positionx - positionxOld) * (fishie.positionx - positionxOld) + (fishie.positiony - positionyOld) * (fishie.positiony - positionyOld) <= radius * 1.5 * (radius * 1.5))
                        {
                            Vector3 direction = normalize(positionx - fishie.positionx, positiony - fishie.positiony, 0, 0, 0) * 0.01f;
                            velocityx += direction.X * delta;
                            velocityy += direction.Y * delta;
                            collision = true;
                        }
                    }
                }
                if (!collision)
                {
                    foreach (PlayerFishie fishie in board.playerFishies)
                    {
                        if (fishie != this)
                        {
                            // Reached only when the old position was clear. A new overlap
                            // exchanges the velocity parts along the line between the centres and
                            // puts this fish back at its old position. For example, with dX = 10,
                            // dY = 0 and velocities 1 and -1: dVX = 2 and factor = 20 / 100 = 0.2,
                            // so the velocities swap to -1 and 1.
                            if ((fishie.positionx - positionx) * (fishie.positionx - positionx) + (fishie.positiony - positiony) * (fishie.positiony - positiony) <= radius * 1.5 * (radius * 1.5))
                            {
                                float dX = positionx - fishie.positionx;
                                float dY = positiony - fishie.positiony;
                                float dVX = velocityx - fishie.velocityx;
                                float dVY = velocityy - fishie.velocityy;
                                float factor = (dVX * dX + dVY * dY) / (dX * dX + dY * dY);
                                velocityx -= factor * dX;
                                fishie.velocityx += factor * dX;
                                velocityy -= factor * dY;
                                fishie.velocityy += factor * dY;
                                positionx = positionxOld;
                                positiony = positionyOld;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// key is ignored. Only the held state is recorded, and the direction changes on the
            /// next update.
            /// </summary>
            public void keyDown (int key)
            {
                this.button = true;
            }

            public void keyUp (int key)
            {
                this.button = false;
            }

            /// <summary>
            /// Being stunned takes priority over the eating frame, which takes priority over the
            /// plain image. eatFrame holds for 8 of every 20 time units while eatExpression is set.
            /// goLeft selects the Right images.
            /// </summary>
            public Texture2D getImage ()
            {
                bool eatFrame = this.eatExpression && (this.time % 20) < 8;
                if (this.goLeft)
                {
                    if (this.stunTime > 0)
                    {
                        return imagePukeRight;
                    }
                    if (eatFrame)
                    {
                        return imageEatRight;
                    }
                    return imageRight;
                }
                else
                {
                    if (this.stunTime > 0)
                    {
                        return imagePukeLeft;
                    }
                    if (eatFrame)
                    {
                        return imageEatLeft;
                    }
                    return imageLeft;
                }
            }

            /// <summary>
            /// While stunned, the draw position jitters by up to ±2.5 on each axis when getFloat is
            /// between 0 and 1. The image is drawn at a size of radius × 2 and centred by the
            /// radius offset.
            /// </summary>
            public void draw ()
            {
                PC.setColour((int)this.colour.X, (int)this.colour.Y, (int)this.colour.Z, (int)this.colour.W);
                float mx = this.positionx;
                float my = this.positiony;
                if (this.stunTime > 0)
                {
                    mx += random.getFloat() * 5 - 2.5f;
                    my += random.getFloat() * 5 - 2.5f;
                }
                PC.drawImageRotScaledF(this.getImage(), mx - radius, my - radius, angle, radius * 2, radius * 2);
            }

            /// <summary>
            /// Always the big shadow at full size, centred by the shadowRadius fixed at
            /// construction.
            /// </summary>
            public void drawShadow ()
            {
                var shadowx = Game1.shadowPos(this.positionx - this.shadowRadius, 1);
                var shadowy = Game1.shadowPos(this.positiony - this.shadowRadius, 1);
                Game1.PC.drawImageF(GameBoard.Fishie.bigShadow, shadowx, shadowy);
            }

            /// <summary>
            /// Has no effect while already stunned. The stun lasts 30 units and sets the velocity
            /// to speed 2.5 directly away from the fish. For example, dx = 3 and dy = 4 give a
            /// distance of 5 and a velocity of (1.5, 2). If the two fish coincide, the velocity is
            /// left alone.
            /// </summary>
            public void stun (GameBoard.Fishie fishie)
            {
                if (stunTime == 0)
                {
                    stunTime = 30;
                    float dx = positionx - fishie.positionx;
                    float dy = positiony - fishie.positiony;
                    if (dx != 0 || dy != 0)
                    {
                        float multiplier = pow(dx * dx + dy * dy, 0.5f);
                        dx *= 2.5f / multiplier;
                        dy *= 2.5f / multiplier;
                        velocityx = dx;
                        velocityy = dy;
                    }
                    PC.playSound(eatSound, 1, ((positionx - 300) / 300), random.getFloat() * 0.5f - 0.75f);
                }
            }

            public bool isStunned ()
            {
                return stunTime != 0;
            }

            /// <summary>
            /// The pitch offset rises with this player's share of the fish: levelScores /
            /// totalFishies × 0.8, plus up to 0.2 at random. For example, 5 of 10 gives 0.4 plus
            /// the random part. The float cast avoids integer division. Afterwards, scale is
            /// recomputed from the current levelScores.
            /// </summary>
            public void bite (int totalFishies)
            {
                float dPitch = ((float)levelScores[playerNum] / totalFishies) * 0.8f + random.getFloat() * 0.2f;
                PC.playSound(
                    Game1.PlayerFishie.eatSound,
                    0.25f + random.getFloat() * 0.25f,
                    (positionx - 300) / 300,
                    dPitch
                );
                updateScale();
            }
        }

        /// <summary>
        /// The contract Fishie relies on: update advances by delta and returns the position.
        /// providesAngle says whether getAngle supplies the heading, or whether Fishie derives one
        /// from the motion. The base type stays at the origin.
        /// </summary>
        class MovementProvider
        {
            public virtual Vector2 update(float delta)
            {
                return new Vector2(0, 0);
            }

            public virtual bool providesAngle()
            {
                return false;
            }

            public virtual float getAngle()
            {
                return 0;
            }
        }

        /// <summary>
        /// Steps the phase a by f per time unit, placing the fish at (x + sin(a) × rx, y + cos(a) ×
        /// ry). At a = 0 that is (x, y + ry).
        /// </summary>
        class CentredEllipsis : MovementProvider
        {
            public float x;
            public float y;
            public float rx;
            public float ry;
            public float f;
            public float a;
            public float time;

            public CentredEllipsis(float x, float y, float rx, float ry, float f, float a)
            {
                this.x = x;
                this.y = y;
                this.rx = rx;
                this.ry = ry;
                this.f = f;
                this.a = a;
                this.time = 0;
            }

            public override Vector2 update(float delta)
            {
                this.a += delta * f;
                return new Vector2(x + math.sin(this.a) * rx, y + math.cos(this.a) * ry);
            }
        }

        /// <summary>
        /// Keeps a fixed and rebuilds the phase from the accumulated time, adding a sine wobble of
        /// size ar. The phase rate is f + ar × af × cos(...). When ar × af is larger than |f|, the
        /// fish runs backwards for part of each wobble. For example, f = 0.01, ar = 2 and af = 0.01
        /// give a rate swinging between -0.01 and 0.03.
        /// </summary>
        class ReversibleEllipsis : MovementProvider
        {
            public float x;
            public float y;
            public float rx;
            public float ry;
            public float f;
            public float a;
            public float time;
            public float af;
            public float aa;
            public float ar;

            public ReversibleEllipsis(float x, float y, float rx, float ry, float f, float a, float af, float aa, float ar)
            {
                this.x = x;
                this.y = y;
                this.rx = rx;
                this.ry = ry;
                this.f = f;
                this.a = a;
                this.af = af;
                this.aa = aa;
                this.ar = ar;
                this.time = 0;
            }

            public override Vector2 update(float delta)
            {
                this.time += delta;
                var a = this.a + this.time * this.f + math.sin(this.aa + this.time * this.af) * this.ar;
                return new Vector2(x + math.sin(a) * rx, y + math.cos(a) * ry);
            }
        }

        /// <summary>
        /// Uses the ellipse that fills the box from (x1, y1) to (x2, y2). For example, (100, 100,
        /// 300, 200) gives the centre (200, 150) with rx = 100 and ry = 50.
        /// </summary>
        class BoxEllipsis : MovementProvider
        {
            public float x;
            public float y;
            public float rx;
            public float ry;
            public float f;
            public float a;
            public float time;

            public BoxEllipsis(float x1, float y1, float x2, float y2, float f, float a)
            {
                this.x = (x1 + x2) * 0.5f;
                this.y = (y1 + y2) * 0.5f;
                this.rx = (x2 - x1) * 0.5f;
                this.ry = (y2 - y1) * 0.5f;
                this.f = f;
                this.a = a;
                this.time = 0;
            }

            public override Vector2 update(float delta)
            {
                this.a += delta * f;
                return new Vector2(x + math.sin(this.a) * rx, y + math.cos(this.a) * ry);
            }
        }

        /// <summary>
        /// A circle centred on (cx, cy) whose radius is the distance to (sx, sy). Centre (300, 300)
        /// with start (300, 400) gives r = 100. The starting phase comes from vToA of the start
        /// offset.
        /// </summary>
        class PosCircle : MovementProvider
        {
            public float x;
            public float y;
            public float rx;
            public float ry;
            public float f;
            public float a;
            public float time;

            public PosCircle(float cx, float cy, float sx, float sy, float f)
            {
                x = cx;
                y = cy;
                rx = pow(pow(cx - sx, 2) + pow(cy - sy, 2), 0.5f);
                ry = rx;
                this.f = f;
                a = vToA(sx - cx, sy - cy, 0);
                time = 0;
            }

            public override Vector2 update(float delta)
            {
                this.a += delta * f;
                return new Vector2(x + math.sin(this.a) * rx, y + math.cos(this.a) * ry);
            }
        }

        /// <summary>
        /// Moves in a straight line at a constant speed and bounces off the walls at r + 15 and 600
        /// - r - 15, only flipping the sign of that speed component.
        /// </summary>
        class Bouncer : MovementProvider
        {
            public float x;
            public float y;
            public float dx;
            public float dy;
            public float r;

            public Bouncer(float x, float y, float dx, float dy, float r)
            {
                this.x = x;
                this.y = y;
                this.dx = dx;
                this.dy = dy;
                this.r = r;
            }

            public override Vector2 update(float delta)
            {
                this.x += dx * delta;
                this.y += dy * delta;
                if (this.x <= this.r + 15)
                {
                    this.x = this.r + 15;
                    this.dx = abs(this.dx);
                }
                if (this.x >= 600 - this.r - 15)
                {
                    this.x = 600 - this.r - 15;
                    this.dx = -abs(this.dx);
                }
                if (this.y <= this.r + 15)
                {
                    this.y = this.r + 15;
                    this.dy = abs(this.dy);
                }
                if (this.y >= 600 - this.r - 15)
                {
                    this.y = 600 - this.r - 15;
                    this.dy = -abs(this.dy);
                }
                return new Vector2(this.x, this.y);
            }
        }

        /// <summary>
        /// Stays at (x, y) while a grows by f per unit. providesAngle returns true, so Fishie uses
        /// a as its heading instead of deriving one from the motion.
        /// </summary>
        class SitAndSpin : MovementProvider
        {
            public float x;
            public float y;
            public float f;
            public float a;
            public float time;

            public SitAndSpin(float x, float y, float f, float a)
            {
                this.x = x;
                this.y = y;
                this.f = f;
                this.a = a;
                this.time = 0;
            }

            public override Vector2 update(float delta)
            {
                this.a += this.f * delta;
                return new Vector2(x, y);
            }

            public override bool providesAngle()
            {
                return true;
            }

            public override float getAngle()
            {
                return this.a;
            }
        }

        /// <summary>
        /// Base hooks for effects. done returns false here, so a particle that does not override it
        /// never finishes.
        /// </summary>
        class Particle
        {
            public virtual void update(float delta) {}

            public virtual bool done()
            {
                return false;
            }

            public virtual void draw() {}

            public virtual void drawShadow() {}

            public virtual void drawFlare() {}
        }

        partial class Exploder : Particle
        {
            public Texture2D image;
            public Texture2D shadow;
            public float x;
            public float y;
            public float startSize;
            public float endSize;
            public float lifeSpan;
            public Vector3 colour;
            public float height;
            public float shake;
            public float shakex;
            public float shakey;
            public float dx;
            public float dy;
            public float time;
            /// <summary>
            /// The particle's age as a fraction of lifeSpan, which update recomputes each step.
            /// </summary>
            public float a;

            /// <summary>
            /// The argument order matters at each call: the sizes come before lifeSpan, then colour
            /// and height, with shake and drift last.
            /// </summary>
            public Exploder (
                Texture2D image,
                Texture2D shadow,
                float x,
                float y,
                float startSize,
                float endSize,
                float lifeSpan,
                Vector3 colour,
                float height,
                float shake,
                float dx,
                float dy
            )
            {
                this.image = image;
                this.shadow = shadow;
                this.x = x;
                this.y = y;
                this.dx = dx;
                this.dy = dy;
                this.startSize = startSize;
                this.endSize = endSize;
                this.lifeSpan = lifeSpan;
                this.height = height;
                this.colour = colour;
                this.shake = shake;
                this.shakex = 0;
                this.shakey = 0;
                this.a = 0;
                this.time = 0;
            }

            /// <summary>
            /// The strict comparison lets the particle live through the step where time equals
            /// lifeSpan.
            /// </summary>
            public override bool done ()
            {
                return this.time > this.lifeSpan;
            }

            /// <summary>
            /// The shake offset takes a random direction with a length of up to shake × (1 - a), so
            /// it fades to nothing at the end of the life. For example, shake 20 at half its life
            /// gives up to 10. Drift adds dx and dy per unit without damping.
            /// </summary>
            public override void update (float delta)
            {
                this.time += delta;
                this.a = this.time / this.lifeSpan;
                if (this.shake > 0)
                {
                    float a = random.getFloat() * math.pi * 2;
                    float d = random.getFloat() * (this.shake * (1 - this.a));
                    this.shakex = math.sin(a) * d;
                    this.shakey = math.cos(a) * d;
                }
                this.x += this.dx * delta;
                this.y += this.dy * delta;
            }
        }
    }
}
