/*
 * Looks up a text of the Strings table by numeric id or by reference name and returns its Chinese
 * or English entry, chosen from the system language on each call. A missing row or a null entry
 * gives an empty string.
 */
using UnityEngine;
using StaticData.Data;

namespace StaticData
{
    /// <summary>
    /// Texts of the Strings table: mStrings[0] is Chinese, mStrings[1] English.
    /// </summary>
    public class StringMgr
    {
        public static bool IsChinese
        {
            get
            {
                SystemLanguage lang = Application.systemLanguage;
                return lang == SystemLanguage.Chinese || lang == SystemLanguage.ChineseSimplified || lang == SystemLanguage.ChineseTraditional;
            }
        }

        public static string Get(ushort id)
        {
            StringsData data;
            if (!StaticDataMgr.mInstance.mStringsDataMap.TryGetValue(id, out data)) {
                return string.Empty;
            }
            return GetText(data);
        }

        public static string Get(string refName)
        {
            // Scans every row, and if several rows share the name, the first one the map
            // enumerates wins.
            foreach (StringsData data in StaticDataMgr.mInstance.mStringsDataMap.Values) {
                if (data.mRefName == refName) {
                    return GetText(data);
                }
            }
            return string.Empty;
        }

        private static string GetText(StringsData data)
        {
            return data.mStrings[IsChinese ? 0 : 1] ?? string.Empty;
        }
    }
}
