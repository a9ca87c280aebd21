/*
 * Declares one enum of named game-state flags, each member carrying a UnityEngine Tooltip
 * attribute whose text, where present, says when that flag applies. Members get implicit integer
 * values in declaration order, starting with None at 0, and nothing here assigns explicit numbers.
 * Unity serializes enum fields by their integer, so adding, removing or reordering members
 * anywhere but after the last one shifts every later value. Inspector-set fields and any stored
 * integers would then name different flags. Most tooltips carry no text, so member names are the
 * main guide to meaning.
 */
using UnityEngine;

namespace KG2 {
	/// <summary>
	/// None is 0 and so is the value of default(Flag), which lets an unassigned Flag field read as
	/// no flag at all.
	/// </summary>
	public enum Flag {
		[Tooltip("")]
		None,

		/// <summary>
		/// DEMO is 1. Its tooltip marks it as a demo indicator rather than a story event, though it
		/// shares the same value space as every story flag.
		/// </summary>
		[Tooltip("is on demo")]
		DEMO,	

		/// <summary>
		/// From here the story flags begin at 2. They are loosely grouped by the character named
		/// first, but not strictly sorted: BillySavedBob, for example, follows
		/// BillyStartedMorningTime.
		/// </summary>
		[Tooltip("")]
		AbandonedNugget,

		[Tooltip("is set if she has put poison into the vending machines to resell for cash")]
		AddedClosetPoison,

		[Tooltip("")]
		AllowedOutOfScience,

		[Tooltip("")]
		ApplegateHadBreakDown,

		[Tooltip("")]
		AskedCindyAboutFlower,

		[Tooltip("")]
		AskedToGoUpstairs,

		[Tooltip("")]
		AteLunch,

		[Tooltip("so Carla or jerome can leave dance hall")]
		BillyCarlaOpenedWall,

		[Tooltip("")]
		BillyCutHair,

		[Tooltip("")]
		BillyGaveCarlaBomb,

		[Tooltip("")]
		BillyGaveNuggetDiggingEquipment,

		[Tooltip("")]
		BillyKilledApplegate,

		[Tooltip("")]
		BillyKilledDanner,

		[Tooltip("")]
		BillyLeftDevice,

		[Tooltip("")]
		BillyPennySnapped,

		[Tooltip("")]
		BillyRecruitedBuggs,

		[Tooltip("")]
		BillyRecruitedCindy,

		[Tooltip("")]
		BillyRevealed,

		[Tooltip("")]
		BillyStartedMission,

		[Tooltip("")]
		BillyStartedMorningTime,

		[Tooltip("")]
		BillySavedBob,

		[Tooltip("")]
		BlockedOzzyFromBathroom,

		[Tooltip("")]
		BobFinishedVent,

		/// <summary>
		/// BobGaurdDown and BobGaurdUp are separate members, so setting one does not clear the
		/// other. Code reading them has to cope with both being set or neither being set.
		/// </summary>
		[Tooltip("")]
		BobGaurdDown,

		[Tooltip("")]
		BobGaurdUp,

		[Tooltip("")]
		BobLetsYouBy,

		[Tooltip("")]
		BobWentToGetFlowers,

		[Tooltip("")]
		BuggsCompletedSchoolYardTime,

		[Tooltip("")]
		BuggsCompletedMorningTime,

		[Tooltip("")]
		BuggsCompletedLunchTime,

		[Tooltip("")]
		BuggsCompletedRecessTime,

		[Tooltip("")]
		BuggsDollMission,

		[Tooltip("if buggs has started the food fight")]
		BuggsFoodFight,

		[Tooltip("if buggs has unrecruited nugget from penny")]
		BuggsReconPenny,

		[Tooltip("if buggs has prevented a battle royal")]
		BuggsStopPennyFromKilling,

		[Tooltip("if buggs has annoyed numan at school")]
		BuggsWillKillAfterSchool,

		/// <summary>
		/// Burger1Taken, Burger2Taken and Burger3Taken are three consecutive, independent values.
		/// Taking one burger is recorded apart from the others.
		/// </summary>
		[Tooltip("")]
		Burger1Taken,

		[Tooltip("")]
		Burger2Taken,

		[Tooltip("")]
		Burger3Taken,

		/// <summary>
		/// CafeteriaPuddleNotRemoved and CafeteriaPuddleRemoved are distinct members. The absence
		/// of one does not imply the other is set, so the puddle has three possible states: either
		/// flag set, or neither.
		/// </summary>
		[Tooltip("")]
		CafeteriaPuddleNotRemoved,

		[Tooltip("")]
		CafeteriaPuddleRemoved,

