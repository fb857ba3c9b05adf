/// <summary>
/// Holds one server entry. Id, port and isNew are parsed from strings with int.Parse, which throws
/// on non-numeric text.
/// </summary>
public class ServerItemData{
	public int id;
	public string name;
	public string ip;
	public int port;
	public int isNew;

	public ServerItemData(string id, string name, string ip, string port, string isNew){
		this.id = int.Parse (id);
		this.name = name;
		this.ip = ip;
		this.port = int.Parse (port);
		this.isNew = int.Parse (isNew);
	}
}
