using System.Windows.Input;

namespace GalsaNex
{
    /// <summary>
    /// マウス情報格納クラス
    /// </summary>
    public class MouseInfo
    {
        /// <summary>
        /// マウスポインタの位置
        /// </summary>
        private readonly int mHitTest;

        /// <summary>
        /// マウスカーソルの種類
        /// </summary>
        private readonly Cursor mCursor;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="aHitTest">マウスポインタの位置</param>
        /// <param name="aCursorType">マウスカーソルの種類</param>
        public MouseInfo(int aHitTest, Cursor aCursorType)
        {
            // The hit test value and the cursor are fixed at construction, and this class never
            // checks whether they belong together.
            mHitTest = aHitTest;
            mCursor = aCursorType;
        }

        /// <summary>
        /// マウスポインタの位置
        /// </summary>
        public int HitTest
        {
            // The value is returned exactly as it was passed to the constructor, with no range
            // check.
            get { return mHitTest; }
        }

        /// <summary>
        /// マウスカーソルの種類
        /// </summary>
        public Cursor CursorType
        {
            get { return mCursor; }
        }
    }
}
