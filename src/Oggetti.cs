/*
 * Bundles the public state of a drawable game object: texture, position, direction, speed, origin,
 * tint, an alive flag and a life count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
namespace Volfing_in_Crystal_Defense
{
    public class Oggetti
    {
        public Texture2D texture = null;
        public Vector2 posizione = Vector2.Zero;
        public float direzione = 0f;
        public float velocita = 0f;
        public Vector2 origine = Vector2.Zero;
        public Color colore = Color.White;
        /// <summary>
        /// Starts false, so a newly built object is not alive until something sets it.
        /// </summary>
        public bool vivo = false;
        public int vite = 100;

        public Oggetti()
        {
        }
    }


}
