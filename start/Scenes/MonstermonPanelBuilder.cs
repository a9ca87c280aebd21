using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using KG2;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The deck/collection panel, the unlock slide-in and the card shelf/circle, for the day's scenes.</summary>
public static class MonstermonPanelBuilder {
	static MonstermonList sCards;

	/// <summary>The 50 cards as the panel's own XML lists them (the card data behind the art).</summary>
	public static Monstermon[] Cards() {
		if (sCards == null)
			sCards = (MonstermonList)new XmlSerializer(typeof(MonstermonList)).Deserialize(new StringReader(CardsXml().text));
		return sCards.MonstermonCards;
	}

	public static TextAsset CardsXml() { return Resources.Load<TextAsset>("XML/Monstermon/MonstermonCards"); }

	/// <summary>Blank art named after what it shows.</summary>
	public static Sprite Art(string name) {
		Sprite s = Resources.Load<Sprite>("Monstermon/" + name);
		s.name = name;
		return s;
	}

	/// <summary>One blank sprite per card, in card order, named after the card.</summary>
	public static Sprite[] CardArt() {
		Sprite[] a = new Sprite[50];
		for (int i = 0; i < 50; i++) a[i] = Art(Cards()[i].name);
		return a;
	}

	/// <summary>What a card's art shows: name, colour, action and reaction (or the card back).</summary>
	public static string Describe(Sprite s) {
		if (s == null) return "";
		foreach (Monstermon m in Cards())
			if (m.name == s.name)
				return m.name + " [" + m.color + "] Action " + m.action.cost + ": " + m.action.description
					+ (m.reaction.description == "" ? "" : " | Reaction " + m.reaction.cost + ": " + m.reaction.description);
		return "(" + s.name + ")";
	}

	/// <summary>A panel whose "Open" bool plays clips that call OnStartOpen/OnCompleteOpen and OnStartClose/OnCompleteClose.</summary>
	public static GameObject Panel(string name, Transform parent) {
		GameObject g = Make.Go(name, parent, true);
		Animator a = g.AddComponent<Animator>();
		a.OnParameter("Open", true, "OnStartOpen", 0f);
		a.OnParameter("Open", true, "OnCompleteOpen", 0.25f);
		a.OnParameter("Open", false, "OnStartClose", 0f);
		a.OnParameter("Open", false, "OnCompleteClose", 0.25f);
		g.AddComponent<CanvasGroup>().interactable = false;
		return g;
	}

	static MonstermonButton CardButton(string name, Transform parent, float x, float y) {
		GameObject g = Make.Go(name, parent, true);
		g.transform.localPosition = new Vector3(x, y, 0);
		MonstermonButton b = g.AddComponent<MonstermonButton>();
		b.selectable = g.AddComponent<Button>();
		b.trigger = g.AddComponent<EventTrigger>();
		b.smallCard = Make.Add<Image>("SmallCard", g.transform);
		b.buttonColor = Make.Add<Image>("ButtonColor", g.transform);
		b.newText = Make.Text("Text", Make.Go("ButtonBorder", b.buttonColor.transform, true).transform);
		b.checkMark = Make.Add<Image>("CheckMark", g.transform);
		return b;
	}

