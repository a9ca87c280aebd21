/*
 * Fills a card's UI from a MonstermonInfo: the image takes its sprite, and six text fields take
 * the name, type, and the action and reaction costs and descriptions. When the card is covered,
 * the back sprite shows instead and all six texts are cleared.
 */
using UnityEngine;

namespace KG2
{
    public class Monstermon_Card : MonoBehaviour
    {
        #region Variables

        public Sprite cardBack;
        /// <summary>
        /// Read on each refresh to choose between showing the card back and showing the card's
        /// details.
        /// </summary>
        public bool isCovered;
        public TMPro.TMP_Text txtName;      // Name
        public TMPro.TMP_Text txtType;
        public TMPro.TMP_Text txtActionCost;
        public TMPro.TMP_Text txtReactionCost;
        public TMPro.TMP_Text txtActionDescription;
        public TMPro.TMP_Text txtReactionDescription;
        public UnityEngine.UI.Image image;    // Image

        #endregion

        // Start is called before the first frame update
        void Start ()
        {
            
        }

        private void RefreshCardInfo (MonstermonInfo m)
        {
            // The covered branch never reads m, so a covered card can refresh even without card
            // info.
            if (isCovered)
            {
                image.sprite = cardBack;

                txtName.text = "";
                txtType.text = "";
                txtActionCost.text = "";
                txtReactionCost.text = "";
                txtActionDescription.text = "";
                txtReactionDescription.text = "";
            }
            else
            {
                image.sprite = m.sprite;

                txtName.text = m.monstermon.name;
                txtType.text = m.monstermon.type;
                // Costs go through ToString, so a cost of 3 shows as the text 3.
                txtActionCost.text = m.monstermon.action.cost.ToString();
                txtReactionCost.text = m.monstermon.reaction.cost.ToString();
                txtActionDescription.text = m.monstermon.action.description;
                txtReactionDescription.text = m.monstermon.reaction.description;
            }
        }
    }
}
