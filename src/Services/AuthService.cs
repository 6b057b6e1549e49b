/*
 * Checks a username and password against the users table in PostgreSQL and, on a match, builds a
 * UserInfo from that row. LoginAsync returns a tuple: true with an empty message and the user, or
 * false with a user-facing message and a null user. Blank input, an unknown name, a wrong
 * password, an expired account and any exception all produce a failure tuple rather than throwing.
 */
using Npgsql;
using System;
using System.Threading.Tasks;
using ModbusClient.Models;

namespace ModbusClient.Services
{
    public class AuthService
    {
        private const string ConnectionString =
            "Host=db.example;" +
            "Database=neondb;" +
            "Username=app_user;" +
            "Password=YOUR_DB_PASSWORD;" +
            "SSL Mode=Require;" +
            "Timeout=10";

        public async Task<(bool Success, string Message, UserInfo? User)> LoginAsync(
            string username, string password)
        {
            // Blank input is rejected before any connection is opened.
            if (string.IsNullOrWhiteSpace(username))
                return (false, "请输入用户名", null);
            if (string.IsNullOrWhiteSpace(password))
                return (false, "请输入密码", null);

            try
            {
                // When the MODBUSCLIENT_DB environment variable is set, it replaces the built-in
                // connection string entirely.
                await using var conn = new NpgsqlConnection(Environment.GetEnvironmentVariable("MODBUSCLIENT_DB") ?? ConnectionString);
                await conn.OpenAsync();

                const string sql = @"
                    SELECT username, plain_password, permission_tier, expire_date,
                           ai_uses_remaining, export_remaining, boards_limit,
                           export_limit, download_limit, export_count, download_count,
                           created_at, last_quota_reset
                    FROM users WHERE username = $1";

                await using var cmd = new NpgsqlCommand(sql, conn);
                // The value binds positionally to $1, so the username is sent as a parameter
                // rather than spliced into the SQL text.
                cmd.Parameters.AddWithValue(username);

                await using var reader = await cmd.ExecuteReaderAsync();
                if (!await reader.ReadAsync())
                    return (false, "账号不存在，请检查用户名", null);

                // Index 1 is plain_password, and the match is an exact, case-sensitive string
                // comparison.
                var storedPassword = reader.GetString(1);
                if (storedPassword != password)
                    return (false, "密码错误，请重新输入", null);

                // An account whose expiry has passed in local time is refused here, so a UserInfo
                // returned by this method is never already expired at login.
                DateTime? expireDate = reader.IsDBNull(3) ? null : reader.GetDateTime(3);
                if (expireDate.HasValue && expireDate.Value < DateTime.Now)
                    return (false, $"账号已于 {expireDate.Value:yyyy-MM-dd} 到期，请联系管理员续期", null);

                // Indices follow the SELECT column order. Null counters become 0, and a null
                // created_at becomes DateTime.MinValue.
                var user = new UserInfo
                {
                    Username = reader.GetString(0),
                    PermissionTier = reader.GetString(2),
                    ExpireDate = expireDate,
                    AiUsesRemaining = reader.IsDBNull(4) ? 0 : reader.GetInt32(4),
                    ExportRemaining = reader.IsDBNull(5) ? 0 : reader.GetInt32(5),
                    BoardsLimit = reader.IsDBNull(6) ? 0 : reader.GetInt32(6),
                    ExportCount = reader.IsDBNull(9) ? 0 : reader.GetInt32(9),
                    DownloadCount = reader.IsDBNull(10) ? 0 : reader.GetInt32(10),
                    CreatedAt = reader.IsDBNull(11) ? DateTime.MinValue : reader.GetDateTime(11),
                    LastQuotaReset = reader.IsDBNull(12) ? null : reader.GetDateTime(12)
                };
                return (true, "", user);
            }
            catch (NpgsqlException ex)
            {
                // NpgsqlException is caught first, so driver errors get the network message with
                // the driver's text on a second line.
                return (false, $"数据库连接失败，请检查网络\n{ex.Message}", null);
            }
            catch (Exception ex)
            {
                return (false, $"登录失败: {ex.Message}", null);
            }
        }
    }
}
