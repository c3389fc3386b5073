namespace Privevex.Noah.InternalComponents.View.Converters
{
    /// <summary>
    /// Enumeration defining the supported math operations.
    /// </summary>
    public enum MathOperation
    {
        /// <summary>
        /// Values are implicit, from Add = 0 to Min = 5, so order matters.
        /// </summary>
        Add,
        Subtract,
        Multiply,
        Divide,
        Max,
        Min
    }
}
