using System.Net.Sockets;

// 异步socket的状态对象
public class StateObject {
	public Socket theSocket;
}
