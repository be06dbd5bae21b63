namespace WELVIZO.Model.Utilities
{
    /// <summary>
    /// Boxes a value type so it can travel as a navigation parameter.
    /// </summary>
    public class WrappedValueType<T> where T : struct
    {
        public WrappedValueType(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
