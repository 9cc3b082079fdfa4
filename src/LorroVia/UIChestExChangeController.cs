/*
 * Animates five UI elements for a chest shuffle that Lua drives through SetElement, StartMove,
 * GetTarget and ExChange. StartMove runs MoveTogether, which gathers every element except index 2
 * to the centre, shakes them all and then clears the moving flags. During that time ExChange can
 * swap two idle elements. Update watches the shared moving flags: when none is set in phase 1 it
 * starts MoveBack and enters phase 2, and when that finishes it sets phase 3.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SLua;

using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spark;

using DG.Tweening;

namespace LorroVia
{
    [CustomLuaClass]
    public class UIChestExChangeController : MonoBehaviour
    {
        public bool fastMove;
        public float fastStartTime;
        public int phase;


        private float phaseTime;
        private float lastProcess;

        /// <summary>
        /// Fixed at five slots; index 2 stays in place while the others gather and return.
        /// </summary>
        public Transform[] elements = new Transform[5];

        private Vector3[] origPos = new Vector3[5];

        /// <summary>
        /// One flag per element, set while a tween owns it; Update and GetTarget read these flags.
        /// </summary>
        private bool[] moving = new bool[5];

        private System.Random rnd = new System.Random();

        public float totalTime = 3f;
        public float exchangeTime = 0.4f;

        public float baseExchangeTime = 0.3f;
        public float intervalTime = 0.2f;
        public float fastDuration = 0.8f;

        public float phase1Time = 1f;
        public float phase2Time = 1f;

        public void StartMove() {
            StartCoroutine(MoveTogether(phase1Time));

            phase = 1;
            phaseTime = Time.time;
        }

        public void SetElement(LuaTable elementTransform) {
            int index = 0;
            // Fills slots in the table's iteration order; more than five entries overflow the
            // array.
            foreach (LuaTable.TablePair p in elementTransform) {
                Transform tr = p.value as Transform;
                elements[index] = tr;
                index++;
            }
            // Every slot must hold a transform by this point, because each position is read here
            // to record the return target used by MoveBack.
            for (int i = 0; i < elements.Length; i++) {
                origPos[i] = elements[i].localPosition;
            }
        }

        public void ExChange(int index1, int index2, float during) {
            // GetTarget returns a -1 pair when fewer than two elements are idle, so such a call is
            // ignored.
            if (index1 < 0 || index2 < 0) {
                return;
            }
            Transform first = elements[index1];
            Transform last = elements[index2];

            // Each element tweens to the other's current local position, and each flag clears only
            // when its own tween completes.
            Vector3 lastWorldPos = first.localPosition;
            Vector3 firstWorldPos = last.localPosition; 

            moving[index1] = true;
            moving[index2] = true;

            first.DOLocalMove(firstWorldPos, during)
                .OnComplete(() => {
                    moving[index1] = false;
                });

            last.DOLocalMove(lastWorldPos, during)
                .OnComplete(() => {
                    moving[index2] = false;
                });
        }

        public IEnumerator MoveTogether(float during) {
            for (int i = 0; i < 5; i++) {
                if (i == 2) {
                    continue;
                }
                moving[i] = true;
                Transform pos = elements[i];

                pos.DOLocalMove(Vector3.zero, during)
                    .SetEase(Ease.InBack);
            }

            yield return new WaitForSeconds(during + 0.2f);

            float shakeTime = 1f;
            for (int i = 0; i < 5; i++) {
                elements[i].DOShakeRotation(shakeTime, new Vector3(0, 0, 90), 40);
            }

            yield return new WaitForSeconds(shakeTime);

            // Snaps world rotation back to zero once the shake time has elapsed.
            for (int i = 0; i < 5; i++) {
                elements[i].eulerAngles = Vector3.zero;
            }

            yield return new WaitForSeconds(0.2f);

            for (int i = 0; i < 5; i++) {
                moving[i] = false;
            }
        }

        public IEnumerator MoveBack(float during) {
            for (int i = 0; i < elements.Length; i++) {
                if (i == 2) {
                    continue;
                }
                moving[i] = true;
                Transform pos = elements[i];

                pos.DOLocalMove(origPos[i], during)
                    .SetEase(Ease.OutBack);
            }

            yield return new WaitForSeconds(during);

            // Clears all five flags after the fixed wait rather than on tween completion.
            for (int i = 0; i < 5; i++) {
                moving[i] = false;
            }
        }

        private bool IsMoving() {
            bool ret = false;
            for (int i = 0; i < moving.Length; i++) {
                if (moving[i]) {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Picks two distinct random idle indices, because the first pick is removed before the
        /// second draw. With fewer than two idle elements, both entries stay -1.
        /// </summary>
        public int[] GetTarget() {
            int[] ret = new int[2];
            ret[0] = ret[1] = -1;
            List<int> can = new List<int>();
            for (int i = 0; i < moving.Length; i++) {
                if (!moving[i]) {
                    can.Add(i);
                }
            }
            if (can.Count > 1) {
                int id = rnd.Next(can.Count);
                ret[0] = can[id];
                can.RemoveAt(id);

                id = rnd.Next(can.Count);
                ret[1] = can[id];
            }
            return ret;
        }

        public void SetFastMove(float duration) {
            // Accepted only once, only in phase 1, and only when the time left in the phase covers
            // the duration. For example, totalTime 3 with 1.5 s elapsed leaves 1.5, which is
            // enough for 0.8. The method only records the values.
            if (phase == 1 && fastMove == false && totalTime - (Time.time - phaseTime) >= duration) {
                fastMove = true;
                fastDuration = duration;
                fastStartTime = Time.time;
            }
        }

        private void Update() {
            // Phase 1 ends only after MoveTogether's final flag reset, and only when no ExChange
            // tween is still running.
            if (phase == 1) {
                if (!IsMoving()) {
                    StartCoroutine(MoveBack(phase2Time));
                    phase = 2;
                }
            } else if (phase == 2) {
                if (!IsMoving()) {
                    phase = 3;
                }
            }
        }
    }
}
