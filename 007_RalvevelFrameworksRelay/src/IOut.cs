namespace Ralvevel.Frameworks.Relay
{
    /// <summary>
    /// The result of an evaluation: the data, whether it is valid, and the error when it is not.
    /// </summary>
    public interface IOut
    {
        object Data { get; }
        bool IsValid { get; }
        ObjectError Error { get; }
    }
    public interface IOut<T>: IOut
    {
        /// <summary>
        /// Returns <see cref="Data"/> as <typeparamref name="T"/> 
        /// </summary>
        new T Data { get; }
    }
}
