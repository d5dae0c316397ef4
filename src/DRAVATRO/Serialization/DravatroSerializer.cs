/*
 * Writes and reads a dictionary as an Int32 count followed by each key and value, in the
 * dictionary's enumeration order. SerializedItem handles int and string items.
 * DravatroSerializerClass instead lets each value write and read itself through
 * IDravatroSerializable. Read consumes exactly what Write produced, so both sides must be called
 * with the same type arguments.
 */
using System.Collections.Generic;
using System.IO;

namespace DRAVATRO.Serialization
{
    /// <summary>
    /// Writes a dictionary of int or string keys and values as its count, then each key and value;
    /// Read gives it back in a new dictionary.
    /// </summary>
    public static class DravatroSerializer<TDict, TKey, TValue> where TDict : IDictionary<TKey, TValue>, new()
    {
        public static void Read(BinaryReader i_Input, ref TDict io_Dictionary)
        {
            // The caller's dictionary is replaced with a new one, so any entries it held before
            // are dropped.
            io_Dictionary = new TDict();
            int count = i_Input.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                TKey key = SerializedItem.Read<TKey>(i_Input);
                // Add throws on a key repeated in the stream. The key is read first because Write
                // puts it before its value.
                io_Dictionary.Add(key, SerializedItem.Read<TValue>(i_Input));
            }
        }

        public static void Write(BinaryWriter i_Output, TDict i_Dictionary)
        {
            // The count comes first so that Read knows how many pairs follow. For {5:"x"}, Write
            // emits 1, then 5, then the length-prefixed "x".
            i_Output.Write(i_Dictionary.Count);
            foreach (KeyValuePair<TKey, TValue> pair in i_Dictionary)
            {
                SerializedItem.Write(i_Output, pair.Key);
                SerializedItem.Write(i_Output, pair.Value);
            }
        }
    }

    /// <summary>
    /// As DravatroSerializer, for values that write and read themselves.
    /// </summary>
    public static class DravatroSerializerClass<TDict, TKey, TValue> where TDict : IDictionary<TKey, TValue>, new() where TValue : IDravatroSerializable, new()
    {
        public static void Read(BinaryReader i_Input, out TDict o_Dictionary)
        {
            o_Dictionary = new TDict();
            int count = i_Input.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                TKey key = SerializedItem.Read<TKey>(i_Input);
                // A new TValue fills itself from the stream, and its result is cast back to
                // TValue.
                o_Dictionary.Add(key, (TValue)new TValue().ReadBinary(i_Input));
            }
        }

        public static void Write(BinaryWriter i_Output, TDict i_Dictionary)
        {
            i_Output.Write(i_Dictionary.Count);
            foreach (KeyValuePair<TKey, TValue> pair in i_Dictionary)
            {
                SerializedItem.Write(i_Output, pair.Key);
                pair.Value.WriteBinary(i_Output);
            }
        }
    }

    /// <summary>
    /// One int or string key or value.
    /// </summary>
    internal static class SerializedItem
    {
        public static T Read<T>(BinaryReader i_Input)
        {
            // Any T other than int is read as a string, so Read and Write must agree on which
            // items are ints.
            return typeof(T) == typeof(int) ? (T)(object)i_Input.ReadInt32() : (T)(object)i_Input.ReadString();
        }

        public static void Write<T>(BinaryWriter i_Output, T i_Item)
        {
            // Any item that is not an int is cast to string. A null string makes BinaryWriter
            // throw.
            if (i_Item is int)
            {
                i_Output.Write((int)(object)i_Item);
            }
            else
            {
                i_Output.Write((string)(object)i_Item);
            }
        }
    }
}
