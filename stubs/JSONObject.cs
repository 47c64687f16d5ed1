// Small replacement of the JSONObject plug-in: the members the game reads, handed on to System.Text.Json.
using System.Text.Json;

public class JSONObject {
	private readonly JsonElement element;

	public JSONObject(string text) : this(JsonDocument.Parse(text).RootElement) {
	}

	private JSONObject(JsonElement element){
		this.element = element;
	}

	public JSONObject this[int index] => new JSONObject(element[index]);

	public JSONObject GetField(string name){
		return new JSONObject(element.GetProperty(name));
	}

	public string str => element.GetString();
}
