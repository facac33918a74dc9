using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// One game at a time, on the test's own thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Volfing_in_Crystal_Defense.Tests
{
    /// <summary>
    /// Drives a Game1 as Program runs it, one Update and Draw a frame: keys go into the list that
    /// MonoGame's SDL key events fill, the mouse is moved and clicked on the X display with xdotool.
    /// </summary>
    static class Play
    {
        [DllImport("libSDL2-2.0.so.0")]
        static extern void SDL_PumpEvents();

        [DllImport("libSDL2-2.0.so.0")]
        static extern void SDL_ShowWindow(System.IntPtr window);

        /// <summary>Loads the game in its first frame and shows its window, as Game.Run does.</summary>
        public static Game1 Start()
        {
            var game = new Game1();
            game.RunOneFrame();
            SDL_ShowWindow(game.Window.Handle);
            Thread.Sleep(100);
            SDL_PumpEvents();
            return game;
        }

        public static void Frames(this Game1 game, int count)
        {
            for (int i = 0; i < count; i++)
                game.RunOneFrame();
        }

        /// <summary>Holds the keys down for some frames, then lets them go for one.</summary>
        public static void Hold(this Game1 game, int frames, params Keys[] keys)
        {
            var down = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            down.AddRange(keys);
            game.Frames(frames);
            down.Clear();
            game.RunOneFrame();
        }

        /// <summary>Runs xdotool (e.g. "mousemove 900 300", "mousedown 1"), then one frame.</summary>
        public static void Mouse(this Game1 game, string xdotool)
        {
            Process.Start("xdotool", xdotool).WaitForExit();
            Thread.Sleep(30);
            SDL_PumpEvents();
            game.RunOneFrame();
        }

        public static void Click(this Game1 game, int button)
        {
            game.Mouse("mousedown " + button);
            game.Mouse("mouseup " + button);
        }

        public static T Get<T>(this Game1 game, string field) => (T)Field(field).GetValue(game);

        public static void Set(this Game1 game, string field, object value) => Field(field).SetValue(game, value);

        static FieldInfo Field(string name) => typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>The game time in milliseconds that Update was last given.</summary>
        public static double Now(this Game1 game) =>
            ((GameTime)typeof(Game).GetField("_gameTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game)).TotalGameTime.TotalMilliseconds;

        public static Oggetti Object(this Game1 game, string field) => game.Get<Oggetti>(field);

        public static Oggetti[] Objects(this Game1 game, string field) => game.Get<Oggetti[]>(field);

        /// <summary>Whether Draw paints the colour somewhere in the area.</summary>
        public static bool Shows(this Game1 game, Color colour, Rectangle area)
        {
            using var target = new RenderTarget2D(game.GraphicsDevice, 1440, 900);
            game.GraphicsDevice.SetRenderTarget(target);
            typeof(Game1).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, new object[] { new GameTime() });
            game.GraphicsDevice.SetRenderTarget(null);
            var pixels = new Color[area.Width * area.Height];
            target.GetData(0, area, pixels, 0, pixels.Length);
            return pixels.Contains(colour);
        }
    }
}
