/*
 * Description attribute that builds its text on each read from a localization lookup, wrapped in a
 * fixed prefix and postfix.
 */
using Ac.Mui;
using System.ComponentModel;

namespace WelteRex.SplitExtentions.HelperClasses
{
    public class LocalizedAttributeSplitExtensions : DescriptionAttribute
    {
        private string _defaultValue;
        private string _postfix;
        private string _prefix;

        /// <summary>
        /// The key goes to the base class, which stores it as DescriptionValue for the lookup.
        /// </summary>
        public LocalizedAttributeSplitExtensions(string displayNameKey, string defaultValue, string prefix, string postfix) : base(displayNameKey)
        {
            _defaultValue = defaultValue;
            _prefix = prefix;
            _postfix = postfix;
        }

        /// <summary>
        /// Empty prefix and postfix leave the looked-up text unwrapped.
        /// </summary>
        public LocalizedAttributeSplitExtensions(string displayNameKey, string defaultValue)
            : this(displayNameKey, defaultValue, "", "")
        {
        }

        public override string Description => _prefix + Localization.GetString(DescriptionValue, _defaultValue) + _postfix;
    }
}
