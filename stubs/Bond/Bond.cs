// Small replacement for the Microsoft Bond (Bond.CSharp) package, not the real one. It keeps the
// names BondUtils.cs calls but uses its own binary format: per field a wire-type byte, a varint
// field id and the value, each struct ended by a 0 byte. Unknown field ids are skipped, so files
// written with an older or newer schema still load; truncated or malformed input throws.
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using Bond.IO.Unsafe;
using Bond.Protocols;

namespace Bond
{
    /// <summary>Marks a class whose [Id] members are serialized.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SchemaAttribute : Attribute { }

    /// <summary>Field id of a serialized field or property; must be unique within its class.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class IdAttribute(ushort value) : Attribute
    {
        public ushort Value { get; } = value;
    }

    public static class Serialize
    {
        public static void To<O, T>(CompactBinaryWriter<O> writer, T obj) where O : OutputStream =>
            writer.WriteStruct(obj ?? throw new ArgumentNullException(nameof(obj)));

        public static void To<T>(SimpleJsonWriter writer, T obj) => writer.WriteValue(obj);
    }

    public static class Deserialize<T>
    {
        public static T From<I>(CompactBinaryReader<I> reader) where I : InputStream =>
            (T)reader.ReadStruct(typeof(T));
    }

    internal enum Wire : byte { Stop, Varint, Fixed64, Bytes, Struct, List }

    internal sealed record Member(ushort Id, string Name, Type Type, Func<object, object> Get, Action<object, object> Set);

    /// <summary>Reflection over [Schema] classes and the mapping of member types to wire types.</summary>
    internal static class Schemas
    {
        static readonly ConcurrentDictionary<Type, Member[]> Cache = new();

        internal static bool IsSchema(Type t) => t.IsDefined(typeof(SchemaAttribute), false);

        internal static Member[] Of(Type type) => Cache.GetOrAdd(type, static t =>
        {
            if (!IsSchema(t)) throw new NotSupportedException($"'{t}' is not marked [Schema]");
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            return t.GetFields(all).Cast<MemberInfo>().Concat(t.GetProperties(all))
                .Select(m => (m, id: m.GetCustomAttribute<IdAttribute>()))
                .Where(x => x.id != null)
                .Select(x => x.m is FieldInfo f
                    ? new Member(x.id.Value, f.Name, f.FieldType, f.GetValue, f.SetValue)
                    : new Member(x.id.Value, x.m.Name, ((PropertyInfo)x.m).PropertyType, ((PropertyInfo)x.m).GetValue, ((PropertyInfo)x.m).SetValue))
                .OrderBy(m => m.Id).ToArray();
        });

        /// <summary>Element type of a supported list (List, LinkedList or any ICollection&lt;T&gt;), else null.</summary>
        internal static Type ElementOf(Type t) =>
            t.IsGenericType && t.GetGenericArguments() is [var e] && typeof(ICollection<>).MakeGenericType(e).IsAssignableFrom(t) ? e : null;

        internal static Wire WireOf(Type t)
        {
            if (t == typeof(string) || t == typeof(ArraySegment<byte>)) return Wire.Bytes;
            if (t == typeof(double) || t == typeof(float)) return Wire.Fixed64;
            if (IsSchema(t)) return Wire.Struct;
            if (ElementOf(t) != null) return Wire.List;
            return Type.GetTypeCode(t) switch
            {
                TypeCode.Boolean or TypeCode.DateTime or TypeCode.SByte or TypeCode.Byte or TypeCode.Int16 or TypeCode.UInt16
                    or TypeCode.Int32 or TypeCode.UInt32 or TypeCode.Int64 or TypeCode.UInt64 => Wire.Varint,
                _ => throw new NotSupportedException($"type '{t}' cannot be serialized")
            };
        }

        static bool IsSigned(TypeCode c) => c is TypeCode.SByte or TypeCode.Int16 or TypeCode.Int32 or TypeCode.Int64 or TypeCode.DateTime;

        /// <summary>Integers, bools, enums and DateTime (UTC ticks) as an unsigned varint; signed values are zigzag encoded.</summary>
        internal static ulong ToVarint(object v, Type t)
        {
            var code = Type.GetTypeCode(t);
            if (code == TypeCode.Boolean) return (bool)v ? 1UL : 0UL;
            if (!IsSigned(code)) return Convert.ToUInt64(v);
            // DateTime values are stored as their tick count and read back with Kind set to Utc,
            // whatever Kind they had. Bond itself has no built-in DateTime type.
            long l = v is DateTime d ? d.Ticks : Convert.ToInt64(v);
            return (ulong)((l << 1) ^ (l >> 63));
        }

