/*
 * Title screen menu handlers: play, options and credits pass their target panel to CallClose,
 * while quit fades a foreground image in before exiting.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;

namespace KG1 {
    public class TitleScreenPanel : PanelBehavior {
        public PanelBehavior fileSelectPanel;
        public PanelBehavior optionsPanel;
        public PanelBehavior creditsPanel;

        public Image faderPanelFG;


        public void CallPlay() {
            CallClose(fileSelectPanel);
        }

        public void CallOptions() {
            CallClose(optionsPanel);
        }

        public void CallCredits() {
            CallClose(creditsPanel);
        }

        public void CallQuit() {
            // Fades to fully opaque over one second; Application.Quit runs only when the fade
            // completes, while CallClose below runs at once.
            faderPanelFG.DOFade(1, 1).OnComplete(() => Application.Quit());
            CallClose();
        }

        public void CallSwitch() {
            faderPanelFG.DOFade(1, 1).OnComplete(() => { return; });
            CallClose();
        }
    }
}
