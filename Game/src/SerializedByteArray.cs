using UnityEngine;

/// <summary>
/// A byte table kept as an asset: the AI answer tables, the gender map and the zoom map.
/// </summary>
public class SerializedByteArray : ScriptableObject {
    public byte[] aiValues;
}
