/*
 * Checks single rules of Game1 that the job tests depend on, either by calling collisione,
 * inSchermo, comparsaGoblin and magiaFire directly or by setting fields through Play and running
 * frames. Each test builds its own game, through JobTests.Match where a match must be under way.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Volfing_in_Crystal_Defense.Tests
{
    /// <summary>The rules and branches that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void CirclesOfHalfTheWidthCollideAndTheClampSaysWhenItClamped()
        {
            using var game = Play.Start();
            // collisione treats each object as a circle of radius origine.X: radii 20 and 8 sum to
            // 28, so centres 27 apart touch and centres 29 apart do not.
            var a = new Oggetti { origine = new Vector2(20, 5) };
            var b = new Oggetti { origine = new Vector2(8, 40), posizione = new Vector2(0, 27) };
            Assert.True(game.collisione(a, b));
            b.posizione.Y = 29; // the heights would still overlap: they don't count
            Assert.False(game.collisione(a, b));

            // inSchermo leaves an object on or inside the 1440 by 900 screen untouched and returns
            // false; otherwise it clamps each axis to the screen and returns true.
            Assert.False(game.inSchermo(b));
            Assert.Equal(new Vector2(0, 29), b.posizione);
            b.posizione = new Vector2(-3, 950);
            Assert.True(game.inSchermo(b));
            Assert.Equal(new Vector2(0, 900), b.posizione);
            b.posizione = new Vector2(1500, -1);
            Assert.True(game.inSchermo(b));
            Assert.Equal(new Vector2(1440, 0), b.posizione);
        }

        [Fact]
        public void AGoblinComesBackOnAnEdgeAndLooksLeftOnlyFromTheRight()
        {
            using var game = Play.Start();
            var goblin = game.Objects("goblin")[0];
            // Each of forty calls must put goblin 0 on an edge, using goblinD only at X 1440.
            for (int i = 0; i < 40; i++)
            {
                game.comparsaGoblin(0);
                var at = goblin.posizione;
                Assert.True(at.X == 0 || at.X == 1440 || at.Y == 0 || at.Y == 900);
                Assert.Equal(at.X == 1440 ? "goblinD" : "goblin", goblin.texture.Name);
            }
        }

        [Fact]
        public void PastTenKillsEveryEighthKillBringsOneMoreGoblinUpTo41()
        {
            using var game = JobTests.Match();
            var goblin = game.Objects("goblin")[0];
            var shot = game.Objects("magia")[0];
            // Each row gives kills before the hit and the goblin count before and after it:
            // reaching 8 or 17 kills adds nothing, reaching 16 adds one, and at 41 the count
            // stays.
            foreach (var (kills, before, after) in new[] { (7, 10, 10), (15, 10, 11), (16, 11, 11), (23, 41, 41) })
            {
                game.Set("contamorti", kills);
                game.Set("gestioneNemici", before);
                // Shot and goblin share one point, so magiaFire alone registers the hit without
                // running a frame.
                shot.vivo = true;
                shot.posizione = goblin.posizione = new Vector2(300, 300);
                game.magiaFire();
                Assert.Equal((kills + 1, after), (game.Get<int>("contamorti"), game.Get<int>("gestioneNemici")));
            }
        }

        [Fact]
        public void TheHealerStopsAtAHundred()
        {
            using var game = JobTests.Match();
            var healer = game.Objects("assistant")[2];
            var crystal = game.Object("cristallo");
            crystal.vite = 75;
            healer.vivo = true;
            healer.posizione = crystal.posizione;
            game.Frames(1);
            Assert.Equal(100, crystal.vite);
            Assert.False(healer.vivo);
        }

        [Fact]
        public void TheSelectionSkipsALiveBlockerBothWays()
        {
            using var game = JobTests.Match();
            // With helpers[0] live, Q from 1 skips 0 to reach 2, and E from 2 skips 0 to come back
            // to 1.
            game.Objects("assistant")[0].vivo = true;
            game.Set("menuAssistant", 1);
            game.Hold(2, Keys.Q);
            Assert.Equal(2, game.Get<int>("menuAssistant"));
            game.Hold(2, Keys.E);
            Assert.Equal(1, game.Get<int>("menuAssistant"));
        }

        [Fact]
        public void TooFewPointsBuyNothingAndSayHowManyAreNeeded()
        {
            using var game = JobTests.Match();
            var message = new Rectangle(620, 385, 200, 20); // "Ti servono 160 punti!"
            // 159 punti are one short of the 160 that helpers[0], the selection at match start,
            // costs; the red message shows only while the button is down, and nothing is spent or
            // placed.
            game.Set("punti", 159f);
            game.Mouse("mousemove 100 800");
            game.Mouse("mousedown 3");
            Assert.True(game.Shows(Color.Red, message));
            game.Mouse("mouseup 3");
            Assert.False(game.Shows(Color.Red, message));
            Assert.Equal(159f, game.Get<float>("punti"));
            Assert.False(game.Objects("assistant")[0].vivo);
        }

        [Fact]
        public void PausedTimeCountsNeitherInTheMatchNorInTheRecoveryNorInTheLure()
        {
            using var game = JobTests.Match();
            // vite at 97 and a live lure put the recovery and lure timers in use during the frame
            // before pausing.
            game.Object("pro").vite = 97;
            game.Objects("assistant")[1].vivo = true;
            game.Frames(1);
            double start = game.Get<double>("tempoInizio");
            double recovery = game.Get<double>("vitaAttualePiu");
            double lure = game.Get<double>("tempoPunitore");
            game.Hold(2, Keys.P);
            game.Frames(30);
            game.Hold(2, Keys.P);
            // Thirty paused frames must push tempoInizio on by at least 500 ms, and the other two
            // timers by exactly the same amount.
            double shift = game.Get<double>("tempoInizio") - start;
            Assert.True(shift >= 500);
            Assert.Equal(shift, game.Get<double>("vitaAttualePiu") - recovery, 6);
            Assert.Equal(shift, game.Get<double>("tempoPunitore") - lure, 6);
        }

        [Fact]
        public void ALureBoughtAgainLivesItsOwnThirtySeconds()
        {
            using var game = JobTests.Match();
            var lure = game.Objects("assistant")[1];
            game.Set("menuAssistant", 1);
            game.Set("punti", 400f);
            game.Click(3);
            // Buying a lure sets tempoPunitore about 30 seconds after tempoInizio.
            Assert.InRange(game.Get<double>("tempoPunitore") - game.Get<double>("tempoInizio"), 30000, 31000);
            game.Set("tempoPunitore", 0.0); // its 30 seconds are over
            game.Frames(1);
            Assert.False(lure.vivo);
            game.Set("tempoPunitore", 0.0); // and long ago
            // Buying the lure again must revive it even though tempoPunitore lies in the past.
            game.Click(3);
            Assert.True(lure.vivo);
        }
    }
}
