/*
 * In these cases, CompareVersion gives Change for a different major version, HaveToDownload for a
 * newer minor, ShallYouDownload for a newer patch, and Ok for an equal or newer client.
 */
using Server20;
using Xunit;

public class VersionTests
{
    [Theory]
    [InlineData("1.0.0", "2.0.0", eVersionCompareResultType.Change)]
    [InlineData("1.0.0", "1.1.0", eVersionCompareResultType.HaveToDownload)]
    [InlineData("1.1.0", "1.1.3", eVersionCompareResultType.ShallYouDownload)]
    [InlineData("1.2.0", "1.1.9", eVersionCompareResultType.Ok)]
    [InlineData("1.1.1", "1.1.1", eVersionCompareResultType.Ok)]
    public void CompareVersion_TellsWhatTheClientMustDo(string client, string server, eVersionCompareResultType expected)
    {
        Assert.Equal(expected, new Version(client).CompareVersion(new Version(server)));
    }
}
