/*
 * Slides a small notice in and back out to show a newly unlocked monstermon's card sprite and
 * name, read from the same card XML as the collection panel.
 */
using UnityEngine;
using KG2;
using KG2.MonstermonManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.IO;
using System.Xml.Serialization;

namespace KG2
{
    public class MonstermonUnlockPanel : MonoBehaviour
    {
        /*
         * For each individual monstermon collected. Panel only shows progress on the screen 
        */

        public TextAsset monstermonXML;
        public Text newMonstermonText;

        public Text monstermonName;
        public Image monstermonSprite;

        MonstermonList mMonstermonData;
        public Sprite[] SmallCards;

        RectTransform rect;

        /// <summary>
        /// Start must have run before ShowUnlockMonstermon is called, because the card list and
        /// RectTransform it uses are set here.
        /// </summary>
        void Start()
        {
            rect = GetComponent<RectTransform>();

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(MonstermonList));
            StringReader reader = new StringReader(monstermonXML.text);

            mMonstermonData = (MonstermonList)xmlSerializer.Deserialize(reader);
            reader.Close();
        }

        public void ShowUnlockMonstermon(int x)
        {
            monstermonSprite.sprite = SmallCards[x];
            monstermonName.text = mMonstermonData.MonstermonCards[x].name;

            // Both tweens start now: the slide in to x = 95 takes 0.5 s, and the slide back to x =
            // -100 waits 2 s, so the notice rests for about 1.5 s.
            rect.DOAnchorPosX(95f, 0.5f);
            rect.DOAnchorPosX(-100f, 0.5f).SetDelay(2f);
        }
    }
}
