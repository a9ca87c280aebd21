using UnityEngine;
using DialogueTreeKG2;

namespace KG2
{
    /// <summary>
    /// Base of everything the player can talk to or examine. It holds the dialogue tree and drives
    /// a conversation: the player picks an option (SelectOption) or continues a node without
    /// options (DoJumpFunction); the subclasses say what that does.
    /// </summary>
    public class Interactable : MonoBehaviour
    {
        public PlayerController player;
        public UIController UI;
        public Dialogue dialogue;
        public DialogueOption lastSelectedOption;
        // Height of the exclamation marker above the transform.
        public float heightOffset;

        // NPCs run this again from InitializeNPC, so it only looks things up.
        public virtual void Start()
        {
            player = FindObjectOfType<PlayerController>();
            UI = FindObjectOfType<UIController>();
        }

        /// <summary>
        /// Every override calls this first: the player now talks to this interactable, so its
        /// option choices and continues come back here.
        /// </summary>
        public virtual void Interact()
        {
            if (!player) player = FindObjectOfType<PlayerController>();
            if (!UI) UI = FindObjectOfType<UIController>();
            player.SetInteractable(this);
        }

        public void Interact(int node)
        {
            dialogue.currentConversation = node;
            Interact();
        }

        public DialogueNode GetCurrentConversation()
        {
            return dialogue.GetCurrentNode();
        }

        public DialogueNode GetNodeAtIndex(int i)
        {
            return dialogue.Nodes[i];
        }

        // Hands the current node's options to the UI, which also decides from them whether the
        // node is a jump node.
        public void UpdateOptions()
        {
            UI.UpdateOptionsPanel(GetCurrentOptions());
        }

        /// <summary>
        /// The player chose option i of the current node. A money-locked option the player can't
        /// pay for shakes and changes nothing; otherwise the money is taken and the action spent
        /// (by the follower's ActionInterrupt while one follows), then DoBaseFunction moves the
        /// conversation on and the option's function call (or the node's, when the option has none)
        /// runs on this object by name; the option's item is only its gate, its function uses it up.
        /// </summary>
        public void SelectOption(int i)
        {
            DialogueOption[] options = GetCurrentOptions();
            if (i < 0 || i >= options.Length)
                return;
            DialogueOption o = options[i];
            EnvironmentController env = EnvironmentController.Instance;
            if (o.MoneyLock > 0)
            {
                if (env.money < o.MoneyLock)
                {
                    UI.ShakeOption();
                    return;
                }
                env.GetMoney(-o.MoneyLock);
            }
            lastSelectedOption = o;
            // A follower answers the spent action in its own way (its base spends it as below).
            if (o.UsesAction && env.GetFollowerName() != "null")
                NPCManager.instance.GetNPC(env.GetFollowerName()).ActionInterrupt();
            else if (o.UsesAction)
            {
                UI.PlaySoundEffectInterrupt("AppleBite");
                env.DecreaseActions();
            }
            string f = string.IsNullOrEmpty(o.FunctionCall) ? GetCurrentConversation().FunctionCall : o.FunctionCall;
            DoBaseFunction();
            if (!string.IsNullOrEmpty(f))
                Invoke(f, 0f);
        }

        public virtual int GetOptionCount() { return 0; }

        public virtual DialogueOption[] GetCurrentOptions() { return new DialogueOption[0]; }

        public virtual void DoBaseFunction() { }

        public virtual void DoJumpFunction() { }

        public virtual void DoNormalInteract() { }

        public virtual bool ActivateOnTouch() { return false; }

        public virtual bool IsNPC() { return false; }

        public virtual NPCBehavior MyNPC() { return null; }
    }
}
