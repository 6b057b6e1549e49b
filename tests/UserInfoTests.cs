/*
 * Checks UserInfo's derived text: each tier's display name, with unknown tiers shown as free, and
 * expiry text and flag for unset, past and future dates.
 */
using ModbusClient.Models;
using Xunit;

namespace ModbusClient.Tests;

public class UserInfoTests
{
    [Fact]
    public void TierExpiryAndDateFollowTheFields()
    {
        Assert.Equal("旗舰版", new UserInfo { PermissionTier = "enterprise" }.TierDisplay);
        Assert.Equal("专业版", new UserInfo { PermissionTier = "pro" }.TierDisplay);
        Assert.Equal("免费版", new UserInfo { PermissionTier = "other" }.TierDisplay);

        // With no expiry set, the account shows as permanent and is never expired.
        var permanent = new UserInfo();
        Assert.Equal("永久", permanent.ExpireDateStr);
        Assert.False(permanent.IsExpired);

        var past = new UserInfo { ExpireDate = new DateTime(2020, 1, 2) };
        Assert.Equal("2020-01-02", past.ExpireDateStr);
        Assert.True(past.IsExpired);
        Assert.False(new UserInfo { ExpireDate = DateTime.Now.AddDays(1) }.IsExpired);
    }
}
