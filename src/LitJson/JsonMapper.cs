#region Header
/**
 * JsonMapper.cs
 *   JSON to .Net object and object to JSON conversions.
 **/
#endregion 

using System;
using System.Reflection;

namespace LitJson
{
    /// <summary>
    /// Internal form takes an untyped object; the public generic form below takes a typed value.
    /// </summary>
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    /// <summary>
    /// Internal importer works on object; the public generic form converts TJson input to TValue.
    /// </summary>
    internal delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public delegate IJsonWrapper WrapperFactory();

    internal struct PropertyMetadata
    {
        /// <summary>
        /// Reflected member; IsField tells whether it is a field or a property.
        /// </summary>
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}
