namespace GalsaNex
{
    /// <summary>
    /// ChangeWindowMessageFilter に渡すメッセージフィルタの操作
    /// </summary>
    public enum ChangeWindowMessageStatus
    {
        /// <summary>
        /// メッセージをフィルタに追加して受信を許可する
        /// </summary>
        MSGFLT_ADD = 1,
    }
}
