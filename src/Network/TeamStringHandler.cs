namespace FENVETIA.SlimeAI.Network
{
    /// <summary>
    /// 팀 이름 핸들러
    /// </summary>
    /// <param name="team">팀</param>
    /// <param name="teamName">팀 이름</param>
    public delegate void TeamStringHandler(int team, string teamName);

}
