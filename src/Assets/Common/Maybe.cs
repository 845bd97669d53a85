/*
 * An optional value: Nothing, like any default instance, has no value, and reading Value then
 * fails the assertion instead of returning default(T).
 */
namespace Common
{
    public readonly struct Maybe<T>
    {
        public static readonly Maybe<T> Nothing = new Maybe<T>();

        private readonly T value;
        private readonly bool hasValue;

        public Maybe(T value)
        {
            this.value = value;
            this.hasValue = true;
        }

        public bool HasValue => hasValue;

        public T Value
        {
            get
            {
                Assertion.Assert(hasValue);
                return value;
            }
        }
    }
}
