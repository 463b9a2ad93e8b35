/*
 * Checks that TextData.ToString joins the previous neighbor, the target and the next neighbor in
 * that order.
 */
using Xunit;

namespace GalsaNex.Tests
{
    /// <summary>
    /// TextData のテスト
    /// </summary>
    public class TextDataTest
    {
        /// <summary>
        /// コピーされる文字列は前の近傍文字列・校正対象・あとの近傍文字列をつないだもので、null の部分は抜ける
        /// </summary>
        [Fact]
        public void ToStringJoinsNeighborsAndTargetDroppingNullParts()
        {
            TextData hTextData = new TextData() { PrevNeighbor = "この", Target = "ばあい", NextNeighbor = "は" };
            Assert.Equal("このばあいは", hTextData.ToString());

            // With both neighbors cleared, only the target remains, so null parts add no text.
            hTextData.PrevNeighbor = null;
            hTextData.NextNeighbor = null;
            Assert.Equal("ばあい", hTextData.ToString());
        }
    }
}