        internal static object FromVarint(ulong w, Type t)
        {
            var code = Type.GetTypeCode(t);
            if (code == TypeCode.Boolean) return w != 0;
            object n = IsSigned(code) ? (long)(w >> 1) ^ -(long)(w & 1) : w;
            if (code == TypeCode.DateTime) return new DateTime((long)n, DateTimeKind.Utc);
            n = Convert.ChangeType(n, code); // throws OverflowException when out of range
            return t.IsEnum ? Enum.ToObject(t, n) : n;
        }
    }
}

namespace Bond.IO.Unsafe
{
    public class InputStream(Stream stream)
    {
        readonly Stream _stream = stream ?? throw new ArgumentNullException(nameof(stream));

        internal byte ReadByte()
        {
            int b = _stream.ReadByte();
            return b < 0 ? throw new EndOfStreamException() : (byte)b;
        }

        internal byte[] ReadBytes(ulong count)
        {
            if (count > int.MaxValue || (_stream.CanSeek && count > (ulong)(_stream.Length - _stream.Position)))
                throw new EndOfStreamException();
            var bytes = new byte[count];
            _stream.ReadExactly(bytes);
            return bytes;
        }
    }

    public class OutputStream(Stream stream)
    {
        readonly Stream _stream = stream ?? throw new ArgumentNullException(nameof(stream));

        internal void WriteByte(byte b) => _stream.WriteByte(b);
        internal void WriteBytes(ReadOnlySpan<byte> bytes) => _stream.Write(bytes);
        public void Flush() => _stream.Flush();
    }
}

namespace Bond.Protocols
{
    public class CompactBinaryWriter<O>(O output) where O : OutputStream
    {
        internal void WriteStruct(object obj)
        {
            foreach (var m in Schemas.Of(obj.GetType()))
            {
                var wire = Schemas.WireOf(m.Type);
                output.WriteByte((byte)wire);
                WriteVarint(m.Id);
                WriteValue(m.Type, wire, m.Get(obj));
            }
            output.WriteByte((byte)Wire.Stop);
        }

        // Null strings, structs and lists are written empty; they read back as "", a new instance and an empty list.
        void WriteValue(Type t, Wire wire, object v)
        {
            switch (wire)
            {
                case Wire.Varint:
                    WriteVarint(Schemas.ToVarint(v, t));
                    break;
                case Wire.Fixed64:
                    // A float is widened to a double and written in eight bytes, whereas Bond's
                    // compact binary protocol writes a float in four.
                    Span<byte> b = stackalloc byte[8];
                    BinaryPrimitives.WriteDoubleLittleEndian(b, Convert.ToDouble(v));
                    output.WriteBytes(b);
                    break;
                case Wire.Bytes:
                    ReadOnlySpan<byte> bytes = v is string s ? Encoding.UTF8.GetBytes(s) : v is ArraySegment<byte> a ? a.AsSpan() : default;
                    WriteVarint((ulong)bytes.Length);
                    output.WriteBytes(bytes);
                    break;
                case Wire.Struct:
                    if (v == null) output.WriteByte((byte)Wire.Stop);
                    else WriteStruct(v);
                    break;
                case Wire.List:
                    var e = Schemas.ElementOf(t);
                    var elementWire = Schemas.WireOf(e);
                    var items = v == null ? [] : ((IEnumerable)v).Cast<object>().ToList();
                    output.WriteByte((byte)elementWire);
                    WriteVarint((ulong)items.Count);
                    foreach (var item in items) WriteValue(e, elementWire, item);
                    break;
            }
        }

        void WriteVarint(ulong v)
        {
            for (; v >= 0x80; v >>= 7) output.WriteByte((byte)(v | 0x80));
            output.WriteByte((byte)v);
        }
    }

    public class CompactBinaryReader<I>(I input) where I : InputStream
    {
        static readonly Encoding Utf8 = new UTF8Encoding(false, true);
        int _depth;

        internal object ReadStruct(Type t)
        {
            Enter();
            var members = Schemas.Of(t);
            var obj = Activator.CreateInstance(t, true);
            for (Wire wire; (wire = (Wire)input.ReadByte()) != Wire.Stop;)
            {
                ulong id = ReadVarint();
                var m = Array.Find(members, x => x.Id == id);
                if (m == null) Skip(wire);
                else if (Schemas.WireOf(m.Type) != wire) throw new InvalidDataException($"field '{m.Name}' has wire type {wire}");
                else m.Set(obj, ReadValue(m.Type, wire));
            }
            _depth--;
            return obj;
        }

