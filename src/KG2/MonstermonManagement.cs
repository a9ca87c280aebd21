namespace KG2.MonstermonManagement
{
    /// <summary>
    /// MonstermonPanel and MonstermonUnlockPanel import this namespace; the card types they use
    /// live in KG2 itself, so it holds only this marker.
    /// </summary>
    static class MonstermonManagementMarker { }
}
