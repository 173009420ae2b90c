// Stand-in for JsonFx (JsonFx.Json.JsonReader): plain replacement handing on to System.Text.Json.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
	public class JsonReader
	{
		static readonly JsonSerializerOptions Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			PropertyNameCaseInsensitive = true,
			NumberHandling = JsonNumberHandling.AllowReadingFromString,
			Converters = { new ScalarString() }
		};

		readonly string input;

		public JsonReader(string input)
		{
			this.input = input;
		}

		public T Deserialize<T>()
		{
			return string.IsNullOrWhiteSpace(input) ? default(T) : JsonSerializer.Deserialize<T>(input, Options);
		}

		// Numbers and booleans read as their text where a string is expected (VK sends ids as numbers).
		class ScalarString : JsonConverter<string>
		{
			public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				switch (reader.TokenType)
				{
					case JsonTokenType.String:
						return reader.GetString();
					case JsonTokenType.Null:
						return null;
					case JsonTokenType.True:
					case JsonTokenType.False:
					case JsonTokenType.Number:
						return System.Text.Encoding.UTF8.GetString(reader.ValueSpan);
				}
				throw new JsonException("Expected a scalar for a string");
			}

			public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
			{
				writer.WriteStringValue(value);
			}
		}
	}
}
