// 跃迁/星烈开战结果 (server replies 206 and 210)
public enum ErrorBattleBeginCode {
	OK = 0,
	MoneyLack = 1
}
