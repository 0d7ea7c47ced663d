namespace FENVETIA.SlimeAI.Scene.Component
{
    /// <summary>
    /// 슬라임이 이동할 때 속도를 표현한다.
    /// 속도의 종류로는 선형 속도, 오목 곡선 속도 그리고 볼록 곡선 속도가 있다.
    /// </summary>
    public enum MoveSpeedType
    {
        /// <summary>
        /// linear is zero, so it is the default when nothing is chosen.
        /// </summary>
        linear,
        concave_curve,
        convex_curve
    }

}
