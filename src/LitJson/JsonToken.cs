#region Header
/**
 * JsonToken.cs
 *   Represents the tokens that make up a JSON stream.
 **/
#endregion


using System;


namespace LitJson
{
    public enum JsonToken
    {
        /// <summary>
        /// None is 0, the default before any token is set.
        /// </summary>
        None,
        
        ObjectStart,
        PropertyName,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,
        Int,
        Long,
        Double,
        String,
        Boolean,
        Null
    }
}
