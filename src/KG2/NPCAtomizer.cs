/*
 * Breaks an NPC apart into particles. Every visible pixel of the selected child sprites emits a
 * burst from one shared particle system at that pixel's world position, and the source sprites
 * fade out afterwards. AtomizeNPC uses all children except the one named shadow and hides the
 * shadow. AtomizeMonty uses only head, body and arm and leaves the shadow alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace KG2
{
    public class NPCAtomizer : MonoBehaviour
    {
        public ParticleSystem fullAtomizer;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(1);
        }

        public void AtomizeNPC(NPCBehavior n)
        {
            AudioController.instance.PlaySound("Whoosh", Random.Range(0.9f, 1f));
            n.HideShadow();
            // Disabling the animator keeps the sprites on the frame they show while they are
            // sampled.
            n.GetAnimator().enabled = false;
            SpriteRenderer[] children = n.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer c in children)
            {
                if (c.name != "shadow")
                {
                    // A localScale.x of exactly 1 counts as facing the texture's way. Any other
                    // value, such as -1, makes the pixels be mirrored.
                    StartCoroutine(AtomizeSprite(c, n.transform.localScale.x == 1));
                }
            }
        }

        public void AtomizeMonty(NPCBehavior n)
        {
            AudioController.instance.PlaySound("Whoosh", Random.Range(0.9f, 1f));
            n.GetAnimator().enabled = false;
            SpriteRenderer[] children = n.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer c in children)
            {
                if (c.name == "head" || c.name == "body" || c.name == "arm")
                {
                    StartCoroutine(AtomizeSprite(c, n.transform.localScale.x == 1));
                }
            }
        }


        /* Coroutine to atomize NPC object */

        private IEnumerator AtomizeSprite(SpriteRenderer s, bool x)
        {
            Texture2D t = s.sprite.texture; //texture of sprite
            Rect sRect = s.sprite.textureRect; // rect of sprite
            // Reads only the sprite's rectangle inside its texture; GetPixels needs the texture to
            // be readable.
            Color[] colorArray = t.GetPixels((int)sRect.x, (int)sRect.y, (int)sRect.width, (int)sRect.height);

            if (!x)
            {
                colorArray = FlipColors(colorArray, (int)sRect.width, (int)sRect.height);
            }

            // Particle emission starts one frame after the pixels are read.
            yield return null;

            for (int i = 0; i < colorArray.Length; i++)
            {
                if (colorArray[i].a != 00)
                {
                    AtomizePixelNew(i, sRect, s.transform.position, colorArray[i]);
                }
            }

            s.DOFade(0, 1);
        }

        private Color[] FlipColors(Color[] c, int width, int height)
        {
            for (int i = 0; i < height; i++)
            {
                // Rows lie one after another in the array, so reversing each run of width entries
                // mirrors the image left to right.
                System.Array.Reverse(c, i * width, width);
            }

            return c;
        }

        private void AtomizePixelNew(int i, Rect r, Vector2 p, Color c)
        {
            var main = fullAtomizer.main;

            //Multiply our atomizer color with a tint based on the current room. This is because room emissive lighting doesn't affect atomizer textures, and
            //thus, it would stick out in the bright background.
            if (EnvironmentController.currentRoom == Room.SchoolYard || EnvironmentController.currentRoom == Room.Dumpster)
            {
                main.startColor = c + new Color(0.15f, -0.1f, -0.1f);
            }
            else
            {
                main.startColor = c;
            }

            // The flat index becomes a column (i % width) and a row (i / width), centred on the
            // sprite and scaled by 0.01. In a 32 by 64 rect, i = 70 gives column 6 and row 2, an
            // offset of (-0.10, -0.30).
            fullAtomizer.transform.position = p + new Vector2((i % (int)r.width) - r.width / 2, (i / (int)r.width) - r.height / 2) * 0.01f;
            fullAtomizer.Emit(10);
        }
    }

}
