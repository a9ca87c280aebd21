/*
 * Scrollable assignments panel plus the XML data types behind it. Once the open animation
 * finishes, the list scrolls so the selected entry is in view. On close it hides the shared
 * background and hands control back to the player. Each Assignment pairs an NPC and text with
 * start, complete and fail flags, a fail time and an Active, Passed or Failed status.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;

namespace KG2
{
    public class AssignmentsPanel : PanelBehavior
    {

        public RectTransform content;

        int mPrevIndex;

        public override void LoadData()
        {
        }


        public override void OnCompleteOpen()
        {
            base.OnCompleteOpen();
            UpdateViewport();
        }


        public override void OnStartClose()
        {
            base.OnStartClose();
            FindObjectOfType<UIController>().HideBackgroundPanel();
            FindObjectOfType<PlayerController>().RestorePlayerState();
        }


        public void UpdateViewport()
        {
            // Stops a scroll that is still running, so quick selection changes do not stack
            // tweens.
            content.DOKill();
            // Requires a selected object, whose sibling position is taken as the row index with
            // each row 149 units tall. Index 3 moves the content to Y 447 over a quarter second.
            mPrevIndex = EventSystem.current.currentSelectedGameObject.transform.GetSiblingIndex();
            content.DOLocalMoveY(mPrevIndex * 149f, 0.25f);
        }


        //Serialization classes
        public class AssignmentsPanelData
        {
            public string AssignmentsTitle;
            public List<Assignment> AssignmentsList;


            public AssignmentsPanelData LoadAssignmentsPanelData(TextAsset ta)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AssignmentsPanelData));
                StringReader streamReader = new StringReader(ta.text); // <-- Receives a string, not a TextAsset
                AssignmentsPanelData assignmentsPanelData = (AssignmentsPanelData)serializer.Deserialize(streamReader);
                streamReader.Close();

                return assignmentsPanelData;
            }
        }

        public class Assignment
        {
            public string NPC;
            public string AssignmentText;
            public Flag StartFlag;
            public Flag CompleteFlag;
            public Flag FailFlag;
            public TimeOfDay FailTime;

            public AssignmentStatus assignmentStatus;
        }

        public enum AssignmentStatus
        {
            Active,
            Passed,
            Failed
        }
    }
}
