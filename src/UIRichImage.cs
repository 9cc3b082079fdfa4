/*
 * Image whose sprite is chosen by name from a UIAtlas; setting either the atlas or the name looks
 * the sprite up in the atlas's spriteDic.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class UIRichImage : Image
{
    [HideInInspector, SerializeField]
    UIAtlas _atlas;

    [HideInInspector, SerializeField]
    string _spriteName = string.Empty;

    public UIAtlas atlas {
        get {
            return _atlas;
        }
        set {
            // Null assignments are ignored, so the current atlas is kept.
            if (value != null) {
                _atlas = value;
                refresh();
            }
        }
    }

    public string spriteName {
        get {
            return _spriteName;
        }
        set {
            if (_spriteName != value) {
                _spriteName = value;
                refresh();
            }
        }
    }

    void refresh() {
        if (_atlas != null) {
            if (_atlas.spriteDic.ContainsKey(spriteName)) {
                sprite = _atlas.spriteDic[spriteName];
            } else {
                // An unknown name falls back to the atlas's default name, and assigning it runs
                // refresh again through the setter.
                spriteName = _atlas.defaultSpriteName;
            }
        } else {
            Debug.LogError("atlas is null!!");
        }
    }
}
