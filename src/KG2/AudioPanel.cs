/*
 * Audio options panel with music and effects sliders. On open, both sliders take the current
 * volumes from AudioController. While they move, each change is applied live and its percentage
 * label updated, and the effects slider also plays a sample sound. Leaving through CallBack writes
 * both values to PlayerPrefs and closes back to the options panel. The Select and Deselect pairs
 * tween the bar borders and panels to mark focus.
 */
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace KG2
{
    public class AudioPanel : PanelBehavior
    {
        public TextAsset audioPanelXML;

        public Text audioTitleText;

        public Text sfxText;
        public Text musicText;

        public Text backText;

        public Slider musicSlider;
        public Slider sfxSlider;

        public Text musicValue;
        public Text sfxValue;

        public PanelBehavior optionsPanel;

        public Image musicBorder;
        public RectTransform musicPanel;
        
        public Image sfxBorder;
        public RectTransform sfxPanel;


        public AudioPanelData LoadAudioPanelData(TextAsset ta)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AudioPanelData)); 
            StringReader streamReader = new StringReader(ta.text); // <-- Receives a string, not a TextAsset
            AudioPanelData audioPanelData = (AudioPanelData)serializer.Deserialize(streamReader);
            streamReader.Close();

            return audioPanelData;
        }

        public override void OnStartOpen()
        {
            base.OnStartOpen();
            // Both levels are read back from the stored values.
            musicSlider.value = AudioController.instance.GetMusicVolume();
            sfxSlider.value = AudioController.instance.GetSFXVolume();
        }

        public void UpdateMusicValue()
        {
            // The music label shows the slider value times five as a whole percent, so 0.2 reads
            // as 100 and 0.1 as 50.
            musicValue.text = (musicSlider.value * 5).ToString("p0");
            AudioController.instance.SetMusicVolume(musicSlider.value);
        }

        public void UpdateSFXValue()
        {
            // Unlike music, the effects label is the raw value as a percent, so 0.75 reads as 75.
            sfxValue.text = sfxSlider.value.ToString("p0");
            AudioController.instance.SetSFXVolume(sfxSlider.value);
            // Plays a sample so each step of the slider can be heard at its new level.
            AudioController.instance.PlaySound("DialoguePop");
        }

        public void CallBack()
        {
            // Volumes are only written to PlayerPrefs here, when the panel is left through this
            // callback.
            PlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
            PlayerPrefs.SetFloat("SFXVolume", sfxSlider.value);

            CallClose(optionsPanel);
        }

        public void SelectMusicBar()
        {
            SelectPanel(musicBorder, musicPanel);
        }

        public void DeselectMusicBar()
        {
            DeselectPanel(musicBorder, musicPanel);
        }


        public void SelectSFXBar()
        {
            SelectPanel(sfxBorder, sfxPanel);
        }

        public void DeselectSFXBar()
        {
            DeselectPanel(sfxBorder, sfxPanel);
        }

        private void SelectPanel(Image border, RectTransform rect)
        {
            // Killing running tweens first lets a quick select and deselect reverse smoothly,
            // instead of two tweens acting on the same colour and scale.
            border.DOKill();
            rect.DOKill();

            border.DOColor(Color.yellow, 0.2f);
            rect.DOScale(1.02f, 0.2f);
        }

        private void DeselectPanel(Image border, RectTransform rect)
        {
            border.DOKill();
            rect.DOKill();
            border.DOColor(Color.black, 0.2f);
            rect.DOScale(1, 0.2f);
        }


        public class AudioPanelData
        {
            public string AudioTitle;
            public string SFXText;
            public string MusicText;
            public string BackText;
        }
    }
}
