// Stand-in for the SimpleJSON library: parsing is handed to System.Text.Json; a missing key
// gives null, as the game's Strings table expects.
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JsonElement element;

		internal JSONNode(JsonElement element) { this.element = element; }

		public virtual JSONNode this[string aKey]
		{
			get
			{
				JsonElement child;
				return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out child) ? new JSONNode(child) : null;
			}
		}

		public virtual string Value { get { return element.ValueKind == JsonValueKind.String ? element.GetString() : element.ToString(); } }
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return new JSONNode(JsonDocument.Parse(aJSON).RootElement.Clone()); }
	}
}
