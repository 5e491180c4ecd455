#region Header
/**
 * JsonType.cs
 *   Enumeration of JSON types (object, array, string, int, etc.)
 **/
#endregion


namespace LitJson
{
    public enum JsonType
    {
        /// <summary>
        /// None is 0, so a fresh value has no JSON kind.
        /// </summary>
        None,
        
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
