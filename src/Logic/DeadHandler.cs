namespace FENVETIA.SlimeAI.Logic
{
    /// <summary>
    /// 슬라임이 죽을 때 마다 호출되는 이벤트 핸들러.
    /// </summary>
    /// <param name="team">죽은 슬라임이 포함된 팀</param>
    /// <param name="slimeIndex">죽은 슬라임의 인덱스</param>
	public delegate void DeadHandler(int team, int slimeIndex);

}
