/*
 * Checks how ImageManager turns an image name and a DPI value into a pack URI. The static
 * constructor registers the pack scheme before any test runs, so those URIs can be built without a
 * running WPF application. The tests pin each DPI threshold and the null result for names it does
 * not know.
 */
using System;
using Xunit;

namespace GalsaNex.Tests
{
    /// <summary>
    /// ImageManager のテスト
    /// </summary>
    public class ImageManagerTest
    {
        /// <summary>
        /// プログラムの起動時に WPF が行うのと同じく pack スキームを登録する
        /// </summary>
        static ImageManagerTest()
        {
            // UriParser.Register throws if the scheme is already registered, for example by WPF or
            // another test class.
            if (!UriParser.IsKnownScheme("pack"))
            {
                // A port of -1 gives the scheme no default port.
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
        }

        /// <summary>
        /// DPI の各帯域がその閾値で 100/150/200% の画像を選ぶ
        /// </summary>
        [Fact]
        public void GetPreferredImagePicksTheFileOfEachDpiBand()
        {
            // Each band edge is tested from both sides: 143.9 stays at 100%, 144 (150% of 96)
            // switches to 150%, and 192 (200% of 96) switches to 200%.
            Assert.Equal("pack://application:,,,/Resources/proof_history_close_100.png", ImageManager.GetPreferredImage("Close", 143.9).OriginalString);
            Assert.Equal("pack://application:,,,/Resources/proof_history_close_150.png", ImageManager.GetPreferredImage("Close", 144).OriginalString);
            Assert.Equal("pack://application:,,,/Resources/proof_history_close_150.png", ImageManager.GetPreferredImage("Close", 191.9).OriginalString);
            Assert.Equal("pack://application:,,,/Resources/proof_history_close_200.png", ImageManager.GetPreferredImage("Close", 192).OriginalString);
            // The name "Setting" maps to a file named "option", so names and file names differ.
            Assert.Equal("pack://application:,,,/Resources/proof_history_option_100.png", ImageManager.GetPreferredImage("Setting", 96).OriginalString);
        }

        /// <summary>
        /// 知らない画像名には null を返す
        /// </summary>
        [Fact]
        public void GetPreferredImageGivesNullForAnUnknownName()
        {
            Assert.Null(ImageManager.GetPreferredImage("Unknown", 96));
        }
    }
}
