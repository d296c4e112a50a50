/*
 * Particle effects and a small static drawing, sound, music and rumble layer for the game, all
 * nested in Game1. Each particle is ticked by update(delta), which advances its time, and is
 * dropped once done() reports time beyond lifeSpan. While alive, its draw, drawShadow or drawFlare
 * methods render it through PC. PC keeps one static SpriteBatch and the current colour, blend mode
 * and hue-shift state, so every draw call relies on that shared state. Calls must fall between
 * PC.initDraw and PC.finiDraw. Switching blend mode or hue shift ends the batch and begins a new
 * one.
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
        private partial class Exploder : Particle
        {
            /// <summary>
            /// Fades and grows or shrinks a sprite over its life and draws it additively, centred
            /// on x,y plus the shake offset. Alpha is (1-a)^2*255, so at a = 0.5 it is 0.25*255 =
            /// 63 after truncation. Size blends linearly from startSize toward endSize, so at a =
            /// 0.5 it is their average.
            /// </summary>
            public override void draw() 
            {
                if (time < lifeSpan)
                {
                    PC.setColourize(1);
                    // Additive blending restarts the sprite batch, so it is switched back to
                    // normal right after this one sprite to keep later particles in the usual
                    // blend.
                    PC.drawmodeAdd();
                    PC.setColour((int) (colour.X), (int) (colour.Y), (int) (colour.Z), (int) ((1 - a) * (1 - a) * 255));
                    float size = a * endSize + (1 - a) * startSize;
                    PC.drawImageScaled(image, x - size * 0.5f + shakex, y - size * 0.5f + shakey, size, size);
                    PC.drawmodeNormal();
                    PC.setColourize(0);
                }
            }
            /// <summary>
            /// Draws the shadow in normal blending with the same fade and size as the sprite, but
            /// white and moved by shadowPos for this particle's height. Nothing is drawn when there
            /// is no shadow texture.
            /// </summary>
            public override void drawShadow() 
            {
                if (shadow != null && time < lifeSpan)
                {
                    PC.setColourize(1);
                    PC.setColour(255, 255, 255, (int) ((1 - a) * (1 - a) * 255));
                    float size = a * endSize + (1 - a) * startSize;
                    float sx = shadowPos(x, height);
                    float sy = shadowPos(y, height);
                    PC.drawImageScaled(shadow, sx - size * 0.5f + shakex, sy - size * 0.5f + shakey, size, size);
                    PC.setColourize(0);
                }
            }
        }
        /// <summary>
        /// One-shot celebration sprite for a player, tinted in that player's colour; it lives for
        /// 100 time units.
        /// </summary>
        private class Winner : Particle
        {
            public static Texture2D  leftImage;
            public static Texture2D  rightImage;
            public static SoundEffect  burpSound;
            public int  playerNum;
            public float  x;
            public float  y;
            public float  time;
            public float  a;
            public float  lifeSpan;
            public int  facing;
            public Texture2D  image;
            /// <summary>
            /// The constructor also plays the burp sound and starts a rumble, so each new Winner
            /// has these side effects at once.
            /// </summary>
            public Winner(int playerNum, float x, float y) 
            {
                this.playerNum = playerNum;
                this.x = x;
                this.y = y;
                time = 0f;
                a = 0f;
                lifeSpan = 100f;
                // The side of the screen picks the facing: any x below 300 faces right and uses
                // rightImage, otherwise the sprite faces left with leftImage.
                facing = x < 300 ? 1 : -1;
                if (facing > 0)
                {
                    image = rightImage;
                }
                else
                {
                    image = leftImage;
                }
                // Pitch is the negated random value, so each burp sounds slightly different;
                // panning is centred.
                PC.playSound(burpSound, 1f, 0f, -random.getFloat());
                PC.rumble(50f, 50f);
            }
            public override bool done() 
            {
                return time > lifeSpan;
            }
            public override void update(float delta) 
            {
                time += delta;
                // Progress is clamped to 0..1, so the animation shaping in draw never sees values
                // outside that range even after time passes lifeSpan.
                a = min(max(time / lifeSpan, 0f), 1f);
            }
            /// <summary>
            /// The sprite is drawn centred on a moving point with hue shift turned on, and hue
            /// shift and colourize are reset afterwards so later draws are unaffected.
            /// </summary>
            public override void draw() 
            {
                if (time < lifeSpan)
                {
                    PC.drawmodeNormal();
                    PC.setColourize(1);
                    PC.hueShift(1);
                    Vector4 colour = playerColours[playerNum];
                    // Alpha comes from 255 minus the colour's W component, so a larger W makes the
                    // sprite more transparent.
                    PC.setColour((int) (colour.X), (int) (colour.Y), (int) (colour.Z), (int) (255 - colour.W));
                    float dropA = 1 - alphaSubset(0f, 0.5f, a);
                    // Jitter is up to 5 pixels each way, scaled by dropA, so the shaking weakens
                    // as the first half of the life advances.
                    float xx = x + (random.getFloat() * 2 - 1) * 5f * dropA;
                    // The downward term is (k*1.2-0.2)^2*650, where k is the second-half subset: k
                    // = 0 gives (-0.2)^2*650 = 26 pixels, k = 1 gives 1.0^2*650 = 650, so the
                    // sprite falls faster and faster late in its life.
                    float yy = y + (random.getFloat() * 2 - 1) * 5f * dropA + pow(alphaSubset(0.5f, 1f, a) * 1.2f - 0.2f, 2) * 650;
                    // Size is an ease-out cube of the subset s: s = 0 gives 0, s = 0.5 gives
                    // 1-0.125 = 0.875, s = 1 gives full size.
                    float size = 1 - pow(1 - alphaSubset((-0.25f), 0.25f, a), 3);
                    float w = PCR.imageWidth(image) * size;
                    float h = PCR.imageHeight(image) * size;
                    PC.drawImageScaled(image, xx - w * 0.5f, yy - h * 0.5f, w, h);
                    PC.hueShift(0);
                    PC.setColourize(0);
                }
            }
        }
        /// <summary>
        /// Small square that moves in a straight line at a constant velocity until its lifeSpan
        /// runs out.
        /// </summary>
        private class Burp : Particle
        {
            public float  x;
            public float  y;
            public float  size;
            public float  lifeSpan;
            public float  dx;
            public float  dy;
            public float  time;
            public float  a;
            public Burp(float x, float y, float size, float lifeSpan, float dx, float dy) 
            {
                this.x = x;
                this.y = y;
                this.dx = dx;
                this.dy = dy;
                this.size = size;
                this.lifeSpan = lifeSpan;
                time = 0f;
                a = 0f;
            }
            public override bool done() 
            {
                return time > lifeSpan;
            }
            public override void update(float delta) 
            {
                time += delta;
                a = time / lifeSpan;
                // Velocity is per time unit, so the step scales with delta: dx = 2 and delta = 0.5
                // move x by 1.
                x += dx * delta;
                y += dy * delta;
            }
            public override void draw() 
            {
                if (time < lifeSpan)
                {
                    // Colourize off makes the draw colour white, so the square ignores any earlier
                    // setColour call.
                    PC.setColourize(0);
                    PC.drawmodeNormal();
                    // Draws with no texture: drawImageScaled then draws PC's blank texture, a
                    // plain square.
                    PC.drawImageScaled(null, x - size * 0.5f, y - size * 0.5f, size, size);
                }
            }
        }
        /// <summary>
        /// Rotating, tinted sprite that moves at constant velocity, can hue shift, and fades out
        /// over the last fifth of its life. Its shadow arcs between height and maxHeight.
        /// </summary>
        private class Spinner : Particle
        {
            public Texture2D  image;
            public Texture2D  shadow;
            public float  x;
            public float  y;
            public float  dx;
            public float  dy;
            public float  a;
            public float  spin;
            public float  lifeSpan;
            public Vector3  colour;
            public float  height;
            public float  maxHeight;
            public float  alpha;
            public int  drawAlpha;
            public float  drag;
            public float  dragScale;
            public float  radius;
            public float  time;
            public bool  doHue;
            public Spinner(Texture2D image, Texture2D shadow, float x, float y, float dx, float dy, float a, float spin, float lifeSpan, Vector3 colour, float height, float maxHeight, float drag, bool doHue) 
            {
                this.image = image;
                this.shadow = shadow;
                this.x = x;
                this.y = y;
                this.dx = dx;
                this.dy = dy;
                this.a = a;
                this.spin = spin;
                this.lifeSpan = lifeSpan;
                this.colour = colour;
                this.height = height;
                this.maxHeight = maxHeight;
                alpha = 0;
                drawAlpha = 255;
                this.drag = drag;
                dragScale = 1f;
                this.doHue = doHue;
                // Half the image width serves as the radius on both axes, so x,y is the centre of
                // the image only when the image is square.
                radius = PCR.imageWidth(image) * 0.5f;
                time = 0;
            }
            public override bool done() 
            {
                return time > lifeSpan;
            }
            /// <summary>
            /// Position and angle change by velocity times delta times drag, so drag acts as a
            /// fixed speed factor rather than slowing the sprite over time.
            /// </summary>
            public override void update(float delta) 
            {
                time += delta;
                alpha = time / lifeSpan;
                dragScale *= pow(drag, delta);
                x += dx * delta * drag;
                y += dy * delta * drag;
                a += spin * delta * drag;
                // Fade-out term: drawAlpha stays 255 for most of the life and falls toward 0 over
                // the last part, as set by alphaSubset between 0.8 and 1.
                drawAlpha = (int) (255 * (1 - alphaSubset(0.8f, 1, alpha)));
            }
            public override void draw() 
            {
                if (time < lifeSpan)
                {
                    PC.setColourize(1);
                    if (doHue)
                    {
                        PC.hueShift(1);
                    }
                    // When hue shifting, alpha is forced to 255, so those spinners do not fade out
                    // and simply vanish once time reaches lifeSpan.
                    PC.setColour((int) (colour.X), (int) (colour.Y), (int) (colour.Z), doHue ? 255 : drawAlpha);
                    PC.drawImageRotF(image, x - radius, y - radius, a);
                    if (doHue)
                    {
                        PC.hueShift(0);
                    }
                    PC.setColourize(0);
                }
            }
            public override void drawShadow() 
            {
                if (shadow != null && time < lifeSpan)
                {
                    PC.setColourize(1);
                    PC.setColour(255, 255, 255, drawAlpha);
                    // Parabolic weight peaking at mid-life: alpha 0 gives 0, alpha 0.25 gives
                    // 0.75, alpha 0.5 gives 1, alpha 1 gives 0.
                    float middleness = 1 - (2 * alpha - 1) * (2 * alpha - 1);
                    // The height fed to shadowPos blends from height to maxHeight and back, so the
                    // shadow offset traces an arc as if the sprite rose and fell.
                    float sx = shadowPos(x, height * (1 - middleness) + maxHeight * middleness);
                    float sy = shadowPos(y, height * (1 - middleness) + maxHeight * middleness);
                    PC.drawImageRotF(shadow, sx - radius, sy - radius, a);
                    PC.setColourize(0);
                }
            }
        }
        /// <summary>
        /// Rotating, tinted sprite like Spinner but pulled downward by a constant acceleration,
        /// with an optional flare drawn at a quarter of its alpha.
        /// </summary>
        private class Vom : Particle
        {
            public Texture2D  image;
            public Texture2D  flareImage;
            public float  x;
            public float  y;
            public float  dx;
            public float  dy;
            public float  a;
            public float  spin;
            public float  lifeSpan;
            public Vector3  colour;
            public float  height;
            public float  maxHeight;
            public float  alpha;
            public int  drawAlpha;
            public float  drag;
            public float  dragScale;
            public float  radius;
            public float  flareRadius;
            public float  time;
            public bool  doHue;
            public Vom(Texture2D image, Texture2D flare, float x, float y, float dx, float dy, float a, float spin, float lifeSpan, Vector3 colour, float height, float maxHeight, float drag, bool doHue) 
            {
                this.image = image;
                flareImage = flare;
                this.x = x;
                this.y = y;
                this.dx = dx;
                this.dy = dy;
                this.a = a;
                this.spin = spin;
                this.lifeSpan = lifeSpan;
                this.colour = colour;
                this.height = height;
                this.maxHeight = maxHeight;
                alpha = 0;
                drawAlpha = 255;
                this.drag = drag;
                dragScale = 1f;
                this.doHue = doHue;
                radius = PCR.imageWidth(image) * 0.5f;
                // A missing flare image gives a radius of 0; drawFlare then draws nothing.
                flareRadius = flareImage != null ? PCR.imageWidth(flareImage) * 0.5f : 0;
                time = 0;
            }
            public override bool done() 
            {
                return time > lifeSpan;
            }
            public override void update(float delta) 
            {
                time += delta;
                alpha = time / lifeSpan;
                dragScale *= pow(drag, delta);
                // Gravity step: dy rises by 0.2 per time unit before the position update, so a
                // blob thrown upward slows, stops and falls.
                dy += delta * 0.2f;
                x += dx * delta * drag;
                y += dy * delta * drag;
                a += spin * delta * drag;
                drawAlpha = (int) (255 * (1 - alphaSubset(0.8f, 1, alpha)));
            }
            public override void draw() 
            {
                if (time < lifeSpan)
                {
                    PC.setColourize(1);
                    if (doHue)
                    {
                        PC.hueShift(1);
                    }
                    PC.setColour((int) (colour.X), (int) (colour.Y), (int) (colour.Z), drawAlpha);
                    PC.drawImageRotF(image, x - radius, y - radius, a);
                    if (doHue)
                    {
                        PC.hueShift(0);
                    }
                    PC.setColourize(0);
                }
            }
            /// <summary>
            /// The flare is drawn at a quarter of the body's current alpha, centred with its own
            /// radius, and fades in step with the body.
            /// </summary>
            public override void drawFlare() 
            {
                if (time < lifeSpan && flareImage != null)
                {
                    PC.setColourize(1);
                    if (doHue)
                    {
                        PC.hueShift(1);
                    }
                    PC.setColour((int) (colour.X), (int) (colour.Y), (int) (colour.Z), drawAlpha / 4);
                    PC.drawImageRotF(flareImage, x - flareRadius, y - flareRadius, a);
                    if (doHue)
                    {
                        PC.hueShift(0);
                    }
                    PC.setColourize(0);
                }
            }
        }
        /// <summary>
        /// Static drawing, audio, music and rumble layer shared by the whole game. Its static
        /// fields hold the state that is carried between calls.
        /// </summary>
        private class PC
        {
            /// <summary>
            /// The Game and GraphicsDeviceManager set in init; initDraw reads the preferred
            /// back-buffer size from graphics.
            /// </summary>
            private static Game  game;
            private static GraphicsDeviceManager  graphics;
            private static SpriteBatch  spriteBatch;
            private static Matrix  transformMatrix;
            private static Texture2D  blankTexture = null;
            /// <summary>
            /// The colour sprites are tinted with; it is white unless colourize is on, and then
            /// equals specifiedDrawColour.
            /// </summary>
            private static Color  actualDrawColour = Color.White;
            private static Color  specifiedDrawColour = Color.White;
            private static bool  drawingColourized = false;
            private static bool  drawingAdditive = false;
            private static bool  hueShifting = false;
            private static Song  currentTune = null;
            /// <summary>
            /// Scratch values reused by each draw call, not per-call state.
            /// </summary>
            private static Vector2  drawPosition = new Vector2(0f, 0f);
            private static Rectangle  drawRect = new Rectangle(0, 0, 0, 0);
            private static SpriteEffects  effects = SpriteEffects.None;
            private static Vector2  drawOrigin = new Vector2(0f, 0f);
            private static Vector2  drawScale = new Vector2(0f, 0f);
            private static PCFont  currentFont = null;
            /// <summary>
            /// Level of the upper fifth of the music spectrum, recomputed in each update.
            /// </summary>
            private static float  volume = 0f;
            private static float  tuneVolume = 0.5f;
            private static float  oldTuneVolume = 0.5f;
            private static bool  onBeat = false;
            private static int  beatCount = 0;
            private static VisualizationData  visualizationData = new VisualizationData();
            /// <summary>
            /// Time left on each rumble motor; a motor runs while its value is above 0.
            /// </summary>
            private static float  leftRumbleCooldown = 0f;
            private static float  rightRumbleCooldown = 0f;
            /// <summary>
            /// Must run before the graphics device exists, because it creates the
            /// GraphicsDeviceManager and sets the back-buffer size.
            /// </summary>
            public static void init(Game gameIn) 
            {
                game = gameIn;
                graphics = new GraphicsDeviceManager(game);
                // Integer aspect test: 800x600 gives 2400/600 = 4 and picks the 960x720 4:3 mode;
                // 1280x720 gives 3840/720 = 5 and picks 1280x720 widescreen.
                if (graphics.PreferredBackBufferWidth * 3 / graphics.PreferredBackBufferHeight == 4)
                {
                    graphics.PreferredBackBufferWidth = 960;
                    graphics.PreferredBackBufferHeight = 720;
                    widescreen = false;
                }
                else
                {
                    graphics.PreferredBackBufferWidth = 1280;
                    graphics.PreferredBackBufferHeight = 720;
                    widescreen = true;
                }
                MediaPlayer.Volume = 0.5f;
                tuneVolume = 0.5f;
                oldTuneVolume = 0.5f;
            }
            /// <summary>
            /// Per-frame tick: measures the music level and beats, counts down rumble timers and
            /// reapplies vibration to the pads.
            /// </summary>
            public static void update(float delta) 
            {
                float oldVolume = volume;
                volume = 0;
                // With fewer than 5 frequency bins the divisor would be 0, so volume then stays 0.
                if (visualizationData.Frequencies.Count / 5 > 0)
                {
                    // Averages the top fifth of the bins: with 256 bins it sums indices 204 to 255
                    // (52 bins) and divides by 256/5 = 51.
                    for (var i = visualizationData.Frequencies.Count * 4 / 5; i < visualizationData.Frequencies.Count; i++)
                    {
                        volume += visualizationData.Frequencies[i];
                    }
                    volume /= visualizationData.Frequencies.Count / 5;
                }
                // A beat counts only on the frame where volume starts rising after not rising, so
                // a long rise adds one beat, not one per frame.
                if (!onBeat)
                {
                    if (volume > oldVolume)
                    {
                        beatCount++;
                    }
                }
                onBeat = volume > oldVolume;
                leftRumbleCooldown = max(leftRumbleCooldown - delta, 0);
                rightRumbleCooldown = max(rightRumbleCooldown - delta, 0);
                applyRumble();
            }
            /// <summary>
            /// Pushes a changed tune volume to MediaPlayer at half strength, so setTuneVolume(1)
            /// plays at MediaPlayer volume 0.5.
            /// </summary>
            public static void postUpdate() 
            {
                if (tuneVolume != oldTuneVolume)
                {
                    MediaPlayer.Volume = tuneVolume * 0.5f;
                    oldTuneVolume = tuneVolume;
                }
            }
            /// <summary>
            /// Each motor is either fully on (1) or off (0); pads for which padHasPlayers is false
            /// are forced to 0 so they do not keep shaking.
            /// </summary>
            public static void applyRumble() 
            {
                int left = leftRumbleCooldown > 0 ? 1 : 0;
                int right = rightRumbleCooldown > 0 ? 1 : 0;
                if (padHasPlayers(PlayerIndex.One))
                {
                    GamePad.SetVibration(PlayerIndex.One, left, right);
                }
                else
                {
                    GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
                }
                if (padHasPlayers(PlayerIndex.Two))
                {
                    GamePad.SetVibration(PlayerIndex.Two, left, right);
                }
                else
                {
                    GamePad.SetVibration(PlayerIndex.Two, 0f, 0f);
                }
                if (padHasPlayers(PlayerIndex.Three))
                {
                    GamePad.SetVibration(PlayerIndex.Three, left, right);
                }
                else
                {
                    GamePad.SetVibration(PlayerIndex.Three, 0f, 0f);
                }
                if (padHasPlayers(PlayerIndex.Four))
                {
                    GamePad.SetVibration(PlayerIndex.Four, left, right);
                }
                else
                {
                    GamePad.SetVibration(PlayerIndex.Four, 0f, 0f);
                }
            }
            /// <summary>
            /// Needs the graphics device, so it runs after init and before any drawing; it also
            /// loads the blank texture used for null images and fillRect.
            /// </summary>
            public static void onLoadContent() 
            {
                spriteBatch = new SpriteBatch(game.GraphicsDevice);
                blankTexture = PCR.loadImage("blank");
            }
            /// <summary>
            /// Starts each frame's batch with white, non-colourized, normal blending and a
            /// translation that centres an 800x600 play area on the back buffer.
            /// </summary>
            public static void initDraw() 
            {
                specifiedDrawColour = Color.White;
                actualDrawColour = Color.White;
                drawingColourized = false;
                drawingAdditive = false;
                // For 1280x720 the offset is (480/2, 120/2) = (240, 60); for 960x720 it is (80,
                // 60).
                transformMatrix = Matrix.CreateTranslation((graphics.PreferredBackBufferWidth - 800) / 2, (graphics.PreferredBackBufferHeight - 600) / 2, 0f);
                // hueShifting is not reset here, so a hue shift left on from the last frame
                // carries into this batch.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, hueShifting ? Game1.hueShift : null, transformMatrix);
            }
            /// <summary>
            /// Ends the batch, flushing every queued sprite; every initDraw needs one matching
            /// finiDraw.
            /// </summary>
            public static void finiDraw() 
            {
                spriteBatch.End();
            }
            /// <summary>
            /// Takes the larger of the remaining and requested times, so a short request never cuts
            /// a longer rumble short.
            /// </summary>
            public static void rumble(float leftTime, float rightTime) 
            {
                leftRumbleCooldown = max(leftRumbleCooldown, leftTime);
                rightRumbleCooldown = max(rightRumbleCooldown, rightTime);
                applyRumble();
            }
            /// <summary>
            /// Only the value 1 turns colourize on; any other value turns it off and draws white.
            /// </summary>
            public static void setColourize(int colourize) 
            {
                if (colourize == 1)
                {
                    actualDrawColour = specifiedDrawColour;
                    drawingColourized = true;
                }
                else
                {
                    actualDrawColour = Color.White;
                    drawingColourized = false;
                }
            }
            public static void allowAllAccess(string fileName) 
            {
            }
            public static void clearClipRect() 
            {
            }
            public static void drawImage(Texture2D image, int x, int y) 
            {
                drawPosition.X = x;
                drawPosition.Y = y;
                spriteBatch.Draw(image, drawPosition, actualDrawColour);
            }
            public static void drawImageF(Texture2D image, float fx, float fy) 
            {
                drawPosition.X = fx;
                drawPosition.Y = fy;
                spriteBatch.Draw(image, drawPosition, actualDrawColour);
            }
            public static void drawImageRot(Texture2D image, int x, int y, float angle) 
            {
            }
            /// <summary>
            /// Takes the top-left corner of the unrotated image and rotates it about its centre by
            /// placing the origin and position at the centre. The angle is negated, so positive
            /// angles turn opposite to SpriteBatch's direction.
            /// </summary>
            public static void drawImageRotF(Texture2D image, float x, float y, float angle) 
            {
                angle = -angle;
                drawPosition.X = x + image.Width * 0.5f;
                drawPosition.Y = y + image.Height * 0.5f;
                drawOrigin.X = image.Width * 0.5f;
                drawOrigin.Y = image.Height * 0.5f;
                drawScale.X = 1f;
                drawScale.Y = 1f;
                spriteBatch.Draw(image, drawPosition, null, actualDrawColour, angle, drawOrigin, drawScale, effects, 0f);
            }
            /// <summary>
            /// Stretches the image to the given pixel size with top-left at x,y: a 64-pixel-wide
            /// image drawn at width 32 gets scale 0.5.
            /// </summary>
            public static void drawImageScaled(Texture2D image, float x, float y, float width, float height) 
            {
                image = image ?? blankTexture;
                drawPosition.X = x;
                drawPosition.Y = y;
                drawOrigin.X = 0;
                drawOrigin.Y = 0;
                drawScale.X = width / image.Width;
                drawScale.Y = height / image.Height;
                spriteBatch.Draw(image, drawPosition, null, actualDrawColour, 0, drawOrigin, drawScale, effects, 0f);
            }
            /// <summary>
            /// Like drawImageRotF but stretched to width by height; the rotation centre is the
            /// middle of the target box.
            /// </summary>
            public static void drawImageRotScaledF(Texture2D image, float x, float y, float angle, float width, float height) 
            {
                angle = -angle;
                drawPosition.X = x + width * 0.5f;
                drawPosition.Y = y + height * 0.5f;
                drawOrigin.X = image.Width * 0.5f;
                drawOrigin.Y = image.Height * 0.5f;
                drawScale.X = width / image.Width;
                drawScale.Y = height / image.Height;
                spriteBatch.Draw(image, drawPosition, null, actualDrawColour, angle, drawOrigin, drawScale, effects, 0f);
            }
            /// <summary>
            /// Draws text whose baseline sits at y, since the font ascent is subtracted. Glyphs are
            /// tinted with specifiedDrawColour whatever the colourize state. Characters not in the
            /// font are skipped without advancing, and nothing is drawn with no font set.
            /// </summary>
            public static void drawString(string str, float x, float y) 
            {
                if (currentFont == null)
                {
                    return;
                }
                float thisx = 0;
                for (var i = 0; i < str.Length; i++)
                {
                    PCFont.PCFontChar pcchar = getChar(str[i], currentFont);
                    if (pcchar != null)
                    {
                        drawPosition.X = x + thisx + pcchar.offset.X * currentFont.scale;
                        drawPosition.Y = y + pcchar.offset.Y * currentFont.scale - currentFont.ascent * currentFont.scale;
                        drawOrigin.X = 0;
                        drawOrigin.Y = 0;
                        drawScale.X = currentFont.scale;
                        drawScale.Y = currentFont.scale;
                        spriteBatch.Draw(currentFont.image, drawPosition, pcchar.rect, specifiedDrawColour, 0f, drawOrigin, drawScale, effects, 0f);
                        // Advances by the glyph's width scaled by the font scale, not by the
                        // source rectangle width.
                        thisx += pcchar.width * currentFont.scale;
                    }
                }
            }
            /// <summary>
            /// Restarts the batch only when the hue-shift state actually changes, since every
            /// restart flushes the queued sprites.
            /// </summary>
            public static void hueShift(int doShift) 
            {
                bool shift = doShift != 0;
                if (!hueShifting)
                {
                    if (shift)
                    {
                        // The effect reaches only the sprites of a batch begun with it, so the
                        // batch is restarted with it in whichever blend mode is current.
                        spriteBatch.End();
                        hueShifting = true;
                        spriteBatch.Begin(SpriteSortMode.Deferred, drawingAdditive ? BlendState.Additive : BlendState.NonPremultiplied, null, null, null, Game1.hueShift, transformMatrix);
                    }
                }
                else
                {
                    if (!shift)
                    {
                        hueShifting = false;
                        // The batch is restarted here, so the sprites queued under the effect
                        // are drawn with it and later ones without it. The new batch keeps
                        // whatever blend mode was active, so additive drawing stays additive
                        // after the shift is turned off.
                        spriteBatch.End();
                        if (drawingAdditive)
                        {
                            // hueShifting was just set to false, so both branches begin the batch
                            // without the effect.
                            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, null, null, null, hueShifting ? Game1.hueShift : null, transformMatrix);
                        }
                        else
                        {
                            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, hueShifting ? Game1.hueShift : null, transformMatrix);
                        }
                    }
                }
            }
            /// <summary>
            /// Linear search that returns the first matching glyph, or null when none matches;
            /// duplicate characters after the first are never reached.
            /// </summary>
            public static PCFont.PCFontChar getChar(char search, PCFont font) 
            {
                for (var i = 0; i < font.chars.Count(); i++)
                {
                    if (font.chars[i].character == search)
                    {
                        return font.chars[i];
                    }
                }
                return null;
            }
            /// <summary>
            /// Deferred sorting queues sprites until End, so ending the batch draws the earlier
            /// sprites in the old blend before switching. The hue-shift effect is kept.
            /// </summary>
            public static void drawmodeAdd() 
            {
                if (!drawingAdditive)
                {
                    spriteBatch.End();
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, null, null, null, hueShifting ? Game1.hueShift : null, transformMatrix);
                    drawingAdditive = true;
                }
            }
            public static void drawmodeNormal() 
            {
                if (drawingAdditive)
                {
                    spriteBatch.End();
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, hueShifting ? Game1.hueShift : null, transformMatrix);
                    drawingAdditive = false;
                }
            }
            /// <summary>
            /// Fills a rectangle with the blank texture in specifiedDrawColour, ignoring the
            /// colourize state.
            /// </summary>
            public static void fillRect(int x, int y, int width, int height) 
            {
                drawRect.X = x;
                drawRect.Y = y;
                drawRect.Width = width;
                drawRect.Height = height;
                spriteBatch.Draw(blankTexture, drawRect, specifiedDrawColour);
            }
            public static void getAppDataFolder() 
            {
            }
            public static bool getFullscreen() 
            {
                return true;
            }
            public static void markDirty() 
            {
            }
            /// <summary>
            /// Panning is clamped to -1..1 before playing; volume and pitch are passed on as given.
            /// Note SoundEffect.Play takes pitch before pan.
            /// </summary>
            public static void playSound(SoundEffect sound, float volume, float panning, float pitch) 
            {
                sound.Play(volume, pitch, max(-1, min(1, panning)));
            }
            public static void playSound(SoundEffect sound, float volume, float panning) 
            {
                playSound(sound, volume, panning, 0f);
            }
            public static void playSound(SoundEffect sound, float volume) 
            {
                playSound(sound, volume, 0f, 0f);
            }
            public static void playSound(SoundEffect sound) 
            {
                playSound(sound, 1f, 0f, 0f);
            }
            /// <summary>
            /// Returns a playing instance that the caller keeps, so it can be stopped later with
            /// stopSoundInstance.
            /// </summary>
            public static SoundEffectInstance playSoundInstance(SoundEffect sound, float volume, float panning, float pitch) 
            {
                var  instance = sound.CreateInstance();
                instance.Volume = volume;
                instance.Pitch = pitch;
                instance.Pan = max(-1, min(1, panning));
                instance.Play();
                return instance;
            }
            public static SoundEffectInstance playSoundInstance(SoundEffect sound, float volume, float panning) 
            {
                return playSoundInstance(sound, volume, panning, 0f);
            }
            public static SoundEffectInstance playSoundInstance(SoundEffect sound, float volume) 
            {
                return playSoundInstance(sound, volume, 0f, 0f);
            }
            public static SoundEffectInstance playSoundInstance(SoundEffect sound) 
            {
                return playSoundInstance(sound, 1f, 0f, 0f);
            }
            public static void stopSoundInstance(SoundEffectInstance instance) 
            {
                instance.Stop();
            }
            /// <summary>
            /// A non-zero loop repeats the tune; a null tune stops the music.
            /// </summary>
            public static void playTune(Song tune, int loop) 
            {
                if (tune != null)
                {
                    MediaPlayer.IsRepeating = loop != 0;
                    MediaPlayer.Play(tune);
                    currentTune = tune;
                }
                else
                {
                    stopTune();
                }
            }
            /// <summary>
            /// Only stores the value; MediaPlayer's volume changes in the next postUpdate.
            /// </summary>
            public static void setTuneVolume(float volumeIn) 
            {
                if (tuneVolume != volumeIn)
                {
                    tuneVolume = volumeIn;
                }
            }
            public static float getTuneVolume() 
            {
                return tuneVolume;
            }
            public static float getVolume() 
            {
                return volume;
            }
            public static bool getOnBeat() 
            {
                return onBeat;
            }
            public static int getBeatCount() 
            {
                return beatCount;
            }
            /// <summary>
            /// Returns null whenever MediaPlayer is not playing, including when it is paused, even
            /// if a tune was started.
            /// </summary>
            public static Song getTune() 
            {
                if (MediaPlayer.State != MediaState.Playing)
                {
                    return null;
                }
                return currentTune;
            }
            public static string readReg(string key) 
            {
                return "";
            }
            public static void setClipRect(float x, float y, float width, float height) 
            {
            }
            /// <summary>
            /// Each channel is clamped to 0..255, so 300 becomes 255 and -5 becomes 0. The active
            /// tint changes at once only while colourize is on; otherwise the colour waits for the
            /// next setColourize(1).
            /// </summary>
            public static void setColour(int red, int green, int blue, int alpha) 
            {
                specifiedDrawColour.R = (byte) Math.Max(Math.Min(red, 255), 0);
                specifiedDrawColour.G = (byte) Math.Max(Math.Min(green, 255), 0);
                specifiedDrawColour.B = (byte) Math.Max(Math.Min(blue, 255), 0);
                specifiedDrawColour.A = (byte) Math.Max(Math.Min(alpha, 255), 0);
                if (drawingColourized)
                {
                    actualDrawColour = specifiedDrawColour;
                }
            }
            public static void setFont(PCFont font) 
            {
                currentFont = font;
            }
            public static void setFullscreen(bool fullscreen) 
            {
            }
            public static void setTranslation(float x, float y) 
            {
            }
            public static void showMouse(bool show) 
            {
            }
            /// <summary>
            /// Clears the remembered tune, so getTune returns null afterwards.
            /// </summary>
            public static void stopTune() 
            {
                MediaPlayer.Stop();
                currentTune = null;
            }
            public static bool isTunePlaying() 
            {
                return MediaPlayer.State == MediaState.Playing;
            }
            public static void writeReg(string key, string data) 
            {
            }
        }
        private partial class PCR
        {
            private static Game  game;
            public static void init(Game inGame) 
            {
                game = inGame;
            }
            /// <summary>
            /// Returns the ascent in pixels after font scaling, matching the baseline offset used
            /// by drawString.
            /// </summary>
            public static float fontAscent(PCFont font) 
            {
                return font.ascent * font.scale;
            }
            public static int imageHeight(Texture2D image) 
            {
                return image.Height;
            }
            public static int imageWidth(Texture2D image) 
            {
                return image.Width;
            }
        }
    }
}
