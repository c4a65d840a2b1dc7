/*
 * Holds one value set at construction and returns it through IArgument<T> without change.
 */
using WelteRex.Extensions;

namespace WelteRex.Revit.ExcelReader.Utils {
    internal class Argument<T> : IArgument<T> {
        private T _value;

        public Argument(T value) {
            _value = value;
        }

        /// <summary>
        /// Explicit implementation, so Value can only be read through an IArgument&lt;T&gt;
        /// reference.
        /// </summary>
        T IArgument<T>.Value {
            get { return _value; }
        }
    }
}
