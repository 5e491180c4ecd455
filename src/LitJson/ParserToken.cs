#region Header
/**
 * ParserToken.cs
 *   Internal representation of the tokens used by the lexer and the parser.
 **/
#endregion
using System;


namespace LitJson
{
    /// <summary>
    /// Values start above Char.MaxValue, at 65536, so they never collide with a single character
    /// code.
    /// </summary>
    internal enum ParserToken
    {
        // Lexer Stuff
        None = System.Char.MaxValue + 1,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,

        // Parser Stuff
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,

        End,

        // This one's semantic is special
        Epsilon
    }
}
