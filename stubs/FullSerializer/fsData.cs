// Stand-in for FullSerializer's fsData: one JSON value. It holds a Newtonsoft.Json JToken.
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
	public sealed class fsData
	{
		internal readonly JToken token;

		internal fsData(JToken token)
		{
			this.token = token ?? JValue.CreateNull();
		}
	}
}
