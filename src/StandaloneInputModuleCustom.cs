using UnityEngine.EventSystems;

/// <summary>
/// The UI's input module, opening its last pointer data to the code that asks what a press hit.
/// </summary>
public class StandaloneInputModuleCustom : StandaloneInputModule
{
    /// <summary>
    /// The data of the pointer's last frame (-1: the mouse), or null before it acted.
    /// </summary>
    public PointerEventData GetLastPointerEventDataPublic(int id)
    {
        return GetLastPointerEventData(id);
    }
}
