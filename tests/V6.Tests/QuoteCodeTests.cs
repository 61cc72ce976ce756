/*
 * Checks that a quote's Code trims the prefix and suffix, joins them to the number with hyphens,
 * and drops any part that is empty or only whitespace.
 */
using Xunit;

namespace V6.Tests
{
    public class QuoteCodeTests
    {
        [Fact]
        public void CodeJoinsTrimmedPrefixNumberAndSuffixLeavingOutBlankParts()
        {
            Assert.Equal("Q-42-B", new V6Quote { Prefix = " Q ", Num = 42, Suffix = "B " }.Code);
            Assert.Equal("Q-42", new V6Quote { Prefix = "Q", Num = 42, Suffix = "" }.Code);
            Assert.Equal("42-B", new V6Quote { Prefix = "  ", Num = 42, Suffix = "B" }.Code);
            Assert.Equal("42", new V6Quote { Prefix = "", Num = 42, Suffix = " " }.Code);
        }
    }
}
