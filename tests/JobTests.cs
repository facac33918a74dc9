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
        [Fact]
        public void StartOpensFullScreenOnTheMenuWithItsSong()
        {
            using var game = Play.Start();
            var screen = game.GraphicsDevice.PresentationParameters;
            Assert.Equal((1440, 900, true), (screen.BackBufferWidth, screen.BackBufferHeight, screen.IsFullScreen));
            Assert.Equal(new Rectangle(0, 0, 1440, 900), game.Window.ClientBounds);
            Assert.True(game.Get<bool>("menuInizio"));
            Assert.True(game.Shows(Color.Yellow, new Rectangle(685, 570, 80, 30))); // "Inizia" highlighted
            Assert.Equal("shadows", MediaPlayer.Queue.ActiveSong.Name);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }
    }
}