        object ReadValue(Type t, Wire wire)
        {
            switch (wire)
            {
                case Wire.Varint: return Schemas.FromVarint(ReadVarint(), t);
                case Wire.Fixed64:
                    double d = BinaryPrimitives.ReadDoubleLittleEndian(input.ReadBytes(8));
                    return t == typeof(float) ? (float)d : d;
                case Wire.Bytes:
                    var bytes = input.ReadBytes(ReadVarint());
                    return t == typeof(string) ? Utf8.GetString(bytes) : new ArraySegment<byte>(bytes);
                case Wire.Struct: return ReadStruct(t);
                default:
                    var e = Schemas.ElementOf(t);
                    var elementWire = (Wire)input.ReadByte();
                    ulong count = ReadVarint();
                    if (count > 0 && elementWire != Schemas.WireOf(e)) throw new InvalidDataException($"list of {e} has wire type {elementWire}");
                    var list = Activator.CreateInstance(t);
                    var add = typeof(ICollection<>).MakeGenericType(e).GetMethod("Add");
                    for (; count > 0; count--) add.Invoke(list, [ReadValue(e, elementWire)]);
                    return list;
            }
        }

        void Skip(Wire wire)
        {
            switch (wire)
            {
                case Wire.Varint: ReadVarint(); break;
                case Wire.Fixed64: input.ReadBytes(8); break;
                case Wire.Bytes: input.ReadBytes(ReadVarint()); break;
                case Wire.Struct:
                    Enter();
                    for (Wire w; (w = (Wire)input.ReadByte()) != Wire.Stop;) { ReadVarint(); Skip(w); }
                    _depth--;
                    break;
                case Wire.List:
                    Enter();
                    var elementWire = (Wire)input.ReadByte();
                    for (ulong n = ReadVarint(); n > 0; n--) Skip(elementWire);
                    _depth--;
                    break;
                default: throw new InvalidDataException($"unknown wire type {(byte)wire}");
            }
        }

        // Bounds recursion so corrupt input fails with an exception instead of a stack overflow.
        void Enter()
        {
            if (++_depth > 256) throw new InvalidDataException("nesting too deep");
        }

        ulong ReadVarint()
        {
            ulong v = 0;
            for (int shift = 0; shift < 64; shift += 7)
            {
                byte b = input.ReadByte();
                v |= (ulong)(b & 0x7F) << shift;
                if (b < 0x80) return v;
            }
            throw new InvalidDataException("varint too long");
        }
    }

    /// <summary>Writes a [Schema] object as a UTF-8 JSON object keyed by member name.</summary>
    public class SimpleJsonWriter(Stream stream)
    {
        readonly Utf8JsonWriter _writer = new(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });

        public void Flush() => _writer.Flush();

        internal void WriteValue(object v)
        {
            switch (v)
            {
                case null: _writer.WriteNullValue(); break;
                case string s: _writer.WriteStringValue(s); break;
                case bool b: _writer.WriteBooleanValue(b); break;
                case Enum e: _writer.WriteStringValue(e.ToString()); break;
                case DateTime d: _writer.WriteStringValue(d); break;
                case ArraySegment<byte> a: _writer.WriteBase64StringValue(a); break;
                case double d when !double.IsFinite(d): _writer.WriteStringValue(d.ToString()); break;
                case float f when !float.IsFinite(f): _writer.WriteStringValue(f.ToString()); break;
                case double d: _writer.WriteNumberValue(d); break;
                case float f: _writer.WriteNumberValue(f); break;
                case ulong u: _writer.WriteNumberValue(u); break;
                case sbyte or byte or short or ushort or int or uint or long: _writer.WriteNumberValue(Convert.ToInt64(v)); break;
                case IEnumerable items:
                    _writer.WriteStartArray();
                    foreach (var item in items) WriteValue(item);
                    _writer.WriteEndArray();
                    break;
                default:
                    _writer.WriteStartObject();
                    foreach (var m in Schemas.Of(v.GetType()))
                    {
                        _writer.WritePropertyName(m.Name);
                        WriteValue(m.Get(v));
                    }
                    _writer.WriteEndObject();
                    break;
            }
        }
    }
}
