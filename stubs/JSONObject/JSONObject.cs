// Stand-in for the JSONObject library: parses a JSON text, gives a member by key and prints
// itself back as JSON, over Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	readonly JToken _token;

	public JSONObject(string text) : this(JToken.Parse(text)) { }
	JSONObject(JToken token) { _token = token; }

	public JSONObject this[string key]
	{
		get
		{
			JToken member = _token is JObject o ? o[key] : null;
			return member == null ? null : new JSONObject(member);
		}
	}

	public override string ToString() { return _token.ToString(Formatting.None); }
}
