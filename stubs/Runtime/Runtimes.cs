// Stand-ins for the two script runtimes the scripts call: Boo's runtime services and
// UnityScript's built-ins.
using System;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>Value equality of two boxed values; numbers compare by value whatever their type.</summary>
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs is IConvertible && rhs is IConvertible && !(lhs is string) && !(rhs is string))
                return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
            return Equals(lhs, rhs);
        }

        public static int UnboxInt32(object value) => Convert.ToInt32(value);
    }
}

namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static int parseInt(string value) => int.Parse(value);
    }
}
