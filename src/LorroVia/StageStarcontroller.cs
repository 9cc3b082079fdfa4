/*
 * Plays a star reveal. SetStar starts a coroutine that waits half a second and then spawns one
 * star effect per earned star every 0.4 seconds. Each star appears at its matching position,
 * mapped from the Canvas camera's view into this object's camera, with its own scale and a sound.
 */
using UnityEngine;
using System.Collections;
using SLua;

namespace LorroVia
{
    [CustomLuaClass]
    public class StageStarcontroller : MonoBehaviour
    {
        private Canvas canvas;
        private float firstWaitTime = 0.5f;
        private float intervalWaitTime = 0.4f;
        private float[] scales = new float[] { 0.88f, 1f, 0.88f };

        private void Awake()
        {
            // Requires a scene object named Canvas with a Canvas component; its camera is used to
            // map positions.
            canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        }

        public void SetStar(int starCount, Vector3 pos1, Vector3 pos2, Vector3 pos3)
        {
            var pos = new Vector3[] { pos1, pos2, pos3 };
            StartCoroutine(ShowStar(starCount, pos));
        }

        Vector3 GetStarWorldPos(Vector3 screenWorldPos)
        {
            // Viewport coordinates keep the same relative screen spot across both cameras; the
            // caller then replaces the z depth with -5.
            Vector3 viewPortPos = canvas.camera.WorldToViewportPoint(screenWorldPos);
            return this.camera.ViewportToWorldPoint(viewPortPos);
        }

        IEnumerator ShowStar(int starCount, Vector3[] positions)
        {
            string[] prefabNames = new string[] { "pet_tanchishe_1", "pet_tanchishe_2", "pet_tanchishe_3" };
            yield return new WaitForSeconds(firstWaitTime);
            // starCount should be at most three, matching the three prefab names, positions and
            // scales.
            for (int i = 0; i < starCount; i++)
            {
                var go = GameObjectControl.Instant(
                    Spark.Assets.Load<Object>("Prefabs/Effect/ui_effect/system_effect/" + prefabNames[i]));
                go.transform.SetParent(transform);
                var pos = GetStarWorldPos(positions[i]);
                pos.z = -5;
                go.transform.position = pos;
                go.transform.localScale = Vector3.one * scales[i];
                Util.PlaySound("Audio/Interface/ui_star");
                yield return new WaitForSeconds(intervalWaitTime);
            }
        }
    }
}
