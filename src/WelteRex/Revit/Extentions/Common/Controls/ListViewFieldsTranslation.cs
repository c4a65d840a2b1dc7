/*
 * Maps a property group name to a display label: in English the name is returned unchanged,
 * otherwise three known group names are looked up by resource key.
 */
using Ac.Mui;
using System;
using System.Text;

namespace WelteRex.Revit.Extentions.Common.Controls
{
    public class ListViewFieldsTranslation
    {
        public static string TranslateGroupField(String value)
        {
            if (Localization.Language == "en")
                return value;
            if (value == "Identity Data")
                return Localization.GetString("labelIdentityData", "Identity Data.");
            if (value == "Other")
                return Localization.GetString("labelOther", "Other.");
            if (value == "Graphics")
                return Localization.GetString("labelGraphics", "Graphics.");
            // Any other group name passes through untranslated.
            return value;
        }
    }
}
