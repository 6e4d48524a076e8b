// Stand-in for the SimpleJSON library: JSON.Parse gives a JSONNode tree; node[key] reads an
// object member (a missing one gives an empty node) and Value gives the text of a value.
// Parsing is done by Newtonsoft.Json; bad JSON throws.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(aJSON)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				return new JSONNode(JToken.ReadFrom(reader));
			}
		}
	}

	public class JSONNode
	{
		// null for a member that is not there.
		private readonly JToken token;

		internal JSONNode(JToken token)
		{
			this.token = token;
		}

		public JSONNode this[string aKey]
		{
			get
			{
				JObject obj = token as JObject;
				return new JSONNode(obj == null ? null : obj[aKey]);
			}
		}

		// The text of a string, number or boolean; "" for a missing member, null, an object or an array.
		public string Value
		{
			get
			{
				JValue value = token as JValue;
				if (value == null || value.Type == JTokenType.Null)
				{
					return "";
				}
				if (value.Type == JTokenType.String)
				{
					return (string) value.Value;
				}
				if (value.Type == JTokenType.Boolean)
				{
					return (bool) value.Value ? "true" : "false";
				}
				return System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
			}
		}

		public override string ToString()
		{
			return token == null ? "" : token.ToString(Formatting.None);
		}
	}
}
