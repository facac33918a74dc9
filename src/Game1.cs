/*
 * Runs a top-down crystal-defense game on the XNA Framework game loop: goblins spawn on the screen
 * edges and walk toward a crystal at the center, while the player, steered with WASD and aimed
 * with the mouse, shoots pooled fire projectiles at them. Update drives a state machine held in
 * booleans (start menu, instructions, playing, paused, game over) and reads input with edge
 * detection against the previous frame's keyboard and mouse. Kill points are spent on three
 * helpers, chosen with Q/E and placed with the right button. Timers for the player's recovery, the
 * lure's lifetime and the match length are absolute timestamps in total game milliseconds, shifted
 * forward by the time spent paused. Draw reads the same shared fields to render the current
 * screen, and Ricomincia resets them for a new match.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Volfing_in_Crystal_Defense
{
    /// <summary>
    /// Holds all game state as fields, so the methods below communicate only through them; several
    /// flags come in pairs where one marks a timer as started and the other marks that a pause
    /// began while it was running.
    /// </summary>
    public class Game1 : Game
    {

        /// <summary>
        /// Kills since the last restart; unlike punti it is never spent, so it alone decides when
        /// more goblins become active.
        /// </summary>
        int contamorti = 0;
        /// <summary>
        /// Size of the goblin pool; gestioneNemici never grows past it.
        /// </summary>
        const int maxNemici = 41;
        /// <summary>
        /// Scratch deltas reused by several methods to compute an aim angle; they carry no meaning
        /// between calls.
        /// </summary>
        float px, py;
        /// <summary>
        /// Score and currency at once: each kill adds 1 and buying a helper subtracts its cost, so
        /// it can fall while contamorti keeps rising.
        /// </summary>
        float punti = 0;

        /// <summary>
        /// Only the first gestioneNemici entries of goblin are moved, collided and made alive; it
        /// starts at 10 and Ricomincia sets it back to 10.
        /// </summary>
        int gestioneNemici = 10; //numero di nemici visibili nello schermo

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Index into magia of the slot the next shot will use; it stays within 0..9.
        /// </summary>
        int contaFire = 0; //contatore dei tiri della magia

        const int buyAssistant0 = 160; //assistente1 costa 160 punti
        const int buyAssistant1 = 200;//assistente2 costa 200 punti
        const int buyAssistant2 = 220;//assistente3 costa 220 punti 
        /// <summary>
        /// Holds 0, 1 or 2; the Q/E selector skips slot 0 while assistant[0] is alive.
        /// </summary>
        int menuAssistant = 0; //selezione dell'assistente
        /// <summary>
        /// 0 highlights the start entry, 1 the instructions entry.
        /// </summary>
        int menu = 0; //selezione del menu

        double tempoInizio; //tempo a cui il giocatore inizia a giocare
        double pausaGioco;//tempo di quando viene messo in pausa il gioco
        double tempoTotale;//durata totale della partita
        double vitaAttualePiu; //tempo dove appena il giocatore viene colpito dal gu hobling
                              //durante questi 5 secondi non può subire danni
        double vitaAttualePiuPausa;//tempo in cui il gioco viene messo in pausa e viene ciceato
                                   //il tempo
        double tempoPunitore; //tempo in cui il pungitore durerà
        double tempoPunitorePiuPausa; //tempo in cui il gioco viene messo in pausa e viene ciceato
                                      //il tempo del pungitore

        bool menuInizio = true; //intializzazione del menu
        bool menuIstruzioni = false; //intializzazione dlle istruzioni
        bool pausa = false; // intializzazione della pausa
        bool tieniInizio = false; //intializzazione del tempo di gioco
        bool tieniPausaGioco = false; //intializzazione della pausa del tempo di gioco
        bool calcoloTempoTot = false; //intializzazuone dello stop del tempo di gioco
        bool tieni = false; //intializzazione danni del player
        bool tieniPausa = false; //bool per bloccare tieni (usato se messo in pausa)
        bool tieniPunitore = false; //bool per bloccare il pungitore
        bool tieniPunitorePausa = false; //bool per bloccare il tieniPunitorePausa (usato se messo in pausa)

        SpriteFont personalfont;
        SpriteFont personalMenu;

        Oggetti sfondo = new Oggetti();
        Oggetti logo = new Oggetti();
        Oggetti pro = new Oggetti();
        /// <summary>
        /// Helper slots: 0 wanders and respawns goblins it touches, 1 lures goblins to itself for
        /// 30 seconds, 2 flies to the crystal and restores 40 life.
        /// </summary>
        Oggetti[] assistant = new Oggetti[3];
        Oggetti cristallo = new Oggetti();
        /// <summary>
        /// Fixed pool of goblins; entries are reused through comparsaGoblin instead of being
        /// recreated.
        /// </summary>
        Oggetti[] goblin = new Oggetti[maxNemici];
        /// <summary>
        /// Pool of ten projectiles; a slot is free when its vivo is false.
        /// </summary>
        Oggetti[] magia = new Oggetti[10];
        /// <summary>
        /// Three heart icons laid out right to left from the top-right corner.
        /// </summary>
        Oggetti[] cuori = new Oggetti[3];
        Oggetti puntatoreMouse = new Oggetti();
        Oggetti bAssistant = new Oggetti();

        /// <summary>
        /// tastiera and mouse hold this frame's input, tastiera2 and mouse2 the previous frame's; a
        /// press counts once only when it is down now and was up before.
        /// </summary>
        KeyboardState tastiera = new KeyboardState();
        KeyboardState tastiera2 = new KeyboardState();
        MouseState mouse = new MouseState();
        MouseState mouse2 = new MouseState();
        
        Random random = new Random();
        Song traccia;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // Fixes the back buffer at 1440x900 full screen; every spawn edge, clamp and center
            // point below is computed from these preferred sizes.
            graphics.PreferredBackBufferWidth = 1440;
            graphics.PreferredBackBufferHeight = 900;
            graphics.IsFullScreen = true;
            graphics.ApplyChanges();
            base.Initialize();
        }


        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            personalfont = this.Content.Load<SpriteFont>("PersonalSpriteFont");
            personalMenu = this.Content.Load<SpriteFont>("PersonalMenu");
            traccia = this.Content.Load<Song>("shadows");
            // The menu song loops until the player starts; Update then swaps traccia to the game
            // song.
            MediaPlayer.Play(traccia);
            MediaPlayer.IsRepeating = true;
            
            puntatoreMouse.texture = this.Content.Load<Texture2D>("mouse");
            puntatoreMouse.posizione.X = Mouse.GetState().X;
            puntatoreMouse.posizione.Y = Mouse.GetState().Y;
            // Setting origine to half the texture size centers the sprite on posizione when drawn
            // and gives collisione a radius of half the width.
            puntatoreMouse.origine = new Vector2(puntatoreMouse.texture.Width / 2, puntatoreMouse.texture.Height / 2);

            sfondo.texture = this.Content.Load<Texture2D>("sfondo");
            sfondo.posizione = new Vector2(0, 0);

            logo.texture = this.Content.Load<Texture2D>("logo");
            logo.posizione = new Vector2(0, 50);

            cristallo.texture = this.Content.Load<Texture2D>("cristallo");
            cristallo.origine = new Vector2(cristallo.texture.Width / 2, cristallo.texture.Height / 2);
            // The crystal sits at the screen center, the same point rigiraGoblin and the shield
            // aim at.
            cristallo.posizione = new Vector2(graphics.PreferredBackBufferWidth / 2, graphics.PreferredBackBufferHeight / 2);

            pro.texture = this.Content.Load<Texture2D>("pro");
            // The player starts 100 pixels below the crystal, turned 90 degrees so it faces down
            // until the mouse first sets its direction.
            pro.posizione = new Vector2(graphics.PreferredBackBufferWidth / 2, (graphics.PreferredBackBufferHeight / 2) + 100);
            pro.origine = new Vector2(pro.texture.Width / 2, pro.texture.Height / 2);
            pro.direzione += MathHelper.ToRadians(90);

            for (int i = 0; i < 3; i++)
            {
                assistant[i] = new Oggetti();
            }

            // Slot 1 gets the Assistant3 texture and slot 2 Assistant2; cambioBAssistant uses the
            // same mapping for the banner icons.
            assistant[0].texture = this.Content.Load<Texture2D>("Assistant1");
            assistant[1].texture = this.Content.Load<Texture2D>("Assistant3");
            assistant[2].texture = this.Content.Load<Texture2D>("Assistant2");

            for (int i = 0; i < 3; i++)
            {
                assistant[i].origine = new Vector2(assistant[i].texture.Width / 2, assistant[i].texture.Height / 2);
                assistant[i].vivo = false;
                // All helpers share speed 3, but only slots 0 and 2 move by it; slot 1 stays where
                // it was placed.
                assistant[i].velocita = 3;
            }

            bAssistant.texture = this.Content.Load<Texture2D>("BAssistant1");
            bAssistant.posizione = new Vector2(graphics.PreferredBackBufferWidth / 2, 20);
            bAssistant.origine = new Vector2(bAssistant.texture.Width / 2, bAssistant.texture.Height / 2);

            // All 41 goblins are built and given a spawn point now but left not alive; Update
            // activates only the first gestioneNemici.
            for (int i = 0; i < maxNemici; i++)
            {
                goblin[i] = new Oggetti();
                goblin[i].texture = this.Content.Load<Texture2D>("goblin");
                goblin[i].origine = new Vector2(goblin[i].texture.Width / 2, goblin[i].texture.Height / 2);
                comparsaGoblin(i);
                goblin[i].velocita = 1.5f;
                goblin[i].vivo = false;
                
            }

            for (int i = 0; i < 10; i++)
            {
                magia[i] = new Oggetti();
                magia[i].texture = this.Content.Load<Texture2D>("fire");
                magia[i].origine = new Vector2(magia[i].texture.Width / 2, magia[i].texture.Height / 2);
                // Projectiles move 20 pixels per update along their direction.
                magia[i].velocita = 20;
            }
            for (int i = 0; i < 3; i++)
            {
                cuori[i] = new Oggetti();
                cuori[i].texture = this.Content.Load<Texture2D>("heart");
                cuori[i].origine = new Vector2(cuori[i].texture.Width / 2, cuori[i].texture.Height / 2);
                cuori[i].posizione.Y = 30;
                // Example: i = 0 gives x = 1400 and i = 2 gives x = 1320.
                cuori[i].posizione.X = graphics.PreferredBackBufferWidth - (40 * (i+1));
            }
        }

        protected override void UnloadContent()
        {
            
        }

        /// <summary>
        /// Draws a sprite at its own texture size, rotated by direzione around origine, so
        /// posizione is the sprite's center whenever origine is half the texture.
        /// </summary>
        public void disegnatore(Oggetti forma) //per disegnare le immagini
        {
            Rectangle rettangolo = new Rectangle((int)forma.posizione.X, (int)forma.posizione.Y,forma.texture.Width, forma.texture.Height);
            spriteBatch.Draw(forma.texture, rettangolo, null, forma.colore, forma.direzione, forma.origine, SpriteEffects.None, 1);
        }

        /// <summary>
        /// Clamps posizione into the back buffer rectangle and reports whether any clamp happened.
        /// Callers use the result differently: projectiles die on it, the wandering helper picks a
        /// new heading, and the player is only clamped. Example: x = -4 becomes 0 and the method
        /// returns true.
        /// </summary>
        public bool inSchermo(Oggetti forma) //per far si che il player non esca dallo schermo
        {
            bool uscito = false;

            if (forma.posizione.X < 0)
            {
                forma.posizione.X = 0;
                uscito = true;
            }
            if (forma.posizione.X > graphics.PreferredBackBufferWidth)
            {
                forma.posizione.X = graphics.PreferredBackBufferWidth;
                uscito = true;
            }
            if (forma.posizione.Y < 0)
            {
                forma.posizione.Y = 0;
                uscito = true;
            }
            if (forma.posizione.Y > graphics.PreferredBackBufferHeight)
            {
                forma.posizione.Y = graphics.PreferredBackBufferHeight;
                uscito = true;
            }

            return uscito;
        }

        /// <summary>
        /// Treats each sprite as a circle of radius origine.X, half its texture width, centered on
        /// posizione, using flat BoundingSpheres with z = 0. Example: two 64-pixel-wide sprites
        /// collide when their centers are at most 64 pixels apart.
        /// </summary>
        public bool collisione(Oggetti forma1, Oggetti forma2) //collisioni tra 2 forme
        {
            BoundingSphere cerchio1 = new BoundingSphere(new Vector3(forma1.posizione.X, forma1.posizione.Y, 0), forma1.origine.X);
            BoundingSphere cerchio2 = new BoundingSphere(new Vector3(forma2.posizione.X, forma2.posizione.Y, 0), forma2.origine.X);

            return cerchio1.Intersects(cerchio2);
        }

        /// <summary>
        /// Advances each live projectile by velocita along its angle, retires it once it leaves the
        /// screen and tests it against active goblins; a hit retires the projectile, scores a kill,
        /// may enlarge the active goblin count and sends the goblin back to an edge.
        /// </summary>
        public void magiaFire() //funzionamento della magia/magie
        {
            for (int i = 0; i < 10; i++)
            {
                if (magia[i].vivo)
                {
                    magia[i].posizione.X += (float)(Math.Cos(magia[i].direzione) * magia[i].velocita);
                    magia[i].posizione.Y += (float)(Math.Sin(magia[i].direzione) * magia[i].velocita);

                    // inSchermo also clamps the position, so a projectile that just left the
                    // screen is still tested for hits at the border in this same update.
                    magia[i].vivo = !inSchermo(magia[i]);
                    for (int j = 0; j < gestioneNemici; j++)
                    {

                        if (goblin[j].vivo)
                        {
                            if (collisione(goblin[j], magia[i]))
                            {
                                magia[i].vivo = false;
                                contamorti++;
                                punti++;

                                // Extra goblins are added only after the first 10 kills, on every
                                // multiple of 8 kills, up to maxNemici. Example: the 16th kill raises the
                                // count from 10 to 11, and the 24th raises it to 12.
                                if (contamorti > 10 && gestioneNemici < maxNemici && contamorti % 8 == 0) //controllo punti per far entrare
                                    gestioneNemici++;                                              //gli altri goblin

                                // The hit goblin is reused at a new edge position rather than
                                // removed, so the number of active goblins stays gestioneNemici.
                                comparsaGoblin(j);

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the wandering helper in slot num in a straight line, picking a random heading in
        /// [0, 2π) each time it reaches a screen edge, and respawns every active goblin it touches.
        /// </summary>
        public void effettoAssistant0(int num) //effetto cecità
        {
            // inSchermo has already pulled the helper back inside when the new heading is chosen,
            // so it cannot drift off screen.
            if (inSchermo(assistant[num]))
                assistant[num].direzione = (float)(random.NextDouble() * (Math.PI * 2));
            
            for (int i = 0; i < gestioneNemici; i++)
            {
                if (collisione(goblin[i], assistant[num]))
                {
                    comparsaGoblin(i);
                }
            }

            assistant[num].posizione.X += (float)(Math.Cos(assistant[num].direzione) * assistant[num].velocita);
            assistant[num].posizione.Y += (float)(Math.Sin(assistant[num].direzione) * assistant[num].velocita);
        }

        /// <summary>
        /// Called once per active goblin while the lure is alive: aims goblin i at the lure,
        /// respawns it on contact and runs the lure's 30-second lifetime in total game
        /// milliseconds.
        /// </summary>
        public void effettoAssistant1(int i, double gameTime) //effetto mouse
        {
            px = goblin[i].posizione.X - assistant[1].posizione.X;
            py = goblin[i].posizione.Y - assistant[1].posizione.Y;
            goblin[i].direzione = (float)Math.Atan2(-py, -px); //fa ruotare il goblin verso il mouse
                                                               //come se il goblin fosse attratto
                                                               //dal mouse
            if (collisione(goblin[i], assistant[1]))
            {
                comparsaGoblin(i);
            }
            

            // The deadline is stamped only on the first call after the lure is bought;
            // tieniPunitore keeps later calls from pushing it back.
            if (!tieniPunitore)
            {
                tempoPunitore = gameTime + 30000; //trenta secondi

                tieniPunitore = true;
            }
            // When the pause branch of Update recorded a start time, the paused span is added to
            // the deadline. Example: deadline 50000, paused at 42000, resumed at 47000 gives
            // 55000.
            if (tieniPunitorePausa)
            {
                tempoPunitore += gameTime - tempoPunitorePiuPausa;

                tieniPunitorePausa = false;
            }

            // Expiry clears both the lure and its start flag, so the next purchase stamps a fresh
            // deadline.
            if (gameTime >= tempoPunitore)
            {
                assistant[1].vivo = false;
                tieniPunitore = false;
            }

        }

        /// <summary>
        /// Sends goblin i to a random point on one of the four edges: random.Next(1, 5) yields 1 to
        /// 4 for left, right, top and bottom. Goblins entering from the right use the goblinD
        /// texture. Direction is not set here; rigiraGoblin or effettoAssistant1 aims the goblin on
        /// the next update.
        /// </summary>
        public void comparsaGoblin(int i) //per far comparire i goblin in determinate posizioni
        {
            // Resets the texture first, so a goblin last spawned on the right loses goblinD when
            // it appears on another edge.
            goblin[i].texture = this.Content.Load<Texture2D>("goblin"); // per passare il goblin ad un'altra texture
            switch (random.Next(1, 5))
            {
                case 1:
                    goblin[i].posizione.Y = random.Next(1, graphics.PreferredBackBufferHeight);
                    goblin[i].posizione.X = 0;
                    break;
                case 2:
                    goblin[i].posizione.Y = random.Next(1, graphics.PreferredBackBufferHeight);
                    goblin[i].posizione.X = graphics.PreferredBackBufferWidth;
                    goblin[i].texture = this.Content.Load<Texture2D>("goblinD");
                    break;
                case 3:
                    goblin[i].posizione.X = random.Next(1, graphics.PreferredBackBufferWidth);
                    goblin[i].posizione.Y = 0;
                    break;
                case 4:
                    goblin[i].posizione.X = random.Next(1, graphics.PreferredBackBufferWidth);
                    goblin[i].posizione.Y = graphics.PreferredBackBufferHeight;
                    break;
            }
        }

        /// <summary>
        /// Points goblin i at the screen center. Atan2(-py, -px) is the angle of the vector from
        /// the goblin to the center; example: a goblin at (0, 450) gets px = -720, py = 0 and angle
        /// 0, so it walks in +X.
        /// </summary>
        public void rigiraGoblin(int i) // per rigirare i goblin verso il cristallo
        {
            px = goblin[i].posizione.X - graphics.PreferredBackBufferWidth / 2;
            py = goblin[i].posizione.Y - graphics.PreferredBackBufferHeight / 2;
            goblin[i].direzione = (float)Math.Atan2(-py, -px);
        }

        /// <summary>
        /// Shows in the top banner which helper menuAssistant selects; any other value leaves the
        /// texture unchanged.
        /// </summary>
        public void cambioBAssistant() //per cambiare la texture dell' assistente quando viene preso
        {
            switch (menuAssistant)
            {
                case 0:
                    bAssistant.texture = this.Content.Load<Texture2D>("BAssistant1");
                    break;
                case 1:
                    bAssistant.texture = this.Content.Load<Texture2D>("BAssistant3");
                    break;
                case 2:
                    bAssistant.texture = this.Content.Load<Texture2D>("BAssistant2");
                    break;
            }
        }

        /// <summary>
        /// Resets score, lives, timers and helpers for a new match and replays whatever song
        /// traccia currently holds. Respawning runs over the old gestioneNemici before it is set
        /// back to 10, so goblins past index 9 that joined during the match are put back to not
        /// alive.
        /// </summary>
        public void Ricomincia() //per ricomiciare la partita
        {
            sfondo.texture = this.Content.Load<Texture2D>("sfondo");

            for (int i = 0; i < gestioneNemici; i++)
            {
                comparsaGoblin(i);
                if (i >= 10) //per riportare i goblin normali alla gestione base
                    goblin[i].vivo = false; 
            }
            contamorti = 0;
            punti = 0;
            cristallo.vite = 100;
            pro.vite = 100;
            tieni = false;
            tieniPausa = false;
            tieniPunitore = false;
            tieniPunitorePausa = false;
            tieniPausaGioco = false;
            menuAssistant = 0;
            // menuAssistant is reset first, so the banner shows slot 0 again.
            cambioBAssistant();

            for (int i = 0; i < 3; i++) 
                assistant[i].vivo = false; //non faccio partire gli assistenti precedentemente presi sui 3

            gestioneNemici = 10;

            MediaPlayer.Play(traccia);
            calcoloTempoTot = false;
            // Clearing these two lets the next match stamp a new start time and compute a new
            // total.
            tieniInizio = false;

        }

        /// <summary>
        /// Runs one frame: Escape or the gamepad Back button exits from any screen, then the start
        /// menu, the instructions, the match or the game-over screen handles input depending on the
        /// flags. tastiera2 and mouse2 are overwritten only at the end, so every edge test in
        /// between compares against the previous frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            tastiera = Keyboard.GetState();
            mouse = Mouse.GetState();

            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed ||
            tastiera.IsKeyDown(Keys.Escape))
                Exit();

            if (menuInizio) //per menu e istruzioni
            {
                // Up and Down wrap between the two entries: Up from 0 gives 1, Down from 1 gives
                // 0.
                if (tastiera.IsKeyDown(Keys.Up) && tastiera2.IsKeyUp(Keys.Up))
                {
                    menu--;
                    if (menu < 0)
                        menu = 1;
                }
                if (tastiera.IsKeyDown(Keys.Down) && tastiera2.IsKeyUp(Keys.Down))
                {
                    menu++;
                    if (menu > 1)
                        menu = 0;
                }
                // Starting the match swaps traccia to the game song; Ricomincia later replays that
                // same song on restart.
                if (tastiera.IsKeyDown(Keys.Enter) && tastiera2.IsKeyUp(Keys.Enter) && menu == 0)
                {
                    MediaPlayer.Stop(); // per spegnre la canzone del menu
                    menuInizio = false;

                    //parte la canzone del gioco
                    traccia = this.Content.Load<Song>("traccia");
                    MediaPlayer.Play(traccia);
                }
                if (tastiera.IsKeyDown(Keys.Enter) && tastiera2.IsKeyUp(Keys.Enter) && menu == 1)
                {
                    menuIstruzioni = true;
                    sfondo.texture = this.Content.Load<Texture2D>("istruzioni");
                    menuInizio = false;
                }
            }
            // Space returns from the instructions to the start menu and restores the normal
            // background.
            if(tastiera.IsKeyDown(Keys.Space) && tastiera2.IsKeyUp(Keys.Space) && menuIstruzioni)
            {
                menuIstruzioni = false;
                sfondo.texture = this.Content.Load<Texture2D>("sfondo");
                menuInizio = true;
            }

            // The match runs only while neither menu is open; crystal life at or below 0 switches
            // it to the game-over screen.
            if (!menuInizio && !menuIstruzioni)
            {
                if (cristallo.vite > 0)
                {
                    // P toggles pause; the volume drops by 0.6 while paused and is raised by the
                    // same amount on resume.
                    if (tastiera.IsKeyDown(Keys.P) && tastiera2.IsKeyUp(Keys.P)) //per mettere in pausa il gioco
                    {
                        if (pausa)
                        {
                            pausa = false;
                            MediaPlayer.Volume += 0.6f;
                        }
                        else
                        {
                            pausa = true;
                            MediaPlayer.Volume -= 0.6f;
                        }
                    }
                    if (!pausa)
                    {
                        // tempoInizio is stamped on the first unpaused update of a match, then
                        // moved forward by each paused span so tempoTotale counts only play time.
                        if (!tieniInizio)
                        {
                            tempoInizio = gameTime.TotalGameTime.TotalMilliseconds;

                            tieniInizio = true;
                        }
                        if (tieniPausaGioco)
                        {
                            tempoInizio += gameTime.TotalGameTime.TotalMilliseconds - pausaGioco;
                            tieniPausaGioco = false;
                        }
                        puntatoreMouse.posizione.X = Mouse.GetState().X;
                        puntatoreMouse.posizione.Y = Mouse.GetState().Y;

                        // pro.vite counts hits down from 100: 100, 99 and 98 mean three, two and
                        // one hearts; 97 or less means the player is downed and cannot move, aim,
                        // buy or shoot until the 5-second recovery ends.
                        if (pro.vite > (100-3))
                        {
                            if (tastiera.IsKeyDown(Keys.W))
                            {
                                pro.posizione.Y = pro.posizione.Y - 5;
                            }
                            if (tastiera.IsKeyDown(Keys.A))
                            {
                                pro.posizione.X = pro.posizione.X - 5;
                            }
                            if (tastiera.IsKeyDown(Keys.S))
                            {
                                pro.posizione.Y = pro.posizione.Y + 5;
                            }
                            if (tastiera.IsKeyDown(Keys.D))
                            {
                                pro.posizione.X = pro.posizione.X + 5;
                            }

                            // The player always faces the mouse pointer, using the same Atan2 form
                            // as rigiraGoblin.
                            px = pro.posizione.X - mouse.X;
                            py = pro.posizione.Y - mouse.Y;
                            pro.direzione = (float)Math.Atan2(-py, -px);

                            for (int i = 0; i < gestioneNemici; i++)
                            {
                                if (collisione(goblin[i], pro)) //collisione tra goblin e personaggio
                                {
                                    pro.vite--;
                                    // Each touching goblin costs one heart and is respawned, so
                                    // the same goblin cannot hit again on the next update.
                                    comparsaGoblin(i);
                                }
                            }

                            // Keeps the player inside the screen; the returned flag is not needed
                            // here.
                            inSchermo(pro);

                            pro.posizione.X += (float)(Math.Cos(pro.direzione) * pro.velocita); //funzionamento del movimento del player ad angolo
                            pro.posizione.Y += (float)(Math.Sin(pro.direzione) * pro.velocita);

                        }
                        else
                        {
                            // Recovery: the first downed update stamps a deadline 5 seconds ahead,
                            // a pause during recovery shifts it by the paused span, and reaching
                            // it restores full hearts.
                            if (!tieni)
                            {
                                vitaAttualePiu = gameTime.TotalGameTime.TotalMilliseconds + 5000; //cinque secondi

                                tieni = true;
                            }
                            if (tieniPausa)
                            {
                                vitaAttualePiu += gameTime.TotalGameTime.TotalMilliseconds - vitaAttualePiuPausa;
                                tieniPausa = false;
                            }

                            if (gameTime.TotalGameTime.TotalMilliseconds >= vitaAttualePiu)
                            {
                                pro.vite = 100;

                                tieni = false;
                            }

                        }
                            // Q and E cycle the helper selector even while downed. Example with
                            // assistant[0] alive: Q from 1 gives 0, which is skipped to 2; E from
                            // 2 wraps to 0 and is skipped to 1.
                            if (tastiera.IsKeyDown(Keys.Q) && tastiera2.IsKeyUp(Keys.Q))
                            {
                                menuAssistant--;
                                if (menuAssistant < 0 || (menuAssistant == 0 && assistant[0].vivo))
                                    menuAssistant = 2;
                                cambioBAssistant();

                            }
                            if (tastiera.IsKeyDown(Keys.E) && tastiera2.IsKeyUp(Keys.E))
                            {
                                menuAssistant++;
                                if (menuAssistant > 2)
                                    menuAssistant = 0;
                                if (menuAssistant == 0 && assistant[0].vivo)
                                    menuAssistant = 1;
                                cambioBAssistant();

                            }

                        if (pro.vite > (100 - 3)) //per controllare se la vita è di nuovo al massimo e può usare gli assistenti
                        {
                            // Each purchase needs a fresh right-button press, the selected helper
                            // not already active and enough points; otherwise nothing is spent and
                            // Draw shows the cost.
                            if (mouse.RightButton == ButtonState.Pressed && mouse2.RightButton != ButtonState.Pressed && menuAssistant == 0 && !assistant[0].vivo)
                            {
                                if (punti >= buyAssistant0)
                                {
                                    // After buying the blocker, the selector moves to slot 1,
                                    // since slot 0 is now skipped; the else below keeps the same
                                    // click from buying the lure too.
                                    menuAssistant = 1;
                                    cambioBAssistant();
                                    // The blocker starts at the player's position with a random
                                    // heading.
                                    assistant[0].posizione = pro.posizione;
                                    assistant[0].direzione = (float)(random.NextDouble() * (Math.PI * 2));
                                    assistant[0].vivo = true;
                                    punti -= buyAssistant0;
                                }

                            }
                            else if (mouse.RightButton == ButtonState.Pressed && mouse2.RightButton != ButtonState.Pressed && menuAssistant == 1 && !assistant[1].vivo)
                            {
                                if (punti >= buyAssistant1)
                                {
                                    // The lure is placed at the pointer; its 30-second timer
                                    // starts on the next call to effettoAssistant1.
                                    assistant[1].posizione.X = mouse.X;
                                    assistant[1].posizione.Y = mouse.Y;
                                    assistant[1].vivo = true;
                                    punti -= buyAssistant1;
                                }
                            }
                            if (mouse.RightButton == ButtonState.Pressed && mouse2.RightButton != ButtonState.Pressed && menuAssistant == 2 && !assistant[2].vivo)
                            {
                                if (punti >= buyAssistant2)
                                {
                                    // The shield starts at the player and is aimed once at the
                                    // screen center, where the crystal sits, then flies straight.
                                    assistant[2].posizione = pro.posizione;
                                    px = assistant[2].posizione.X - graphics.PreferredBackBufferWidth / 2;
                                    py = assistant[2].posizione.Y - graphics.PreferredBackBufferHeight / 2;
                                    assistant[2].direzione = (float)Math.Atan2(-py, -px);
                                    punti -= buyAssistant2;

                                    assistant[2].vivo = true;
                                }
                            }
                        }
                        //settaggio nuove posizioni player e direzioni assistenti
                        if (assistant[0].vivo)
                        {
                            // Slot 0 is the only one passed to effettoAssistant0.
                            effettoAssistant0(0);
                        }
                        if (assistant[1].vivo)
                        {
                            // Stops once the lure expires, so no later call stamps a new deadline.
                            for (int i = 0; i < gestioneNemici && assistant[1].vivo; i++)
                            {
                                effettoAssistant1(i, gameTime.TotalGameTime.TotalMilliseconds);
                            }
                        }

                        // The crystal contact test runs whether or not the shield is alive; only a
                        // live shield restores life, 40 capped at 100 (75 becomes 100, 50 becomes
                        // 90), and any contact leaves it not alive.
                        if (collisione(cristallo, assistant[2]))
                        {
                            if (assistant[2].vivo) //per ricaricare il cristallo dopo la collisione con lo scudo
                            {
                                if (cristallo.vite + 40 > 100)
                                    cristallo.vite = 100;
                                else
                                    cristallo.vite += 40;
                            }
                            assistant[2].vivo = false;
                        }
                        // The shield keeps moving along its heading every unpaused update.
                        assistant[2].posizione.X += (float)(Math.Cos(assistant[2].direzione) * assistant[2].velocita);
                        assistant[2].posizione.Y += (float)(Math.Sin(assistant[2].direzione) * assistant[2].velocita);

                        // Goblins are activated here up to gestioneNemici, so raising the count in
                        // magiaFire brings a new goblin in from its spawn point on the next
                        // update.
                        for (int i = 0; i < gestioneNemici; i++)
                        {
                            goblin[i].vivo = true;

                            goblin[i].posizione.X += (float)(Math.Cos(goblin[i].direzione) * goblin[i].velocita);
                            goblin[i].posizione.Y += (float)(Math.Sin(goblin[i].direzione) * goblin[i].velocita);

                            // While the lure is alive, goblins neither damage the crystal nor get
                            // turned back toward it, so they keep the heading effettoAssistant1
                            // gave them. Otherwise each contact costs 2 life and respawns the
                            // goblin.
                            if (collisione(cristallo, goblin[i]) && !assistant[1].vivo)
                            {
                                cristallo.vite-= 2;
                                comparsaGoblin(i);
                            }

                            if(!assistant[1].vivo)
                                rigiraGoblin(i);
                        }

                        if (pro.vite > (100 - 3)) // per controllare se il player può usare la magia
                        {
                            if (mouse.LeftButton == ButtonState.Pressed && mouse2.LeftButton != ButtonState.Pressed)
                            {

                                // The shot moves on to the next slot only when the current one is
                                // still in flight; that next slot is taken whether or not it is
                                // free.
                                if (magia[contaFire].vivo)
                                    contaFire++;
                                if (contaFire == 10) //se è arrivato a 10 tiri deve ritoranre a 0
                                    contaFire = 0;

                                magia[contaFire].direzione = pro.direzione;
                                // The projectile starts at the player's center with the player's
                                // facing.
                                magia[contaFire].posizione = pro.posizione;
                                magia[contaFire].vivo = true;
                            }
                        }
                        // Runs every unpaused update, even while the player is downed, so
                        // projectiles already fired keep flying.
                        magiaFire();
                    }

                    else //fa il conto del tempo della pausa e lo usa per pausa Gioco
                    {
                        // Each flag is set once per pause, so the first paused update records when
                        // the pause began for the recovery timer, the lure timer and the match
                        // clock; resuming adds the elapsed span back to each.
                        if (pro.vite <= (100 - 3) && !tieniPausa)
                        {
                            vitaAttualePiuPausa = gameTime.TotalGameTime.TotalMilliseconds;
                            tieniPausa = true;
                        }
                        if (assistant[1].vivo && !tieniPunitorePausa)
                        {
                            tempoPunitorePiuPausa = gameTime.TotalGameTime.TotalMilliseconds;
                            tieniPunitorePausa = true;
                        }
                        if (!tieniPausaGioco)
                        {
                            pausaGioco = gameTime.TotalGameTime.TotalMilliseconds;
                            tieniPausaGioco = true;
                        }
                        
                    }

                    

                }

                else //se il cristallo è a 0 metto il tempo di gioco totale in tempoTotale
                {
                    // Measured once per game over: total time minus the start stamp, which was
                    // already shifted past every pause.
                    if (!calcoloTempoTot)
                    {
                        tempoTotale = gameTime.TotalGameTime.TotalMilliseconds - tempoInizio;

                        calcoloTempoTot = true;
                    }

                    sfondo.texture = this.Content.Load<Texture2D>("gameover"); //schermata di game over
                    MediaPlayer.Stop(); //stop alla musica di sottofondo

                    // Y restarts directly with the same song and N returns to the start menu;
                    // Ricomincia puts crystal life back to 100, so the next update leaves this
                    // branch.
                    if (tastiera.IsKeyDown(Keys.Y))
                    {
                        Ricomincia();
                    }
                    if (tastiera.IsKeyDown(Keys.N))
                    {
                        sfondo.texture = this.Content.Load<Texture2D>("sfondo");
                        menuInizio = true;
                        Ricomincia();
                    }
                }
            }
            // Must stay last in Update: these copies are the previous-frame state every edge test
            // reads.
            tastiera2 = tastiera;
            mouse2 = mouse;

            base.Update(gameTime);
        }

        /// <summary>
        /// Renders the screen chosen by the same flags Update uses, all inside one SpriteBatch
        /// Begin/End; the background is drawn first and everything else over it.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();

            disegnatore(sfondo);

            if (menuInizio) //per le scritte del menu
            {
                disegnatore(logo);
                spriteBatch.DrawString(personalMenu, "A Luca Bianchi's Game", new Vector2(74, 280), Color.Black);
                if (menu != 0)
                {
                    spriteBatch.DrawString(personalMenu, "Inizia", new Vector2((graphics.PreferredBackBufferWidth / 2) - 35, (graphics.PreferredBackBufferHeight / 2) + 120), Color.White);
                    spriteBatch.DrawString(personalMenu, "Istruzioni", new Vector2((graphics.PreferredBackBufferWidth / 2) - 50, (graphics.PreferredBackBufferHeight / 2) + 160), Color.Yellow);
                }
                else
                {
                    spriteBatch.DrawString(personalMenu, "Inizia", new Vector2((graphics.PreferredBackBufferWidth / 2) - 35, (graphics.PreferredBackBufferHeight / 2) + 120), Color.Yellow);
                    spriteBatch.DrawString(personalMenu, "Istruzioni", new Vector2((graphics.PreferredBackBufferWidth / 2) - 50, (graphics.PreferredBackBufferHeight / 2) + 160), Color.White);
                }

                spriteBatch.DrawString(personalMenu, "In qualsiasi momento premi Esc per uscire dal gioco", new Vector2((graphics.PreferredBackBufferWidth / 2) - 228, graphics.PreferredBackBufferHeight - 35), Color.White);
            }
            else
            {
                if (!menuIstruzioni) //se la scena non è istruzioni stamperà il gioco
                {
                    if (cristallo.vite > 0)
                    {
                        disegnatore(cristallo);
                        disegnatore(pro);

                        // All 41 slots are checked, but only goblins made alive by Update are
                        // drawn.
                        for (int i = 0; i < maxNemici; i++)
                        {
                            if (goblin[i].vivo)
                                disegnatore(goblin[i]);
                        }



                        for (int i = 0; i < 10; i++)
                        {
                            if (magia[i].vivo)
                                disegnatore(magia[i]);
                        }

                        for (int i = 0; i < 3; i++)
                        {
                            if (assistant[i].vivo)
                                disegnatore(assistant[i]);
                        }
                        disegnatore(bAssistant); //per la visualizzazione del buff in alto al centro

                        // Hearts follow pro.vite: 98 shows one, 99 two, 100 three; a downed player
                        // at 97 or less shows none.
                        switch (pro.vite) //per i cuori
                        {
                            case (100 - 2):
                                disegnatore(cuori[0]);
                                break;
                            case (100 - 1):
                                disegnatore(cuori[0]);
                                disegnatore(cuori[1]);
                                break;
                            case 100:
                                disegnatore(cuori[0]);
                                disegnatore(cuori[1]);
                                disegnatore(cuori[2]);
                                break;
                        }

                        disegnatore(puntatoreMouse);
                    }

                    if (cristallo.vite > 0) //scritte di gioco
                    {
                        spriteBatch.DrawString(personalfont, "Punteggio: " + punti, new Vector2(20, 10), Color.White);

                        // Crystal life color: above 60 white, above 40 up to 60 orange, 40 or less
                        // red.
                        if (cristallo.vite > 60)
                            spriteBatch.DrawString(personalfont, "Vita del cristallo: " + cristallo.vite + "%", new Vector2(20, 35), Color.White);
                        else
                        {
                            if (cristallo.vite > 40)
                                spriteBatch.DrawString(personalfont, "Vita del cristallo: " + cristallo.vite + "%", new Vector2(20, 35), Color.Orange);
                            else
                                spriteBatch.DrawString(personalfont, "Vita del cristallo: " + cristallo.vite + "%", new Vector2(20, 35), Color.Red);
                        }

                        // The cost warning shows while the right button is held with the selected
                        // helper not active and too few points.
                        if (mouse.RightButton == ButtonState.Pressed && menuAssistant == 0 && !assistant[0].vivo && punti < buyAssistant0)
                        {
                            spriteBatch.DrawString(personalfont, "Ti servono " + buyAssistant0 + " punti!", new Vector2((graphics.PreferredBackBufferWidth / 2) - 100, (graphics.PreferredBackBufferHeight / 2) - 65), Color.Red);
                        }
                        if (mouse.RightButton == ButtonState.Pressed && menuAssistant == 1 && !assistant[1].vivo && punti < buyAssistant1)
                        {
                            spriteBatch.DrawString(personalfont, "Ti servono " + buyAssistant1 + " punti!", new Vector2((graphics.PreferredBackBufferWidth / 2) - 100, (graphics.PreferredBackBufferHeight / 2) - 65), Color.Red);
                        }
                        if (mouse.RightButton == ButtonState.Pressed && menuAssistant == 2 && !assistant[2].vivo && punti < buyAssistant2)
                        {
                            spriteBatch.DrawString(personalfont, "Ti servono " + buyAssistant2 + " punti!", new Vector2((graphics.PreferredBackBufferWidth / 2) - 100, (graphics.PreferredBackBufferHeight / 2) - 65), Color.Red);
                        }

                        // The lure carries a text label drawn just above and left of it for its
                        // whole lifetime.
                        if (assistant[1].vivo)
                            spriteBatch.DrawString(personalfont, "Di qualcosa si deve pur morire...", new Vector2(assistant[1].posizione.X - 100, assistant[1].posizione.Y - 60), Color.Black);
                    }

                    if (cristallo.vite <= 0) //schermata di game over con i tempi e scelta di player se riniziare
                    {
                        // Formats tempoTotale in milliseconds as minutes:seconds,milliseconds
                        // without zero padding. Example: 125432 gives 2:5,432.
                        spriteBatch.DrawString(personalfont, "Durata partita: " + (int)(tempoTotale / 60000) + ":" + (int)(tempoTotale % 60000 / 1000) + "," + (int)(tempoTotale % 60000 % 1000), new Vector2(20, 10), Color.White);
                        spriteBatch.DrawString(personalfont, "Try again?", new Vector2((graphics.PreferredBackBufferWidth / 2) - 50, (graphics.PreferredBackBufferHeight / 2) + 120), Color.White);
                        spriteBatch.DrawString(personalfont, "y/n", new Vector2((graphics.PreferredBackBufferWidth / 2) - 15, (graphics.PreferredBackBufferHeight / 2) + 145), Color.White);

                    }

                    // The pause label is drawn over the frozen game while pausa is set.
                    if (pausa) spriteBatch.DrawString(personalfont, "PAUSA", new Vector2((graphics.PreferredBackBufferWidth / 2) - 32, (graphics.PreferredBackBufferHeight / 2) - 65), Color.White);
                }
                else //scritte per ritonare indietro dalle istruzioni
                {
                    spriteBatch.DrawString(personalMenu, "Premi spazio per tornare al menu", new Vector2((graphics.PreferredBackBufferWidth / 2) - 160, graphics.PreferredBackBufferHeight - 35), Color.White);
                }
            }
            
            spriteBatch.End();
            base.Draw(gameTime);

        }

    }
}
