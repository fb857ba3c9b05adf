/// <summary>
/// 领航AI: 每级AI提供的战斗力 (AI 0级 +60, 11级 +1380, 与 PlayerInfoController.aiText 一致)
/// </summary>
public static class NavigatorData
{
    public static float GetPW()
    {
        int lv = PlayerData.Instance.aiLevel;
        return 60 + 7.5f * lv * (lv + 5);
    }
}
