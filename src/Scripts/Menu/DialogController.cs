/*
 * Shows a dialog one line at a time: Play takes the lines for PlayerData's dialogNo from the
 * static table, resets the index and types the first line through the typewriter. Each Click, or a
 * tap on the object through OnClick, either ends the line being typed or moves on. After the last
 * line it clears lines, hides itself and raises onFinish. Click does nothing until Play has run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tutorial and story dialog: Play shows dialog PlayerData.dialogNo line by line,
/// a click types the line out or goes on, and after the last line it closes and raises onFinish.
/// Guide widgets are parented under it to stay clickable above its cover.
/// </summary>
public class DialogController : MonoBehaviour {

	public delegate void OnDialogEvent();
	public event OnDialogEvent onFinish;

	public TypeWriterCustom content;

	private string[] lines;
	private int index;

	public void Play()
	{
		if(!dialogs.TryGetValue(PlayerData.Instance.dialogNo, out lines))
		{
			// An unknown dialogNo still shows one placeholder line, so the dialog can be clicked
			// through and onFinish still fires.
			lines = new string[]{ "……" };
		}
		index = 0;
		gameObject.SetActive(true);
		content.Play(lines[0]);
	}

	public void Click()
	{
		if(lines == null) return;
		// A click while a line is typing only calls Stop and does not advance, so the index moves
		// only on a click after typing has ended.
		if(content.Playing())
		{
			content.Stop();
			return;
		}
		index++;
		if(index < lines.Length)
		{
			content.Play(lines[index]);
			return;
		}
		// Clearing lines makes later clicks do nothing until the next Play, and onFinish is raised
		// only after the object is hidden.
		lines = null;
		gameObject.SetActive(false);
		if(onFinish != null)
		{
			onFinish();
		}
	}

	// tap anywhere on the cover
	void OnClick()
	{
		Click();
	}

	// dialogNo -> lines
	static Dictionary<int, string[]> dialogs = new Dictionary<int, string[]>{
		{0, new string[]{ "舰长，欢迎来到前线！", "按住屏幕拖动就能操控战机，战机会自动开火。" }},
		{1, new string[]{ "干得漂亮！敌人的先头部队被击溃了。" }},
		{2, new string[]{ "新的战斗开始了，击落敌机会掉落金币、宝石和道具，记得收集。" }},
		{3, new string[]{ "击败了敌方首领！", "联盟送来了一位助手，它会在战斗中协助你。" }},
		{4, new string[]{ "舰长，欢迎回到基地！" }},
		{5, new string[]{ "这里能看到你的体力、金币和宝石。" }},
		{6, new string[]{ "点击头像可以查看你的资料。" }},
		{7, new string[]{ "战术室能强化你的战机。" }},
		{8, new string[]{ "点击星区，继续征程吧！" }},
		{30, new string[]{ "经验道具能提升火力等级，最高可达三级。" }},
		{31, new string[]{ "护盾耗尽后才会损伤机体，护盾会慢慢恢复。" }},
		{32, new string[]{ "火力满级后继续吃经验，可以积攒EX炸弹。" }},
		{33, new string[]{ "有些敌机带着水晶护盾，先把水晶打掉！" }},
		{34, new string[]{ "注意躲避密集的弹幕。" }},
		{35, new string[]{ "FRM炸弹能清除全屏的子弹。" }},
		{36, new string[]{ "敌人的援军到了，保持移动！" }},
		{37, new string[]{ "前方出现了大型敌机。" }},
		{38, new string[]{ "敌方首领就要出现了，做好准备！" }},
		{10, new string[]{ "这里是战术室，战机、装备和助手都能在这里强化。" }},
		{11, new string[]{ "用材料升级装备，战力会大幅提升。" }},
		{13, new string[]{ "活动里有每日任务、休整和成长奖励，别忘了领取。" }},
		{15, new string[]{ "跃迁模式没有尽头，看看你能走多远！" }},
		{16, new string[]{ "在社交里可以和好友比较战力，还能提升助战等级。" }},
		{19, new string[]{ "战机可以进阶，进阶需要消耗材料。" }},
		{27, new string[]{ "你获得了新的助手！" }},
		{28, new string[]{ "你获得了新的助手！" }},
		{29, new string[]{ "出战前可以选择战机、助手和道具。", "准备好了就点击出击。" }},
		{40, new string[]{ "出击会消耗体力，体力会随时间恢复。" }},
		{41, new string[]{ "体力不足时可以用宝石购买。" }},
		{42, new string[]{ "金币和宝石可以在商店里获得。" }},
		{43, new string[]{ "商店里可以出售道具，也能用宝石兑换金币和助手。" }},
		{45, new string[]{ "天赋能改变战机的战斗方式，试着分配天赋点吧。" }},
		{46, new string[]{ "天赋已重置，可以重新分配了。" }},
		{48, new string[]{ "助手可以升级，等级越高效果越强。" }},
		{50, new string[]{ "舰长，你的AI等级可以提升了。" }},
		{51, new string[]{ "用材料提升AI等级，获得更多加成。" }},
		{52, new string[]{ "神秘商店会定时刷新，来看看有什么好东西。" }},
		{53, new string[]{ "跃迁前先选一位助战的伙伴。" }},
		{54, new string[]{ "雇佣一位助战者，战斗中可以发动合作技能。" }},
		{55, new string[]{ "每天中午和晚上都可以在这里领取体力。" }},
		{56, new string[]{ "完成成就可以领取奖励。" }},
		{57, new string[]{ "成就完成后，点击领取奖励。" }},
		{60, new string[]{ "这是跃迁训练，敌人会一波接一波地出现。" }},
		{61, new string[]{ "合作技能准备好了，点击按钮发动！" }},
		{62, new string[]{ "做得好，再坚持一会儿！" }},
		{63, new string[]{ "陨石群来袭，小心躲避！" }},
		{64, new string[]{ "敌人的种族变了，换一位克制它们的助手吧。" }},
		{65, new string[]{ "训练结束，来看看你的战果。" }},
	};
}
