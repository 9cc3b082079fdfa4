using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SLua;
using Spine.Unity;

namespace LorroVia
{
    /// <summary>
    /// Shows effects in this object's RawImage through a private orthographic camera, as
    /// ModelPreviewRenderer does for a model. The effects are children of the camera, which is not
    /// a child of this object, so OnDestroy has to release them.
    /// </summary>
    [CustomLuaClass]
    public class EffectPreviewRenderer : MonoBehaviour
    {
        public float offestX = 0;

        public float offestY = 0;

        public float size = 5;

        public float interval = 0;

        public float delay = 0;

        public List<string> effectIDs = new List<string>();

        public List<string> effectSounds = new List<string>();

        public List<Vector3> effectPos = new List<Vector3>();

        public string soundTrack;

        // StartEffect keeps the effects already shown and adds the new ones after them.
        public bool additional = false;

        // Whether the effects are shown; Update keeps them active or inactive to match.
        public bool activiated = false;

        // Destroying the preview also unloads the assets nothing uses any more.
        public bool clearMem = false;

        private Camera gameCamera;
        private RawImage mImage;
        private RenderTexture texture;
        private List<GameObject> effects = new List<GameObject>();

        public static EffectPreviewRenderer Begin(GameObject go, float offestX, float offestY, float size, float interval, float delay)
        {
            EffectPreviewRenderer item = go.AddComponent<EffectPreviewRenderer>();
            item.offestX = offestX;
            item.offestY = offestY;
            item.size = size;
            item.interval = interval;
            item.delay = delay;
            return item;
        }

        void Start()
        {
            PreviewCamera();
        }

        /// <summary>
        /// Built on first use, so StartEffect called in the frame of Begin, before Start, already
        /// has a camera to put the effects under.
        /// </summary>
        private Camera PreviewCamera()
        {
            if (gameCamera == null)
            {
                Vector2 size = gameObject.GetComponent<RectTransform>().sizeDelta;
                texture = new RenderTexture((int)size.x, (int)size.y, 24);
                mImage = gameObject.GetComponent<RawImage>();
                mImage.texture = texture;
                GameObject item = new GameObject("EffectPreviewCamera");
                item.transform.localPosition = new Vector3(offestX, offestY, 50);
                gameCamera = item.AddComponent<Camera>();
                gameCamera.backgroundColor = Color.clear;
                gameCamera.cullingMask = 1;
                gameCamera.clearFlags = CameraClearFlags.SolidColor;
                gameCamera.orthographic = true;
                gameCamera.orthographicSize = this.size;
                gameCamera.nearClipPlane = -100;
                gameCamera.farClipPlane = 100;
                gameCamera.targetTexture = texture;
            }
            return gameCamera;
        }

        public void SetSize(float size)
        {
            this.size = size;
            if (gameCamera != null)
            {
                gameCamera.orthographicSize = size;
            }
        }

        public void SetEffect(string id, Vector3 pos, string sound)
        {
            effectIDs = new List<string> { id };
            effectPos = new List<Vector3> { pos };
            effectSounds = new List<string> { sound };
        }

        public void SetEffectIDs(LuaTable ids)
        {
            effectIDs = Strings(ids);
        }

        public void SetEffectSounds(LuaTable sounds)
        {
            effectSounds = Strings(sounds);
        }

        public void SetEffectPos(LuaTable positions)
        {
            effectPos = new List<Vector3>();
            foreach (LuaTable.TablePair pair in positions)
            {
                effectPos.Add((Vector3)pair.value);
            }
        }

        public void AddEffectPos(Vector3 pos)
        {
            effectPos.Add(pos);
        }

        private static List<string> Strings(LuaTable table)
        {
            List<string> list = new List<string>();
            foreach (LuaTable.TablePair pair in table)
            {
                list.Add(pair.value.ToString());
            }
            return list;
        }

        /// <summary>
        /// Shows the effects one by one, the first after delay and each next after interval; an
        /// effect without a position sits at the camera's centre.
        /// </summary>
        public void StartEffect()
        {
            if (!additional)
            {
                StopAllCoroutines();
                Clear();
            }
            activiated = true;
            StartCoroutine(Play(PreviewCamera().transform, new List<string>(effectIDs), new List<Vector3>(effectPos), new List<string>(effectSounds)));
        }

        private IEnumerator Play(Transform parent, List<string> ids, List<Vector3> positions, List<string> sounds)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            if (!string.IsNullOrEmpty(soundTrack))
            {
                Util.PlaySound(soundTrack);
            }
            for (int i = 0; i < ids.Count; i++)
            {
                if (i > 0 && interval > 0)
                {
                    yield return new WaitForSeconds(interval);
                }
                GameObject effect = GameObjectControl.Instant(Spark.Assets.Load(Util.GetVid(ids[i])));
                if (effect != null)
                {
                    effect.transform.SetParent(parent, false);
                    effect.transform.localPosition = i < positions.Count ? positions[i] : Vector3.zero;
                    // The camera renders layer 0 only.
                    Util.SetLayerAll(effect.transform, 0);
                    effect.SetActive(activiated);
                    effects.Add(effect);
                }
                if (i < sounds.Count && !string.IsNullOrEmpty(sounds[i]))
                {
                    Util.PlaySound(sounds[i]);
                }
            }
        }

        public Transform[] GetEffectTransforms()
        {
            effects.RemoveAll(effect => effect == null);
            return effects.ConvertAll(effect => effect.transform).ToArray();
        }

        /// <summary>
        /// Loops the named animation on the index-th effect shown; an effect not shown yet, or
        /// without that animation, is left alone.
        /// </summary>
        public void SetAnimation(int index, string name)
        {
            SkeletonAnimation anim = Skeleton(index);
            if (anim != null && anim.skeleton.Data.FindAnimation(name) != null)
            {
                anim.state.SetAnimation(0, name, true);
            }
        }

        public void StopAnimation(int index)
        {
            SkeletonAnimation anim = Skeleton(index);
            if (anim != null)
            {
                anim.state.ClearTracks();
            }
        }

        private SkeletonAnimation Skeleton(int index)
        {
            if (index < 0 || index >= effects.Count || effects[index] == null)
            {
                return null;
            }
            SkeletonAnimation anim = effects[index].GetComponentInChildren<SkeletonAnimation>(true);
            return anim != null && anim.state != null ? anim : null;
        }

        private void Clear()
        {
            foreach (GameObject effect in effects)
            {
                if (effect != null)
                {
                    Destroy(effect);
                }
            }
            effects.Clear();
        }

        void Update()
        {
            foreach (GameObject effect in effects)
            {
                if (effect != null && effect.activeSelf != activiated)
                {
                    effect.SetActive(activiated);
                }
            }
        }

        /// <summary>
        /// Disabling hides the camera with the effects under it; nothing is rebuilt.
        /// </summary>
        private void OnEnable()
        {
            if (gameCamera != null)
            {
                gameCamera.gameObject.SetActive(true);
            }
        }

        private void OnDisable()
        {
            if (gameCamera != null)
            {
                gameCamera.gameObject.SetActive(false);
            }
        }

        void OnDestroy()
        {
            if (gameCamera != null)
            {
                Destroy(gameCamera.gameObject);
            }
            if (texture != null)
            {
                Destroy(texture);
            }
            if (clearMem)
            {
                Util.ClearMem();
            }
        }
    }
}
