/*
 * Asset holding a SystemLanguage paired with a string; the empty nested subclass gives Unity a
 * concrete type it can serialize in place of the generic pair.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageScriptableObject : ScriptableObject
{

    [SerializeField]
    public LanguageFile languageFile;

    [Serializable]
    public class LanguageFile : Pair<SystemLanguage, string>
    {
    }
}
