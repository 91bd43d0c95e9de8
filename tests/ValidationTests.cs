/*
 * Checks InputValidator's patterns at their edges: allowed characters, length and range limits,
 * and that empty or null input returns false rather than throwing.
 */
using MelsaVex.Helper.Utility;
using Xunit;

namespace SELSANIXHelper.Tests
{
    public class ValidationTests
    {
        [Fact]
        public void InputsAreCheckedAgainstTheirPatterns()
        {
            Assert.True(InputValidator.IsValidUserName("admin_01.x-y"));
            // Seventeen characters is over the limit even though every character is allowed.
            Assert.False(InputValidator.IsValidUserName("seventeen-chars-x"));
            Assert.False(InputValidator.IsValidUserName(""));

            Assert.True(InputValidator.IsValidAmtPassword("P@ss$w0rd!"));
            Assert.False(InputValidator.IsValidAmtPassword("with space"));
            // Null is rejected, not thrown on.
            Assert.False(InputValidator.IsValidAmtPassword(null));

            Assert.True(InputValidator.IsValidIPSegment("255"));
            // Segments are range-checked, not only digit-checked: 255 passes, 256 fails.
            Assert.False(InputValidator.IsValidIPSegment("256"));
            Assert.False(InputValidator.IsValidIPSegment("1a"));
            Assert.False(InputValidator.IsValidIPSegment(""));

            Assert.True(InputValidator.IsNumeric("007"));
            // Leading zeros pass, but four digits fail.
            Assert.False(InputValidator.IsNumeric("1000"));
            Assert.False(InputValidator.IsNumeric(""));

            Assert.True(InputValidator.IsInvalidFilePathCharacter("a:b"));
            Assert.False(InputValidator.IsInvalidFilePathCharacter(@"dir\file.txt"));
            Assert.False(InputValidator.IsInvalidFilePathCharacter(""));

            Assert.True(InputValidator.IsInvalidFilenameCharacter(@"\"));
            // A backslash is fine in a path but not in a file name.
            Assert.True(InputValidator.IsInvalidFilenameCharacter(@"dir\file"));
            Assert.False(InputValidator.IsInvalidFilenameCharacter("file.txt"));
            Assert.False(InputValidator.IsInvalidFilenameCharacter(""));
        }
    }
}
