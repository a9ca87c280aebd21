/*
 * Runs Lily, an NPC whose CheckStatus places her or sets her face and conversation from the time
 * of day and story flags. Her other methods stage scenes with other NPCs, the creature and the
 * beast. They chain movement through completion callbacks and then start an Interact conversation
 * or register a deferred action with a room's event manager, so the next step runs when that room
 * starts or is next entered. Many first lock the player in PlayerState.AnimState so scripted
 * motion plays out. DOTween drives the rotations and the player's pull in GetSuckedIn.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace KG2 {
  public class Lily : NPCBehavior {
    override public void CheckStatus(TimeOfDay t) {
        switch (t) {
        case TimeOfDay.LunchTime:
            // Both branches put her in the girl bathroom at the same spot and make the stall
            // collider solid. The BillyStartedMission branch, reached only when LilyInBathroom is
            // absent, also swaps the stall's sprites.
            if (EnvironmentController.Instance.ContainsFlag(Flag.LilyInBathroom)) {
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomGirl, new Vector3(10.266f, -0.143f));
                GameObject.Find("GirlStall2Open").GetComponent<BoxCollider2D>().isTrigger = false;
            } else if (EnvironmentController.Instance.ContainsFlag(Flag.BillyStartedMission)) {
                GameObject.Find("GirlStall2Open").GetComponent<ObjectInteractable>().SwapSprites();
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomGirl, new Vector3(10.266f, -0.143f));
                GameObject.Find("GirlStall2Open").GetComponent<BoxCollider2D>().isTrigger = false;
            }
            break;
        case TimeOfDay.RecessTime:
            // Nothing happens at recess unless Billy is revealed; then BillyKilledApplegate
            // chooses between the cave and the creature scene.
            if (EnvironmentController.Instance.ContainsFlag(Flag.BillyRevealed)) {
                if (EnvironmentController.Instance.ContainsFlag(Flag.BillyKilledApplegate)) {
                    EnvironmentController.Instance.SetCharacterRoom(transform, Room.NuggetCave, new Vector3(0.516f, -0.242f));
                    SetFacialExpression(FacialExpression.Neutral);
                } else {
                    SetUpCreatureScene();
                }
            }
            break;
        case TimeOfDay.LairTime:
            SetFacialExpression(FacialExpression.Neutral);
            break;
        case TimeOfDay.Lair2Time:
            SetFacialExpression(FacialExpression.Neutral);
            SetCurrentConversation(21);
            break;
        case TimeOfDay.EndTime:
            SetFacialExpression(FacialExpression.Neutral);
            break;
        case TimeOfDay.EndOfWorldTime:
            EnableSpriteMasks();
            break;
        }
    }

    void SetJeromeAngry() {
        SetDirection(false);
        // Lily faces left and is kept from turning around while Jerome shows anger.
        dontTurnAround = true;
        GetNPC("Jerome").SetFacialExpression(FacialExpression.Angry);
    }

    void SetJeromeCrying() {
        GetNPC("Jerome").SetFacialExpression(FacialExpression.Crying);
    }

    void UnhoodLily() {
        SetFacialExpression(FacialExpression.Neutral);
    }

    void JeromePlaceBomb() {
        // The player and Jerome move at the same time. Jerome stops following the player before
        // his own walk, the bomb sprite appears at his first stop, and conversation 3 starts only
        // after his second walk ends.
        player.WalkToPoint(new Vector3(1.4f, -0.7f), 0f);
        GetNPC("Jerome").StopFollowingPlayer();
        GetNPC("Jerome").WalkToPoint(new Vector3(1.269f, -0.3f), 0f, () => {
            GameObject.Find("JeromeBomb").GetComponent<SpriteRenderer>().enabled = true;
            GetNPC("Jerome").WalkToPoint(new Vector3(1f, -0.7f), 0f, () => {
                GetNPC("Jerome").SetDirection(true);
                Interact(3);
            });
        });
    }

    void LilyWalkToJerome() {
        dontTurnAround = false;
        player.SetPlayerState(PlayerState.AnimState);
        // Turning around is allowed again before she walks; she faces left only after she arrives
        // and conversation 14 starts.
        WalkToPoint(new Vector3(1.05f, -0.6f), 0, () => {
            Interact(14);
            SetDirection(false);
        });
    }

    void LilyWalkToPlayer() {
        player.SetPlayerState(PlayerState.AnimState);
        WalkToPlayer(() => {
            // Once she reaches the player, conversation 15 starts after a 1 s wait.
            StartWaitToInteract(1f, 15);
        });
    }

    void LilyLeaveBathroom() {
        player.SetPlayerState(PlayerState.AnimState);
        WalkToPoint(new Vector3(1.281f, -1.171f), 1f, () => {
            // After she walks out she is moved Upstairs, and the coroutine brings her back 1.5 s
            // later.
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Upstairs);
            StartCoroutine(LilyWaitReturnToBathroom());
        });
    }

    IEnumerator LilyWaitReturnToBathroom() {
        yield return new WaitForSeconds(1.5f);
        // Moves her back into the girl bathroom, passing Upstairs as the second room argument, and
        // has her walk to the player.
        EnvironmentController.Instance.SetCharacterRoom(transform, Room.BathroomGirl, Room.Upstairs);
        WalkToPlayer(() => {
            Interact(16);
            GetNPC("Jerome").SetCurrentConversation(1);
            // After the talk this sets up two follow-ups: the bathroom's next-room action, keyed
            // on Penny's face, runs PennyEnterBathroom, and the Upstairs start action runs
            // PennyKillUpstairs, where the player is shot 1 s after arriving.
            EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).AddNextRoomAction(GetNPC("Penny").face, PennyEnterBathroom);
            EnvironmentController.Instance.GetRoomEventManager(Room.Upstairs).AddStartAction(PennyKillUpstairs, true);
        });
    }

    void PennyKillUpstairs() {
        // Lights go off and the player is locked at once; the shot comes 1 s later from the
        // coroutine.
        TurnOffLights();
        player.SetPlayerState(PlayerState.AnimState);
        StartCoroutine(WaitKillPlayerUpstairsPenny());
    }

    IEnumerator WaitKillPlayerUpstairsPenny() {
        yield return new WaitForSeconds(1f);
        PlayerShotByPenny(66);
    }

    void PennyEnterBathroom() {
        TurnOffLights();
        player.SetPlayerState(PlayerState.AnimState);
        // In the darkened bathroom, conversation 25 starts after 1 s.
        StartWaitToInteract(1f, 25);
    }

    void ShootLilyJerome() {
        // Lily and Jerome are both shot before the player, and 53 is passed to PlayerShotByPenny.
        GetShot();
        GetNPC("Jerome").GetShot();
        PlayerShotByPenny(53);
    }

    void FollowLilyToScience() {
        // The start action is registered before the fade, so it is already queued when the
        // classroom starts. The fade callback then places Lily and Jerome at their spots.
        EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddStartAction(() => {Interact(0);});
        EnvironmentController.Instance.FadeOutRoom(Room.ScienceClassroom, () => {
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.ScienceClassroom, new Vector3(-2.072f, -0.827f));
            EnvironmentController.Instance.SetCharacterRoom(GetNPC("Jerome").transform, Room.ScienceClassroom, new Vector3(-1.828f, -0.87f));
        });
    }
    
    void LilyLeaveScience() {
        // When she reaches the exit she moves to Underground, Jerome goes back to following the
        // player, and the classroom queues DannerEnterScience for its next entry.
        WalkToPoint(new Vector3(-1.9f, -1.3f), 0, () => {
            GetNPC("Jerome").StartFollowingPlayer();
            EnvironmentController.Instance.SetCharacterRoom(transform, Room.Underground);
            EnvironmentController.Instance.GetRoomEventManager(Room.ScienceClassroom).AddNextRoomAction(GetNPC("ScienceTeacher").face, DannerEnterScience);
        });
    }

    void DannerEnterScience() {
        AudioController.instance.PlaySound("Bell");
        player.SetPlayerState(PlayerState.AnimState);
        // Brings the teacher into the classroom with Upstairs as the second room, points the
        // camera at him, and starts conversation 100 after 1 s.
        EnvironmentController.Instance.SetCharacterRoom(GetNPC("ScienceTeacher").transform, Room.ScienceClassroom, Room.Upstairs);
        GetNPC("ScienceTeacher").SetCameraTarget();
        GetNPC("ScienceTeacher").StartWaitToInteract(1f, 100);
    }

    void SetTeacherBathroomScene() {
        // Stages the bathroom: Buggs is placed facing right and angry, the teacher turns and plays
        // Pickup, the knife object is switched on, and the teacher's conversation 20 is queued for
        // when the bathroom starts.
        EnvironmentController.Instance.SetCharacterRoom(GetNPC("Buggs").transform, Room.BathroomGirl, new Vector3(0.677f, -0.602f));
        GetNPC("Buggs").SetDirection(true);
        GetNPC("Buggs").SetFacialExpression(FacialExpression.Angry);
        GetNPC("Teacher").SetDirection(false);
        GetNPC("Teacher").SetAnimatorTrigger("Pickup");
        GameObject.Find("BuggsKnife").GetComponent<ObjectInteractable>().SetObjectStatus(true);
        EnvironmentController.Instance.GetRoomEventManager(Room.BathroomGirl).AddStartAction(() => {GetNPC("Teacher").Interact(20);});
        GetNPC("Teacher").dontTurnAround = true;
        GetNPC("Teacher").SetFacialExpression(FacialExpression.Snap1, "Snap1");
        // Lily goes back to following the player, and the kill trigger collider is enabled last,
        // after the staging is done.
        StartFollowingPlayer();
        GameObject.Find("TeacherKillTrigger").GetComponent<BoxCollider2D>().enabled = true;
    }

    public override void ActionInterrupt() {
        // Uses conversation 2 anywhere but the girl bathroom and 21 inside it.
        if (EnvironmentController.currentRoom != Room.BathroomGirl) {Interact(2);} else {Interact(21);}
    }

    void SetUpCreatureScene() {
        // Lays Lily down bloody and squirming with the blood puddle shown, and places the creature
        // just left of her playing its eating animation.
        SetFacialExpression(FacialExpression.Bloody);
        SetAnimatorTrigger("FallDown");
        SetAnimatorBool("Squirm", true);
        SetDirection(true);
        SetPosition(new Vector3(1.042f, -0.697f));
        GameObject.Find("LilyLargeBloodPuddle").GetComponent<SpriteRenderer>().enabled = true;
        CreatureBehavior creature = FindObjectOfType<CreatureBehavior>();
        creature.SetDirection(true);
        creature.SetAnimatorTrigger("Eating");
        creature.SetPosition(new Vector3(0.843f, -0.617f));
    }

    void CallDeathLily() {
        UI.CallLilyDeath(28);
    }

    void BeastRoar() {
        player.SetPlayerState(PlayerState.AnimState);
        AudioController.instance.PlaySound("BeastRoar");
        FindObjectOfType<CameraController>().CameraShake(2f);
        StartWaitToInteract(3f, 18);
    }

    void RaiseBeast() {
        player.SetPlayerState(PlayerState.AnimState);
        StartCoroutine(WaitRiseBeast());
    }

    IEnumerator WaitRiseBeast() {
        // The camera is retargeted to the acid explosion at once, and the beast rises 1 s later.
        FindObjectOfType<CameraController>().SetTargetNPC(GameObject.Find("AcidExplosion").transform);
        yield return new WaitForSeconds(1f);
        FindObjectOfType<BeastBehavior>().BeastRise();
    }

    void CreatureInhale1() {
        player.SetPlayerState(PlayerState.AnimState);
        FindObjectOfType<BeastBehavior>().Inhale();
        // Creates a showdown save right after the inhale starts.
        EnvironmentController.Instance.CreateShowdownSave();
    }

    void NuggetStepOut() {
        // Nugget's sprite order is raised to 9 before his walk. When he arrives, Lily walks toward
        // x = -0.3 over 1 s while conversation 52 starts straight away without waiting for her
        // walk to end.
        GetNPC("Nugget").SetSpriteOrder(9);
        player.SetPlayerState(PlayerState.AnimState);
        GetNPC("Nugget").WalkStraightLine(new Vector3(-1.276f, -0.58f), 2f, () => {
            WalkStraightLine(new Vector3(-0.3f, -0.583f), 1f);
            Interact(52);
        });
    }

    void NuggetJumpOut() {
        player.SetPlayerState(PlayerState.AnimState);
        GetNPC("Nugget").SetAnimatorTrigger("SingleJump");
        GetNPC("Nugget").WalkStraightLine(new Vector3(-0.56f, -0.58f), 0.5f, () => {
            // The beast sinks when Nugget's jump ends, and Nugget's conversation 2 starts 3 s
            // later.
            FindObjectOfType<BeastBehavior>().BeastSink();
            GetNPC("Nugget").StartWaitToInteract(3f, 2);
        });
    }

    void GetOffBox() {
        GetNPC("Billy").SetAnimatorTrigger("SingleJump");
        GetNPC("Billy").WalkStraightLine(new Vector3(0.395f, -0.887f), 0.5f, () => {
            // Billy's sprite order drops to 0 once he lands.
            GetNPC("Billy").SetSpriteOrder(0);
        });
    }

    void EndLair() {
        EnvironmentController.Instance.FadeOutScene(TimeOfDay.EndTime);
        AudioController.instance.ChangeMusic(AudioController.instance.mainTheme, true);
    }

    void GetSuckedIn() {
        // Sets up the pull the same way for Lily, Billy and the player: movement override, sprite
        // masks, sort order 9, hidden shadow, Flail animation, a move toward x = -4, and a 0.25 s
        // linear rotation to -90 degrees.
        ClearCameraTarget();
        player.SetPlayerState(PlayerState.AnimState);
        FindObjectOfType<BeastBehavior>().SetAnimatorTrigger("StartInhale");
        GameObject.Find("Particle Inhale").GetComponent<ParticleSystem>().Play();
        AudioController.instance.PlaySound("BeastSuck");
        overrideMovementCode = true;
        EnableSpriteMasks();
        SetSpriteOrder(9);
        HideShadow();
        SetAnimatorBool("Flail", true);
        // Lily is pulled over 2 s, Billy over 2.5 s, and the player, moved by a tween, over 3 s.
        WalkStraightLine(new Vector3(-4f, -0.34f), 2f);
        transform.DOLocalRotate(new Vector3(0f, 0f, -90f), 0.25f).SetEase(Ease.Linear);

        NPCBehavior billy = GetNPC("Billy");
        billy.overrideMovementCode = true;
        billy.EnableSpriteMasks();
        billy.SetSpriteOrder(9);
        billy.HideShadow();
        billy.SetAnimatorBool("Flail", true);
        billy.WalkStraightLine(new Vector3(-4, 0f), 2.5f);
        billy.transform.DOLocalRotate(new Vector3(0f, 0f, -90f), 0.25f).SetEase(Ease.Linear);
        player.SetOverrideMovement(true);
        player.SetSpriteMasking(true);
        player.SetSpriteLayer(9);
        player.SetShadowEnabled(false);
        player.SetAnimatorBool("Flail", true);
        player.transform.DOLocalMove(new Vector3(-4f, -0.54f), 3f).SetEase(Ease.Linear);
        player.transform.DOLocalRotate(new Vector3(0f, 0f, -90f), 0.25f).SetEase(Ease.Linear);
        // StopInhale is given 4 s, the same delay passed to CallDeath(32, 4f), which is later than
        // all three pulls (at most 3 s).
        FindObjectOfType<BeastBehavior>().SetAnimatorTrigger("StopInhale", 4f);
        UI.CallDeath(32, 4f);
    }

    void AliceLeave() {
        GetNPC("Alice").WalkStraightLine(new Vector3(-0.428f, -1.5f), 3f);
    }
    
    void RonLeave() {
        GetNPC("Ron").WalkStraightLine(new Vector3(-0.428f, -1.5f), 3f);
    }

    void KissNugget() {
        player.SetPlayerState(PlayerState.AnimState);
        // She plays Kiss after reaching the spot, and conversation 7 starts 2 s later.
        WalkStraightLine(new Vector3(0.058f, -0.9f), 1f, () => {
            SetAnimatorTrigger("Kiss");
            StartWaitToInteract(2f, 7);
        });
    }

    void NuggetLeave() {
        player.SetPlayerState(PlayerState.AnimState);
        GetNPC("Nugget").WalkStraightLine(new Vector3(-0.185f, -1.6f), 1f, () => {
            // Conversation 8 starts only after Nugget finishes walking away.
            Interact(8);
        });
    }

    void GetDank() {
        EnvironmentController.Instance.UnlockMonstermon(49);
    }

    void GetGuide() {
        EnvironmentController.Instance.SetUnlockedItem(Item.Deck);
    }

    void FinishGame() {
        WalkStraightLine(new Vector3(0, -1.5f), 2f);
        // Lily, Billy and the player all walk off, but only Billy's arrival opens the end-of-day
        // screen.
        GetNPC("Billy").WalkStraightLine(new Vector3(-0.428f, -1.5f), 2f, () => {
            UI.OpenEndDay();
        });
        player.WalkToPoint(new Vector3(-0.1f, -1.5f), 2f);
    }
  }
}
