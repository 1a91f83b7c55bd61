using Bond;
using Bond.IO.Unsafe;
using Bond.Protocols;
using System.IO;
using System.Text;

namespace Evtanix.DesktopAssistant.Core.Bond;

/// <summary>
///     This handles the saving/loading of files.
/// </summary>
public class BondUtils
{
	/// <summary>
	///     Unsecure - This will not handle any potential exception thrown.
	/// </summary>
	public static T Load<T>(string FileName)
	{
		using var File = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
		var Result = Deserialize<T>.From(new CompactBinaryReader<InputStream>(new InputStream(File)));
		return Result;
	}

	/// <summary>
	///     Secure - Ultimately this will always give a new instance of the object you mentioned.
	/// </summary>
	public static T LoadOrCreate<T>(string FileName) where T : new()
	{
		// Any failure, such as a missing, locked or corrupt file, falls back to a default
		// instance, so callers cannot tell a load from a fresh object.
		try
		{
			return Load<T>(FileName);
		}
		catch
		{
			return new T();
		}
	}

	public static void Save<T>(string FileName, T Value)
	{
		// FileMode.Create truncates an existing file, so a failed serialization can leave it
		// partial.
		using var File = new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.None);
		var Output = new OutputStream(File);
		Serialize.To(new CompactBinaryWriter<OutputStream>(Output), Value);
		// Buffered bytes must be flushed before the stream is disposed or the file is left short.
		Output.Flush();
	}

	public static string ToJson<T>(T Value)
	{
		using var Stream = new MemoryStream();
		var Writer = new SimpleJsonWriter(Stream);
		Serialize.To(Writer, Value);
		Writer.Flush();
		// The writer emits UTF-8 bytes; decoding must use the same encoding.
		string JsonResult = Encoding.UTF8.GetString(Stream.ToArray());
		return JsonResult;
	}

	public static byte[] ToBinary<T>(T Value)
	{
		using var Stream = new MemoryStream();
		var Output = new OutputStream(Stream);
		Serialize.To(new CompactBinaryWriter<OutputStream>(Output), Value);
		// Flush before ToArray, otherwise buffered bytes are missing from the result.
		Output.Flush();
		return Stream.ToArray();
	}

	public static T FromBinary<T>(byte[] Value)
	{
		using var Stream = new MemoryStream(Value);
		var Result = Deserialize<T>.From(new CompactBinaryReader<InputStream>(new InputStream(Stream)));
		return Result;
	}
}
