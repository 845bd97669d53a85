/*
 * Two static checks that throw InvalidOperationException when a condition is false or a value is
 * null, so a broken precondition stops the caller at once.
 */
using System;

namespace Common
{
    public static class Assertion
    {
        public static void Assert(bool condition)
        {
            if (!condition)
            {
                throw new InvalidOperationException("Assertion failed");
            }
        }

        public static void AssertNotNull(object value)
        {
            if (value == null)
            {
                throw new InvalidOperationException("Assertion failed: value is null");
            }
        }
    }
}
