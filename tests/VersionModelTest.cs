/*
 * Checks that VersionModel reads the tool name and version from the program's version resource.
 */
using Xunit;

namespace GalsaNex.Tests
{
    /// <summary>
    /// VersionModel のテスト
    /// </summary>
    public class VersionModelTest
    {
        /// <summary>
        /// バージョン情報ダイアログのツール名称とバージョンはプログラムのバージョンリソースから来る
        /// </summary>
        [Fact]
        public void ToolNameAndVersionComeFromTheVersionResource()
        {
            VersionModel hModel = new VersionModel();
            Assert.Equal("校正履歴ビューア", hModel.ToolName);
            // The expected string carries a "Ver." prefix and must change whenever the resource
            // does.
            Assert.Equal("Ver.1.0.0", hModel.Version);
        }
    }
}
