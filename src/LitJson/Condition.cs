#region Header
/**
 * Enums.cs
 *   Parser conditions.
 **/
#endregion




namespace LitJson
{
    /// <summary>
    /// Internal, so code outside the LitJson assembly cannot use it.
    /// </summary>
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
