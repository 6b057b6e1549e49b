/*
 * Tests AuthService.LoginAsync against the PostgreSQL database named by MODBUSCLIENT_DB. The
 * static constructor seeds a valid account and an expired one before the first test instance. One
 * test reads back the seeded columns. A theory checks each refusal message. The last test points
 * the variable at an unreachable port and restores it afterwards.
 */
using ModbusClient.Services;
using Npgsql;
using Xunit;

namespace ModbusClient.Tests;

// One class: the tests share the process-wide MODBUSCLIENT_DB, which one of them changes.
public class AuthServiceTests
{
    /// <summary>
    /// A row that already conflicts is left unchanged, so a rerun keeps any earlier values.
    /// </summary>
    static AuthServiceTests()
    {
        // Values fill the users columns by position; the tests read back only five of the seven
        // integers.
        AddUser("tester", "secret", "enterprise", new DateTime(2099, 1, 2), 11, 12, 13, 14, 15, 16, 17,
            new DateTime(2020, 3, 4), new DateTime(2021, 5, 6));
        // Expired on 2020-01-02, the date LoginRefuses expects in its message.
        AddUser("expired", "secret", "pro", new DateTime(2020, 1, 2), 1, 2, 3, 4, 5, 6, 7,
            new DateTime(2019, 1, 1), new DateTime(2019, 1, 1));
    }

    static void AddUser(params object[] values)
    {
        using var conn = new NpgsqlConnection(Environment.GetEnvironmentVariable("MODBUSCLIENT_DB"));
        conn.Open();
        // Parameters are added unnamed, so the count and order of values must match $1 to $13.
        using var cmd = new NpgsqlCommand("INSERT INTO users VALUES " +
            "($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13) ON CONFLICT DO NOTHING", conn);
        foreach (var value in values)
            cmd.Parameters.AddWithValue(value);
        cmd.ExecuteNonQuery();
    }

    [Fact]
    public async Task LoginReturnsTheAccountsColumns()
    {
        var (success, message, user) = await new AuthService().LoginAsync("tester", "secret");

        Assert.True(success, message);
        Assert.Equal("tester", user!.Username);
        Assert.Equal("enterprise", user.PermissionTier);
        Assert.Equal(new DateTime(2099, 1, 2), user.ExpireDate);
        Assert.Equal((11, 12, 13, 16, 17),
            (user.AiUsesRemaining, user.ExportRemaining, user.BoardsLimit, user.ExportCount, user.DownloadCount));
        Assert.Equal(new DateTime(2020, 3, 4), user.CreatedAt);
        Assert.Equal(new DateTime(2021, 5, 6), user.LastQuotaReset);
    }

    /// <summary>
    /// Whitespace-only usernames are refused like empty ones, and the expiry date is formatted
    /// yyyy-MM-dd.
    /// </summary>
    [Theory]
    [InlineData("", "secret", "请输入用户名")]
    [InlineData("  ", "secret", "请输入用户名")]
    [InlineData("tester", "", "请输入密码")]
    [InlineData("nobody", "secret", "账号不存在，请检查用户名")]
    [InlineData("tester", "wrong", "密码错误，请重新输入")]
    [InlineData("expired", "secret", "账号已于 2020-01-02 到期，请联系管理员续期")]
    public async Task LoginRefuses(string username, string password, string expected)
    {
        var (success, message, user) = await new AuthService().LoginAsync(username, password);

        Assert.False(success);
        Assert.Equal(expected, message);
        Assert.Null(user);
    }

    [Fact]
    public async Task UnreachableDatabaseIsReported()
    {
        var db = Environment.GetEnvironmentVariable("MODBUSCLIENT_DB");
        // Port 1 normally has no listener, and Timeout=5 bounds the connection wait to five
        // seconds.
        Environment.SetEnvironmentVariable("MODBUSCLIENT_DB", "Host=localhost;Port=1;Database=neondb;Username=app_user;Timeout=5");
        try
        {
            var (success, message, _) = await new AuthService().LoginAsync("tester", "secret");

            Assert.False(success);
            Assert.StartsWith("数据库连接失败，请检查网络\n", message);
        }
        finally
        {
            // Restored even when an assertion fails, so later tests still reach the seeded
            // database.
            Environment.SetEnvironmentVariable("MODBUSCLIENT_DB", db);
        }
    }
}
