/*
 * Plays Game1 through Play, which runs one Update and Draw per frame, holds keys for some frames,
 * drives the real mouse, and reads or writes Game1's non-public fields by name. Each test builds
 * its own game, most of them past the menu through Match. It then sets fields such as vite,
 * posizione or punti to stage a case, runs frames, and checks fields, MediaPlayer state and the
 * pixels that Draw paints.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Volfing_in_Crystal_Defense.Tests
{
    /// <summary>One test for each job in shared/JOBS.md, through Game1 as Program runs it.</summary>
    public class JobTests
    {
        /// <summary>
        /// Enter is held two frames and released for a third; with menu at 0 this starts a match,
        /// shown by the traccia song and ten live goblins.
        /// </summary>
        internal static Game1 Match()
        {
            var game = Play.Start();
            game.Hold(2, Keys.Enter);
            return game;
        }

        /// <summary>Sent back to an edge, and maybe a few steps on from it.</summary>
        internal static bool NearEdge(Oggetti o) =>
            o.posizione.X <= 50 || o.posizione.X >= 1390 || o.posizione.Y <= 50 || o.posizione.Y >= 850;

        [Fact]
        public void StartOpensFullScreenOnTheMenuWithItsSong()
        {
            using var game = Play.Start();
            var screen = game.GraphicsDevice.PresentationParameters;
            Assert.Equal((1440, 900, true), (screen.BackBufferWidth, screen.BackBufferHeight, screen.IsFullScreen));
            Assert.Equal(new Rectangle(0, 0, 1440, 900), game.Window.ClientBounds);
            Assert.True(game.Get<bool>("menuInizio"));
            // Shows renders Draw into an off-screen target and looks for this exact colour inside
            // the area.
            Assert.True(game.Shows(Color.Yellow, new Rectangle(685, 570, 80, 30))); // "Inizia" highlighted
            Assert.Equal("shadows", MediaPlayer.Queue.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        [Fact]
        public void MenuWrapsShowsTheInstructionsAndEscExits()
        {
            using var game = Play.Start();
            // Up from entry 0 wraps to 1, and Down from 1 wraps back to 0.
            game.Hold(2, Keys.Up);
            Assert.Equal(1, game.Get<int>("menu"));
            game.Hold(2, Keys.Down);
            Assert.Equal(0, game.Get<int>("menu"));
            // Entry 1 with Enter opens the instructions, seen as sfondo taking the istruzioni
            // texture.
            game.Hold(2, Keys.Down);
            game.Hold(2, Keys.Enter);
            Assert.Equal("istruzioni", game.Object("sfondo").texture.Name);
            Assert.True(game.Shows(Color.White, new Rectangle(560, 865, 330, 30))); // "Premi spazio per tornare al menu"
            game.Hold(2, Keys.Space);
            Assert.True(game.Get<bool>("menuInizio"));
            Assert.Equal("sfondo", game.Object("sfondo").texture.Name);
            // Escape is held for one frame, and the Exiting event records whether Game1 asked to
            // exit.
            bool exited = false;
            game.Exiting += (sender, args) => exited = true;
            game.Hold(1, Keys.Escape);
            Assert.True(exited);
        }

        [Fact]
        public void GoblinsWalkToTheCrystalAndThePlayerMoves()
        {
            using var game = Match();
            Assert.Equal("traccia", MediaPlayer.Queue.ActiveSong.Name);
            var goblins = game.Objects("goblin");
            var crystal = game.Object("cristallo");
            var player = game.Object("pro");
            // Match begins with ten live goblins, and each must be closer to the crystal after ten
            // frames.
            Assert.Equal(10, goblins.Count(g => g.vivo));
            var before = goblins.Select(g => Vector2.Distance(g.posizione, crystal.posizione)).ToArray();
            game.Frames(10);
            Assert.All(Enumerable.Range(0, 10), i => Assert.True(Vector2.Distance(goblins[i].posizione, crystal.posizione) < before[i]));

            // One frame with goblin 0 on the crystal costs it 2 vite, from 100 to 98, and sends
            // the goblin back toward an edge.
            goblins[0].posizione = crystal.posizione;
            game.Frames(1);
            Assert.Equal(98, crystal.vite);
            Assert.True(NearEdge(goblins[0]));

            var start = player.posizione;
            game.Hold(5, Keys.A, Keys.S);
            Assert.True(player.posizione.X < start.X && player.posizione.Y > start.Y);
            game.Mouse("mousemove 1000 100");
            Assert.Equal(new Vector2(1000, 100), game.Object("puntatoreMouse").posizione);
            // direzione is Atan2(dy, dx) from the player to the cursor, compared to three places
            // since it is a float.
            Assert.Equal(Math.Atan2(100 - player.posizione.Y, 1000 - player.posizione.X), player.direzione, 3);
            // From (5, 5), three frames of A and W would go negative, but posizione stops at (0,
            // 0).
            player.posizione = new Vector2(5, 5);
            game.Hold(3, Keys.A, Keys.W);
            Assert.Equal(Vector2.Zero, player.posizione);

            // Shows calls Draw directly, so changing vite needs no frame: the bar is white as it
            // stands, orange at 50 and red at 30.
            var life = new Rectangle(20, 35, 250, 25);
            Assert.True(game.Shows(Color.White, life));
            crystal.vite = 50;
            Assert.True(game.Shows(Color.Orange, life));
            crystal.vite = 30;
            Assert.True(game.Shows(Color.Red, life));
            Assert.True(game.Shows(Color.White, new Rectangle(20, 10, 130, 22))); // "Punteggio"
        }

        [Fact]
        public void LeftClickFiresAShotThatSendsAGoblinBack()
        {
            using var game = Match();
            var player = game.Object("pro");
            var shots = game.Objects("magia");
            var goblin = game.Objects("goblin")[0];
            // The cursor lies right of the player, so the shot must start right of it along its
            // direzione; a second click takes shots[1] while shots[0] is still flying.
            game.Mouse("mousemove 1200 550");
            game.Click(1);
            Assert.True(shots[0].vivo);
            Assert.Equal(player.direzione, shots[0].direzione);
            Assert.True(shots[0].posizione.X > player.posizione.X);
            game.Click(1);
            Assert.True(shots[1].vivo);

            // A goblin 20 pixels ahead meets the shot within one frame: the shot dies, the goblin
            // goes back, and contamorti and punti each reach 1.
            goblin.posizione = shots[0].posizione + new Vector2(20, 0);
            game.Frames(1);
            Assert.False(shots[0].vivo);
            Assert.True(NearEdge(goblin));
            Assert.Equal((1, 1f), (game.Get<int>("contamorti"), game.Get<float>("punti")));

            // From X 1430, one frame carries the shot past 1440, where it is clamped and dies.
            shots[1].posizione.X = 1430;
            game.Frames(1);
            Assert.False(shots[1].vivo);
            Assert.Equal(1440, shots[1].posizione.X);
        }

        [Fact]
        public void TheThirdHitStopsThePlayerForFiveSeconds()
        {
            using var game = Match();
            var player = game.Object("pro");
            var goblin = game.Objects("goblin")[0];
            var heart = new Color(0xe0, 0x20, 0x30); // heart.png's colour
            var hearts = new Rectangle(1300, 14, 116, 32);
            // Each contact costs the player one of its 100 vite, leaving 97 after three.
            for (int hit = 1; hit <= 3; hit++)
            {
                goblin.posizione = player.posizione;
                game.Frames(1);
                Assert.Equal(100 - hit, player.vite);
                Assert.True(NearEdge(goblin));
            }
            // Now marks the moment the stop begins, and no heart is drawn at that point.
            double stoppedAt = game.Now();
            Assert.False(game.Shows(heart, hearts));

            var stopped = player.posizione;
            // 500 punti would be enough to buy a helper, so unchanged punti show that buying is
            // blocked along with moving and firing.
            game.Set("punti", 500f);
            game.Hold(5, Keys.D);
            game.Click(1);
            game.Click(3);
            Assert.Equal(stopped, player.posizione);
            Assert.DoesNotContain(game.Objects("magia"), shot => shot.vivo);
            Assert.Equal(500f, game.Get<float>("punti"));

            // vite stays at 97 and then jumps straight to 100; up to 600 frames are allowed, and
            // the wait must come out near five seconds of game time.
            for (int frame = 0; frame < 600 && player.vite == 97; frame++)
                game.RunOneFrame();
            Assert.Equal(100, player.vite);
            Assert.InRange(game.Now() - stoppedAt, 4950, 5600);
            Assert.True(game.Shows(heart, new Rectangle(1310, 20, 20, 20))); // the third heart
        }

        [Fact]
        public void AssistantsAreChosenWithQAndEAndBoughtWithTheRightButton()
        {
            using var game = Match();
            var helpers = game.Objects("assistant");
            var goblins = game.Objects("goblin");
            var crystal = game.Object("cristallo");
            string Indicator() => game.Object("bAssistant").texture.Name;
            // E steps forward and Q steps back, both wrapping; as the purchases below show,
            // BAssistant3 buys helpers[1], BAssistant2 buys helpers[2] and BAssistant1 buys
            // helpers[0].
            game.Hold(2, Keys.E);
            Assert.Equal("BAssistant3", Indicator());
            game.Hold(2, Keys.E);
            Assert.Equal("BAssistant2", Indicator());
            game.Hold(2, Keys.E);
            Assert.Equal("BAssistant1", Indicator());
            game.Hold(2, Keys.Q);
            Assert.Equal("BAssistant2", Indicator());
            game.Hold(2, Keys.Q);
            Assert.Equal("BAssistant3", Indicator());

            // The right click places helpers[1] at the cursor, and goblin 0 turns its direzione
            // toward it.
            game.Set("punti", 200f);
            game.Mouse("mousemove 300 200");
            game.Click(3);
            Assert.True(helpers[1].vivo);
            Assert.Equal(new Vector2(300, 200), helpers[1].posizione);
            Assert.Equal(Math.Atan2(200 - goblins[0].posizione.Y, 300 - goblins[0].posizione.X), goblins[0].direzione, 3);
            // While helpers[1] lives, a goblin on the crystal costs it nothing, and a goblin
            // touching helpers[1] is sent back.
            int life = crystal.vite;
            goblins[0].posizione = crystal.posizione;
            game.Frames(1);
            Assert.Equal(life, crystal.vite);
            goblins[0].posizione = helpers[1].posizione;
            game.Frames(1);
            Assert.True(NearEdge(goblins[0]));

            // helpers[2] costs 220 of the 230 punti and, within 60 frames, raises the crystal from
            // 50 to 90 before it dies.
            game.Hold(2, Keys.E);
            crystal.vite = 50;
            game.Set("punti", 230f);
            game.Click(3);
            Assert.Equal(10f, game.Get<float>("punti"));
            for (int frame = 0; frame < 60 && helpers[2].vivo; frame++)
                game.RunOneFrame();
            Assert.Equal(90, crystal.vite);

            // With helpers[1] dead again, a purchase that fell through to the next selection would
            // revive it; only helpers[0] is bought, for 160, and the selection moves off it.
            game.Hold(2, Keys.E);
            helpers[1].vivo = false;
            game.Set("punti", 360f);
            game.Click(3);
            Assert.True(helpers[0].vivo);
            Assert.False(helpers[1].vivo); // the same click buys no lure
            Assert.Equal(200f, game.Get<float>("punti"));
            Assert.Equal("BAssistant3", Indicator());
            // helpers[0] appears beside the player and sends back a goblin that touches it.
            Assert.True(Vector2.Distance(helpers[0].posizione, game.Object("pro").posizione) < 40);
            goblins[1].posizione = helpers[0].posizione = new Vector2(1000, 300);
            game.Frames(1);
            Assert.True(NearEdge(goblins[1]));
            // Pushed past the left edge, helpers[0] must change its direzione within one frame.
            float heading = helpers[0].direzione;
            helpers[0].posizione = new Vector2(-50, 300);
            game.Frames(1);
            Assert.NotEqual(heading, helpers[0].direzione);
        }

        [Fact]
        public void PFreezesTheMatchAndQuietsTheMusic()
        {
            using var game = Match();
            var goblins = game.Objects("goblin");
            var player = game.Object("pro");
            game.Mouse("mousemove 100 800");
            float volume = MediaPlayer.Volume;
            // P held for two frames toggles only once, so it acts per press; pausing lowers
            // MediaPlayer.Volume by 0.6.
            game.Hold(2, Keys.P);
            Assert.True(game.Shows(Color.White, new Rectangle(688, 385, 70, 16))); // "PAUSA"
            Assert.Equal(volume - 0.6f, MediaPlayer.Volume, 3);
            var where = goblins.Select(g => g.posizione).ToArray();
            var at = player.posizione;
            // Thirty frames of D move neither the goblins nor the player.
            game.Hold(30, Keys.D);
            Assert.Equal(where, goblins.Select(g => g.posizione));
            Assert.Equal(at, player.posizione);
            game.Hold(2, Keys.P);
            Assert.False(game.Get<bool>("pausa"));
            Assert.Equal(volume, MediaPlayer.Volume, 3);
        }

        [Fact]
        public void TheCrystalAtZeroEndsTheMatchAndYOrNStartsAgain()
        {
            using var game = Match();
            var goblins = game.Objects("goblin");
            var crystal = game.Object("cristallo");
            // Raised punti, a larger gestioneNemici and a live helper give the restart something
            // to reset.
            game.Set("punti", 300f);
            game.Set("gestioneNemici", 15);
            game.Objects("assistant")[0].vivo = true;
            game.Frames(30);
            // A crystal at 0 ends the match within one frame: the gameover background, stopped
            // music, and tempoTotale between 0.5 and 3 seconds.
            crystal.vite = 0;
            game.Frames(1);
            Assert.Equal("gameover", game.Object("sfondo").texture.Name);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            Assert.InRange(game.Get<double>("tempoTotale"), 500, 3000);
            Assert.True(game.Shows(Color.White, new Rectangle(670, 570, 100, 20))); // "Try again?"

            // Y starts over with punti at 0, the crystal at 100, ten live goblins and no live
            // helpers.
            game.Hold(2, Keys.Y);
            Assert.Equal((0f, 100, 10), (game.Get<float>("punti"), crystal.vite, goblins.Count(g => g.vivo)));
            Assert.DoesNotContain(game.Objects("assistant"), helper => helper.vivo);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            // A second game over answered with N returns to the menu.
            crystal.vite = 0;
            game.Frames(1);
            game.Hold(2, Keys.N);
            Assert.True(game.Get<bool>("menuInizio"));
            Assert.Equal("sfondo", game.Object("sfondo").texture.Name);
        }
    }
}
