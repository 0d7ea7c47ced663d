namespace FENVETIA.SlimeAI.Network
{
    /// <summary>
    /// 에러 핸들러
    /// </summary>
    /// <param name="team">팀</param>
    public delegate void ErrorHandler(int team);

}
