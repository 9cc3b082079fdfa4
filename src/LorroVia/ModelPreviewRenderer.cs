/*
 * Shows a 3D entity inside a UI RawImage by rendering it offscreen. Begin attaches the component
 * and stores the offsets and orthographic size. Start then reads those values to build a render
 * texture the size of the RectTransform, plus a standalone orthographic camera that draws into it.
 * SetData swaps the displayed entity and places it at the negated offset. The enable, disable and
 * destroy hooks keep the camera and model in step with the component.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SLua;

namespace LorroVia
{
    [CustomLuaClass]
    public class ModelPreviewRenderer : MonoBehaviour
    {
        public float offestX = 0;

        public float offestY = 0;
        private Camera gameCamera;
        private RawImage mImage;

        private RenderTexture texture;
        private EntityRender render;

        public float size = 5;

        /// <summary>
        /// The fields are set right after AddComponent, which is before Start runs, so Start sees
        /// these values rather than the defaults.
        /// </summary>
        public static ModelPreviewRenderer Begin(GameObject go, float offestX = 0, float offestY = 0, float size = 5)
        {
            ModelPreviewRenderer item = go.AddComponent<ModelPreviewRenderer>();
            item.offestX = offestX;
            item.offestY = offestY;
            item.size = size;
            return item;
        }
        void Start()
        {
            Vector2 size = gameObject.GetComponent<RectTransform>().sizeDelta;
            // A sizeDelta of 200 by 300 gives a 200x300 texture with a 24-bit depth buffer; the
            // int casts truncate fractional sizes.
            texture = new RenderTexture((int)size.x, (int)size.y, 24);
            mImage = gameObject.GetComponent<RawImage>();
            mImage.texture = texture;
            GameObject item = new GameObject("ModelPreviewCamera");
            item.transform.localPosition = new Vector3(offestX, offestY, 50);
            gameCamera = item.AddComponent<Camera>();
            gameCamera.enabled = false;
            gameCamera.backgroundColor = Color.clear;
            // Mask value 1 is bit 0, so only objects on layer 0 are drawn into the texture.
            gameCamera.cullingMask = 1;
            gameCamera.clearFlags = CameraClearFlags.SolidColor;
            gameCamera.orthographic = true;
            gameCamera.orthographicSize = this.size;
            gameCamera.nearClipPlane = -100;
            gameCamera.farClipPlane = 100;
            gameCamera.targetTexture = texture;
            gameCamera.enabled = true;
        }

        public void SetData(string id, string fileName)
        {
            // Any previous model is destroyed first, even when the call then returns without
            // showing anything.
            if (render != null)
            {
                UnityEngine.Object.Destroy(render.gameObject);
            }
            if (XMLStaticData.GetEntity(id) == null && string.IsNullOrEmpty(fileName))
            {
                return;
            }
            // The optional data file is resolved before the entity is looked up again below.
            if (!string.IsNullOrEmpty(fileName))
            {
                XMLDataLoader mLoader = new XMLDataLoader();
                List<string> path = new List<string>();
                path.Add(fileName);
                mLoader.Resolve(path);
            }
            // The entity is queried again here so the result reflects the resolve step; if it is
            // still unknown, no model is shown.
            EntityData mData = XMLStaticData.GetEntity(id);
            if (mData != null)
            {
                UnityEngine.Object p = GameAssetManager.Load(mData.visualizer_id);
                EntityRender mRender = GameObjectControl.Instant(p).AddComponent<EntityRender>();
                mRender.transform.localPosition = new Vector3(-offestX, -offestY, 0);
                mRender.transform.localScale = Vector3.one * mData.scale;
                mRender.CreateParts(mData.parts, -mData.z_order, false);
                render = mRender;
            }
        }

        private void OnEnable()
        {
            // OnEnable can run before Start on first activation, when the camera does not exist
            // yet, hence the null checks.
            if (gameCamera != null)
            {
                gameCamera.enabled = true;
            }
            if (render != null)
            {
                render.gameObject.SetActive(true);
            }
        }
        private void OnDisable()
        {
            if (gameCamera != null)
            {
                gameCamera.enabled = false;
            }
            if (render != null)
            {
                render.gameObject.SetActive(false);
            }
        }
        void OnDestroy()
        {
            // The camera object has no parent here and the texture is a separate asset, so both
            // are destroyed explicitly.
            if (gameCamera != null)
            {
                GameObject.Destroy(gameCamera.gameObject);
            }
            if (render != null)
            {
                GameObject.Destroy(render.gameObject);
            }
            if (texture != null)
            {
                GameObject.Destroy(texture);
            }
        }
    }

}
