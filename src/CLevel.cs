using Newtonsoft.Json.Linq;

public class CLevel : CDataObject
{
	public int ID { get; private set; }
	/// <summary>
	/// music, movie, people or final.
	/// </summary>
	public string Type { get; private set; }
	public string Name { get; private set; }
	/// <summary>
	/// Title of the level's Wikipedia article.
	/// </summary>
	public string Wiki { get; private set; }
	public string WikiText { get; private set; }
	/// <summary>
	/// Store address; empty when the level has none.
	/// </summary>
	public string Itunes { get; private set; }

	public override void Init(JObject json)
	{
		ID = (int)json["id"];
		Type = (string)json["type"];
		Name = (string)json["name"];
		Wiki = (string)json["wiki"];
		WikiText = (string)json["wikiText"];
		Itunes = (string)json["itunes"];
	}
}
