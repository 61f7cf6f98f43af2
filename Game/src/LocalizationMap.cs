/*
 * ScriptableObject holding parallel lists: keys, language codes, and per language one value list,
 * stored at the same index as that language's code. An unknown language code falls back to the
 * first value list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationMap : ScriptableObject
{
    public List<string> keys;
    public List<string> languages;
    public List<ListWrapper> values;

    public List<string> LanguageValuesList(string languageKey){
        int index = languages.IndexOf(languageKey);

        if(index != -1)
            return values[index].list;

        return values[0].list;     
    }
}
