/*
 * Runs Jerome, an NPC whose CheckStatus receives the time of day and, based on story flags held by
 * EnvironmentController, places him or queues scene actions. Most other methods grant or use
 * items, unlock content, or drive other NPCs, and they chain walks through completion callbacks. A
 * six-press swing puzzle keeps presses in myAnswers until ResetSwings clears them, and CheckAnswer
 * judges each press as it arrives. A basketball loop has GoGetBall and ThrowBasketball start each
 * other in turn, with no end condition in this code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace KG2 {
  public class Jerome : NPCBehavior {
    /// <summary>
    /// Expected swing order, one entry per press, using the values the swing methods add (BlueSwing
    /// 1, RedSwing 2, YellowSwing 3), so the sequence is yellow, blue, blue, red, blue, red.
    /// </summary>
    int[] answer = new int[]{3, 1, 1, 2, 1, 2};
    /// <summary>
    /// Presses made so far in the current attempt; CheckAnswer only compares the newest entry with
    /// answer at the same index.
    /// </summary>
    List<int> myAnswers = new List<int>();

    override public void CheckStatus(TimeOfDay t) {
        // Checked before the time switch, so once the tissue flag is set he shows a neutral face
        // at every time of day.
        if (EnvironmentController.Instance.ContainsFlag(Flag.JeromeGaveTissue)) {SetFacialExpression(FacialExpression.Neutral);}
        switch (t) {
        case TimeOfDay.MorningTime:
            if (EnvironmentController.Instance.ContainsFlag(Flag.JeromeLookingForLily)) {
                SetCurrentConversation(1);
            }
            break;
        case TimeOfDay.LunchTime:
            if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaCompletedMorningTime)) {
                // Defers StartLunchConversation until the cafeteria starts rather than running it
                // now.
                EnvironmentController.Instance.GetRoomEventManager(Room.Cafeteria).AddStartAction(StartLunchConversation, true);
            }
            break;
        case TimeOfDay.RecessTime:
            if (EnvironmentController.Instance.ContainsFlag(Flag.JeromeHasStudyHall)) {
                // Moves him to the classroom at a fixed spot and turns him with
                // SetDirection(true), but only when the study hall flag is set.
                EnvironmentController.Instance.SetCharacterRoom(transform, Room.DumbClassroom, new Vector3(0.552f, -0.7f));
                SetDirection(true);
            }
            break;
        }
    }

    /// <summary>
    /// Plays three beeps 0.5 s apart, 1.5 s in all, then runs the same explode, lock, shake and
    /// death steps that CheckAnswer uses on a wrong swing.
    /// </summary>
    IEnumerator Beep3Times() {
        for (int i = 0; i < 3; i++) {
            AudioController.instance.PlaySound("Beep");
            yield return new WaitForSeconds(0.5f);
        }
        player.Explode();
        player.SetPlayerState(PlayerState.AnimState);
        FindObjectOfType<CameraController>().CameraShake(0.25f);
        UI.CallDeath(24, 3f);
    }

    void GetBomb() {
        EnvironmentController.Instance.GetItem(Item.JeromeBomb);
    }

    void ExplodePlayer() {
        // Uses up the bomb and locks the player in AnimState before the countdown starts, so the
        // player can't move during the beeps.
        EnvironmentController.Instance.UseItem(Item.JeromeBomb);
        player.SetPlayerState(PlayerState.AnimState);
        StartCoroutine(Beep3Times());
    }
    
    void UseTissue() {
        SetFacialExpression(FacialExpression.Neutral);
        EnvironmentController.Instance.UseItem(Item.Tissue);
    }

    void GiveOzzyOrders() {
        EnvironmentController.Instance.UseItem(Item.OzzyOrders);
        GetNPC("Ozzy").StopFollowingPlayer();
    }

    void StartLunchConversation() {
        player.SetPlayerState(PlayerState.AnimState);
        WalkToPlayer();
        // Jerome and Carla walk at the same time; Interact(10) waits for Carla's arrival, not
        // Jerome's.
        GetNPC("Carla").WalkToPoint(new Vector3(1.469f, -1.127f), 0, () => {Interact(10);});
    }

    void ReturnCarlaToStart() {
        GetNPC("Carla").WalkToPoint(new Vector3(0.765f, -0.55f), 0);
        StartFollowingPlayer();
    }

    public void BlueSwing() {
        GameObject.Find("BlueSwingSprite").GetComponent<Animation>().Play();
        AudioController.instance.PlaySound("Swing");
        // The swing animation and sound play even when the puzzle is off; a press counts toward
        // the answer only while SwingsActive is set.
        if (EnvironmentController.Instance.ContainsFlag(Flag.SwingsActive)) {
            myAnswers.Add(1);
            CheckAnswer();
        } else { AudioController.instance.PlaySound("Failed"); }
    }

    public void RedSwing() {
        GameObject.Find("RedSwingSprite").GetComponent<Animation>().Play();
        AudioController.instance.PlaySound("Swing");
        if (EnvironmentController.Instance.ContainsFlag(Flag.SwingsActive)) {
            myAnswers.Add(2);
            CheckAnswer();
        } else { AudioController.instance.PlaySound("Failed"); }
    }

    public void YellowSwing() {
        GameObject.Find("YellowSwingSprite").GetComponent<Animation>().Play();
        AudioController.instance.PlaySound("Swing");
        if (EnvironmentController.Instance.ContainsFlag(Flag.SwingsActive)) {
            myAnswers.Add(3);
            CheckAnswer();
        } else { AudioController.instance.PlaySound("Failed"); }
    }

    void CheckAnswer() {
        // Count-1 is both the newest press and its slot in answer. Example: Yellow (3) then Red
        // (2): the first check compares 3 with answer[0]=3 and passes, and the second compares 2
        // with answer[1]=1 and kills the player. The list is not cleared here; ResetSwings does
        // that.
        if (myAnswers[myAnswers.Count-1] != answer[myAnswers.Count-1]) {
            player.Explode();
            player.SetPlayerState(PlayerState.AnimState);
            FindObjectOfType<CameraController>().CameraShake(0.25f);
            UI.CallDeath(34, 3f);
        } else {
            // Only six correct presses in a row get here. Removing SwingsActive afterwards makes
            // later swings play the failed sound instead of adding entries.
            if (myAnswers.Count == 6) {
                GameObject.Find("SwingMonstermonCard").GetComponent<ObjectInteractable>().MagicallyAppear();
                SetCurrentConversation(8);
                EnvironmentController.Instance.RemoveFlag(Flag.SwingsActive);
            }
        }
    }

    public void ResetSwings() {
        myAnswers.Clear();
    }

    void UnlockDewdrop() {
        EnvironmentController.Instance.UnlockMonstermon(30);
    }

    public void GetHitByDodgeball() {
        Interact(10);
        SetAnimatorTrigger("IsGettingHit");
    }

    void JeromeWalkOff() {
        player.SetPlayerState(PlayerState.AnimState);
        WalkToPoint(new Vector3(2.2f, -0.52f, 0f), 2f, () => {
            GetNPC("Nugget").Interact(19);
            player.SetDirection(true);
            GetNPC("Nugget").SetDirection(true);
        });
    }

    void JeromeGetBall() {
        GetNPC("Carla").SetAnimatorBool("Pull", false);
        SetAnimatorBool("Pull", false);
        SetAnimatorTrigger("OverrideToIdle");
    }
    
    void CarlaWalkAway() {
        dontTurnAround = false;
        GetNPC("Carla").dontTurnAround = false;
        player.SetPlayerState(PlayerState.AnimState);
        GetNPC("Carla").WalkToPoint(new Vector3(2.2f, -0.8f), 2f, () => {
            Interact(4);
            GetNPC("Carla").SetCurrentConversation(5);
        });
    }

    void GetDabHero() {
        EnvironmentController.Instance.UnlockMonstermon(19);
    }

    void StartJeromeBasketball() {
        // Turns off Jerome's own collider and enables the ball and floor colliders before the
        // fetch-and-throw loop starts.
        SetCollider(false);
        pOverrideCollider = true;
        GameObject.Find("Basketball").GetComponent<CircleCollider2D>().enabled = true;
        GameObject.Find("BasketballFloorMiddle").GetComponent<BoxCollider2D>().enabled = true;
        GoGetBall();
    }

    /// <summary>
    /// Making the ball kinematic with zero velocity keeps it still, so the position read below is
    /// still where it lies when Jerome reaches it.
    /// </summary>
    public void GoGetBall() {
        GameObject ball = GameObject.Find("Basketball");
        ball.GetComponent<DepthPositioner>().overrideDepth = false;
        Rigidbody2D mBasketballRigidbody = ball.GetComponent<Rigidbody2D>();
        mBasketballRigidbody.bodyType = RigidbodyType2D.Kinematic;
        mBasketballRigidbody.velocity = Vector2.zero;
        mBasketballRigidbody.angularVelocity = 0;
        // Nested callbacks: walk to within 0.1 of the ball, pick it up, walk to the throw spot,
        // face left, then throw.
        WalkNearPoint(ball.transform.localPosition, 0.1f, 0f, () => {
            PickUpItem(ball, () => {
                WalkToPoint(new Vector3(-1.2f, -0.51f, -0.57f), 0f, () => {
                    SetDirection(false);
                    StartCoroutine(ThrowBasketball(ball, mBasketballRigidbody));
                });
            });
        });
    }

    IEnumerator ThrowBasketball(GameObject b, Rigidbody2D r) {
        yield return new WaitForSeconds(1f);
        pAnimator.SetBool("IsPunching", true);
        // Polls every frame until the animation events report that the ball has been let go, so
        // the physics throw starts at the release.
        while (pAnimationEvents.HoldingItem()) {
            yield return null;
        }
        pAnimator.SetBool("IsPunching", false);
        Vector3 temp = b.transform.localPosition; temp.z = -1.6f;
        b.transform.localPosition = temp;
        r.bodyType = RigidbodyType2D.Dynamic;
        // Integer Random.Range excludes its upper bound, so the force is x in -60..-41 and y in
        // 210..229, a leftward, upward throw that differs on each throw.
        r.AddForce(new Vector2((float)Random.Range(-60, -40), (float)Random.Range(210, 230)));
        yield return new WaitForSeconds(5f);
        // After 5 s it also waits until the current room is the gym, so the next fetch only starts
        // there; GoGetBall then restarts the cycle.
        while (EnvironmentController.currentRoom != Room.Gym) {
            yield return null;
        }
        GoGetBall();
    }

    void GetTeacherStick() {
        EnvironmentController.Instance.GetItem(Item.TeacherStick);
        EnvironmentController.Instance.UnlockFullOutfit(11);
        // Besides granting the stick and outfit 11, as UnlockJeromeOutfit also does, this hides
        // the stick sprite in the scene.
        GameObject.Find("JeromeStick").GetComponent<SpriteRenderer>().enabled = false;
    }

    void UnlockJeromeOutfit() {
        EnvironmentController.Instance.UnlockFullOutfit(11);
    }

    public override void ActionInterrupt() {
        // Flags are checked in order: CarlaStartedFoodFight wins over CarlaFoodFight, and 298 is
        // used when neither is set.
        if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaStartedFoodFight)) {Interact(300);}
        else if (EnvironmentController.Instance.ContainsFlag(Flag.CarlaFoodFight)) {Interact(299);}
        else {Interact(298);}
    }
  }
}