		[Tooltip("")]
		CanCheckCubbies,

		[Tooltip("")]
		CarlaBombPlacedInCrusher,

		[Tooltip("")]
		CarlaCanEnterCloset,

		[Tooltip("")]
		CarlaCompletedMorningTime,

		[Tooltip("")]
		CarlaCompletedLunchTime,

		[Tooltip("")]
		CarlaCompletedSchoolyard,

		[Tooltip("")]
		CarlaCompletedScience,

		[Tooltip("")]
		CarlaCompletedStudyHall,

		/// <summary>
		/// CarlaDeactivateBomb and CarlaDeactivatedBomb differ by one letter but are different
		/// integers. A reference to the wrong spelling compiles and silently tests a different
		/// flag.
		/// </summary>
		[Tooltip("")]
		CarlaDeactivateBomb,

		[Tooltip("")]
		CarlaDeactivatedBomb,

		[Tooltip("")]
		CarlaFoodFight,

		[Tooltip("")]
		CarlaHasStudyHall,

		[Tooltip("")]
		CarlaOnTrampoline,

		/// <summary>
		/// CarlaRunJanitorErrand and CarlaRanJanitorErrand are a similar near-identical pair with
		/// distinct values, so each must be set and checked by its exact name.
		/// </summary>
		[Tooltip("")]
		CarlaRunJanitorErrand,

		[Tooltip("")]
		CarlaRanJanitorErrand,

		[Tooltip("")]
		CarlaSetSprayBottle,

		[Tooltip("")]
		CarlaSetToiletPaper,

		[Tooltip("")]
		CarlaSetUpDate,

		[Tooltip("if carla has agreed to go on a date")]
		CarlaWillGoOnDate,

		[Tooltip("")]
		CarlaStartedFoodFight,

		[Tooltip("")]
		CarlaTalkedAboutFlower,

		[Tooltip("")]
		CarlaTalkedToJerome,

		[Tooltip("")]
		CarlaTeacherGaveBombHint,

		/// <summary>
		/// ChangeToChemistry, ChangeToMagnets and ChangeToRobotics are independent members. Nothing
		/// in the enum itself makes them mutually exclusive.
		/// </summary>
		[Tooltip("")]
		ChangeToChemistry,

		[Tooltip("")]
		ChangeToMagnets,

		[Tooltip("")]
		ChangeToRobotics,

		[Tooltip("if player has gotten gum into cindys desk")]
		CindyGaveGum,

		[Tooltip("if player has gotten Cindy to deliver a love letter to penny")]
		CindyGaveLoveLetter,

		[Tooltip("")]
		CindyOnTrampoline,

		[Tooltip("")]
		CindyOutletDistraction,

		/// <summary>
		/// CindySprayed1 through CindySprayed3 are consecutive values, each its own member, so
		/// reaching the third does not imply the first two are set.
		/// </summary>
		[Tooltip("")]
		CindySprayed1,

		[Tooltip("")]
		CindySprayed2,

		[Tooltip("")]
		CindySprayed3,

		/// <summary>
		/// ClogStall1, ClogStall2 and ClogStallGirl are separate values, one per stall name. Their
		/// order here fixes their integers relative to each other.
		/// </summary>
		[Tooltip("")]
		ClogStall1,

		[Tooltip("")]
		ClogStall2,

		[Tooltip("")]
		ClogStallGirl,

		/// <summary>
		/// CompletedNugget and the later NuggetCompleted are different members with different
		/// integers. Setting one never sets the other.
		/// </summary>
		[Tooltip("")]
		CompletedBuggs,

		[Tooltip("")]
		CompletedFelix,

		[Tooltip("")]
		CompletedJanitor,

		[Tooltip("")]
		CompletedNugget,

		[Tooltip("")]
		CompletedTed,

		[Tooltip("")]
		DannerLeftStudyHall,

		[Tooltip("")]
		DannerCollectedAllFlowers,

		[Tooltip("")]
		DannerStartedMission,

		[Tooltip("")]
		DeliveredLoveLetter,

		[Tooltip("")]
		DistractedTeacher,

		[Tooltip("")]
		FailedFlower,

		/// <summary>
		/// The five Fed*Flower members are each independent. The Got*Flower and TookYellowFlower
		/// members further down are further separate values, not aliases of these.
		/// </summary>
		[Tooltip("")]
		FedBlueFlower,

		[Tooltip("")]
		FedGreenFlower,

		[Tooltip("")]
		FedPurpleFlower,

		[Tooltip("")]
		FedRedFlower,

		[Tooltip("")]
		FedYellowFlower,

