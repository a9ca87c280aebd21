/*
 * Keeps an orthographic camera following a target transform and clamps its position to a rectangle
 * read from a room's "CameraBounds" children. RefreshScreen must run after each room change to
 * recompute that rectangle and snap the camera into it. After that, LateUpdate eases toward the
 * clamped target every frame unless overrideCamera is set. The shake and pan methods set
 * overrideCamera so that DOTween can move the transform without the follow code pulling it back.
 */
using DG.Tweening;
using UnityEngine;

namespace KG2
{
    public class CameraController : MonoBehaviour
    {
        public bool overrideCamera;
        float inventoryHeight = 1080f / 4050f;
        Transform mTarget;
        Transform mNPC;
        private float mMinX;
        private float mMaxX;
        private float mMinY;
        private float mMaxY;

        Camera cam;

        private void Start()
        {
            cam = GetComponent<Camera>();
            SetPlayer();
        }

        public void SetPlayer()
        {
            // Finds the scene's PlayerController on every call, so it must be called again after a
            // scene load replaces the player, as WaitForSceneLoad does.
            mTarget = FindObjectOfType<PlayerController>().transform;
        }

        public void SetTargetNPC(Transform t)
        {
            mTarget = t;
        }

        public void ClearTarget()
        {
            SetPlayer();
        }

        public void RefreshScreen(Transform r)
        {
            float aspect = cam.aspect;
            // Displays wider than 2:1 turn on the UI's Aspect219 object and are clamped as if
            // 16:9. For example, a 2.33 display still gets horizontal limits computed from 1.78.
            if(aspect > 2f)
            {
                FindObjectOfType<UIController>().Aspect219.SetActive(true);
                aspect = 16f/9f;
            }

            inventoryHeight = (cam.orthographicSize / 9f) * cam.aspect;


            Transform bounds = r.Find("CameraBounds").transform;
            float x = bounds.position.x;
            float y = bounds.position.y;

            if (bounds)
            {
                // Child 0 is the left edge. Adding half the view width (aspect times
                // orthographicSize) gives the leftmost camera centre, and the right limit mirrors
                // it around the bounds' local origin before both get the bounds' world x. Example:
                // child 0 at -20, size 5 and aspect 16/9 give -11.1 and 11.1 before the shift.
                mMinX = bounds.GetChild(0).localPosition.x + ((aspect) * cam.orthographicSize);
                mMaxX = -mMinX;
                mMinX += x;
                mMaxX += x;
                // Child 2 gives the top edge and child 3 the bottom. The lowest centre is also
                // raised by inventoryHeight.
                mMaxY = bounds.GetChild(2).localPosition.y - cam.orthographicSize + y;
                mMinY = bounds.GetChild(3).localPosition.y + cam.orthographicSize - (inventoryHeight) + y;
            }
            // Snaps straight to the clamped target, so a new room does not lerp over from the old
            // room's position.
            transform.position = new Vector3(Mathf.Clamp(mTarget.position.x, mMinX, mMaxX), Mathf.Clamp(mTarget.position.y, mMinY, mMaxY), -30f);
        }

        private void LateUpdate()
        {
            if (!overrideCamera)
            {
                // Covers 20% of the remaining distance each frame, so the camera eases in rather
                // than jumping. Z stays fixed at -30.
                transform.position = (Vector3.Lerp(transform.position, new Vector3(Mathf.Clamp(mTarget.position.x, mMinX, mMaxX), Mathf.Clamp(mTarget.position.y, mMinY, mMaxY), -30f), .2f));
            }
        }

        public void CameraShake()
        {
            overrideCamera = true;
            // The completion callback hands control back to LateUpdate once the two-second shake
            // ends.
            transform.DOShakePosition(2f, .5f).OnComplete(() =>
            {
               overrideCamera = false;
            });
        }

        public void CameraShake(float duration)
        {
            overrideCamera = true;
            transform.DOShakePosition(duration, .05f).OnComplete(() =>
            {
                overrideCamera = false;
            });
        }

        public void CameraShake(float d, bool x)
        {
            // Leaves overrideCamera alone, so this shake runs while LateUpdate keeps lerping.
            transform.DOShakePosition(d, .5f);
        }

        public float GetMaxX()
        {
            return mMaxX;
        }
        public float GetMinX()
        {
            return mMinX;
        }

        public void SlowPanRight()
        {
            overrideCamera = true;
            // Following stays off after this five-second move until something resets
            // overrideCamera, as WaitForSceneLoad does.
            transform.DOMove(new Vector3(mMaxX, mMinY, -10f), 5f,false);
        }
    }
}
