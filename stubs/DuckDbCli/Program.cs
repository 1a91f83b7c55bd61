// Stand-in for the DuckDB command line (duckdb.exe / duckdb, which Debian does not package), as
// DuckDbWrapper starts it: `duckdb DATABASE [-json] "SQL" ...`. Each SQL argument runs through the
// DuckDB.NET package (the engine itself) in the named database (":memory:" by default); every result
// with columns is printed as a JSON array of row objects. An error goes to standard error with exit code 1.
using System.Text.Json;
using DuckDB.NET.Data;

var positional = args.Where(a => !a.StartsWith('-')).ToList();
var database = positional.FirstOrDefault() ?? ":memory:";
try
{
	using var connection = new DuckDBConnection("Data Source=" + database);
	connection.Open();
	using var output = Console.OpenStandardOutput();
	foreach (var sql in positional.Skip(1))
	{
		using var command = connection.CreateCommand();
		command.CommandText = sql;
		using var reader = command.ExecuteReader();
		do
		{
			if (reader.FieldCount == 0) continue;
			using var json = new Utf8JsonWriter(output);
			json.WriteStartArray();
			while (reader.Read())
			{
				json.WriteStartObject();
				for (var i = 0; i < reader.FieldCount; i++)
				{
					json.WritePropertyName(reader.GetName(i));
					var value = reader.IsDBNull(i) ? null : reader.GetValue(i);
					if (value is System.Numerics.BigInteger big) json.WriteRawValue(big.ToString());
					else JsonSerializer.Serialize(json, value, value?.GetType() ?? typeof(object));
				}
				json.WriteEndObject();
			}
			json.WriteEndArray();
			json.Flush();
			output.WriteByte((byte)'\n');
		} while (reader.NextResult());
	}
	return 0;
}
catch (Exception ex)
{
	Console.Error.WriteLine("Error: " + ex.Message);
	return 1;
}