	/// <summary>
	/// Adds the (inactive) MonstermonPanel and the MonstermonUnlockPanel under the canvas. The caller sets
	/// UIController.monstermonPanel and PausePanel.monstermonPanel to the returned panel; its pausePanel is
	/// the canvas's PausePanel if one is there already.
	/// </summary>
	public static MonstermonPanel Build(Transform canvas) {
		GameObject g = Panel("MonstermonPanel", canvas);
		MonstermonPanel p = g.AddComponent<MonstermonPanel>();
		p.monstermonPanelDataXML = Resources.Load<TextAsset>("XML/Monstermon/MonstermonPanel");
		p.monstermonXML = CardsXml();
		p.SmallCards = CardArt();
		p.BigCards = CardArt();
		p.monstermonBack = Art("Card Back");
		p.pausePanel = canvas.GetComponentInChildren<PausePanel>(true);

		p.monstermonCollectionPanel = Make.Go("Collection", g.transform, true).transform;
		for (int i = 0; i < 50; i++)
			CardButton("Card" + (i + 1).ToString("00"), p.monstermonCollectionPanel, -450 + 100 * (i % 10), 300 - 120 * (i / 10));
		p.firstSelected = p.monstermonCollectionPanel.GetChild(0).gameObject;

		p.deckPanel = Make.Go("Deck", g.transform, true).transform;
		MonstermonButton[] slots = new MonstermonButton[10];
		for (int i = 0; i < 10; i++) slots[i] = CardButton("Slot" + (i + 1).ToString("00"), p.deckPanel, -450 + 100 * i, -400);
		p.deckPanel.gameObject.AddComponent<Shown>().Text = () => {
			List<string> s = new List<string>();
			foreach (MonstermonButton b in slots) s.Add(b.selectable.interactable && b.smallCard.sprite != null ? b.smallCard.sprite.name : "-");
			return string.Join(", ", s);
		};
		p.deckText = Make.Text("DeckText", g.transform);
		Button back = Make.Button("Back", g.transform);
		back.transform.localPosition = new Vector3(650, -400, 0);
		back.onClick.AddListener(p.ClosePanel);
		p.backText = Make.Text("Text", back.transform);
		p.descriptionText = Make.Text("Description", g.transform);
		p.mainCardPanel = Make.Add<Image>("MainCard", g.transform);
		p.mainCardPanel.gameObject.AddComponent<Shown>().Text = () => Describe(p.mainCardPanel.sprite);
		p.monstermonName = Make.Add<TextMeshProUGUI>("Name", g.transform);
		p.monstermonType = Make.Add<TextMeshProUGUI>("Type", g.transform);
		p.monstermonActionCost = Make.Add<TextMeshProUGUI>("ActionCost", g.transform);
		p.monstermonReactionCost = Make.Add<TextMeshProUGUI>("ReactionCost", g.transform);
		p.monstermonActionText = Make.Add<TextMeshProUGUI>("ActionText", g.transform);
		p.monstermonReactionText = Make.Add<TextMeshProUGUI>("ReactionText", g.transform);
		g.SetActive(false);

		GameObject u = Make.Go("MonstermonUnlockPanel", canvas, true);
		MonstermonUnlockPanel up = u.AddComponent<MonstermonUnlockPanel>();
		up.monstermonXML = CardsXml();
		up.SmallCards = p.SmallCards;
		GameObject art = Make.Go("Art", u.transform, true);
		up.monstermonName = Make.Text("Name", art.transform);
		up.monstermonSprite = Make.Add<Image>("Card", art.transform);
		art.SetActive(false);
		RectTransform rect = (RectTransform)u.transform;
		rect.anchoredPosition = new Vector2(-100, 0);
		// Off screen at x = -100; the screen shows the card only while the panel is slid in.
		u.AddComponent<Shown>().Text = () => rect.anchoredPosition.x > -100 ? "New Monstermon! " + up.monstermonName.text : "";
		return p;
	}

	/// <summary>The bookshelf of cards (rows of ten sprites), darkened where a card is not collected.</summary>
	public static GameObject Shelf(Transform parent) {
		GameObject s = Make.Go("MonstermonShelf", parent);
		s.AddComponent<BoxCollider2D>();
		s.AddComponent<DepthPositioner>();
		s.AddComponent<MonstermonShelf>();
		for (int r = 0; r < 5; r++) {
			Transform row = Make.Go("Row" + r, s.transform).transform;
			for (int c = 0; c < 10; c++) Make.Add<SpriteRenderer>("Card" + (r * 10 + c + 1), row).transform.localPosition = new Vector3(0.1f * c, -0.15f * r, 0);
		}
		return s;
	}

	/// <summary>The summoning circle of the 50 cards, with the torches Torch0..Torch4 beside it.</summary>
	public static GameObject Circle(Transform parent) {
		GameObject c = Make.Go("MonstermonCircle", parent);
		c.AddComponent<MonstermonCircle>();
		for (int i = 0; i < 50; i++) {
			float a = i * Mathf.PI * 2 / 50;
			Make.Add<SpriteRenderer>("Card" + (i + 1), c.transform).transform.localPosition = new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0);
		}
		for (int i = 0; i < 5; i++) {
			GameObject t = Make.Go("Torch" + i, parent);
			t.AddComponent<ParticleSystem>();
			Make.Add<Light>("Light", t.transform).enabled = false;
		}
		return c;
	}
}
