namespace FENVETIA.SlimeAI.Sound
{
	/// <summary>
	/// 소리 타입
	/// </summary>
    public enum SoundType
    {
        /// <summary>
        /// SoundManager has no case for None, so playing or stopping it does nothing.
        /// </summary>
        None = -1,      //소리 재생되지 않음
        BackGround = 0, // 배경 소리
        SlimeRespawn = 1,  // 슬라임 부화
        TakeGround = 2, // 타일 최초점령
    }

}
