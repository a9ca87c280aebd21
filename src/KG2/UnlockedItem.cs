/*
 * Shows a pop-up panel for a newly gained item or outfit: Start shrinks it to zero scale, and
 * SetData or SetAsOutfit fill the text and sprites, then start a delayed DOTween scale-up with a
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

namespace KG2 {
    public class UnlockedItem : MonoBehaviour {
        #region variables
        public Text description;
        public Image sprite, body, arm1, arm2;
        #endregion

        // Use this for initialization
        void Start() {
            GetComponent<RectTransform>().localScale = new Vector3(0f, 0f, 1f);
        }

        //sma for unlocked item
        public void SetData(Sprite s, string d, float x) {
            description.text = d;
            sprite.sprite = s;
            StartCoroutine(WaitToPop(x));
        }

        //delay panel pop up
        IEnumerator WaitToPop(float x) {
            // The delay is the caller's x plus half a second, so x = 1 pops the panel at 1.5 s,
            // growing to full size over 0.2 s.
            yield return new WaitForSeconds(x + 0.5f);
            GetComponent<RectTransform>().DOScale(new Vector3(1f, 1f), 0.2f);
            // play item sound effect
            AudioController.instance.PlaySound("GetItem");
        }

        //sma for unlocked outfit
        public void SetAsOutfit(Sprite h, Sprite o, Sprite a, string d, float x) {
            description.text = d;
            sprite.sprite = h;
            body.sprite = o;
            arm1.sprite = a;
            arm2.sprite = a;
            StartCoroutine(WaitToPop(x));
        }
    }
}
