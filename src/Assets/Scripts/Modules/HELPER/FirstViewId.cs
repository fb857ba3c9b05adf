// 首次进入界面的引导编号, sent with FJSocket2.SendSetFirstView (login reads them in this order)
public enum FirstViewId {
	FirstSocial = 1,
	FirstGateReady = 2,
	FirstHelp = 3,
	FirstXiuZheng = 4,
	FirstChenZhang = 5
}
