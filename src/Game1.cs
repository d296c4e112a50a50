/*
 * Sets up and drives the core of the fish game: it builds the speech banks, per-player lists and
 * colours, the first boards, and loads every image, sound, song and font. Key presses enter
 * through keydown and keyup, which handle pausing, spawn and confirm players by key index, and
 * pass each key to a copy of the boards list. The trial upsell runs on request flags: showUpsell,
 * showSignInNotification, showSignIn and showMarketplace each open a Guide dialog or screen, and
 * their callbacks set or clear wantMarketplace, wantSignIn, wantSignInNotification and
 * wantTrialAlert to choose the next step. Initialize must run initPlayers before any colour work,
 * because setPlayerColour writes into lists that initPlayers creates.
 */
namespace FishieFishie
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Kept in a static field as well as in the boards list, which Initialize adds it to.
        /// </summary>
        private static ScoreBoard scoreBoard;

        /// <summary>
        /// Shader effect loaded from Res\HueShift in LoadContent.
        /// </summary>
        private static Effect hueShift;

        /// <summary>
        /// One flag per player, sized from numPlayers in initButtons; showUpsell's local array of
        /// the same name hides this field inside that method.
        /// </summary>
        private static bool[] buttons;
        private static bool pauseButton;

        /// <summary>
        /// One phrase bank per situation, all filled by initSpeech; each must be built before it is
        /// used.
        /// </summary>
        private static SpeechManager miniScoreSpeech, smallScoreSpeech, mediumScoreSpeech, bigScoreSpeech, hungrySpeech, veryHungrySpeech, reliefSpeech, painSpeech, eatSpeech, 
        smallLevelWinSpeech, bigLevelWinSpeech, perfectLevelWinSpeech, deathSpeech, retrySpeech, highscoreSpeech, zombieSpeech;

        /// <summary>
        /// Builds each bank from a fixed array of lines. Lines containing %s are stored
        /// unformatted; nothing here puts a value into them.
        /// </summary>
        public void initSpeech(){
            String[] miniScore = {"Darn, %s point", "Whoops, only %s point", "Aww, just %s point", "%s point? Hmph!"};
            miniScoreSpeech = new SpeechManager(miniScore);
            String[] smallScore = {"*BURP* %s points", "%s points *BURP*", "*GULP* %s points", "%s points"};
            smallScoreSpeech = new SpeechManager(smallScore);
            String[] mediumScore = {"Cool, %s points", "%s points... Yay!", "Ooh, %s points!", "Ding! %s points!"};
            mediumScoreSpeech = new SpeechManager(mediumScore);
            String[] bigScore = {"WOO! %s POINTS!", "%s POINTS! AWESOME!", "YAY! %s POINTS!", "%s POINTS! YIPPEE!"};
            bigScoreSpeech = new SpeechManager(bigScore);
            String[] hungry = {"I'm a bit hungry", "Could I get something to eat?", "Can I have some food?", "Gee I'm hungry"};
            hungrySpeech = new SpeechManager(hungry);
            String[] veryHungry = {"OW MY TUMMY!", "SOOOO HUNGRY!", "I NEED FOOD!", "FOODFOODFOOD!", "FEED ME!"};
            veryHungrySpeech = new SpeechManager(veryHungry);
            String[] relief = {"Phew!", "Aahhh", "That's better", "Yay!"};
            reliefSpeech = new SpeechManager(relief);
            String[] pain = {"OW!", "MEANINE!", "HEY!", "ARGH!", "YOWCH!", "GACK!"};
            painSpeech = new SpeechManager(pain);
            String[] eat = {"*munch*", "Mmm", "Yummy!", "*crunch*", "*chomp*"};
            eatSpeech = new SpeechManager(eat);

            String[] smallLevelWin = {"*Phew* That was tough!", "Aww, that was too hard.", "Wow... we made it.", "Guh... I'm exhausted.", "I really need a nap."};
            smallLevelWinSpeech = new SpeechManager(smallLevelWin);
            String[] bigLevelWin = {"%s points? Hey, that's good!", "That's *BURP* uh, %s points *BURP*", "Woo! We got %s points!", "%s points? You're pretty good!", "Hey wow, you got %s points!"};
            bigLevelWinSpeech = new SpeechManager(bigLevelWin);
            String[] perfectLevelWin = {"OH WOW OH WOW... A PERFECT SCORE!", "PERFECT SCORE! YAAAAY!", "PER-FECT SCORE! PER-FECT SCORE!", "PERFECT SCORE! WOOOOOO!", "AWESOME! PERFECT SCORE!", "1000 points? PERFECT SCORE!", "LALALA PERFECT SCORE LALALA"};
            perfectLevelWinSpeech = new SpeechManager(perfectLevelWin);
            
            String[] first = {"Huh? Am I... am I dead?", "Oh."};
            String[] second = {"Ooh... am I dead? Cool!"};
            String[] third = {"What the...? Oh wow! I'm dead!", "Weird!"};
            // Unlike the other banks, the death bank gets an array of string arrays, so each entry
            // holds one or two lines instead of one string.
            Object[] death = {first,second,third};
            deathSpeech = new SpeechManager(death);

            String[] retry = {"Hey, maybe you could try again!", "Hey, let's give it another go!", "Maybe you'll do better next time."};
            retrySpeech = new SpeechManager(retry);
            String[] highscore = {"Wow, you got a high score!", "You got a high score! Nice work!", "Hey, you got a high score. Awesome!"};
            highscoreSpeech = new SpeechManager(highscore);
            // Repeated lines such as "Yay!" are kept as separate entries of the bank.
            String[] zombie = { "Yay!", "Woo!", "Whee!", "YAY!", "WOO!", "WHEE!", "Yay!", "Woo!", "Whee!", "We're free!", "Freedom!", "Free at last!", "Hurrah!", "Braaains!", "Yippee!" };
            zombieSpeech = new SpeechManager(zombie);
        }

        public static void initButtons() {
            pauseButton = false;
            // There is one button slot per player. Every slot starts released, and pausing starts
            // off.
            buttons = new bool[numPlayers];
            for (int i = 0; i < buttons.Length; i++) {
                buttons[i] = false;
            }
        }

        /// <summary>
        /// Adds a level bonus to the running score, with integer maths and the multiply done before
        /// the divide. Example: scores 200, levelScores 5, currentSet 0, initialFoodCount 10 gives
        /// 200 + 1000*5*1/10 = 700. It returns 0 when there is no initial food, which also keeps
        /// the divide away from zero, or when playerNum is past the end of either list.
        /// </summary>
        public static int getTotalScore(int playerNum)
        {
            if (initialFoodCount > 0 && levelScores.Count > playerNum && scores.Count > playerNum)
            {
                return scores[playerNum] + 1000 * levelScores[playerNum] * (Game1.levels.currentSet + 1) / initialFoodCount;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Moves a coordinate 10% of the way toward 300. Example: 500 gives 300 + 200*0.9 = 480,
        /// and 100 gives 120.
        /// </summary>
        public static float shadowPos(float xy, float d)
        {
            float f = 0.9f;
            return 300 + (xy - 300) * f;
        }

        /// <summary>
        /// Turns a direction into an angle. Atan2 gets x first, so the angle is measured from the
        /// +y axis: (0,1) gives 0 and (1,0) gives pi/2. The zero vector has no direction, so the
        /// given angle a is returned instead.
        /// </summary>
        public static float vToA(float x, float y, float a)
        {
            if (x == 0 && y == 0) {
                return a;
            } else {
                return (float)Math.Atan2(x, y);
            }
        }

        /// <summary>
        /// Returns the unit direction in X and Y and the original length in Z. Example: (3,4) gives
        /// (0.6, 0.8, 5). The zero vector cannot be divided by its length, so the fallback (fx, fy,
        /// fd) is returned unchanged.
        /// </summary>
        public static Vector3 normalize(float x, float y, float fx, float fy, float fd)
        {
            if (x == 0 && y == 0)
            {
                return new Vector3(fx, fy, fd);
            }
            else
            {
                float d = pow(x * x + y * y, 0.5f);
                return new Vector3(x / d, y / d, d);
            }
        }

        /// <summary>
        /// Maps alpha linearly onto 0..1 across [start, end] and clamps outside it. Example: start
        /// 0.2, end 0.6, alpha 0.4 gives 0.5. When start equals end, every alpha hits one of the
        /// two early returns, so the divide never sees zero.
        /// </summary>
        public static float alphaSubset(float start, float end, float alpha)
        {
            if (alpha <= start)
            {
                return 0;
            }
            if (alpha >= end)
            {
                return 1;
            }
            return (alpha - start) / (end - start);
        }

        /// <summary>
        /// Parabola that is 0 at alpha 0 and 1 and peaks at 1 when alpha is 0.5. Example: alpha
        /// 0.25 gives 1 - (-0.5)^2 = 0.75.
        /// </summary>
        public static float alphaBump(float alpha)
        {
            return 1f - pow(alpha * 2 - 1, 2);
        }

        /// <summary>
        /// Straight-line distance of (x, y) from the origin.
        /// </summary>
        public static float length(float x, float y)
        {
            return pow(x * x + y * y, 0.5f);
        }

        /// <summary>
        /// Turns a hue into an RGB colour on a 0..255 scale by blending along a red, green, blue
        /// cycle.
        /// </summary>
        public static Vector3 getColourFromHue(float hue)
        {
            // Wraps the hue into 0..1 by whole steps. Exactly 1 and exactly 0 are both left as
            // they are.
            while (hue > 1)
            {
                hue--;
            }
            while (hue < 0)
            {
                hue++;
            }
            // Reverses the hue and scales it to 0..3, with one unit per colour segment. Both hue 0
            // and hue 1 land on 0, so both give pure red.
            hue = (1 - hue) * 3 % 3;
            Vector3 colour;
            // Segment 0..1 fades red into green, 1..2 fades green into blue, and 2..3 fades blue
            // into red. Example: hue 0.25 gives (1-0.25)*3 = 2.25, the last branch, so (0.25, 0,
            // 0.75), which becomes (63.75, 0, 191.25) after scaling.
            if (hue < 1)
            {
                colour = new Vector3(
                    1 - 1 * (hue % 1),
                    1 * (hue % 1) + 0,
                    0);
            }
            else if (hue < 2)
            {
                colour = new Vector3(
                    0,
                    1 - 1 * (hue % 1),
                    1 * (hue % 1) + 0);
            }
            else
            {
                colour = new Vector3(
                    1 * (hue % 1) + 0,
                    0,
                    1 - 1 * (hue % 1));
            }
            colour *= 255;
            return colour;
        }

        /// <summary>
        /// Stores a colour in playerColours[playerIndex], with the hue taken from playerHues and
        /// the fourth component chosen by index band. Example: index 15 has 15%10 = 5, so it gets
        /// 255, and index 27 has remainder 7, so it gets 63. Indices 40 to 43 become white with 0,
        /// indices 44 to 51 keep their hue with 0, and indices from 52 up keep 127. Both lists must
        /// already have an entry at playerIndex.
        /// </summary>
        public static void setPlayerColour(int playerIndex)
        {
            Vector3 colour = getColourFromHue(playerHues[playerIndex]);
            float a = 127;
            if (playerIndex < 32 && playerIndex % 10 >= 4 && playerIndex % 10 < 6)
            {
                a = 255;
            }
            if (playerIndex < 32 && playerIndex % 10 >= 6)
            {
                a = 63;
            }
            if (playerIndex >= 32 && playerIndex < 40)
            {
                a = 191;
            }
            if (playerIndex >= 40 && playerIndex < 44)
            {
                colour.X = 255;
                colour.Y = 255;
                colour.Z = 255;
                a = 0;
            }
            if (playerIndex >= 44 && playerIndex < 52)
            {
                a = 0;
            }
            playerColours[playerIndex] = new Vector4(
                colour.X,
                colour.Y,
                colour.Z,
                a);
        }
        
        /// <summary>
        /// PC and PCR are given this game before anything else. The GamerServicesComponent is what
        /// lets the Guide and Gamer.SignedInGamers calls further down work.
        /// </summary>
        public Game1()
        {
            PC.init(this);
            PCR.init(this);
            this.Content.RootDirectory = "Content";
            Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// Rebuilds every per-player list with numPlayers entries, so any earlier player state is
        /// discarded.
        /// </summary>
        public static void initPlayers() {
            playersActive = new List<bool>();
            playersConfirmedActive = new List<bool>();
            scores = new List<int>();
            levelScores = new List<int>();
            scorePositions = new List<float>();
            playerActiveTimes = new List<float>();
            desiredScorePositions = new List<int>();
            playerHues = new List<float>();
            playerColours = new List<Vector4>();
            playerImages = new List<Texture2D>();
            for (int i = 0; i < numPlayers; i++) {
                playersActive.Add(false);
                playersConfirmedActive.Add(false);
                levelScores.Add(0);
                scores.Add(0);
                scorePositions.Add(0);
                playerActiveTimes.Add(0);
                desiredScorePositions.Add(0);
                playerImages.Add(null);
            }

            // Four groups of eight hues fill indices 0 to 31. Each group is shifted by i/32, so
            // group 2 adds 2/8/4 = 0.0625 to all eight of its hues.
            for (int i = 0; i < 4; i++) {
                float whichGroup = (float)i / 8 / 4;
                playerHues.Add(0.25f + whichGroup);
                playerHues.Add(0.875f + whichGroup);
                playerHues.Add(0.5f + whichGroup);
                playerHues.Add(0.0f + whichGroup);
                playerHues.Add(0.375f + whichGroup);
                playerHues.Add(0.75f + whichGroup);
                playerHues.Add(0.75f + whichGroup);
                playerHues.Add(0.375f + whichGroup);
            }
            // These two runs and the fixed 0.5 run fill indices 32 to 51, which match the 32..39,
            // 40..43 and 44..51 bands in setPlayerColour.
            for (int i = 0; i < 4; i++)
            {
                float whichGroup = (float)i / 8 / 4;
                playerHues.Add(0.125f + whichGroup);
                playerHues.Add(0.625f + whichGroup);
            }
            for (int i = 0; i < 4; i++)
            {
                playerHues.Add(0.5f);
            }
            for (int i = 0; i < 4; i++)
            {
                float whichGroup = (float)i / 8 / 4;
                playerHues.Add(0.125f + whichGroup);
                playerHues.Add(0.625f + whichGroup);
            }

            // Pads with 0.5 when there are more than 52 players. With fewer players, the list
            // keeps its extra hue entries.
            while (playerHues.Count < numPlayers) {
                playerHues.Add(0.5f);
            }

            // Each slot is added before setPlayerColour runs, because that method assigns
            // playerColours[i] by index and the slot must already exist.
            for (int i = 0; i < numPlayers; i++) {
                playerColours.Add(new Vector4(0, 0, 0, 0));
                setPlayerColour(i);
            }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // In XNA, base.Initialize calls LoadContent, so every asset is loaded before the
            // speech, buttons and players are set up below.
            base.Initialize();

            // Turns off the simulated trial, so trial mode comes from the real licence.
            Guide.SimulateTrialMode = false;

            initSpeech();
            initButtons();
            initPlayers();

            Game1.levels.setup();

            // The order in which boards are added is the order in which keydown and keyup pass
            // keys to them.
            boards.Add(new LogoAndOptionsBoard());

            scoreBoard = new ScoreBoard();
            boards.Add(scoreBoard);

            boards.Add(new PriretraSplashBoard());
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Runs before every PCR load in this method.
            PC.onLoadContent();

            background = PCR.loadImage("Res\\Images\\ColouredBoard");
            foreground = PCR.loadImage("Res\\Images\\foreground");
            hueShift = PCR.loadEffect("Res\\HueShift");
            alertSound = PCR.loadSound(@"Res\Sounds\alert");
            registerSound = PCR.loadSound(@"Res\Sounds\register");
            spawnSound = PCR.loadSound(@"Res\Sounds\pop");

            PlayerFishie.imageLeft = PCR.loadImage("Res\\Images\\left");
            PlayerFishie.imageRight = PCR.loadImage("Res\\Images\\right");
            PlayerFishie.imageEatLeft = PCR.loadImage("Res\\Images\\eatLeft");
            PlayerFishie.imageEatRight = PCR.loadImage("Res\\Images\\eatRight");
            PlayerFishie.imagePukeLeft = PCR.loadImage("Res\\Images\\pukeLeft");
            PlayerFishie.imagePukeRight = PCR.loadImage("Res\\Images\\pukeRight");
            GameBoard.Fishie.bigLeftImage = PCR.loadImage("Res\\Images\\nastyLeft");
            GameBoard.Fishie.bigRightImage = PCR.loadImage("Res\\Images\\nastyRight");
            GameBoard.Fishie.bigShadow = PCR.loadImage("Res\\Images\\largeshadow");
            GameBoard.Fishie.bigOverlay = PCR.loadImage("Res\\Images\\nastyOverlay");
            GameBoard.Fishie.bigOverlayAlt = PCR.loadImage("Res\\Images\\nastyOverlayAlt");
            GameBoard.Fishie.smallLeftImage = PCR.loadImage("Res\\Images\\leftFood");
            GameBoard.Fishie.smallRightImage = PCR.loadImage("Res\\Images\\rightFood");
            GameBoard.Fishie.smallShadow = PCR.loadImage("Res\\Images\\smallshadow");
            GameBoard.Fishie.smallOverlay = PCR.loadImage("Res\\Images\\foodOverlay");
            GameBoard.Fishie.smallOverlayAlt = PCR.loadImage("Res\\Images\\foodOverlayAlt");
            GameBoard.splashImage = PCR.loadImage("Res\\Images\\Wave");
            GameBoard.splashShadow = PCR.loadImage("Res\\Images\\WaveShadow");
            GameBoard.flareImage = PCR.loadImage("Res\\Images\\Flare");

            Winner.leftImage = PCR.loadImage("Res\\Images\\BurpLeft");
            Winner.rightImage = PCR.loadImage("Res\\Images\\BurpRight");

            SplashBoard.image = PCR.loadImage("Res\\Images\\SplashTitleOnly");
            SplashBoard.overlayImage = PCR.loadImage("Res\\Images\\SplashTitleOnlyOverlay");

            LogoAndOptionsBoard.image = PCR.loadImage("Res\\Images\\MenuLogo");
            LogoAndOptionsBoard.overlayImage = PCR.loadImage("Res\\Images\\MenuLogoOverlay");

            LevelIntroBoard.titleImage = PCR.loadImage("Res\\Images\\ReadyTitle");
            LevelIntroBoard.illusImage = PCR.loadImage("Res\\Images\\ReadyIllus");
            LevelIntroBoard.howToPlay = PCR.loadImage("Res\\Images\\HowToPlay");
            LevelIntroBoard.post = PCR.loadImage("Res\\Images\\post");
            LevelIntroBoard.welcomeBottom = PCR.loadImage("Res\\Images\\welcomeBottom");
            LevelIntroBoard.welcomeTop = PCR.loadImage("Res\\Images\\welcomeTop");
            LevelIntroBoard.teacher = PCR.loadImage("Res\\Images\\Teacher");
            LevelIntroBoard.droplet = PCR.loadImage("Res\\Images\\droplet");

            LevelIntroBoard.startSound = PCR.loadSound(@"Res\Sounds\start");

            PriretraSplashBoard.priretra = PCR.loadImage("Res\\Images\\priretra");
            PriretraSplashBoard.wwworg = PCR.loadImage("Res\\Images\\wwworg");
            PriretraSplashBoard.background = PCR.loadImage("Res\\Images\\600x600bg");
            PriretraSplashBoard.sound = PCR.loadSound(@"Res\Sounds\farbsfarbsfarbs");

            SeldadorSplashBoard.image = PCR.loadImage("Res\\Images\\2010incomplogo");
            SeldadorSplashBoard.sound = PCR.loadSound(@"Res\Sounds\seldador");

            PrinomexSplashBoard.image = PCR.loadImage("Res\\Images\\prinomexSplash");
            PrinomexSplashBoard.sound = PCR.loadSound(@"Res\Sounds\prinomexSplash");
            
            Winner.burpSound = PCR.loadSound("Res\\Sounds\\burp");
            GameOverBoard.satedImage = PCR.loadImage("Res\\Images\\SatedIllus");
            GameOverBoard.winnerImage = PCR.loadImage("Res\\Images\\WinnerIllus");
            GameOverBoard.starImage = PCR.loadImage("Res\\Images\\star");
            GameOverBoard.burp = PCR.loadSound("Res\\Sounds\\burplong");
            GameOverBoard.ding = PCR.loadSound("Res\\Sounds\\ding");

            songs["80sAction"] = PCR.loadTune("Res\\Music\\80s Action");
            songs["BeachBum"] = PCR.loadTune("Res\\Music\\Beach Bum");
            songs["CheeZeeBeach"] = PCR.loadTune("Res\\Music\\Chee Zee Beach");
            songs["Comparsa"] = PCR.loadTune("Res\\Music\\Comparsa");
            songs["Cumbia"] = PCR.loadTune("Res\\Music\\CumbiaNoFrillsFaster");
            songs["Dangerous"] = PCR.loadTune("Res\\Music\\Dangerous");
            songs["HappyAlley"] = PCR.loadTune("Res\\Music\\Happy Alley");
            songs["KoolKats"] = PCR.loadTune("Res\\Music\\Kool Kats");
            songs["OffToOsaka"] = PCR.loadTune("Res\\Music\\Off to Osaka");
            songs["PeppyPepe"] = PCR.loadTune("Res\\Music\\Peppy Pepe");
            songs["SanchoPanzaGetsALatte"] = PCR.loadTune("Res\\Music\\Sancho Panza gets a Latte");
            songs["SomewhereSunny"] = PCR.loadTune("Res\\Music\\Somewhere Sunny");
            songs["SuperPolka"] = PCR.loadTune("Res\\Music\\Super Polka");
            songs["WhatYouWant"] = PCR.loadTune("Res\\Music\\What You Want ver 2");

            // baseFont and smallFont come from the same font file but are given different scales,
            // 1.5 and 1.0.
            baseFont = PCR.loadFont("Res\\Fonts\\StoneHinge20");
            PCR.setFontScale(baseFont, 1.5f);
            smallFont = PCR.loadFont("Res\\Fonts\\StoneHinge20");
            PCR.setFontScale(smallFont, 1.0f);
            ScoreBoard.font = PCR.loadFont("Res\\Fonts\\ScoreHinge20");
            PCR.setFontScale(ScoreBoard.font, 1.5f);
            
            // Both boards get the same baseFont reference, not separate loads.
            InstructionBoard.font = baseFont;
            LevelIntroBoard.font = baseFont;

            LevelIntroBoard.scruffyFont = PCR.loadFont("Res\\Fonts\\Scruffy36");
            PlayerFishie.eatSound = PCR.loadSound("Res\\Sounds\\Eat");
            GameBoard.Fishie.screamSounds = new List<SoundEffect>();
            // Sound names are numbered from 1 (Scream1 to Scream5, Roar1 to Roar7, Splish1 to
            // Splish7), hence i + 1.
            for (int i = 0; i < 5; i++) {
                GameBoard.Fishie.screamSounds.Add(PCR.loadSound("Res\\Sounds\\Scream" + (i + 1)));
            }
            GameBoard.Fishie.roarSounds = new List<SoundEffect>();
            for (int i = 0; i < 7; i++) {
                GameBoard.Fishie.roarSounds.Add(PCR.loadSound("Res\\Sounds\\Roar" + (i + 1)));
            }
            PlayerFishie.splishSounds = new List<SoundEffect>();
            for (int i = 0; i < 7; i++)
            {
                PlayerFishie.splishSounds.Add(PCR.loadSound("Res\\Sounds\\Splish" + (i + 1)));
            }

            LevelIntroBoard.inSplashSound = PCR.loadSound("Res\\Sounds\\insplash");
            LevelIntroBoard.outSplashSound = PCR.loadSound("Res\\Sounds\\outsplash");
        }

        public static void keydown(int key){
            // Any key press while paused only resumes the game, and the press then continues as
            // normal input. Key -1 means pause, and it is always consumed without being sent to
            // the boards, whether it pauses, resumes or pausing is not allowed.
            if (paused) {
                paused = false;
            } else if (canPause && key == -1) {
                pause();
            }
            if (key == -1) {
                return;
            }
            // Past the pause check, key is used as a player index, so it must be from 0 to
            // numPlayers-1. A first press from an inactive player spawns them only while spawning
            // is allowed, and the press always confirms the player.
            if (!playersActive[key] && allowSpawn) {
                spawnPlayer(key);
            }
            if (!playersConfirmedActive[key]) {
                playersConfirmedActive[key] = true;
            }
            // Looping over a copy lets a board add or remove boards during keyDown without
            // breaking the enumeration.
            List<Board> holding = new List<Board>(boards);
            foreach (Board board in holding){
                board.keyDown(key);
            }
        }

        /// <summary>
        /// Gives the new player the next score position, found by counting players already active
        /// before this one is marked. Example: with players 0 and 3 active, player 5 gets position
        /// 2. Calling it for a player who is already active counts that player too.
        /// </summary>
        public static void spawnPlayer(int index) {
            int activeCount = 0;
            for (int i = 0; i < playersActive.Count; i++) {
                if (playersActive[i]) {
                    activeCount++;
                }
            }
            scorePositions[index] = activeCount;
            desiredScorePositions[index] = activeCount;
            playersActive[index] = true;
            playerActiveTimes[index] = 0;
            // The spawn sound plays only for indices below 52.
            if (index < 52) {
                PC.playSound(spawnSound, 1, 1, random.getFloat());
            }
        }

        /// <summary>
        /// Deactivates every player who has not pressed a key since being spawned. Confirmed flags
        /// are left untouched, and confirmed players are not reactivated.
        /// </summary>
        public static void cullUnconfirmedPlayers() {
            for (int i = 0; i < playersConfirmedActive.Count; i++) {
                if (!playersConfirmedActive[i]) {
                    playersActive[i] = false;
                }
            }
        }

        /// <summary>
        /// Does nothing unless canPause is set.
        /// </summary>
        public static void pause() {
            if (canPause) {
                paused = true;
                PC.markDirty();
            }
        }

        /// <summary>
        /// While paused, releases are dropped completely. keydown instead unpauses and still passes
        /// the key on, so a key pressed at that moment can reach the boards with no matching keyUp.
        /// </summary>
        public static void keyup(int key){
            if (!paused) {
                List<Board> holding = new List<Board>(boards);
                foreach (Board board in holding) {
                    board.keyUp(key);
                }
            }
        }
        
        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Button numbers follow the labels in showUpsell. "Buy Now!" (0) asks for the marketplace
        /// and "Burp!" (2) only plays a sound. "Buy Later!" (1) and a dismissed box, where
        /// EndShowMessageBox returns null, both exit the game.
        /// </summary>
        public void upsellCallback(IAsyncResult result)
        {
            int? buttonNumber = Guide.EndShowMessageBox(result);
            if (buttonNumber == 0)
            {
                wantMarketplace = true;
                PC.playSound(registerSound, 0.5f);
            }
            else if (buttonNumber == 2)
            {
                PC.playSound(Winner.burpSound, 1.0f, 0.0f, -random.getFloat());
            }
            else
            {
                this.Exit();
            }
        }

        /// <summary>
        /// The alert plays only once per wantTrialAlert request. The message box is asynchronous,
        /// and its result reaches upsellCallback.
        /// </summary>
        public void showUpsell()
        {
            if (wantTrialAlert) {
                PC.playSound(alertSound);
                wantTrialAlert = false;
            }
            String[] buttons = { "Buy Now!", "Buy Later!", "Burp!" };
            Guide.BeginShowMessageBox("OH NOES!", "You need to purchase the game to go any further. Luckily for you it's extremely cheap! Want to buy it now?", buttons, 0, MessageBoxIcon.Error, this.upsellCallback, 0);
        }

        /// <summary>
        /// The box has only an "Okay" button, so 0 asks for sign-in and leaves wantMarketplace set,
        /// which means the marketplace is tried again afterwards. A dismissed box drops the
        /// marketplace request and arms the alert. Either way the notification request is cleared.
        /// </summary>
        public void signInNotificationCallback(IAsyncResult result)
        {
            int? buttonNumber = Guide.EndShowMessageBox(result);
            if (buttonNumber == 0)
            {
                wantSignIn = true;
            }
            else
            {
                wantTrialAlert = true;
                wantMarketplace = false;
            }
            wantSignInNotification = false;
        }

        public void showSignInNotification()
        {
            PC.playSound(alertSound);
            String[] buttons = { "Okay" };
            Guide.BeginShowMessageBox("OH NOES!", "Either you're not signed in, or you're signed in to a profile that isn't allowed to make purchases. Please sign in to a profile that is allowed to make purchases.", buttons, 0, MessageBoxIcon.Error, this.signInNotificationCallback, 0);
        }

        /// <summary>
        /// Clears the request first, then opens a single sign-in pane limited to online profiles.
        /// </summary>
        public void showSignIn()
        {
            wantSignIn = false;
            Guide.ShowSignIn(1, true);
        }

        /// <summary>
        /// Checks pads One to Four in order and opens the marketplace for the first connected pad
        /// whose signed-in profile may buy content. wantTrialAlert is set so the next upsell plays
        /// its alert.
        /// </summary>
        public void showMarketplace()
        {
            wantMarketplace = false;
            GamePadCapabilities cap0 = GamePad.GetCapabilities(PlayerIndex.One);
            if (cap0.IsConnected)
            {
                if ((Gamer.SignedInGamers[PlayerIndex.One] != null) && Gamer.SignedInGamers[PlayerIndex.One].Privileges.AllowPurchaseContent)
                {
                    Guide.ShowMarketplace(PlayerIndex.One);
                    wantTrialAlert = true;
                    return;
                }
            }
            GamePadCapabilities cap1 = GamePad.GetCapabilities(PlayerIndex.Two);
            if (cap1.IsConnected)
            {
                if ((Gamer.SignedInGamers[PlayerIndex.Two] != null) && Gamer.SignedInGamers[PlayerIndex.Two].Privileges.AllowPurchaseContent)
                {
                    Guide.ShowMarketplace(PlayerIndex.Two);
                    wantTrialAlert = true;
                    return;
                }
            }
            GamePadCapabilities cap2 = GamePad.GetCapabilities(PlayerIndex.Three);
            if (cap2.IsConnected)
            {
                if ((Gamer.SignedInGamers[PlayerIndex.Three] != null) && Gamer.SignedInGamers[PlayerIndex.Three].Privileges.AllowPurchaseContent)
                {
                    Guide.ShowMarketplace(PlayerIndex.Three);
                    wantTrialAlert = true;
                    return;
                }
            }
            if (GamePad.GetCapabilities(PlayerIndex.Four).IsConnected)
            {
                if ((Gamer.SignedInGamers[PlayerIndex.Four] != null) && Gamer.SignedInGamers[PlayerIndex.Four].Privileges.AllowPurchaseContent)
                {
                    Guide.ShowMarketplace(PlayerIndex.Four);
                    wantTrialAlert = true;
                    return;
                }
            }
            // No pad qualified, so the sign-in notice is requested and the marketplace and alert
            // requests are kept for the next attempt.
            wantSignInNotification = true;
            wantMarketplace = true;
            wantTrialAlert = true;
        }
    }
}
