namespace FENVETIA.SlimeAI
{
    /// <summary>
    //실행 모드를 나타낸다.
    ///실행 모드의 종류는 Network, Replay, Demo가 있다.
    /// </summary>
	public enum RunMode
    {
        /// <summary>
        /// NetworkPlay is zero, so an unset field of this type means NetworkPlay.
        /// </summary>
        NetworkPlay, Replay, Demo
    }

}
