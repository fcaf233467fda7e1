/*
 * Lets any string, even a null one, be tested as s.IsNullOrEmpty().
 */
namespace UnityEngine
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string s) => string.IsNullOrEmpty(s);
    }
}