		[Tooltip("")]
		FelixAllowPlayerToLeaveGym,

		[Tooltip("")]
		FelixCompletedSchoolYard,

		[Tooltip("")]
		FelixCompletedLunch,

		[Tooltip("")]
		FelixCompletedRecess,

		[Tooltip("")]
		FelixDumpedSpiders,

		[Tooltip("")]
		FelixGaveVeganMeal,

		[Tooltip("")]
		FelixGaveNuggetArm,

		[Tooltip("")]
		FelixGetMontyMoney,

		[Tooltip("")]
		FelixHallMonitorIn,

		[Tooltip("")]
		FelixPassbook,

		[Tooltip("")]
		FelixPlantedContraband,

		[Tooltip("")]
		FelixPushedTedInHole,

		[Tooltip("")]
		FelixShowedArm,

		[Tooltip("")]
		FelixStarted,

		[Tooltip("")]
		FelixStartedMontyDeal,

		[Tooltip("")]
		FelixStartedMorningTime,

		[Tooltip("")]
		FelixStartedLunch,

		[Tooltip("")]
		FelixTalkAboutVegan,

		[Tooltip("")]
		FelixTalktoCarlaLunch,

		[Tooltip("")]
		FelixTalkToNuggetLunch,

		[Tooltip("")]
		FelixToldCompletedSchoolYard,

		[Tooltip("")]
		FirecrackerInCubby,

		[Tooltip("")]
		ForceToStudyHall,

		[Tooltip("")]
		GotGreenFlower,

		[Tooltip("")]
		GotPurpleFlower,

		[Tooltip("")]
		HasContraband,

		[Tooltip("")]
		IrritatedApplegate,

		/// <summary>
		/// JanitorAskBobsName and JanitorKnowBobsName are distinct values, so asking and knowing
		/// are tracked separately.
		/// </summary>
		[Tooltip("")]
		JanitorAskBobsName,

		[Tooltip("")]
		JanitorKnowBobsName,

		[Tooltip("")]
		JanitorCompletedMorningTime,

		[Tooltip("")]
		JanitorGaveChainsaw,

		[Tooltip("")]
		JanitorGaveContractToBob,

		[Tooltip("")]
		JanitorKilledBob,

		[Tooltip("")]
		JanitorKilledStevie,

		[Tooltip("")]
		JanitorLeaveLunchMission,

		[Tooltip("")]
		JanitorPennyFellDownStairs,

		[Tooltip("")]
		JanitorToldGaveContract,

		/// <summary>
		/// JanitorGotChainsaw and JanitorGoGetChainsaw share the same tooltip yet hold different
		/// integers. Both also differ from JanitorGaveChainsaw declared above.
		/// </summary>
		[Tooltip("used to annoy the janitor")]
		JanitorGotChainsaw,

		[Tooltip("used to annoy the janitor")]
		JanitorGoGetChainsaw,

		[Tooltip("")]
		JanitorGotShovel,

		[Tooltip("")]
		JeromeGaveTissue,

		[Tooltip("")]
		JeromeHasStudyHall,

		[Tooltip("")]
		JeromeLookingForLily,

		[Tooltip("")]
		KickedOutOfScience,

		[Tooltip("")]
		LeftScienceOnce,

		[Tooltip("causes dodgeball event")]
		LightsAreOut,

		[Tooltip("")]
		LilyEscapeBathroom,

		[Tooltip("")]
		LilyInBathroom,

		[Tooltip("")]
		LockedInOffice,

		[Tooltip("")]
		LunchLadyDistracted,

		[Tooltip("")]
		LunchLadyAtGrate,

		[Tooltip("")]
		MicrowavedNuggets,

		[Tooltip("")]
		MontyAskedChemistryHelp,

		[Tooltip("")]
		MontyBoughtBattery,

		[Tooltip("")]
		MontyBoughtLighter,

		[Tooltip("")]
		MontyBoughtHandSanitizer,

		[Tooltip("")]
		MontyCantMakePills,

		[Tooltip("")]
		MontyGaveElevatorKey,

		[Tooltip("")]
		MontyGotLunch,

		[Tooltip("")]
		MontyStuckUpstairs,

		[Tooltip("")]
		NuggetAddedCaveEvents,

		[Tooltip("")]
		NuggetBangingHeadBlood,

		[Tooltip("")]
		NuggetBangedHeadToDeath,

		[Tooltip("")]
		NuggetBefriended,

		[Tooltip("")]
		NuggetBurgerMission,

		[Tooltip("")]
		NuggetCaptured,

		[Tooltip("")]
		NuggetChewedArm,

