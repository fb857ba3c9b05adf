/// <summary>
/// Plain record for one friend entry; the constructor stores the unsigned power value as a signed
/// score.
/// </summary>
public class FriendData
{
	public int id;   //用户id
	public string name;
	public ushort plane;  //飞机
	public int score;     //战力
	public bool hasReply; //是否有回赠
	
	public FriendData(int id, string name, ushort plane, uint zl)
	{
		this.id = id;
		this.name = name;
		this.plane = plane;
		this.score = (int)zl;
	}

	public FriendData()
	{
	}
}
