/*
 * Lists named facial expression values in declaration order, so None is 0 and is the default, and
 * Kiss has the highest value.
 */
using UnityEngine;

namespace KG2 {
	public enum FacialExpression {
		None,
		Neutral,
		Happy,
		Sad,
		Crying,
		Angry,
		Bloody,
		HeadBang,
		Flushed,
		Stung,
		Flinch,
		Dead,
		BloodSpattered,
		Gassed,
		Spiders,
		Hood,
		HoodDark,
		Haircut,
		FoodFight,
		Sleeping,
		Gum,
		Squinting,
		RedEyes,
		Snap1,
		Snap2,
		Snap3,
		CryingForward,
		Decapitated,
		Worried,
		Cig,
		Kiss,
	}
}