		/// <summary>
		/// This tooltip is the only description attached to either NuggetCompleted or
		/// CompletedNugget, and it belongs to this member alone.
		/// </summary>
		[Tooltip("if player has gotten nugget to do something weird")]
		NuggetCompleted,

		[Tooltip("")]
		NuggetCompletedLunchTime,

		[Tooltip("")]
		NuggetCompletedMorningTime,

		[Tooltip("")]
		NuggetCompletedRecess,

		[Tooltip("")]
		NuggetCompletedSchoolYard,

		[Tooltip("")]
		NuggetDroppedNuggets,

		[Tooltip("")]
		NuggetGaveArm,

		[Tooltip("")]
		NuggetInWayDodgeball,

		[Tooltip("")]
		NuggetMicrowaveNuggets,

		[Tooltip("")]
		NuggetReadyToCatch,

		[Tooltip("")]
		NuggetRescuedFromGrate,

		[Tooltip("")]
		NuggetLeftGym,

		[Tooltip("")]
		NuggetShovelMission,

		[Tooltip("")]
		OnScienceTopShelf,

		[Tooltip("")]
		OzzyCantReadOrders,

		[Tooltip("")]
		OzzyEnteredBathroom,

		[Tooltip("")]
		OzzyGaveBattery,

		[Tooltip("")]
		OzzyHandsNotClean,

		[Tooltip("")]
		OzzyReadingMission,

		[Tooltip("")]
		OzzyUsedBathroom,

		[Tooltip("")]
		PaidLabFee,

		[Tooltip("")]
		PennyBefriended,

		[Tooltip("")]
		PennyFreedNugget,

		[Tooltip("")]
		PennyGaveUpContraband,

		[Tooltip("")]
		PennyStartDollMission,

		[Tooltip("")]
		PennySummonedDumbclass,

		[Tooltip("")]
		PennyTookStuff,

		[Tooltip("")]
		PennyTookContraband,

		[Tooltip("")]
		PennyUnderTree,

		[Tooltip("")]
		PoisonPill,

		[Tooltip("")]
		PlayerBroughtRemote,

		[Tooltip("")]
		PrincipalGaveLunchPass,

		[Tooltip("")]
		PutCarOnStairs,

		[Tooltip("")]
		RecessGateOpen,

		[Tooltip("")]
		SawOutlet,

		[Tooltip("")]
		SentToApplegate,

		[Tooltip("")]
		ShowedHallPass,

		[Tooltip("")]
		SmuggledInLighter,

		[Tooltip("")]
		SpatIsHappening,

		[Tooltip("")]
		StartInSmartClass,

		[Tooltip("")]
		StartMorningTime,

		[Tooltip("")]
		StartedBuggsMission,

		[Tooltip("")]
		StevieLostArm,

		[Tooltip("")]
		TakeCartCard,

		[Tooltip("")]
		TalkAboutHandicap,

		[Tooltip("")]
		TalkToBob,

		[Tooltip("")]
		TalkToCindyAboutBoys,

		[Tooltip("")]
		TalkToFelix,

		[Tooltip("")]
		TalkToJanitorElevatorKey,

		[Tooltip("")]
		TalkToNuggetInGrate,

		[Tooltip("")]
		TalkToTedInCafeteria,

		[Tooltip("")]
		TedFollowingToInhaler,

		[Tooltip("")]
		TeacherChasedNuggetOut,

		[Tooltip("")]
		TeacherCompleted,

		[Tooltip("")]
		TeacherCutNuggetHair,

		[Tooltip("")]
		TeacherGaveMontyChemical,

		[Tooltip("")]
		TeacherGoTalkToMonty,

		[Tooltip("")]
		TeacherHasAllIngredients,

		[Tooltip("")]
		TeacherLeftDumbClassroom,

		[Tooltip("")]
		TeacherLeftGym,

		[Tooltip("")]
		TeacherSearchingForPills,

		/// <summary>
		/// TeacherSnap1, TeacherSnap2 and TeacherSnapped are three separate values. The enum does
		/// not derive TeacherSnapped from the other two.
		/// </summary>
		[Tooltip("")]
		TeacherSnap1,

		[Tooltip("")]
		TeacherSnap2,

		[Tooltip("")]
		TeacherSnapped,

		[Tooltip("")]
		TeacherTalkedToMonty,

		[Tooltip("")]
		TedAskCarlaToOpenLocker,

		[Tooltip("")]
		TedAskTeacherForCombination,

		[Tooltip("")]
		TedCompletedSchoolYard,

		[Tooltip("")]
		TedCompletedMorningTime,

		[Tooltip("")]
		TedCompletedLunch,

