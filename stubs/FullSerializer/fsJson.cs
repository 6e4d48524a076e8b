// Stand-in for FullSerializer's fsJsonParser and fsJsonPrinter: JSON text <-> fsData, via Newtonsoft.Json.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public static class fsJsonParser
	{
		// A parse error gives a failed result and a null JSON value.
		public static fsResult Parse(string input, out fsData data)
		{
			// On failure FullSerializer gives null data; this stub gives an fsData holding JSON
			// null, replaced only on success.
			data = new fsData(null);
			if (input == null)
			{
				return fsResult.Fail("No input to parse");
			}
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(input)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					JToken token = JToken.ReadFrom(reader);
					while (reader.Read())
					{
						if (reader.TokenType != JsonToken.Comment)
						{
							return fsResult.Fail("Unexpected content after the JSON value at position " + reader.LinePosition);
						}
					}
					data = new fsData(token);
				}
				return fsResult.Success;
			}
			catch (JsonException ex)
			{
				return fsResult.Fail("Bad JSON: " + ex.Message);
			}
		}
	}

	public static class fsJsonPrinter
	{
		public static string CompressedJson(fsData data)
		{
			return data.token.ToString(Formatting.None);
		}
	}
}
