/*
 * Serializable card data. A Monstermon carries one CardAction and one CardReaction, MonstermonGame
 * pairs two decks with an opponent name, and MonstermonInfo pairs a card with its sprite. The
 * empty constructors let XmlSerializer rebuild these objects.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace KG2
{
	[System.Serializable]
	public class Monstermon
	{
		public int id;
		public string name;
		public string type;
		public string color;
		public CardAction action;
		public CardReaction reaction;
		/// <summary>
		/// Watch the argument order: color comes before type, unlike the field order.
		/// </summary>
		public Monstermon(int id, string name, string color, string type, CardAction action, CardReaction reaction)
		{
			this.id = id;
			this.name = name;
			this.type = type;
			this.color = color;
			this.action = action;
			this.reaction = reaction;
		}
		public Monstermon() {}
	}

	[System.Serializable]
	public class CardAction
	{
		public int id;
		public int cost;
		public string description;
		public int damage;
		public int bonusDamage;
		public string[] condition;
		/// <summary>
		/// This overload leaves bonusDamage at 0 and condition null.
		/// </summary>
		public CardAction(int id, int cost, string description, int damage)
		{
			this.id = id;
			this.cost = cost;
			this.description = description;
			this.damage = damage;
		}
		public CardAction(int id, int cost, string description, int damage, int bonusDamage, string[] condition)
		{
			this.id = id;
			this.cost = cost;
			this.description = description;
			this.damage = damage;
			this.bonusDamage = bonusDamage;
			this.condition = condition;
		}
		public CardAction() {}
		
	}

	[System.Serializable]
	public class CardReaction
	{
		public int cost;
		public string description;
		public int blockValue;
		public string[] blockColor;
		public CardReaction(int cost, string description, int blockValue, string[] blockColor)
		{
			this.cost = cost;
			this.description = description;
			this.blockValue = blockValue;
			this.blockColor = blockColor;
		}
		public CardReaction() {}
		
	}

	public class MonstermonGame
	{
		public string opponentName;
		public List<Monstermon> playerDeck = new List<Monstermon>();
		public List<Monstermon> opponentDeck = new List<Monstermon>();
		public MonstermonGame(List<Monstermon> playerDeck, List<Monstermon> opponentDeck, string opponentName)
		{
			// The lists passed in replace the empty ones from the field initializers. They are
			// stored by reference, so later changes to them show up here.
			this.playerDeck = playerDeck;
			this.opponentDeck = opponentDeck;
			this.opponentName = opponentName;
		}
	}

	public class MonstermonInfo
	{
		public Monstermon monstermon;
		public Sprite sprite;
		public MonstermonInfo (Monstermon monstermon, Sprite sprite)
        {
			this.monstermon = monstermon;
			this.sprite = sprite;
		}
	}
}
