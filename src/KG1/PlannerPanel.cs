/*
 * Mission planner overlay: AddMission puts a new entry at the top of a scrolling list, and while
 * the panel is open Update scrolls it by the vertical input. Opening resets the scroll and dims
 * the background, and closing undims it. Because OnCompleteClose is empty, closing neither
 * deactivates the panel nor hands off to another one.
 */
using DG.Tweening;
using UnityEngine;

namespace KG1
{
  public class PlannerPanel : PanelBehavior
  {
    public RectTransform scrollRect;
    public GameObject missionPrefab;
    public UnityEngine.UI.Image faderPanel;
    public float scrollSpeed;
    private bool mIsOpen;

    private void Update()
    {
      if (!mIsOpen)
        return;
      ScrollPlanner();
    }

    public void ScrollPlanner()
    {
      if (scrollRect.transform.childCount <= 5)
        return;
      float axis = scrollSpeed * -InputManager.Instance.GetYAxis();
      if ((double) axis == 0.0)
        return;
      // Five rows fit without scrolling and each extra row adds 130 units of range, so with 8
      // entries the offset is clamped to 0..390.
      scrollRect.anchoredPosition = new Vector2(0.0f, Mathf.Clamp(axis + scrollRect.anchoredPosition.y, 0.0f, (float) (130 * (scrollRect.transform.childCount - 5))));
    }

    public MissionUIBehavior AddMission(Mission m, NPCBehavior n, Room r)
    {
      GameObject gameObject = Instantiate(missionPrefab, scrollRect);
      MissionUIBehavior component = gameObject.GetComponent<MissionUIBehavior>();
      // The newest mission goes first in the list.
      gameObject.transform.SetAsFirstSibling();
      component.SetColor(n.dialogueColor);
      component.SetFace(n.defaultTextureBlock.face);
      component.text.text = GetMissionDescription(m);
      component.environmentLock = r;
      component.mission = m;
      gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
      return component;
    }

    public override void OnStartOpen()
    {
      base.OnStartOpen();
      mIsOpen = true;
      faderPanel.DOFade(0.5f, 0.25f);
      scrollRect.anchoredPosition = Vector2.zero;
    }

    public string GetMissionDescription(Mission m)
    {
      // Reads the DescriptionAttribute on the enum member named by m, with a fallback text when
      // none is found.
      if (!(typeof (Mission).GetMember(m.ToString())[0].GetCustomAttributes(typeof (System.ComponentModel.DescriptionAttribute), false) is System.ComponentModel.DescriptionAttribute[] customAttributes))
        return "Description not found";
      return customAttributes.Length == 0 ? "Description not found" : customAttributes[0].Description;
    }

    public override void OnCompleteClose()
    {
    }

    public override void OnStartClose()
    {
      base.OnStartClose();
      faderPanel.DOFade(0.0f, 0.25f);
      mIsOpen = false;
    }
  }
}
