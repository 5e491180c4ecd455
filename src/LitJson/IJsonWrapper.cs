#region Header
/**
 * IJsonWrapper.cs
 *   Interface that represents a type capable of handling all kinds of JSON
 *   data. This is mainly used when mapping objects through LitJson.
 **/
#endregion


using System.Collections;
using System.Collections.Specialized;


namespace LitJson
{
    /// <summary>
    /// Joins list and ordered-dictionary access so one node can be array or object; the Is flags
    /// say which.
    /// </summary>
    public interface IJsonWrapper : IList, IOrderedDictionary
    {
        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }

        bool GetBoolean();
        double GetDouble();
        int GetInt();
        JsonType GetJsonType();
        long GetLong();
        string GetString();

        void SetBoolean(bool val);
        void SetDouble(double val);
        void SetInt(int val);
        void SetJsonType(JsonType type);
        void SetLong(long val);
        void SetString(string val);

        /// <summary>
        /// Without a writer this returns text; the overload writes into the given writer.
        /// </summary>
        string ToJson();
        void ToJson(JsonWriter writer);
    }
}
