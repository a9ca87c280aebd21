/*
 * Shows a selection card button in one of two looks. The locked look has a black card, a
 * half-transparent tint, no check mark and no label. The unlocked look has a given sprite, tint,
 * check mark and an optional "NEW!" label. Event trigger entries can be appended from outside.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MonstermonButton : MonoBehaviour
{
    public EventTrigger trigger;
    public Image smallCard;
    public Image buttonColor;
    public Image checkMark;
    public Text newText;
    public Selectable selectable;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void AddTrigger(EventTrigger.Entry x)
    {
        trigger.triggers.Add(x);
    }

    public void DisableSelection()
    {
        // The image color multiplies the sprite, so opaque black draws the card as a solid
        // silhouette.
        smallCard.color = new Color(0, 0, 0, 1);
        buttonColor.color = new Color(0, 0, 0, 0.5f);
        checkMark.enabled = false;
        newText.text = "";
    }

    public void EnableSelection(Sprite SmallCard, Color c, bool showCheck, bool showNew)
    {
        // White leaves the sprite's colors unchanged and undoes the black set by DisableSelection.
        smallCard.color = Color.white;
        smallCard.sprite = SmallCard;
        buttonColor.color = c;
        checkMark.enabled = showCheck;
        if(showNew)
        {
            newText.text = "NEW!";
        }
        else
        {
            newText.text = "";
        }
    }

    public void SetCheckMark(bool x)
    {
        checkMark.enabled = x;
    }
}
