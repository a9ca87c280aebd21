/*
 * Shows a day-intro card when the scene starts, using text from XML and the day count in the save
 * file. Start sets the texts and launches RunTuesdayCoroutine. That coroutine holds the player in
 * AnimState while the card fades in, then fades the card out and returns the player to WalkState.
 * It then asks TutorialObject to check its tutorial and finally deactivates the panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace KG2
{
    public class TuesdayPanel : MonoBehaviour
    {
        public Text tuesdayText;
        public Text againText;
        public TextAsset tuesdayPanelXML;
        public CanvasGroup canvasGroup;
        private int mCurrentDay;

        private void Start()
        {
            var data = new TuesdayPanelData();
            data = data.LoadTuesdayPanelData(tuesdayPanelXML);

            tuesdayText.text = data.TuesdayText;

            mCurrentDay = EnvironmentController.Instance.saveFile.Day;

            // Day 1 adds no repeat note; day 2 shows AgainText in parentheses; day 4 shows it
            // followed by x3, counting the days after the first.
            if (mCurrentDay > 1)
            {
                if (mCurrentDay == 2)
                    againText.text = "(" + data.AgainText + ")";
                else
                    againText.text = "(" + data.AgainText + " x" + (mCurrentDay - 1).ToString() + ")";
            }

            StartCoroutine(RunTuesdayCoroutine());
        }

        private IEnumerator RunTuesdayCoroutine()
        {
            PlayerController mPlayer = FindObjectOfType<PlayerController>();
            yield return null;
            mPlayer.SetPlayerState(PlayerState.AnimState);
            canvasGroup.alpha = 1;
            tuesdayText.DOFade(1, 3);

            // Both branches hold the card for 3 s in total; later days split that time so the
            // repeat note fades in over the second 1.5 s.
            if (mCurrentDay == 1)
                yield return new WaitForSeconds(3);
            else
            {
                yield return new WaitForSeconds(1.5f);
                againText.DOFade(1, 1.5f);
                yield return new WaitForSeconds(1.5f);
            }

            canvasGroup.DOFade(0, 1);
            mPlayer.SetPlayerState(PlayerState.WalkState);
            GameObject.Find("TutorialObject").GetComponent<ObjectInteractable>().CheckStartTutorial();
            yield return new WaitForSeconds(1);
            gameObject.SetActive(false);
        }

        private void Update()
        {

        }

        public class TuesdayPanelData
        {
            public string TuesdayText;
            public string AgainText;

            public TuesdayPanelData LoadTuesdayPanelData(TextAsset ta)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TuesdayPanelData));
                StringReader reader = new StringReader(ta.text);

                TuesdayPanelData data = (TuesdayPanelData)serializer.Deserialize(reader);
                reader.Close();
                return data;
            }
        }
    }
}