		[Tooltip("")]
		TedCompletedRecess,

		[Tooltip("")]
		TedDistractingMonty,

		[Tooltip("")]
		TedInOnIt,

		[Tooltip("")]
		TedStartedLunch,

		[Tooltip("")]
		TedStartedMission,

		[Tooltip("")]
		TedStartedMorningTime,

		[Tooltip("")]
		TedStuckGum,

		[Tooltip("")]
		ThrewAwayHead,

		[Tooltip("")]
		ToldCarlaAboutUnscrewedMonty,

		[Tooltip("")]
		TookAssessment,

		[Tooltip("")]
		TookInhaler,

		[Tooltip("")]
		TookSecondInhaler,

		[Tooltip("")]
		TookYellowFlower,

		[Tooltip("")]
		TriedToGetRecords,

		[Tooltip("")]
		TryToDistractTeacher,

		[Tooltip("")]
		UnlockedCloset,

		[Tooltip("")]
		UnlockedOfficeDoor,

		[Tooltip("")]
		UnlockedMainOffice,

		[Tooltip("")]
		UnlockedScienceClass,

		[Tooltip("")]
		UnscrewedBoyVent,

		[Tooltip("")]
		UnscrewedGirlVent,

		[Tooltip("")]
		UnscrewedGirlVentHigh,

		[Tooltip("")]
		UnscrewedMontyWheelchair,

		[Tooltip("")]
		UnscrewedNuggetBars,

		/// <summary>
		/// UsingStall1 and UsingStall2 close the run of story flags that precedes the block of
		/// death markers.
		/// </summary>
		[Tooltip("")]
		UsingStall1,

		[Tooltip("")]
		UsingStall2,

		/// <summary>
		/// A run of *Dead members starts here, one per name. They are grouped by declaration order
		/// alone: no attribute or explicit value ties them together, so moving one changes its
		/// integer like any other member.
		/// </summary>
		[Tooltip("")]
		AgnesDead,

		[Tooltip("")]
		BillyDead,

		[Tooltip("")]
		BobDead,

		[Tooltip("")]
		BuggsDead,

		[Tooltip("")]
		CarlaDead,

		[Tooltip("")]
		CindyDead,

		[Tooltip("")]
		FelixDead,

		[Tooltip("")]
		HallMonitorDead,

		[Tooltip("")]
		JanitorDead,

		[Tooltip("")]
		JeromeDead,

		[Tooltip("")]
		LilyDead,

		[Tooltip("")]
		LunchLadyDead,

		[Tooltip("")]
		MontyDead,

		[Tooltip("")]
		NuggetDead,

		[Tooltip("")]
		OzzyDead,

		[Tooltip("")]
		PennyDead,

		[Tooltip("")]
		PrincipalDead,

		[Tooltip("")]
		ScienceTeacherDead,

		[Tooltip("")]
		StevieDead,

		[Tooltip("")]
		TeacherDead,

		[Tooltip("")]
		TedDead,

		/// <summary>
		/// CreatureDead is a separate member from Creature1Dead through Creature3Dead further on,
		/// giving four independent creature death values.
		/// </summary>
		[Tooltip("")]
		CreatureDead,

		[Tooltip("")]
		AliceDead,

		[Tooltip("")]
		MadisonDead,

		[Tooltip("")]
		RonDead,

		[Tooltip("")]
		Creature1Dead,

		[Tooltip("")]
		Creature2Dead,

		[Tooltip("")]
		Creature3Dead,

		/// <summary>
		/// FailedToSaveLily and FailedToSaveBilly are distinct from LilyDead and BillyDead, so
		/// failure and death can be recorded independently.
		/// </summary>
		[Tooltip("")]
		FailedToSaveLily,

		[Tooltip("")]
		FailedToSaveBilly,

		[Tooltip("")]
		LairPhase2,

		[Tooltip("")]
		BeastClamped,

		[Tooltip("")]
		BeatTheGame,
		
		/// <summary>
		/// The members from here to the end come after BeatTheGame and so have the highest values.
		/// Appending new members after EndOfTheWorld leaves all earlier numbers unchanged.
		/// </summary>
		[Tooltip("")]
		TradedNuggetsForCat,

		[Tooltip("")]
		SprayedSpiders,

		[Tooltip("")]
		GaveMontyLaser,

		[Tooltip("")]
		TookFidgeter,

		[Tooltip("")]
		SwingsActive,

		[Tooltip("")]
		JanitorHasCard,

		/// <summary>
		/// EndOfTheWorld is the last member, so its integer equals the number of members minus one.
		/// </summary>
		[Tooltip("")]
		EndOfTheWorld
	}
}
