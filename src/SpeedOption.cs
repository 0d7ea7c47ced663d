namespace FENVETIA.SlimeAI
{
    /// <summary>
    /// 실행 속도 옵션을 표현한다.
    /// 속도 옵션 리스트는 직접 조절, 기본 속도 그리고 2배속이 있다.
    /// </summary>
    public enum SpeedOption
    {
        /// <summary>
        /// 수동 조절
        /// </summary>
        ManuallyControl = 0,

        /// <summary>
        /// 기본 속도
        /// </summary>
        NormalSpeed = 1,

        /// <summary>
        /// 2배속
        /// </summary>
        FastSpeed = 2
    }

}
