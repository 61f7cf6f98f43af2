using System;
using System.Collections.Generic;

/// <summary>
/// A list of strings in a class of its own, so a list of lists can be serialized (Unity does not
/// serialize nested lists directly).
/// </summary>
[Serializable]
public class ListWrapper {
    public List<string> list;
}
